/*
 * Drives a boss that sits a set distance in front of the hero and throws lightning balls at the
 * hero's lanes. Start calls init, which registers the static instance, hides the three particle
 * children and enters Appear through setState. Update then calls Move almost every frame, so the
 * boss follows the hero. An attack starts when TriAttack stores a BombTrigger and plays a clip;
 * the public methods named after clips (AttackLeft, AttackDouble, AttackPrepare and so on) read
 * that trigger to place bombs, play the next clip or return to Fly. destroy always works through
 * the static instance and clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31.GoKitLite;

public class Mirroman : MonoBehaviour
{
    
    #region fields

    /// <summary>
    /// maximum flying offset of the BOSS.
    /// float
    /// </summary>
    private const float MAX_FLY_Y = 0.5f;

    /// <summary>
    /// grandfather node of all transforms that make up a BOSS
    /// </summary>
    public Transform Group;

    /// <summary>
    /// current state of the BOSS
    /// Boss.State
    /// </summary>
    public Boss.State BossState;

    /// <summary>
    /// vertical height of the BOSS from the ground
    /// float
    /// </summary>
    public float Height;

    /// <summary>
    /// current instance of the BOSS
    /// </summary>
    public static Mirroman instance;

    /// <summary>
    /// distance from SpiderMan
    /// </summary>
    public float StartDistenceToSpiderMan;

    /// <summary>
    /// distance from SpiderMan
    /// </summary>
    public float DistenceToSpiderMan;

    /// <summary>
    /// distance from SpiderMan
    /// </summary>
    public float RunAwayDistence;

    public float AppearSpeed;

    public float RunAwaySpeed;

    /// <summary>
    /// float
    /// </summary>
    public float RunAwayHeight;

    /// <summary>
    /// attributes of the BOSS
    /// float
    /// </summary>
    public float MAX_HP;

    /// <summary>
    /// initial HP.
    /// int
    /// </summary>
    public int HP;

    /// <summary>
    /// initial distance to SpiderMan
    /// </summary>
    public float AppearDisranceToSpiderMan;

    /// <summary>
    /// the root transform of the entity (BOSS)
    /// MonoBehaviour.transform will happen to be Game Object's transform accrodingly
    /// </summary>
    [HideInInspector]
    public Transform trans;
    /// <summary>
    /// float
    /// </summary>
    private float groupz;
    /// <summary>
    /// float
    /// </summary>
    private float fly_y;
    /// <summary>
    /// trigger of the current attack
    /// BombTrigger
    /// </summary>
    private BombTrigger bt;
    private int Negative;
    private int Positive;

    /// <summary>
    /// particle system of hurt effect.
    /// Transform
    /// </summary>
    private Transform Particle_Hurt;
    /// <summary>
    /// particle system of leave or death etc effect.
    /// Transform
    /// </summary>
    private Transform Particle_Leave;
    /// <summary>
    /// particle system of appear effect.
    /// Transform
    /// </summary>
    private Transform Particle_Appear;

    #endregion

    #region private fields
    /// <summary>
    /// bombs created by the BOSS
    /// List<Bomb>
    /// </summary>
    private List<Bomb> bombList = new List<Bomb>();

    /// <summary>
    /// Dictionary<string,Bomb>
    /// </summary>
    private Dictionary<string, Bomb> bombPrefabs = new Dictionary<string, Bomb>();

    /// <summary>
    /// Dictionary<string,List<Bomb>>
    /// </summary>
    private Dictionary<string, List<Bomb>> bombPool = new Dictionary<string, List<Bomb>>();

    #endregion
    #region events
    /// <summary>
    /// trans must be cached before init, because init and setState reach every child and the
    /// position through it.
    /// </summary>
    private void Start()
    {
        trans = transform;
        init();
    }

    private void Update()
    {
        // While paused the boss stops following the hero, so it stays where it was on the last
        // unpaused frame.
        if (GameUI.pauseGame)
            return;
        // Every state except Provocation (and unknown values) re-runs Move each frame, so in
        // Provocation the boss stays fixed in the world while the hero moves on.
        switch(BossState)
        {
            case Boss.State.Appear:
                Move();
            break;
            case Boss.State.Attack:
                Move();
            break;
            case Boss.State.DoPose:
                DoPose();
                Move();
            break;
            case Boss.State.Laugh:
                Move();
            break;
            case Boss.State.Hurted:
                Move();
            break;
            case Boss.State.Dead:
                Move();
            break;
            case Boss.State.Fly:
                DoFly();
                Move();
            break;
            case Boss.State.Stab:
                Move();
            break;
            case Boss.State.RunAway:
                Move();
            break;
            case Boss.State.Provocation:
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Needs children named "Hurt", "Leave", "Appear" and "Mirrorman" under the root, since each
    /// Find result is used at once.
    /// </summary>
    public void init()
    {
        instance = this;
        trans.gameObject.SetActive(true);
        // The HP set in the inspector becomes the full value.
        MAX_HP = HP;

        Particle_Hurt = trans.Find("Hurt");
        Particle_Leave = trans.Find("Leave");
        Particle_Appear = trans.Find("Appear");

        Particle_Hurt.gameObject.SetActive(false);
        Particle_Leave.gameObject.SetActive(false);
        Particle_Appear.gameObject.SetActive(false);
        // Called last, because the Appear branch turns on Particle_Appear, which must already be
        // found.
        setState(Boss.State.Appear);           
    }

    /// <summary>
    /// Runs 1.5 s after Appear through Invoke by name, so renaming it silently stops the model from
    /// showing.
    /// </summary>
    private void ParticleAppearOver()//这个不能简单的设置为coroutine函数，因为排列顺序暂时设置不了
    {
        trans.Find("Mirrorman").gameObject.SetActive(true);
        Particle_Appear.gameObject.SetActive(false);
        animation.Play("Appear");
    }

    /// <summary>
    /// Runs 2 s after Hurted and sends the boss back to Fly.
    /// </summary>
    private void ParticleHurtOver()
    {
        Particle_Hurt.gameObject.SetActive(false);
        setState(Boss.State.Fly);
    }

    /// <summary>
    /// Runs 2 s after RunAway, once the leave particle has played.
    /// </summary>
    private void ParticleLeaveOver()
    {
        Particle_Leave.gameObject.SetActive(false);
        destroy();
    }

    /// <summary>
    /// Setting Boss State
    /// </summary>
    /// <param name="s"></param>
    public void setState(Boss.State s)
    {
        // Stored before the switch, so states with no actions are still recorded and read by
        // Update.
        BossState = s;
        switch (s)
        { 
            case Boss.State.Appear:
                GameUI._instance.ShowBoss(GameUI.BossList.Max);
                Particle_Appear.gameObject.SetActive(true);

                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound(17);

                // Turns the boss to face the hero: hero yaw 30 gives boss yaw 210.
                Vector3 refrot = Game.instance.hero.trans.eulerAngles;
                trans.eulerAngles = refrot + new Vector3(0, 180, 0);

                // Places the boss ahead along the hero's facing: hero at the origin facing +z with
                // AppearDisranceToSpiderMan 10 puts the boss at (0, 0, 10).
                trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * AppearDisranceToSpiderMan;
                Vector3 pos = trans.position;
                // Height is rebuilt rather than taken from the hero, in the same way as Move, so
                // there is no jump when Move takes over.
                pos.y = Height + Hero.curSceneY + fly_y;
                trans.position = pos;

                // The model stays hidden while the appear particle plays; ParticleAppearOver shows
                // it again.
                trans.Find("Mirrorman").gameObject.SetActive(false);
                Invoke("ParticleAppearOver", 1.5f);
            break;
            case Boss.State.Attack:
            break;
            case Boss.State.DoPose:
                animation.Play("FlyPose");
            break;
            case Boss.State.Laugh:
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound(19);
            break;
            // Stop runs first so the Hurt clip starts from its beginning whatever was playing.
            case Boss.State.Hurted:
                animation.Stop();
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound(18);
                animation.Play("Hurt");
                Particle_Hurt.gameObject.SetActive(true);   
                Invoke("ParticleHurtOver",2);
            break;
            case Boss.State.Dead:
                // destroy clears the static instance, so nothing may use Mirroman.instance after
                // this branch.
                animation.Stop();
                Game.instance.goblinDead();
                destroy();
            break;
            case Boss.State.Fly:
                animation.Play("Fly");
            break;
            case Boss.State.Stab:
            break;
            /// 逃跑触发
            case Boss.State.RunAway:
                // Calls both eManDead and goblinDead, hides the model and leaves destruction to
                // ParticleLeaveOver 2 s later.
                Game.instance.eManDead();
                animation.Stop();
                Game.instance.goblinDead();
                Particle_Leave.gameObject.SetActive(true);
                trans.Find("Mirrorman").gameObject.SetActive(false);
                Invoke("ParticleLeaveOver",2);
            break;
            case Boss.State.Provocation:
                animation.Play("Provocation");
            break;
            default:
            break;
        }
    }
    
    /// <summary>
    /// Same formula as the Appear placement but with DistenceToSpiderMan, repeated each frame so
    /// the distance holds as the hero moves; the rotation is not updated here and keeps the value
    /// set in Appear.
    /// </summary>
    private void Move()
    {
        /// 自身位置
        trans.position = Game.instance.hero.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * DistenceToSpiderMan;
        Vector3 pos = trans.position;
        pos.y = Height + Hero.curSceneY + fly_y;
        trans.position = pos;
    }

    private void DoAttack()
    {
        
    }

    private void DoPose()
    { 
    }

    /// <summary>
    /// Entering Fly through setState plays the "Fly" clip.
    /// </summary>
    public void Appear()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }
    
    private void DoFly()
    { 
    }

    /// <summary>
    /// Restarts the Fly clip without changing BossState.
    /// </summary>
    public void Fly()
    {
        animation.Stop();
        animation.Play("Fly");
    }

    /// <summary>
    /// Leaves the pose and returns to the Fly state.
    /// </summary>
    public void FlyPose()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }

    public void  AttackRight()
    {
        // bt must have been set by TriAttack first.
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(15);

        // The target starts at the trigger and shifts sideways along the hero's rotation by the
        // first set flag: AttackLeft -2.67, AttackMid 0, AttackRight +2.67. If no flag is set, the
        // trigger position itself is the target.
        Vector3 ppos = bt.trans.position;
        if(bt.AttackLeft)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0, 0);
        else if(bt.AttackMid)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(0, 0, 0);
        else if (bt.AttackRight)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0, 0);

        // The spawn point is the boss position, plus Group's offset turned by the boss rotation,
        // plus the right-hand config offset turned by the hero rotation.
        createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_RIGHT_POSITION_TO_BOSS, ppos);
    }

    /// <summary>
    /// Ends the right-hand throw and returns to Fly.
    /// </summary>
    public void AttackRightOver()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }

    /// <summary>
    /// 一路攻击
    /// </summary>
    public void AttackLeft()
    {
        // Same targeting as AttackRight; only the spawn offset differs and uses the left-hand
        // config value.
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(15);

        Vector3 ppos = bt.trans.position;
        if (bt.AttackLeft)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0, 0);
        else if (bt.AttackMid)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(0, 0, 0);
        else if (bt.AttackRight)
            ppos += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0, 0);

        createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_LEFT_POSITION_TO_BOSS, ppos);
    }

    /// <summary>
    /// Ends the left-hand throw and returns to Fly.
    /// </summary>
    public void AttackLeftOver()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }

    /// <summary>
    /// 两路攻击
    /// </summary>
    public void AttackDouble()
    {
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(15);
        // Two balls go to the two lanes other than the first lane whose flag is false. Left clear
        // gives mid and +2.67, mid clear gives -2.67 and +2.67, right clear gives -2.67 and mid.
        // If all three flags are set, no bomb is made.
        Vector3 ppos = bt.trans.position;
        if (!bt.AttackLeft)
        {
            ppos += Game.instance.hero.trans.localRotation * new Vector3(0, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_RIGHT_POSITION_TO_BOSS, ppos);

            // ppos is reset to the trigger so the second offset is not added on top of the first.
            ppos = bt.trans.position;
            ppos += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_LEFT_POSITION_TO_BOSS, ppos);
        }
        else if (!bt.AttackMid)
        {
            ppos += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_RIGHT_POSITION_TO_BOSS, ppos);

            ppos = bt.trans.position;
            ppos += Game.instance.hero.trans.localRotation * new Vector3(2.67f, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_LEFT_POSITION_TO_BOSS, ppos);
        }
        else if (!bt.AttackRight)
        {
            ppos += Game.instance.hero.trans.localRotation * new Vector3(-2.67f, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_RIGHT_POSITION_TO_BOSS, ppos);

            ppos = bt.trans.position;
            ppos += Game.instance.hero.trans.localRotation * new Vector3(0, 0, 0);
            createBomb(trans.position + trans.localRotation * Group.localPosition + Game.instance.hero.trans.localRotation * GameConfig.LIGHT_INIT_LEFT_POSITION_TO_BOSS, ppos);
        }
    }

    /// <summary>
    /// Ends the double throw and returns to Fly.
    /// </summary>
    public void AttackDoubleOver()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }

    /// <summary>
    /// Clears the clip and returns to Fly.
    /// </summary>
    public void Hurt()
    {
        animation.Stop();
        setState(Boss.State.Fly);
    }

    /// <summary>
    /// Reuses the first listed bomb whose visiable is false. A new one is loaded and added only
    /// when every listed bomb is visiable, so bombList grows only as far as the number of bombs in
    /// flight at once.
    /// </summary>
    private void createBomb(Vector3 pos, Vector3 endpos)
    {
        int bomblength = bombList.Count;
        for (int i = 0; i < bomblength;++i )
        {
            if (!bombList[i].visiable)
            {
                bombList[i].init(pos, endpos, Bomb.BombType.lightball);
                return;
            }
        }
        Bomb b = getBomb("BOSS/Lightningball");
        b.init(pos, endpos, Bomb.BombType.lightball);
        bombList.Add(b);
    }

    /// <summary>
    /// 获取道具
    /// </summary>
    /// <param name="bombname"></param>
    public Bomb getBomb(string bombname)
    {
        // Takes the last pooled bomb for this name if there is one; otherwise it loads the prefab
        // once, caches it in bombPrefabs and instantiates a copy.
        Bomb bomb = null;
        List<Bomb> bombs = null;
        if (bombPool.ContainsKey(bombname))
        {
            bombs = bombPool[bombname];
            int bomlength = bombs.Count;
            if (bomlength > 0)
            {
                // Takes from the end so RemoveAt does not shift the list.
                bomb = bombs[bomlength - 1];
                bombs.RemoveAt(bomlength - 1);
            }
        }

        if (bomb == null)
        {
            if (!bombPrefabs.ContainsKey(bombname))
            {
                bombPrefabs.Add(bombname, Resources.Load<Bomb>(bombname));
            }

            bomb = (Bomb)GameObject.Instantiate(bombPrefabs[bombname]);
        }
        // Both reused and new bombs get the resource path as their name and are activated.
        bomb.name = bombname;
        bomb.gameObject.SetActive(true);

        return bomb;
    }
    /// <summary>
    /// 二段攻击
    /// </summary>
    public void AttackFly()
    {
        // Plays AttackNear and slides Group over 0.5 s to x = -2.67 * Hero.roadIdx: road 1 gives
        // -2.67, road -1 gives 2.67. Its z goes back to groupz.
        animation.Stop();
        animation.Play("AttackNear");
        GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * Hero.roadIdx, 0, groupz), 0f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(c => { });
    }

    public void AttackNear()
    {
        // Chains to the next clip of the fly-attack sequence.
        animation.Stop();
        animation.Play("AttackRetreat");
    }

    public void AttackPrepare()
    {
        // First step of the fly attack: Group moves over 0.5 s to the hero's road and to
        // DistenceToSpiderMan in z. Its y of 1 - Height is -2 when Height is 3.
        animation.Stop();
        animation.Play("AttackFly");
        GoKitLite.instance.localPositionTo(Group, 0.5f, new Vector3(-2.67f * Hero.roadIdx, 1 - Height, DistenceToSpiderMan), 0f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(b => { });
    }

    public void AttackRetreat()
    {
        // Chains to the Skydive clip.
        animation.Stop();
        animation.Play("Skydive");
    }

    public void Skydive()
    {
        // Hides the Box002 child under Group.
        Group.Find("Box002").gameObject.SetActive(false);
        animation.Stop();
        animation.Play("Fly");

        // Set directly, not through setState; the Attack branch there has no actions, so the
        // result is the same.
        BossState = Boss.State.Attack;
    }

    /// <summary>
    /// 挑衅
    /// </summary>
    public void Provocation()
    { 
    }

    /// <summary>
    /// 逃跑
    /// </summary>
    public void RunAway()
    { 
    }

    /// <summary>
    /// 真身，心魔死亡后，立即删除该对象
    /// </summary>
    public void destroy()
    {
        // Hides the boss UI, destroys every bomb in the list and then the boss object. It runs
        // from Dead at once, or from RunAway after the leave particle.
        GameUI._instance.HideBoss();
        foreach (Bomb b in instance.bombList)
            b.destroy();

        Destroy(instance.trans.gameObject);
        instance = null;
    }

    public void TriAttack(BombTrigger b)
    {
        // Kept for the attack methods, which read its position and lane flags when they are
        // called.
        bt = b;
        setState(Boss.State.Attack);

        switch (bt.Road)
        {
            case BombTrigger.AttackRoad.OneRoad:
                // Random.Range with ints excludes the upper bound, so this is a 50/50 choice
                // between 0 and 1. Road kinds other than these two set Attack but play no clip.
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    animation.Play("AttackLeft");
                }
                else
                {
                    animation.Play("AttackRight");
                }
            break;
            case BombTrigger.AttackRoad.TwoRoad:
                animation.Play("AttackDouble");
            break;
        }
    }

    public void AddNegative()
    {
        ++Negative;
    }

    public void AddPositive()
    {
        ++Positive;
    }
    #endregion
}
