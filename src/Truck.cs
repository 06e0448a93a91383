/*
 * Boss truck run by a state machine. It waits until the hero comes within activeDis, pulls ahead
 * of the hero until it is attackDis away, then drops cans across three lanes at x -2.67, 0 and
 * 2.67, changing lanes between drops. After covering moveDis it drives off to hideDis, grants a
 * reward and resets. In every state except Wait, its position is recomputed each frame from the
 * hero's position and facing. Cans are reused by name from canList once they are no longer
 * visible; otherwise they are loaded from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using Prime31.GoKitLite;

public class Truck : MonoBehaviour {

    public Transform trans;
    public Transform body;
    /// <summary>
    /// Set in Start, so it refers to whichever truck started last.
    /// </summary>
    public static Truck instance;

    /// <summary>
    /// Distance from the hero that ends Wait, and also the distance ahead at which Appear starts.
    /// </summary>
    public float activeDis;
    public float activeSpeed;
    public float driveAwaySpeed;
    public float attackDis;
    public float changeRoadTime;
    public float canDis;
    /// <summary>
    /// Compared in Move against local z minus startPos.z.
    /// </summary>
    public float moveDis; //掉雷的运动距离(到达这个距离后离开)
    public float hideDis;

    #region rock
    /// <summary>
    /// The body's yaw swings back and forth between random targets of 3 to 5 degrees either side of
    /// zero.
    /// </summary>
    float rockSpeed;
    float rockRotateY;
    float rockTarget;
    #endregion

    #region offsetZ
    /// <summary>
    /// Set when a lane change starts and cleared when offsetDisZ reaches its target, so each lane
    /// change causes one forward or backward shift of the body.
    /// </summary>
    bool doOffset;
    float offsetSpeed;
    float offsetDisZ;
    float offsetTarget;
    #endregion

    #region drop can
    /// <summary>
    /// Keeps the inspector spacing, because DoDropCan shrinks canDis by 0.1 on every drop and Reset
    /// restores it.
    /// </summary>
    float startCanDis;
    #endregion

    /// <summary>
    /// Distance ahead of the hero along its facing. Set to activeDis on entering Wait, then grown
    /// by Appear and DriveAway.
    /// </summary>
    float distenceToSpiderMan;
    Vector3 startPos;

    #region 状态值
    public State TruckState;
    public enum State
    {
        None,
        Wait,   //等待主角进入警戒区
        Appear, //由远及近
        ChangeRoad, //变道
        DropCan,    //投掷雷区
        DriveAway,  //离开
    }
    #endregion
    /// <summary>
    /// Every can created so far. Invisible ones are reinitialised instead of creating new ones.
    /// </summary>
    List<Can> canList = new List<Can>();

    Vector3 lastDropCanPos;

    /// <summary>
    /// Prefabs keyed by resource path, loaded on first use. getCan takes a spare can from the end
    /// of a name's canPool list before it instantiates a new one.
    /// </summary>
    Dictionary<string, Can> canPrefabs = new Dictionary<string, Can>();
    Dictionary<string, List<Can>> canPool = new Dictionary<string, List<Can>>();
    /// <summary>
    /// Current lane: -1, 0 or 1. The lane's body x offset is 2.67 times this value.
    /// </summary>
    int roadIndex = 0;
    /// <summary>
    /// Kept so that Reset can stop a lane move that is still running.
    /// </summary>
    int changeRoadTweenId;

    void Start()
    {
        if (trans == null)
        {
            trans = transform;
            body = transform.Find("Body");
        }
        instance = this;
        // Saved so that Reset can return the truck here and Move can measure the distance
        // travelled.
        startPos = trans.localPosition;

        //投雷
        roadIndex = 0;
        startCanDis = canDis;

        //晃动
        rockTarget = Random.Range(3f, 5f);
        // Degrees per frame, based on the deltaTime of this one frame. For example, a target of 4
        // at 60 fps gives about 0.2 per frame and reaches the target in roughly 20 frames.
        rockSpeed = rockTarget * Time.deltaTime * 3;
        rockRotateY = 0;
        //车身偏移
        doOffset = false;
        offsetTarget = Random.Range(5f, 10f);
        offsetSpeed = offsetTarget * Time.deltaTime * 3;
        offsetDisZ = 0;

        SetState(State.Wait);
        // Registers the truck with the Scene component on its root object.
        trans.root.GetComponent<Scene>().truck = this;
    }


    void Update()
    {
        // While the game is paused, none of the states advance.
        if (GameUI.pauseGame) return;
        switch (TruckState)
        {
            case State.None:
                break;
            case State.Wait:
                DoWait();
                break;
            case State.Appear:
                DoAppear();

                Rock();
                break;
            // Only Move runs here, not Rock, so the rotation tween started in SetState controls
            // the yaw during the change.
            case State.ChangeRoad:
                Move();

                
                break;
            case State.DropCan:
                DoDropCan();

                Move();

                Rock();
                break;
            case State.DriveAway:
                DoDriveAway();
                break;
            default:

                break;
        }
    }

    void Rock()
    {
        if (rockTarget > 0)
        {
            // Once the yaw passes the target, the next target is drawn on the opposite side of
            // zero, so the yaw swings between about +4 and -4.
            rockRotateY += rockSpeed;
            if (rockRotateY >= rockTarget)
            {
                rockTarget = Random.Range(-5f, -3f);
                rockSpeed = rockTarget * Time.deltaTime * 3;
            }
        }
        else
        {
            rockRotateY += rockSpeed;
            if (rockRotateY <= rockTarget)
            {
                rockTarget = Random.Range(3f, 5f);
                rockSpeed = rockTarget * Time.deltaTime * 3;
            }
        }

        // Only y is overwritten, so any tilt on x or z is kept.
        var euler = body.localEulerAngles;
        euler.y = rockRotateY;
        body.localEulerAngles = euler;
    }

    void SetState(State state)
    {
        TruckState = state;
        switch (TruckState)
        {
            case State.None:
                break;
            case State.Wait:
                distenceToSpiderMan = activeDis;
                break;
            case State.Appear:
                break;
            case State.ChangeRoad:
                #region change road
                // From a side lane the truck always returns to the centre. From the centre it goes
                // left or right at random. The body yaws 15 degrees and rolls 5 degrees toward the
                // new lane.
                int selectRoad = 0;
                var rotate = body.localEulerAngles;

                switch (roadIndex)
                {
                    case -1:
                        selectRoad = 0;
                        rotate.y = 15;
                        rotate.z = -5;
                        break;
                    case 0: //随机选择往左或往右变，不能选择两条路
                        // Random.Range(0, 2) returns 0 or 1, so each side is chosen half the time.
                        selectRoad = Random.Range(0, 2) == 1 ? 1 : -1;
                        if (selectRoad == 1)
                        {
                            rotate.y = 15;
                            rotate.z = -5;
                        }
                        else
                        {
                            rotate.y = -15;
                            rotate.z = 5;
                        }
                        break;
                    case 1:
                        selectRoad = 0;
                        rotate.y = -15;
                        rotate.z = 5;
                        break;
                    default:
                        break;
                }

                // Tilts for the first half of changeRoadTime and straightens for the second half,
                // while the position tween below runs over the whole time.
                GoKitLite.instance.localRotationTo(body, changeRoadTime / 2, rotate).setCompletionHandler(a => {

                    rotate.y = 0;
                    rotate.z = 0;
                    GoKitLite.instance.localRotationTo(body, changeRoadTime / 2, rotate).setCompletionHandler(b => {

                    });
                });
                Vector3 targetPos = new Vector3(2.67f * selectRoad, 0, 0);

                // roadIndex changes only when the move finishes. Until then, cans are dropped for
                // the lane being left. A truck that has driven away or been reset meanwhile keeps its
                // state.
                changeRoadTweenId = GoKitLite.instance.localPositionTo(body, changeRoadTime, targetPos).setCompletionHandler(a => {
                    if (TruckState != State.ChangeRoad) return;
                    roadIndex = selectRoad;
                    SetState(State.DropCan);
                }).getId();
                #endregion
                break;
            case State.DropCan:
                // Restarts the spacing, so the first drop happens canDis after entering this
                // state.
                lastDropCanPos = trans.position;
                break;
            case State.DriveAway:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pins the truck attackDis ahead of the hero along the hero's rotation and flattens y in both
    /// world and local space. It also applies the forward shift started by a lane change.
    /// </summary>
    void Move()
    {
        //保持平行
        var playerRotateAngle = Game.instance.hero.trans.eulerAngles;

        // Forward is rotated by the hero's localRotation, so the truck follows the way the hero
        // faces.
        trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * attackDis;
        var pos = trans.position;
        pos.y = 0;
        trans.position = pos;

        pos = trans.localPosition;
        pos.y = 0;
        trans.localPosition = pos;

        //晃动
        if(doOffset)
        {
            // The shift adds offsetSpeed each frame until offsetDisZ reaches a target of 5 to 10,
            // then draws the next target on the opposite side and stops until the next lane
            // change.
            if (offsetTarget > 0)
            {
                offsetDisZ += offsetSpeed;
                if (offsetDisZ >= offsetTarget)
                {
                    offsetTarget = Random.Range(-10f, -5f);
                    offsetSpeed = offsetTarget * Time.deltaTime * 3;

                    doOffset = false;
                }
            }
            else
            {
                offsetDisZ += offsetSpeed;
                if (offsetDisZ <= offsetTarget)
                {
                    offsetTarget = Random.Range(5f, 10f);
                    offsetSpeed = offsetTarget * Time.deltaTime * 3;

                    doOffset = false;
                }
            }
            pos = body.localPosition;
            pos.z = offsetDisZ;
            body.localPosition = pos;
        }


        //移动过的距离
        if (trans.localPosition.z - startPos.z > moveDis)
        {
            // Reached once the truck has gone more than moveDis in local z past startPos. The yaw
            // is straightened before it drives away.
            var euler = body.localEulerAngles;
            euler.y = 0;
            body.localEulerAngles = euler;

            SetState(State.DriveAway);
        }
    }

    /// <summary>
    /// Distance to the hero starts Appear. The second branch runs only when the first fails, so it
    /// matters only if attackDis is larger than activeDis. In that case it pushes the truck ahead
    /// along the hero's facing at activeDis/3 per second.
    /// </summary>
    void DoWait()
    {
        //接触警戒区域
        if (Game.instance.hero != null && Vector3.Distance(trans.position, Game.instance.hero.trans.position) < activeDis)
        {
            SetState(State.Appear);
        }
        else if (Game.instance.hero != null && Vector3.Distance(trans.position, Game.instance.hero.trans.position) < attackDis)
        {
            // Only y is flattened here. Wait does not pin the truck to the hero.
            trans.position += Game.instance.hero.trans.localRotation * Vector3.forward * activeDis * Time.deltaTime / 3;
            var pos = trans.position;
            pos.y = 0;
            trans.position = pos;
        }
    }

    void DoAppear()
    {
        var pos = trans.position;
        // For example, activeDis 10, attackDis 20 and activeSpeed 5 reach DropCan after 2 seconds.
        distenceToSpiderMan += activeSpeed * Time.deltaTime;

        pos = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * distenceToSpiderMan;
        pos.y = 0;
        trans.position = pos;

        pos = trans.localPosition;
        pos.y = 0;
        trans.localPosition = pos;

        if (distenceToSpiderMan >= attackDis)
        {
            SetState(State.DropCan);
        }
    }

    void DoDropCan()
    {
        // Runs each time the truck has moved canDis since the last drop. It may start a lane
        // change, tightens the spacing, then drops cans based on the lane it is in now.
        if(Vector3.Distance(lastDropCanPos, trans.position) >= canDis)
        {
            // && binds tighter than ||. From a side lane the truck always changes lane; from the
            // centre it does so one time in three.
            if (roadIndex == 0 && Random.Range(0, 3) == 0 || roadIndex != 0)
            {
                SetState(State.ChangeRoad);
                doOffset = true;
            }

            // For example, with a starting spacing of 5, after ten drops the truck waits only 4
            // units between drops.
            canDis -= 0.1f;

            lastDropCanPos = trans.position;
            // Can names are "BOSS/Can1" or "BOSS/Can2", because the upper bound is excluded.
            switch (roadIndex)
            {
                // Left lane: half the time one burning can in that lane. Otherwise one can there
                // and one in the centre, each burning with a 50% chance.
                case -1:
                    if(Random.Range(0,2) == 0)
                        CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), true);
                    else
                    {
                        CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                        CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                    }
                    break;
                case 0:
                    // roll is 0 to 9. Values 0 to 2 (30%) give one burning can, 3 to 6 (40%) give
                    // two cans, and 7 to 9 (30%) give three cans.
                    var roll = Random.Range(0, 10);
                    if(roll < 3)
                    {
                        // Picks the single lane for the burning can.
                        roll = Random.Range(-1, 2);
                        switch (roll)
                        {
                            case -1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), true);
                                break;
                            case 0:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), true);
                                break;
                            case 1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), true);
                                break;
                            default:
                                break;
                        }
                    }
                    else if(roll < 7)
                    {
                        // The pairs are lanes -1 and 0, 1 and -1, or 0 and 1, and each can burns
                        // with a 50% chance.
                        roll = Random.Range(-1, 2);
                        switch (roll)
                        {
                            case -1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                break;
                            case 0:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                break;
                            case 1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // One can goes in every lane. The lane equal to the new roll always gets
                        // an unlit can, while the other two burn with a 50% chance each.
                        roll = Random.Range(-1, 2);
                        switch (roll)
                        {
                            case 1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), false);
                                break;
                            case 0:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), false);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                break;
                            case -1:
                                CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), false);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                                break;
                            default:
                                break;
                        }
                    }
                    
                    break;
                // Mirrors the left-lane case for the right lane.
                case 1:
                    if (Random.Range(0, 2) == 0)
                        CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), true);
                    else
                    {
                        CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                        CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Distance ahead grows at driveAwaySpeed until it reaches hideDis. Then 5000 reward points are
    /// added and Reset puts the truck back in Wait at startPos.
    /// </summary>
    void DoDriveAway()
    {
        var pos = trans.position;
        distenceToSpiderMan += driveAwaySpeed * Time.deltaTime;

        pos = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * distenceToSpiderMan;
        pos.y = 0;
        trans.position = pos;

        pos = trans.localPosition;
        pos.y = 0;
        trans.localPosition = pos;


        if (distenceToSpiderMan >= hideDis)
        {
            GameUI._instance.UpdateRewardScore(5000);
            Reset();
        } 
    }

    /// <summary>
    /// Clears the cans first, then restores the truck's starting state.
    /// </summary>
    public void Destroy()
    {
        DestroyCanList();
        Reset();
    }

    public void DestroyCanList()
    {
        // With no cans, this returns before the state change below.
        if (canList.Count == 0) return;
        foreach (var v in canList)
        {
            v.destroy();
        }
        canList.Clear();
        // Clearing the prefab cache makes the next can of each name load again from Resources.
        canPrefabs.Clear();
        SetState(State.Wait);
    }

    #region UTils
    /// <summary>
    /// Restores the same values Start set up, and also stops any lane move still running. The
    /// body's x and z offsets are zeroed while its y is kept.
    /// </summary>
    public void Reset()
    {
        SetState(State.Wait);
        //丢雷
        roadIndex = 0;

        //晃动
        rockTarget = Random.Range(3f, 5f);
        rockSpeed = rockTarget * Time.deltaTime * 3;
        rockRotateY = 0;
        //车身偏移
        var rotate = body.localEulerAngles;
        rotate.y = 0;
        body.localEulerAngles = rotate;
        doOffset = false;
        offsetTarget = Random.Range(5f, 10f);
        offsetSpeed = offsetTarget * Time.deltaTime * 3;
        offsetDisZ = 0;

        // Stopped by the id stored when the lane change began.
        GoKitLite.instance.stopTween(changeRoadTweenId, false);
        var v = body.localPosition;
        v.x = 0;
        v.z = 0;
        body.localPosition = v;
        //丢雷间隔

        canDis = startCanDis;

        trans.localPosition = startPos;

        
    }

    /// <summary>
    /// Reuses the first can in canList with the same name that is no longer visible. Only when
    /// there is none does it get one from getCan and add it to the list.
    /// </summary>
    void CreateCan(Vector3 startpos, int road, string canname, bool onFire)
    {
        foreach (var can in canList)
        {
            // Matching by name depends on getCan setting each can's name to its resource path.
            if (can.name == canname && !can.visiable)
            {
                can.init(startpos, road, onFire);
                return;
            }
        }

        var newCan = getCan(canname);
        newCan.init(startpos, road, onFire);
        canList.Add(newCan);
    }

    /// <summary>
    /// Returns an active can for a resource path. It takes the last pooled can if one exists;
    /// otherwise it instantiates the prefab, loading it only once per path.
    /// </summary>
    public Can getCan(string canname)
    {
        Can can = null;
        // Removing from the end keeps the list from shifting.
        if(canPool.ContainsKey(canname))
        {
            var list = canPool[canname];
            if(list.Count > 0)
            {
                can = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }

        if (can == null)
        {
            if(!canPrefabs.ContainsKey(canname))
            {
                // Resources.Load<Can> reads the prefab at this path into the cache.
                canPrefabs.Add(canname, Resources.Load<Can>(canname));
            }

            // Instantiate gives the copy a name ending in "(Clone)", which is why the name is set
            // again below.
            can = Instantiate(canPrefabs[canname]) as Can;
        }

        // Restores the resource path as the name so CreateCan can match it for reuse.
        can.name = canname;
        can.gameObject.SetActive(true);
        return can;
    }
    #endregion
}
