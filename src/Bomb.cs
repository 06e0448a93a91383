/*
 * Handles a track object: red and lightball bombs are thrown into place by init and knock the hero
 * down on contact, while green bombs score and are sent back. Awake registers each bomb with the
 * Scene on its root so the scene can reach it. On a green hit, a delayed Invoke sets a flag; move
 * then either steers the bomb each frame toward the boss, costing it one hit point, or throws it
 * forward and up when no boss is active. When it arrives, the bomb is parked 50 units above the
 * main camera instead of being destroyed. Nothing moves while GameUI.pauseGame is set.
 */
using UnityEngine;
using Prime31.GoKitLite;
using System;

public class Bomb : MonoBehaviour
{
    public Transform trans;
    public float moveSpeed;
    public float rotateSpeed;
    public float hitBossSpeed;
    public BombType type;
    public float fallDistenceZ;
    public float height;

    /// <summary>
    /// Blocks any second trigger reaction until init or Reset clears it.
    /// </summary>
    private bool isHitted = false;

    public bool visiable = true;
    private bool doHitBoss = false;
    private Vector3 startLocalPos;
    private Vector3 kickOutPos;
    private bool isKickOut = false;
    private Transform Boom;
    private Transform Hole;

    public enum BombType { red = 0, green = 1, lightball = 2 };

    void Awake()
    {
        trans = transform;
        // Saved so Reset can put a parked bomb back where it was placed.
        startLocalPos = trans.localPosition;
        Scene scene = trans.root.GetComponent<Scene>();
        if (scene != null && !scene.bombs.Contains(this))
        {
            scene.bombs.Add(this);
        }
    }

