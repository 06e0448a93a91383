/*
 * A battery pickup that reacts to its first hit by flying either at the Mirroman boss or forward
 * out of play. The hit is scored and the flight starts 0.1 seconds later. Update moves it a little
 * each frame. When it arrives, it is parked above the camera, and a boss hit costs the boss one
 * HP. Reset restores its position and flags.
 */
using UnityEngine;

public class Battery : MonoBehaviour {

    public Electrode Pole;
    [HideInInspector]
    public Transform trans;
    /// <summary>
    /// Position captured in Start, which Reset puts back.
    /// </summary>
    private Vector3 localPos;
    private bool doHitBoss, isHitted, isKickOut;
    private Vector3 kickOutPos;

    private bool isActive = true;

    private void Start()
    {
        trans = transform;
        localPos = transform.localPosition;

        // Adds itself to the Scene on the root object, if one exists; the Contains check keeps
        // duplicates out of batteries.
        Scene scene = ((transform.root).GetComponent(typeof(Scene))) as Scene;
        if (scene != null && !scene.batteries.Contains(this))
        {
            scene.batteries.Add(this);
        }
    }

    public void Reset()
    {
        isHitted = false;
        isKickOut = false;
        isActive = true;
        this.transform.localPosition = localPos;
        transform.gameObject.SetActive(true);
    }

    #region 碰撞处理
    void OnTriggerEnter(Collider collision)
    {
        // A collider named Cycle only reactivates the battery; it skips the isHitted check and
        // scores nothing.
        if (collision.name.Equals("Cycle"))
        {
            isActive = true;
            transform.gameObject.SetActive(true);
            return;
        }

        if (isHitted)
        {
            return;
        }
        // From here on, hits are ignored until Reset clears isHitted.
        isHitted = true;

        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(35);
        }

        GameUI._instance.UpdateRewardScore(50);

        // With no boss, or a boss running away, the battery is kicked away; otherwise it flies at
        // the boss.
        if (Mirroman.instance==null || Mirroman.instance.BossState == Boss.State.RunAway)
        {
            Invoke("KickOut", 0.1f);
            Game.instance.hero.showHitBomb();
            // Target lies 50 units along the hero's facing and 20 up; with identity rotation from
            // the origin that is (0, 20, 50).
            kickOutPos = trans.position + Game.instance.hero.trans.localRotation * Vector3.forward *50 + 
                         new Vector3(0, 20, 0); 
        }
        else
        {
            Invoke("HitBoss", 0.1f);
            Game.instance.hero.showHitBomb();
        }
    }

    void Update ()
    {
        if (GameUI.pauseGame)
        {
            return;
        }

        move();
    }

    void HitBoss()
    {
        doHitBoss = true;
    }

    void KickOut()
    {
        isKickOut = true;
    }

    void move()
    {
        if (doHitBoss && Mirroman.instance.BossState != Boss.State.RunAway)
        {
            Vector3 newPos = trans.position;
            // Lerp by deltaTime times 20 closes a share of the remaining gap each frame, so the
            // battery slows near the target; the squared-distance check below 5, about 2.24 units,
            // ends the flight.
            newPos = Vector3.Lerp(newPos, Mirroman.instance.trans.position + Mirroman.instance.trans.localRotation * Mirroman.instance.Group.localPosition, Time.deltaTime * 20);
            trans.position = newPos;
            if ((newPos - (Mirroman.instance.trans.localPosition + Mirroman.instance.trans.localRotation * Mirroman.instance.Group.localPosition)).sqrMagnitude < 5)
            {
                doHitBoss = false;
                // Parks the battery 50 units above the main camera rather than disabling it.
                trans.position = Game.mainCamTrans.position + new Vector3(0, 50, 0);

                Mirroman.instance.HP--;
                if (Mirroman.instance.HP > 0)
                {
                    Mirroman.instance.setState(Boss.State.Hurted);
                }
                else
                {
                    GameUI._instance.UpdateCardLevel(2);

                    //加分
                    GameUI._instance.UpdateRewardScore(10000);

                    Mirroman.instance.setState(Boss.State.RunAway);
                }

                // The bar takes HP as a fraction, e.g. 2 of 3 gives about 0.67.
                GameUI._instance.SetBossHP((float)Mirroman.instance.HP / Mirroman.instance.MAX_HP);
            }
        }
        else if (isKickOut)
        {
            Vector3 newPos = trans.position;
            newPos = Vector3.Lerp(newPos, kickOutPos, Time.deltaTime * 5);
            trans.position = newPos;
            if ((newPos - (kickOutPos)).sqrMagnitude < 5)
            {
                isKickOut = false;
                trans.position = Game.mainCamTrans.position + new Vector3(0, 50, 0);
            }
        }

    }

    #endregion

    public enum Electrode
    {
        Negative,
        Positive,
    }
}
