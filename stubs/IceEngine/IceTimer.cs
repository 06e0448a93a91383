// Stand-in for IceTimer (in-house framework): a delayed or repeated call run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IceTimer
{
    // After `delay` seconds, calls onTick(n) (n = 1..repeatCount, every `delay` seconds), then onComplete after the last one.
    public static void Start(float delay, int repeatCount, Action<int> onTick, Action onComplete)
    {
        if (_host == null) _host = new GameObject("IceTimer").AddComponent<Host>();
        _host.timers.Add(new Timer { delay = delay, left = delay, count = Math.Max(1, repeatCount), onTick = onTick, onComplete = onComplete });
    }

    static Host _host;

    class Timer
    {
        public float delay, left;
        public int count, done;
        public Action<int> onTick;
        public Action onComplete;
    }

    sealed class Host : MonoBehaviour
    {
        public readonly List<Timer> timers = new List<Timer>();

        void Update()
        {
            foreach (Timer t in timers.ToArray())
            {
                t.left -= Time.deltaTime;
                while (t.left <= 1e-5f && t.done < t.count)
                {
                    t.done++;
                    t.left += t.delay;
                    if (t.onTick != null) t.onTick(t.done);
                    if (t.done == t.count)
                    {
                        timers.Remove(t);
                        if (t.onComplete != null) t.onComplete();
                    }
                }
            }
        }
    }
}