    public void Reset()
    {
        isHitted = false;
        isKickOut = false;
        transform.localPosition = startLocalPos;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameUI.pauseGame)
            return;
        move();
    }

    private void move()
    {
        // Homing stops as soon as the boss is running away, which happens when its last hit point
        // is taken.
        if (doHitBoss == true && type == BombType.green && Boss.instance.BossState != Boss.State.RunAway)
        {
            Vector3 pos = trans.position;
            // The target is the boss position plus its Group offset rotated by the boss's local
            // rotation; each frame covers deltaTime*20 of the remaining gap, about a third at 60
            // frames per second.
            pos = Vector3.Lerp(pos, Boss.instance.trans.position + (Boss.instance.trans.localRotation * Boss.instance.Group.localPosition), Time.deltaTime * 20);
            trans.position = pos;
            // A squared distance under 5 means closer than about 2.24 units.
            if (Vector3.SqrMagnitude(pos - (Boss.instance.trans.localPosition + (Boss.instance.trans.localRotation * Boss.instance.Group.localPosition))) < 5f)
            {
                doHitBoss = false;
                // Parked out of view rather than destroyed, so destroy and Reset can still use the
                // object.
                trans.position = Game.mainCamTrans.position + new Vector3(0, 50, 0);
                Boss.instance.HP--;
                if (Boss.instance.HP > 0)
                    Boss.instance.setState(Boss.State.Hurted);
                else
                {
                    // The final hit awards a card level and 10000 points before the boss runs
                    // away.
                    GameUI._instance.UpdateCardLevel(1);
                    GameUI._instance.UpdateRewardScore(10000);
                    Boss.instance.setState(Boss.State.RunAway);
                }
                // MAX_HP is a float, so the ratio is a float division.
                GameUI._instance.SetBossHP(Boss.instance.HP / Boss.instance.MAX_HP);

            }
        }
        else if (isKickOut == true)
        {
            Vector3 pos = trans.position;
            // A slower lerp than the boss path (factor 5) gives a visible arc toward kickOutPos.
            pos = Vector3.Lerp(pos, kickOutPos, Time.deltaTime * 5);
            trans.position = pos;
            if (Vector3.SqrMagnitude(pos - kickOutPos) < 5f)
            {
                isKickOut = false;
                trans.position = Game.mainCamTrans.position + new Vector3(0, 50, 0);
            }
        }
    }

    public void init(Vector3 startpos, Vector3 endpos, BombType b)
    {
        // The b argument only chooses how the bomb is launched; destroy and OnTriggerEnter go by
        // the type field.
        this.trans = this.transform;
        visiable = true;
        isHitted = false;
        doHitBoss = false;
        this.trans.position = startpos;

        if (b == BombType.red)
        {

            // A red bomb takes the hero's facing before it is thrown.
            this.trans.localEulerAngles = Game.instance.hero.trans.localEulerAngles;

            Boom = trans.Find("Boom");
            Hole = trans.Find("Hole");

            Boom.animation.Stop();
            Boom.animation.Play("Run");
            Hole.gameObject.SetActive(false);
            Boom.gameObject.SetActive(true);

            trans.Find("explosion").gameObject.SetActive(false);

            // Flies for 0.2 to 0.4 seconds with a circular ease-in; on arrival it swaps the bomb
            // model for the hole and explosion and shakes the camera.
            GoKitLite.instance.localPositionTo(this.trans, 0.2f + UnityEngine.Random.Range(0.0f, 0.2f), endpos, 0.0f, GoKitLiteEasing.Circular.EaseIn, false).setCompletionHandler(delegate(Transform param)
            {
                trans.Find("explosion").gameObject.SetActive(true);
                Hole.gameObject.SetActive(true);
                Boom.gameObject.SetActive(false);

                Hole.animation.Stop();
                Hole.animation.Play("Run");
                Game.instance.shakeCamera(new Vector2(0.1f, 0.1f));
            });
        }
        else if (b == BombType.lightball)
        {

            // A lightball lands height units above the requested point.
            endpos.y += height;
            this.trans.gameObject.SetActive(true);
            GoKitLite.instance.localPositionTo(this.trans, 0.3f, endpos, 0.0f, GoKitLiteEasing.Circular.EaseIn, false).setCompletionHandler(delegate(Transform param)
            {

            });
        }
    }

    public void destroy()
    {
        // Green bombs are kept, because they are parked and reused.
        if (type == BombType.red || type == BombType.lightball)
        {
            Destroy(this.trans.gameObject);
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Entering a collider named "Cycle" only marks the bomb hidden and does not use up its
        // hit.
        if (collision.name.Equals("Cycle"))
        {
            visiable = false;
            return;
        }

        if (isHitted) return;
        isHitted = true;
        // While Hero.flashState is set, a red or lightball hit does nothing but is still used up.
        if ((type == BombType.red || type == BombType.lightball) 
            && false == Hero.flashState
            )
        {
            Game.instance.hero.deadState = Hero.ANIM_STATE.Dead3;
            Game.instance.heroHitObstacle(-1);
            if (PlayerData.isSoundOn) AudioPlayer.instance.playSound(5);
        }
        else if (type == BombType.green)
        {
            if (PlayerData.isSoundOn) AudioPlayer.instance.playSound(35);
            GameUI._instance.UpdateRewardScore(50);
            // With no boss, or one running away, the bomb is kicked forward instead of homing.
            if (Boss.instance == null || Boss.instance.BossState == Boss.State.RunAway)
            {
                Invoke("KickOut", 0.1f);
                Game.instance.hero.showHitBomb();
                // Computed before the 0.1 s Invoke fires: 50 units along the hero's facing and 20
                // units up.
                kickOutPos = this.trans.position + Game.instance.hero.trans.localRotation * Vector3.forward * 50f + new Vector3(0, 20f, 0);
            }
            else
            {
                Invoke("HitBoss", 0.1f);
                Game.instance.hero.showHitBomb();
            }

        }
    }



    /// <summary>
    /// Called by name through Invoke, so renaming it silently breaks the delayed hit.
    /// </summary>
    private void HitBoss()
    {
        doHitBoss = true;
    }

    private void KickOut()
    {
        isKickOut = true;
    }
}
