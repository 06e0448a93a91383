// Stand-in for the tween kit's GoKitLite: position/scale/rotation/property/custom tweens with delay, easing and completion handler, ticked by its own behaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public class GoKitLite : MonoBehaviour
    {
        internal enum Kind { LocalPosition, Position, Scale, LocalRotation, Property, Action }

        public class Tween
        {
            public int id;
            internal Kind kind;
            internal Transform trans;
            internal float duration, delay, elapsed;
            internal Func<float, float, float> ease;
            internal bool isRelative, isFrom, started, alive = true;
            internal Vector3 value, from, to;
            internal Quaternion fromQ, toQ;
            internal TweenPropertyLite property;
            internal Action<Transform, float> action;
            internal Action<Transform> onComplete;

            public Tween setCompletionHandler(Action<Transform> handler)
            {
                onComplete = handler;
                return this;
            }

            public int getId() { return id; }

            internal bool targetGone()
            {
                if (kind != Kind.Property) return trans == null;
                UnityEngine.Object o = property.target as UnityEngine.Object;
                return o is not null && o == null; // an engine object that was destroyed
            }

            internal Transform handlerTransform()
            {
                if (kind != Kind.Property) return trans;
                Component c = property.target as Component;
                return c != null ? c.transform : null;
            }

            Vector3 current()
            {
                switch (kind)
                {
                    case Kind.LocalPosition: return trans.localPosition;
                    case Kind.Position: return trans.position;
                    default: return trans.localScale;
                }
            }

            void set(Vector3 v)
            {
                switch (kind)
                {
                    case Kind.LocalPosition: trans.localPosition = v; break;
                    case Kind.Position: trans.position = v; break;
                    default: trans.localScale = v; break;
                }
            }

            // "To": start = current, end = value (or current + value). "From": start = value (or current + value), end = current.
            internal void begin()
            {
                started = true;
                if (kind == Kind.Property) { property.prepare(); return; }
                if (kind == Kind.Action) return;
                if (kind == Kind.LocalRotation)
                {
                    Quaternion cur = trans.localRotation;
                    Quaternion given = isRelative ? cur * Quaternion.Euler(value) : Quaternion.Euler(value);
                    if (isFrom) { fromQ = given; toQ = cur; } else { fromQ = cur; toQ = given; }
                }
                else
                {
                    Vector3 cur = current();
                    Vector3 given = isRelative ? cur + value : value;
                    if (isFrom) { from = given; to = cur; } else { from = cur; to = given; }
                }
            }

            internal void apply(float p)
            {
                switch (kind)
                {
                    case Kind.Property: property.apply(p); break;
                    case Kind.Action: action(trans, p); break;
                    case Kind.LocalRotation: trans.localRotation = p >= 1f ? toQ : Quaternion.Slerp(fromQ, toQ, p); break;
                    default: set(p >= 1f ? to : from + (to - from) * p); break;
                }
            }
        }

        static GoKitLite _instance;
        static int lastId;
        readonly List<Tween> tweens = new List<Tween>();

        public static GoKitLite instance
        {
            get
            {
                if (_instance == null) _instance = new GameObject("GoKitLite").AddComponent<GoKitLite>();
                return _instance;
            }
        }

        Tween add(Tween t)
        {
            t.id = ++lastId;
            if (t.ease == null) t.ease = global::GoKitLiteEasing.Linear.EaseNone;
            if (t.isFrom) { t.begin(); t.apply(0f); } // a "From" tween jumps to its start value at once
            tweens.Add(t);
            return t;
        }

        Tween vectorTween(Kind kind, Transform trans, float duration, Vector3 value, float delay, Func<float, float, float> ease, bool isRelative, bool isFrom)
        {
            return add(new Tween { kind = kind, trans = trans, duration = duration, value = value, delay = delay, ease = ease, isRelative = isRelative, isFrom = isFrom });
        }

        public Tween localPositionTo(Transform trans, float duration, Vector3 targetPosition, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.LocalPosition, trans, duration, targetPosition, delay, easeFunction, isRelativeTween, false); }

        public Tween localPositionFrom(Transform trans, float duration, Vector3 startPosition, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.LocalPosition, trans, duration, startPosition, delay, easeFunction, isRelativeTween, true); }

        public Tween positionTo(Transform trans, float duration, Vector3 targetPosition, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.Position, trans, duration, targetPosition, delay, easeFunction, isRelativeTween, false); }

        public Tween scaleTo(Transform trans, float duration, Vector3 targetScale, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.Scale, trans, duration, targetScale, delay, easeFunction, isRelativeTween, false); }

        public Tween scaleFrom(Transform trans, float duration, Vector3 startScale, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.Scale, trans, duration, startScale, delay, easeFunction, isRelativeTween, true); }

        public Tween localRotationTo(Transform trans, float duration, Vector3 targetEulers, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.LocalRotation, trans, duration, targetEulers, delay, easeFunction, isRelativeTween, false); }

        public Tween localRotationFrom(Transform trans, float duration, Vector3 startEulers, float delay = 0f, Func<float, float, float> easeFunction = null, bool isRelativeTween = false)
        { return vectorTween(Kind.LocalRotation, trans, duration, startEulers, delay, easeFunction, isRelativeTween, true); }

        public Tween propertyTween(TweenPropertyLite propertyTween, float duration, float delay = 0f, Func<float, float, float> easeFunction = null)
        { return add(new Tween { kind = Kind.Property, property = propertyTween, duration = duration, delay = delay, ease = easeFunction }); }

        // action gets the transform and the eased progress 0..1 each frame (1 on the last).
        public Tween customAction(Transform trans, float duration, Action<Transform, float> action, float delay = 0f, Func<float, float, float> easeFunction = null)
        { return add(new Tween { kind = Kind.Action, trans = trans, action = action, duration = duration, delay = delay, ease = easeFunction }); }

        public bool stopTween(int id, bool bringToCompletion)
        {
            Tween t = tweens.Find(x => x.id == id);
            if (t == null) return false;
            remove(t);
            if (bringToCompletion && !t.targetGone()) finish(t);
            return true;
        }

        void remove(Tween t)
        {
            t.alive = false;
            tweens.Remove(t);
        }

        static void finish(Tween t)
        {
            if (!t.started) t.begin();
            t.apply(1f);
            if (t.onComplete != null) t.onComplete(t.handlerTransform());
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray()) // handlers may add or stop tweens
            {
                if (!t.alive) continue;
                if (t.targetGone()) { remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                if (!t.started) t.begin();
                float run = t.elapsed - t.delay;
                if (run >= t.duration)
                {
                    remove(t);
                    finish(t);
                }
                else t.apply(t.ease(run, t.duration));
            }
        }
    }
}
