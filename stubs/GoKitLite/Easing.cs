// Stand-in for the tween kit's easing equations and ready-made actions: easing maps (elapsed, duration) to a progress fraction.
using System;
using UnityEngine;

namespace GoKitLiteEasing
{
    public static class Linear
    {
        /// <summary>
        /// A duration of zero or less gives 1 here. The kit's linear equation divides t by d with
        /// no such check.
        /// </summary>
        public static float EaseNone(float t, float d) { return d > 0f ? t / d : 1f; }
    }

    public static class Circular
    {
        public static float EaseIn(float t, float d)
        {
            float p = Linear.EaseNone(t, d);
            return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - p * p));
        }

        public static float EaseOut(float t, float d)
        {
            float p = Linear.EaseNone(t, d) - 1f;
            return Mathf.Sqrt(Mathf.Max(0f, 1f - p * p));
        }
    }

    public static class Bounce
    {
        public static float EaseOut(float t, float d)
        {
            float p = Linear.EaseNone(t, d);
            if (p < 1f / 2.75f) return 7.5625f * p * p;
            if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }
    }

    public static class Elastic
    {
        public static float EaseOut(float t, float d)
        {
            float p = Linear.EaseNone(t, d);
            if (p <= 0f) return 0f;
            if (p >= 1f) return 1f;
            const float period = 0.3f;
            return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - period / 4f) * (2f * Mathf.PI) / period) + 1f;
        }
    }
}

namespace Prime31.GoKitLite
{
    public static class GoKitLiteActions
    {
        // Shakes the transform's local position by a random offset whose size ramps from magnitude down to 0; the offset is removed at the end.
        public static Action<Transform, float> shakePositionRamp(Transform trans, float magnitude)
        {
            Vector3 last = Vector3.zero;
            return (t, progress) =>
            {
                Vector3 offset = Vector3.zero;
                if (progress < 1f)
                {
                    float m = magnitude * (1f - progress);
                    offset = new Vector3(UnityEngine.Random.Range(-m, m), UnityEngine.Random.Range(-m, m), UnityEngine.Random.Range(-m, m));
                }
                t.localPosition += offset - last;
                last = offset;
            };
        }
    }
}
