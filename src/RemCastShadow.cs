/*
 * Strips shadows from a loaded model. On its first Update, in the editor or at play, it turns off
 * shadow casting and receiving on this object's renderer and on every descendant's. It destroys
 * any Animator on each of them, then removes itself.
 */
using UnityEngine;

/// <summary>
/// 在模型载入时去除阴影
/// </summary>
[ExecuteInEditMode]
public class RemCastShadow : MonoBehaviour {
    void Update() {
        enabled = false;
        removeCastShadow(transform);
        DestroyImmediate(this, false);
    }

    public static void removeCastShadow(Transform trans) {
        Renderer ren = null;
        ren = trans.GetComponent<Renderer>();
        if (ren != null) {
            ren.castShadows = false;
            ren.receiveShadows = false;
        }
        DestroyImmediate(trans.GetComponent<Animator>(), false);
        // Each child is handled in this loop and then again as the root of the recursive call,
        // which also processes that child's own children.
        for (int i = trans.childCount - 1; i >= 0; i--) {
            ren = trans.GetChild(i).GetComponent<Renderer>();
            if (ren != null) {
                ren.castShadows = false;
                ren.receiveShadows = false;
            }
            DestroyImmediate(trans.GetChild(i).GetComponent<Animator>(), false);
            removeCastShadow(trans.GetChild(i));
        }
    }
}
