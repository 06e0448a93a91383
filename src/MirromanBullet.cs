/*
 * A homing projectile: each unpaused frame it faces its target and moves toward it. It damages the
 * hero on trigger contact unless Hero.flashState is set, and it hands itself back through
 * Game.recycleTrans on contact, on coming within one unit of the target, or after 2 s. reset must
 * be called on each reuse.
 */
using UnityEngine;
using System;

public class MirromanBullet : MonoBehaviour
{
    public float moveSpeed = 100;
    [HideInInspector]
    public Transform trans;

    private bool isHitted;
    private Transform target;
    private float delayTime;
    /// <summary>
    /// 缓存自身位置
    /// </summary>
    void Awake()
    {
        trans = transform;
    }

    /// <summary>
    /// Clears the hit flag and the lifetime so a recycled bullet starts fresh.
    /// </summary>
    public void reset(Transform targetObj, Vector3 initPos)
    {
        isHitted = false;
        delayTime = 0;
        target = targetObj;
        trans.position = initPos;
    }

    private void OnTriggerEnter(Collider collision)
    {
        // A "Cycle" collider recycles the bullet without damage, even after a hit.
        if (collision.name.Equals("Cycle"))
        {
            recycleSelf();
            return;
        }
        // Stops a recycled bullet from doing damage a second time.
        if (isHitted)
            return;

        //hero hitted
        if (!Hero.flashState)
        {
            if (PlayerData.isSoundOn)
                AudioPlayer.instance.playSound(5);

            Game.instance.heroHitObstacle(-1);
        }
        recycleSelf();     
        Game.instance.showBombEf(trans.position);
    }

    void Update()
    {
        if (GameUI.pauseGame)
        {
            return;
        }
        move();
    }

    /// <summary>
    /// 大铁球飞行轨迹
    /// </summary>
    private void move()
    {
        delayTime += Time.deltaTime;
        // The lifetime only counts unpaused time, because Update returns early while paused.
        if (delayTime > 2)
        {
            recycleSelf();
            return;
        }

        // With no target the bullet stays put until the 2 s limit recycles it.
        if (target != null)
        {
            trans.LookAt(target);
            trans.Translate(Global.VECTOR_FORWARD * moveSpeed * Time.deltaTime, Space.Self);

            // A squared distance under 1 means within one unit.
            if (Vector3.SqrMagnitude(trans.position - target.position) < 1)
            {
                if (PlayerData.isSoundOn)
                    AudioPlayer.instance.playSound(30);

                Game.instance.showBombEf(trans.position);

                recycleSelf();
            }
        }
    }

    private void recycleSelf()
    {
        isHitted = true;
        Game.instance.recycleTrans(trans);
    }
}
