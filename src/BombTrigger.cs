/*
 * Fires one boss action, once, when the hero comes within range. Awake records the placement,
 * registers the trigger with the root Scene and disables it, so Update does not run until the
 * scene calls Reset. BossName chooses whether Boss.instance or Mirroman.instance is driven. An
 * Attack action passes this trigger to TriAttack; any other listed state is applied through
 * setState.
 */
using UnityEngine;

public class BombTrigger : MonoBehaviour
{
    public GameUI.BossList BossName = GameUI.BossList.Harry;

    public Transform trans;

    /// <summary>
    /// Compared with a squared distance, so this is the radius squared: 100 means 10 units.
    /// </summary>
    public float ActiveDis;

    public Boss.State DoAction = Boss.State.Attack;

    public AttackRoad Road;
    public bool AttackLeft;
    public bool AttackMid;
    public bool AttackRight;

    /// <summary>
    /// Cleared on firing and restored only by Reset, so each trigger acts once per reset.
    /// </summary>
    private bool isActive = true;
    private Vector3 originPos;
    private Vector3 originAngle;
    private Scene scene;

    public enum AttackRoad
    {
        OneRoad = 0,
        TwoRoad = 1
    }

    void Awake()
    {
        trans = transform;
        isActive = true;
        originPos = trans.localPosition;
        originAngle = trans.localEulerAngles;
        scene = trans.root.GetComponent<Scene>();
        if (scene != null && !scene.bombTriggers.Contains(this))
        {
            scene.bombTriggers.Add(this);
        }
        // Stays off until Reset enables it.
        this.enabled = false;
    }

    public void Reset()
    {
        isActive = true;
        trans.localPosition = originPos;
        trans.localEulerAngles = originAngle;
        this.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Fires only while the boss still has hit points and is not running away.
        if (BossName == GameUI.BossList.Harry && isActive && Vector3.SqrMagnitude(Game.instance.hero.trans.position - trans.position) <= ActiveDis && Boss.instance != null && Boss.instance.BossState != global::Boss.State.RunAway && Boss.instance.HP > 0)
        {
            isActive = false;

            if (Boss.instance != null)
            {
                // Any DoAction not listed here uses up the trigger without doing anything.
                switch (DoAction)
                {
                    case Boss.State.Attack:
                        Boss.instance.TriAttack(this);
                        break;
                    case Boss.State.Appear:
                    case Boss.State.DoPose:
                    case Boss.State.Laugh:
                    case Boss.State.Hurted:
                    case Boss.State.Dead:
                    case Boss.State.Fly:
                    case Boss.State.Stab:
                    case Boss.State.RunAway:
                        Boss.instance.setState(DoAction);
                        break;
                }
            }
        }
        else if (BossName == GameUI.BossList.Max && isActive && Vector3.SqrMagnitude(Game.instance.hero.trans.position - trans.position) <= ActiveDis && Mirroman.instance != null && Mirroman.instance.BossState != global::Boss.State.RunAway && Mirroman.instance.HP > 0)
        {
            // Same as the Harry branch, aimed at Mirroman, with no separate null check before the
            // switch.
            isActive = false;
                switch (DoAction)
                {
                    case Boss.State.Attack:
                        Mirroman.instance.TriAttack(this);
                        break;
                    case Boss.State.Appear:
                    case Boss.State.DoPose:
                    case Boss.State.Laugh:
                    case Boss.State.Hurted:
                    case Boss.State.Dead:
                    case Boss.State.Fly:
                    case Boss.State.Stab:
                    case Boss.State.RunAway:
                        Mirroman.instance.setState(DoAction);
                        break;
                }
        }
    }
}
