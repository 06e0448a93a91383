/*
 * Places Coin items along the Spline on the same object, spaced about objDis apart, and does so
 * only once until reset. Awake registers the component in the root Scene's objGenerater list and
 * disables it. Spawning then happens only through updateState, which generates the coins when the
 * hero is in reward state or when the first spline node comes within the capped camera far
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateObj : MonoBehaviour {
    public enum ObjType{
        Coin = 0,
    }

    public ObjType type;
    public float objDis = 5f;
    public Transform objParent;
    public WrapMode wrapMode = WrapMode.Once;

    private float objTimeDis;
    private Transform trans;
    private Scene scene;
    private bool generated = false;
    /// <summary>
    /// Shared by every instance and filled once by the first Awake: the far-clip distance, capped
    /// at 150, then squared; -1 means not yet set.
    /// </summary>
    private static float camFar = -1;
    private Spline spline;
    private List<SplineNode> nodes;

    void Awake() {
        this.trans = this.transform;
        this.scene = this.trans.root.GetComponent<Scene>();
        this.spline = this.trans.GetComponent<Spline>();
        // Spline-parameter step between coins, equal to objDis divided by the spline length, so a
        // 50-unit spline with objDis 5 gives 0.1.
        this.objTimeDis = 1f / (spline.Length / objDis);
        this.nodes = spline.splineNodesArray;

        if (!scene.objGenerater.Contains(this)) {
            scene.objGenerater.Add(this);
        }

        if (camFar < 0f) {
            camFar = Camera.main.farClipPlane;
            if (camFar > 150f) camFar = 150f;
            camFar = camFar * camFar;
        }

        this.generated = false;
        this.enabled = false;
    }

    public void reset() {
        this.generated = false;
    }

    private void generate() {
        this.generated = true;
        if (this.objParent == null) {
            this.objParent = this.trans.root;
        }

        Transform tran = null;

        Item item = null;
        float t = 0f;

        // Steps t up from 0 by objTimeDis while it stays below 1, adding one coin per step.
        while (t < 1f) {

            if (this.type == ObjType.Coin) {
                item = Game.instance.getItem("Coin");
                scene.addCoin(item);
                item.changeScene(scene, false);

                tran = item.transform;
                tran.eulerAngles = Vector3.zero;
                tran.parent = objParent;
                // WrapValue maps t into the 0..1 range using wrapMode before the position is
                // sampled.
                tran.position = spline.GetPositionOnSpline(Game.WrapValue(t, 0f, 1f, wrapMode));
            }

            t = t + objTimeDis;
        }
    }

    public void updateState() {
        if (this.generated == false) {
            if (Hero.rewardState) {
                this.generate();
            } else {
                // Compares squared distances because camFar is already squared, which avoids a
                // square root.
                if ((nodes[0].transform.position - Game.mainCamTrans.position).sqrMagnitude < camFar) {
                    this.generate();
                } 
            }
        }
    }
}
