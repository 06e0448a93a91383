/*
 * Drives a flying boss that trails the hero. Update runs a per-state step each frame unless the
 * game is paused, and setState does the one-time entry work for a state: clips, sounds and tweens.
 * Each frame the boss is placed on the hero's forward line at a set distance, at a height built
 * from Height, Hero.curSceneY and a small bob. The public methods named after animation clips stop
 * the current clip, then either chain to the next clip or fall back to the Fly state. Bomb attacks
 * read the BombTrigger passed to TriAttack and spawn bombs that are reused from bombList once they
 * are no longer visiable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Update and setState both switch on these values. Appear runs DoAppear instead of Move, and
    /// Provocation runs neither, so in Provocation the boss stays where it was last placed.
    /// </summary>
    public enum State
    {
        Appear,
        Attack,
        DoPose,
        Laugh,
        Hurted,
        Dead,
        Fly,
        Stab,
        RunAway,
        Provocation
    }
    /// <summary>
    /// Target rotation for the turn at the end of the appear flight. y starts at 180 and gets the
    /// hero's yaw added in setState(Appear); z is an 11 degree tilt that is zeroed once the turn
    /// finishes.
    /// </summary>
    private Vector3 endRotation = new Vector3(0f, 180f, 11f);
    /// <summary>
    /// Upper limit of the vertical bob fly_y, which Move swings between 0 and this value.
    /// </summary>
    private  const float MAX_FLY_Y = 0.5f;
    public Transform Group;
    public Boss.State BossState;
    public float Height;
    /// <summary>
    /// Set in init and cleared in destroy; destroy works through this reference rather than through
    /// this.
    /// </summary>
    public static Boss instance;
    public float StartDistenceToSpiderMan;
    public float DistenceToSpiderMan;
    public float RunAwayDistence;
    public float AppearSpeed;
    public float RunAwaySpeed;
    public float RunAwayHeight;
    /// <summary>
    /// Copied from HP in init, so it holds the HP the boss starts with.
    /// </summary>
    public float MAX_HP;
    public int HP;
    public Transform trans;
    /// <summary>
    /// Id of the running GoKitLite hop on Group, or -1 when none. Hurted, Dead and RunAway stop it
    /// before they take over Group.
    /// </summary>
    private int tweenId;
    /// <summary>
    /// Keeps DoAppear from starting the turn tween again on later frames.
    /// </summary>
    private bool TurnAround;
    /// <summary>
    /// Flips after each DoPose entry, so consecutive poses alternate between the two hop patterns.
    /// </summary>
    private bool moveCloseToSpi;
    /// <summary>
    /// Every bomb spawned by createBomb stays here and is reused once it is no longer visiable;
    /// destroy tears them all down.
    /// </summary>
    private List<Bomb> bombList = new List<Bomb>();
    /// <summary>
    /// Prefabs loaded from Resources, cached by path so each one is loaded only once.
    /// </summary>
    private Dictionary<string, Bomb> bombPrefabs = new Dictionary<string, Bomb>();
    private Dictionary<string, List<Bomb>> bombPool = new Dictionary<string, List<Bomb>>();
    /// <summary>
    /// Group's local z, saved on entering Stab and used by AttackFly to bring Group back to that
    /// depth after the dive.
    /// </summary>
    private float groupz;
    /// <summary>
    /// Bob speed in units per second; its sign flips at each end of the bob range.
    /// </summary>
    private float flySpeed = 1f;
    private float fly_y;
    /// <summary>
    /// Trigger from the latest TriAttack. The attack methods read its lane flags and its position,
    /// so it must be set before they run.
    /// </summary>
    private BombTrigger bt;
    private Transform HurtParticle;
    void Start()
    {
        // init relies on this cached transform, so it is set first.
        trans = transform;
        init();
    }
    void Update()
    {
        // While the game is paused, neither movement nor the appear flight advances.
        if (GameUI.pauseGame)
        {
            return;
        }
        switch (this.BossState)
        {
            case Boss.State.Appear:
                this.DoAppear();
                break;
            case Boss.State.Attack:
                this.Move();
                break;
            case Boss.State.DoPose:
                this.DoPose();
                this.Move();
                break;
            case Boss.State.Laugh:
                this.Move();
                break;
            case Boss.State.Hurted:
                this.Move();
                break;
            case Boss.State.Dead:
                this.Move();
                break;
            case Boss.State.Fly:
                this.DoFly();
                this.Move();
                break;
            case Boss.State.Stab:
                this.Move();
                break;
            case Boss.State.RunAway:
                this.Move();
                break;
            case Boss.State.Provocation:
                break;
        }
    }
    /// <summary>
    /// Requires children named Group and Hurt, with Box002 under Group.
    /// </summary>
    public void init()
    {
        trans.gameObject.SetActive(true);
        Group = trans.Find("Group");
        HurtParticle = trans.Find("Hurt");
        HurtParticle.gameObject.SetActive(false);
        Group.Find("Box002").gameObject.SetActive(false);
        MAX_HP = HP;
        instance = this;
        tweenId = -1;
        TurnAround = false;
        moveCloseToSpi = true;
    }
    public void setState(Boss.State s)
    {
        this.BossState = s;
        switch (s)
        {
            case Boss.State.Appear:
                GameUI._instance.ShowBoss(GameUI.BossList.Harry);
                Group.animation.Play("FlyPose");
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_HEIBAN_DAXIAO);
                Vector3 angle = Game.instance.hero.trans.eulerAngles;
                // Puts the boss StartDistenceToSpiderMan ahead of the hero along the hero's
                // facing, then copies the hero's rotation.
                this.trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * StartDistenceToSpiderMan;
                this.trans.eulerAngles = angle;
                Vector3 pos = trans.position;
                pos.y = Height;
                trans.position = pos;
                // Example: with a hero yaw of 90, y becomes (180 + 90) % 360 = 270, so after the
                // turn the boss faces back toward the hero.
                endRotation.y = (endRotation.y + angle.y) % 360;
                break;
            case Boss.State.Attack:
                break;
            case Boss.State.DoPose:
                Group.animation.Play("FlyPose");
                if (this.moveCloseToSpi)
                {
                    // Three chained 0.5 s hops of Group. Random.Range(-1, 2) on ints yields -1, 0
                    // or 1, so x lands on -2.67, 0 or 2.67. In this pattern z steps up through 0
                    // to 3, 3 to 6, then 6 to 10. Each completion handler starts the next hop and
                    // stores its id so the hop can be stopped.
                    tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(2.67f * UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(0f, 3f)), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
                    {
                        tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(3f, 6f)), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform b)
                        {
                            tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(2.67f * UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(6f, 10f)), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform c)
                {
                    // The chain is finished, so there is nothing left to stop.
                    tweenId = -1;
                }).getId();
                        }).getId();
                    }).getId();
                }
                else
                {
                    // The opposite pattern: z goes into 3 to 6, then 0 to 3, and ends at 0.
                    tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(2.67f * UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(3f, 6f)), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
                    {
                        tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(0f, 3f)), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform b)
                        {
                            tweenId = Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(2.67f * UnityEngine.Random.Range(-1, 2), 0f, 0f), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform c)
                {
                    tweenId = -1;
                }).getId();
                        }).getId();
                    }).getId();
                }
                moveCloseToSpi = !moveCloseToSpi;
                break;
            case Boss.State.Laugh:
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_HAHAHA);
                break;
            case Boss.State.Hurted:
                // A pose hop that kept running would go on moving Group during the hurt reaction.
                if (tweenId != -1)
                {
                    Prime31.GoKitLite.GoKitLite.instance.stopTween(tweenId, false);
                }
                Group.animation.Stop();
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_HURT);
				Group.animation.Play("Hurt");
                HurtParticle.gameObject.SetActive(true);
                // The particle stays on for one second, then HurtParticleOver hides it.
                Invoke("HurtParticleOver", 1f);
                break;
            case Boss.State.Dead:
                Group.animation.Stop(); 
                if (tweenId != -1)
                {
                    Prime31.GoKitLite.GoKitLite.instance.stopTween(tweenId, false);
                }
                // Reports the defeat and removes the boss at once, unlike RunAway, which leaves
                // removal to Move.
                Game.instance.goblinDead();
                this.destroy();
                break;
            case Boss.State.Fly:
                Group.animation.Play("Fly");
                break;
            case Boss.State.Stab:
                // Stops the bob. Move leaves fly_y alone in Stab, so the boss holds the height
                // Height + Hero.curSceneY that the tween below moves it to.
                fly_y = 0f;
                Prime31.GoKitLite.GoKitLite.instance.positionTo(trans, 0.5f, new Vector3(trans.position.x, Height + Hero.curSceneY, trans.position.z), 0f, GoKitLiteEasing.Linear.EaseNone);
                // Box002 is shown for the dive and hidden again in Skydive.
                Group.Find("Box002").gameObject.SetActive(true);
                // Starts the dive chain. AttackPrepare, AttackFly, AttackNear, AttackRetreat and
                // Skydive each play the next clip, and Skydive ends the chain in the Attack state.
                Group.animation.Play("AttackPrepare");
                groupz = Group.localPosition.z;
                // Lines Group up with the hero's lane; for example, Hero.roadIdx 1 gives x =
                // -2.67.
                Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * Hero.roadIdx, 0f, groupz), 0f, GoKitLiteEasing.Linear.EaseNone);
                break;
            case Boss.State.RunAway:
                Group.animation.Stop();
                if (tweenId != -1)
                {
                    Prime31.GoKitLite.GoKitLite.instance.stopTween(tweenId, false);
                }
                // The defeat is reported now, but the boss keeps moving in Move and is destroyed
                // only when RunAwayDistence is reached.
                Game.instance.goblinDead();
                Group.animation.Play("RunAway");
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_QIAOPIAO);
                break;
            case Boss.State.Provocation:
                Group.animation.Play("Provocation");
                break;
            default:
                break;
        }
    }
    private void HurtParticleOver()
    {
        HurtParticle.gameObject.SetActive(false);
    }
    private void OnTriggerEnter(Collider collision)
    {
        // Any collider that enters counts while the boss is not in Appear, unless Hero.flashState
        // is set.
        if (BossState != Boss.State.Appear && !Hero.flashState)
        {
            Game.instance.heroHitObstacle( -1 );
            if (PlayerData.isSoundOn)
                AudioPlayer.instance.playSound((int)t_Audio.RENWU_ZHUANGJI);
        }
    }
    private void DoAppear()
    {
        // Closes in each frame at AppearSpeed per second, starting from the distance set in
        // setState(Appear).
        this.StartDistenceToSpiderMan += this.AppearSpeed * Time.deltaTime;
        // Starts the 0.8 s turn once the boss is within 3 units of the target. When the turn
        // finishes, the tilt is removed, the rotation is snapped and the Appear clip is played.
        if (StartDistenceToSpiderMan >= DistenceToSpiderMan - 3f && !TurnAround)
        {
            TurnAround = true;
            Prime31.GoKitLite.GoKitLite.instance.localRotationTo(this.trans, 0.8f, this.endRotation, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
            {
                endRotation.z = 0f;
                this.trans.localRotation = Quaternion.Euler(endRotation);
                this.Group.animation.Play("Appear");
            });
        }
        // Snaps to the target when within two frames' step of it or past it. Example: AppearSpeed
        // 10 and deltaTime 0.02 give a 0.4 window, so 19.7 heading for 20 snaps to 20.
        if (Mathf.Abs(StartDistenceToSpiderMan - DistenceToSpiderMan) < AppearSpeed * Time.deltaTime * 2 || StartDistenceToSpiderMan >= DistenceToSpiderMan)
            StartDistenceToSpiderMan = DistenceToSpiderMan;
        this.trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * this.StartDistenceToSpiderMan;
        Vector3 pos = this.trans.position;
        pos.y = Height + Hero.curSceneY;
        this.trans.position = pos;
    }
    private void Move()
    {
        if (this.BossState == Boss.State.RunAway)
        {
            // Rises and backs off each frame; once the distance reaches RunAwayDistence the boss
            // is destroyed.
            this.Height = this.Height + this.RunAwayHeight * Time.deltaTime;
            this.DistenceToSpiderMan = this.DistenceToSpiderMan + this.RunAwaySpeed * Time.deltaTime;
            if (this.DistenceToSpiderMan >= this.RunAwayDistence)
            {
                this.destroy();
            }
        }
        this.trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * this.DistenceToSpiderMan;
        Vector3 pos = this.trans.position;
        if (this.BossState != Boss.State.Stab)
        {
            this.fly_y = this.fly_y + this.flySpeed * Time.deltaTime;
            // && binds before ||, so the speed reverses when falling below 0 or rising above
            // MAX_FLY_Y. Example: with flySpeed 1 starting from fly_y 0, after about half a second
            // fly_y passes 0.5 and the speed becomes -1.
            if (this.flySpeed < 0f && this.fly_y < 0f || this.flySpeed > 0f && this.fly_y > Boss.MAX_FLY_Y)
            {
                this.flySpeed = -this.flySpeed;
            }
        }
        // fly_y is added in Stab too, where it was reset to 0.
        pos.y = Height + Hero.curSceneY + fly_y;
        this.trans.position = pos;
    }
    private void DoAttack()
    {
    }
    private void DoPose()
    {
    }
    /// <summary>
    /// Ends the appear sequence by switching to Fly, which plays the Fly clip.
    /// </summary>
    public void Appear()
    {
        Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    private void DoFly()
    {
    }
    /// <summary>
    /// Restarts the Fly clip without changing BossState.
    /// </summary>
    public void Fly()
    {
        Group.animation.Stop();
        Group.animation.Play("Fly");
    }
    public void FlyPose()
    {
        Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    public void AttackRight()
    {
        // The target is the trigger position shifted one lane along the hero's rotated x axis:
        // -2.67 for left, 0 for mid, +2.67 for right. The flags are tested in that order, so the
        // first one set wins; with none set, the target is the trigger position itself.
        Vector3 att = bt.trans.position;
        if (bt.AttackLeft)
        {
            att += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0f, 0f);
        }
        else
        {
            if (bt.AttackMid)
            {
                att += Game.instance.hero.trans.localRotation * new Vector3(0f, 0f, 0f);
            }
            else
            {
                if (bt.AttackRight)
                {
                    att += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0f, 0f);
                }
            }
        }
        // Spawn point: the boss position, plus Group's offset turned by the boss rotation, plus a
        // configured offset turned by the hero rotation.
        createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS, att);
    }
    public void AttackRightOver()
    {
        Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    /// <summary>
    /// Same targeting as AttackRight, but it plays a sound and uses the left spawn offset.
    /// </summary>
    public void AttackLeft()
    {
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_DAN);
        Vector3 att = bt.trans.position;
        if (bt.AttackLeft)
        {
            att += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0f, 0f);
        }
        else
        {
            if (bt.AttackMid)
            {
                att += Game.instance.hero.trans.localRotation * new Vector3(0f, 0f, 0f);
            }
            else
            {
                if (bt.AttackRight)
                {
                    att += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0f, 0f);
                }
            }
        }
        createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS, att);
    }
    public void AttackLeftOver()
    {
        Group.animation.Stop();
		Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    public void AttackDouble()
    {
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound((int)t_Audio.LINGGUAI_DAN);
        // Fires two bombs. It spares the first lane whose flag is clear, checking left, then mid,
        // then right, and aims at the other two lanes. If all three flags are set, no bomb is
        // created.
        Vector3 att = bt.trans.position;
        if (!bt.AttackLeft)
        {
            att += Game.instance.hero.trans.localRotation * new Vector3(0f, 0f, 0f);
            createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS, att);
            att = bt.trans.position;
            att += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0f, 0f);
            createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS, att);
        }
        else
        {
            if (!bt.AttackMid)
            {
                att += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0f, 0f);
                createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS, att);
                att = bt.trans.position;
                att += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0f, 0f);
                createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS, att);
            }
            else
            {
                if (!bt.AttackRight)
                {
                    att += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0f, 0f);
                    createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS, att);
                    att = bt.trans.position;
                    att += Game.instance.hero.trans.localRotation * new Vector3(0f, 0f, 0f);
                    createBomb(this.trans.position + this.trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS, att);
                }
            }
        }
    }
    public void AttackDoubleOver()
    {
        Group.animation.Stop();
		Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    /// <summary>
    /// Ends the hurt clip and returns to Fly.
    /// </summary>
    public void Hurt()
    {
        this.Group.animation.Stop();
        this.setState(Boss.State.Fly);
    }
    private void createBomb(Vector3 pos, Vector3 endpos)
    {
        // Reuses the first spawned bomb that is no longer visiable. Only if none is free does it
        // fetch a new one and keep it in bombList.
        using (List<Bomb>.Enumerator enumerator = bombList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Bomb current = enumerator.Current;
                if (!current.visiable)
                {
                    current.init(pos, endpos, Bomb.BombType.red);
                    return;
                }
            }
        }
        Bomb newBomb = this.getBomb("BOSS/Goblin_Boom");
        newBomb.init(pos, endpos, Bomb.BombType.red);
        this.bombList.Add(newBomb);
    }
    public Bomb getBomb(string bombname)
    {
        Bomb bomb = null;
        List<Bomb> list;
        // Takes the last pooled instance when the pool for this path holds one. Otherwise it
        // instantiates from the cached prefab, loading that prefab from Resources on first use.
        if (this.bombPool.ContainsKey(bombname) && (list = this.bombPool[bombname]).Count > 0)
        {
            bomb = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else
        {
            if (!this.bombPrefabs.ContainsKey(bombname))
            {
                this.bombPrefabs.Add(bombname, Resources.Load<Bomb>(bombname));
            }
            bomb = (UnityEngine.Object.Instantiate(this.bombPrefabs[bombname]) as Bomb);
        }
        // The bomb is renamed to its path and activated, whether it came from the pool or is new.
        bomb.name = bombname;
        bomb.gameObject.SetActive(true);
        return bomb;
    }
    public void AttackFly()
    {
        Group.animation.Stop();
        Group.animation.Play("AttackNear");
        // Runs while the AttackNear clip plays and slides Group back to its lane at the depth
        // saved in Stab.
        Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * Hero.roadIdx, 0f, groupz), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform c)
        {
        });
    }
    public void AttackNear()
    {
        Group.animation.Stop();
        Group.animation.Play("AttackRetreat");
    }
    // 俯冲
    public void AttackPrepare()
    {
        Group.animation.Stop();
        Group.animation.Play("AttackFly");
        // Dives Group into the hero's lane. A local y of 1 - Height offsets the Height used in
        // Move, and a z of DistenceToSpiderMan spans the gap the boss keeps from the hero.
        Prime31.GoKitLite.GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * Hero.roadIdx, 1f - Height  , DistenceToSpiderMan), 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform b)
        {
        });
    }
    // 撤退
    public void AttackRetreat()
    {
        Group.animation.Stop();
        Group.animation.Play("Skydive");
    }
    // 下降
    public void Skydive()
    {
        Group.Find("Box002").gameObject.SetActive(false);
        Group.animation.Stop();
        Group.animation.Play("Fly");
        // Sets the field directly, so setState's entry work is skipped; Attack has none.
        this.BossState = Boss.State.Attack;
    }
    public void Provocation()
    {
    }
    public void RunAway()
    {
    }
    public void destroy()
    {
        GameUI._instance.HideBoss();
        // Tears down every spawned bomb, whether free or in flight, before removing the boss
        // object.
        foreach (Bomb current in instance.bombList)
        {
            current.destroy();
        }
        UnityEngine.Object.Destroy(instance.trans.gameObject);
        instance = null;
    }
	public void TriAttack(BombTrigger b)
    {
        bt = b;
        this.setState(Boss.State.Attack);
        // Random.Range(0, 2) on ints gives 0 or 1, so OneRoad picks AttackLeft or AttackRight with
        // equal odds. Any other Road value plays no clip.
        switch (bt.Road)
        {
            case BombTrigger.AttackRoad.OneRoad:
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    Group.animation.Play("AttackLeft");
                }
                else
                {
                    Group.animation.Play("AttackRight");
                }
                break;
            case BombTrigger.AttackRoad.TwoRoad:
                Group.animation.Play("AttackDouble");
                break;
        }
    }
}
