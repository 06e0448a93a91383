/*
 * Holds one track piece: its spline, the names of the scenes that may follow, and the objects that
 * register into its lists. reset returns those objects to their starting state and may place one
 * random tool; updateState passes a frame update to the active items. checkRevivePos puts the hero
 * back on the spline at the nearest revive point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Scene : MonoBehaviour
{
    /// <summary>
    /// point gives the position and lane offset; node gives the spline parameter.
    /// </summary>
    [Serializable]
    public class RevivePoint
    {
        public Transform point;
        public SplineNode node;
    }
    
    public bool isBossScene;
    public string[] within1200Scenes;
    public string[] within2400Scenes;
    public string[] within3600Scenes;
    public string[] above3600Scenes;
    public string[] leftScenes;
    public string[] rightScenes;

    public Transform[] toolPos;
    public RevivePoint[] revivePoints;

    /// <summary>
    /// Lane ids; searchRoad maps an id to its index here.
    /// </summary>
    public int[] enableRoad = new int[] { -1, 0, 1 };

    [HideInInspector]
    public Spline spline;
    [HideInInspector]
    public Scene nextScene;
    [HideInInspector]
    public List<GenerateObj> objGenerater = new List<GenerateObj>();
    [HideInInspector]
    public List<SceneFlag> sceneFlags;
    [HideInInspector]
    public List<BombTrigger> bombTriggers = new List<BombTrigger>();
    [HideInInspector]
    public List<Bomb> bombs = new List<Bomb>();
    [HideInInspector]
    public List<GuideItem> guideItems = new List<GuideItem>();
    [HideInInspector]
    public List<Lights> lights = new List<Lights>();
    [HideInInspector]
    public List<Battery> batteries = new List<Battery>();

    [HideInInspector]
    public Spline rightSpline;
    [HideInInspector]
    public Truck truck;

    private float splineLen;

    private List<Item> coins = new List<Item>();
    private List<Item> obstacles = new List<Item>();
    private List<Item> removedObstacles = new List<Item>();

    private List<Item> generatedTools = new List<Item>();
    private string[] toolNames = { "DoubleCoins", "Magnet", "Shield" };
    private string diamondName = "Diamond";

    /// <summary>
    /// ExecuteInEditMode makes this also run in the editor. The "Right" child and its spline are
    /// optional.
    /// </summary>
    private void Awake()
    {
        spline = transform.GetComponent<Spline>();
        if (spline != null)
        {
            splineLen = spline.Length;
        }

        Transform right = transform.Find("Right");
        if (right != null)
        {
            rightSpline = right.GetComponent<Spline>();
        }

        this.enabled = false;
    }

    public void reset()
    {
        int i = 0; 
        if (generatedTools.Count > 0)
        {
            // Goes backwards because removeItem also removes from generatedTools.
            i = generatedTools.Count - 1;
            for (; i >= 0; i--)
            {
                removeItem(generatedTools[i], true);
            }
            generatedTools.Clear();
        }

        i = sceneFlags.Count - 1;
        for (; i >= 0; i--)
            sceneFlags[i].reset();
        
        // Both live and removed obstacles are reset.
        i = obstacles.Count -1;
        for (; i >= 0; i--)
        {
            obstacles[i].reset();
        }
        i = removedObstacles.Count - 1;
        for (; i >= 0; i--)
        {
            removedObstacles[i].reset();
        }
        i = objGenerater.Count - 1;
        for (; i >= 0; i--)
            objGenerater[i].reset();
        i = guideItems.Count - 1;
        for (; i >= 0; i--)
            guideItems[i].reset();
        i = bombTriggers.Count - 1;
        for (; i >= 0; i--)
            bombTriggers[i].Reset();
        i = bombs.Count - 1;
        for (; i >= 0; i--)
            bombs[i].Reset();
        i = lights.Count - 1;
        for (; i >= 0; i--)
            lights[i].Reset();
        i = batteries.Count - 1;
        for (; i >= 0; i--)
            batteries[i].Reset();
        // Clearing Game.canGenerateTool lets only one reset place a tool per grant. There is a 10%
        // chance of a diamond; otherwise one of the three tool names is picked evenly, because the
        // int Range excludes its upper bound.
        if (Game.canGenerateTool && toolPos.Length > 0)
        { 
            Game.canGenerateTool = false;
            Item tool;
            if (UnityEngine.Random.Range(0f, 1f) < 0.1f)
            {
                tool = Game.instance.getItem(diamondName);
           }
            else
            {
                tool = Game.instance.getItem(toolNames[UnityEngine.Random.Range(0, toolNames.Length)]);
            }
            

            
            if (tool != null)
            {
                Transform t = tool.transform;
                t.parent = transform;
                tool.changeScene(this, true);
                t.localPosition = toolPos[UnityEngine.Random.Range(0, toolPos.Length)].localPosition;
                // Guards against the same pooled item being listed twice.
                if (!generatedTools.Contains(tool))
                    generatedTools.Add(tool);
            }
        }
    }

    /// <summary>
    /// Removed obstacles are not updated.
    /// </summary>
    public void updateState()
    {
        int i = 0;
        i = obstacles.Count - 1;
        for (; i >= 0; i--)
            obstacles[i].updateState();
        i = objGenerater.Count - 1;
        for (; i >= 0; i--)
            objGenerater[i].updateState();
        i = coins.Count - 1;
        for (; i >= 0; i--)
            coins[i].updateState();
        i = generatedTools.Count - 1;
        for (; i >= 0; i--)
            generatedTools[i].updateState();
    }

    /// <summary>
    /// Ignores a coin that is already listed.
    /// </summary>
    public void addCoin(Item coin)
    {
        if (!coins.Contains(coin))
        {
            coins.Add(coin);
        }
    }

    public void recycleCoins()
    {
        Item coin = null;
        for (int i = coins.Count-1; i >= 0; i--)
        {
            coin = coins[i];
            if (coin != null)
            {
                Game.instance.recycleItem(coin);
            }
        }
        coins.Clear();
    }

    public void recycleCoin(Item coin)
    {
        coins.Remove(coin);
        Game.instance.recycleItem(coin);
    }

    /// <summary>
    /// With the default {-1, 0, 1}, road 1 gives 2, road -1 gives 0 and road 5 gives -1. The scan
    /// runs backwards, so a duplicate id yields its last index.
    /// </summary>
    public int searchRoad(int roadIdx)
    {
        for (int i = enableRoad.Length - 1; i >= 0; i--)
        {
            if (roadIdx == enableRoad[i])
            {
                return i;
            }
        }
        return -1;
    }

    public void recycleTruckCan()
    {
        truck.DestroyCanList();
    }

    /// <summary>
    /// Moves an item from the live list to the removed list; addObstalce moves it back.
    /// </summary>
    public void removeObstacle(Item item)
    {
        obstacles.Remove(item);
        if (!removedObstacles.Contains(item))
        {
            removedObstacles.Add(item);
        }
    }

    public void addObstalce(Item item)
    {
        removedObstacles.Remove(item);
        if (!obstacles.Contains(item))
        {
            obstacles.Add(item);
        }
    }

    public void removeItem(Item item, bool recycle)
    {
        obstacles.Remove(item);
        removedObstacles.Remove(item);
        generatedTools.Remove(item);
        if (recycle)
        {
            Game.instance.recycleItem(item);
        }
    }

    /// <summary>
    /// Picks the revive point nearest the hero's body. The start value 9999999 means points farther
    /// than about 3162 units are never chosen. passedTime is that point's position on this spline,
    /// or -1 if there are no points.
    /// </summary>
    public void checkRevivePos(out float passedTime)
    { 
        int idx = -1; 
        float distSqr = 9999999, dist;
        Vector3 pos = Game.instance.hero.body.position;
        for (int i = revivePoints.Length-1; i >= 0; i--)
        {
            dist = (revivePoints[i].point.position - pos).sqrMagnitude;
            if (dist < distSqr)
            {
                distSqr = dist;
                idx = i;
            }
        }
        if (idx >= 0)
        {
            passedTime = revivePoints[idx].node.Parameters[spline].PosInSpline;       
            // The position is wrapped into 0..1 by the hero's wrap mode; the height comes from the
            // revive point.
            pos = spline.GetPositionOnSpline(Game.WrapValue(passedTime, 0, 1, Game.instance.hero.wrapMode));
            pos.y = revivePoints[idx].point.position.y;
            Game.instance.hero.trans.position = pos;
            pos = Global.VECTOR_ZERO;
            // The body keeps only the point's local x as its lane offset.
            pos.x = revivePoints[idx].point.localPosition.x;
            Game.instance.hero.body.localPosition = pos;            
        }
        else
        {
            passedTime = -1;
        }
    }
}
