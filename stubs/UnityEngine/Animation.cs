// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent (engine): playing state and time, clip events; no sampling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public Object objectReferenceParameter;
        public AnimationState animationState { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> evs = new List<AnimationEvent>();
        public AnimationClip() { name = ""; }
        public float length { get; set; } = 1f; // settable for the start; a blank clip lasts one second
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events
        {
            get => evs.ToArray();
            set { evs.Clear(); if (value != null) foreach (AnimationEvent e in value) AddEvent(e); }
        }
        public void AddEvent(AnimationEvent e)
        {
            int i = evs.Count;
            while (i > 0 && evs[i - 1].time > e.time) i--;
            evs.Insert(i, e);
        }
        internal List<AnimationEvent> Events => evs;
    }

    public sealed class AnimationState
    {
        internal readonly Animation owner;
        internal bool ending, fresh;
        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner; this.name = name; this.clip = clip;
            wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
        }
        public string name { get; set; }
        public AnimationClip clip { get; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip { get; set; }
        WrapMode wm;
        [SerializeField] List<AnimationClip> clipList = new List<AnimationClip>();
        [SerializeField] List<string> clipNames = new List<string>();
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] readonly List<AnimationState> order = new List<AnimationState>();

        public WrapMode wrapMode
        {
            get => wm;
            set { wm = value; foreach (AnimationState s in order) s.wrapMode = value; }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            clipList.Add(c);
            clipNames.Add(newName);
            if (states.TryGetValue(newName, out AnimationState old)) order.Remove(old);
            states.Remove(newName);
        }

        // A name that nothing registered gets a blank one-second clip without events.
        public AnimationState this[string n] => State(n, true);
        /// <summary>
        /// Unity's indexer gives null for a name that no clip or state has, but this stub makes a
        /// blank clip for it, so such a name always yields a state.
        /// </summary>
        AnimationState State(string n, bool create)
        {
            if (n == null) return null;
            if (states.TryGetValue(n, out AnimationState s)) return s;
            AnimationClip c = null;
            int i = clipNames.LastIndexOf(n);
            if (i >= 0) c = clipList[i];
            else if (clip != null && clip.name == n) c = clip;
            else if (!create) return null;
            if (c == null)
            {
                c = new AnimationClip { name = n };
                clipList.Add(c);
                clipNames.Add(n);
            }
            s = new AnimationState(this, n, c);
            states[n] = s;
            order.Add(s);
            return s;
        }
        public IEnumerator GetEnumerator()
        {
            foreach (string n in clipNames.ToArray()) State(n, false);
            return order.ToArray().GetEnumerator();
        }

        public bool isPlaying => order.Exists(s => s.enabled);
        public bool IsPlaying(string n) => states.TryGetValue(n, out AnimationState s) && s.enabled;

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        // Stops the others (same layer, or all); a state already playing goes on without rewinding.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = State(animation, true);
            foreach (AnimationState o in order.ToArray())
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
            if (!s.enabled) { s.enabled = true; s.fresh = true; s.ending = false; }
            // Always true, since State makes any missing clip; Unity's Play returns false when the
            // named animation does not exist.
            return true;
        }
        /// <summary>
        /// These three overloads start the animation at once, with no blend and fadeLength ignored;
        /// Unity's CrossFade fades the other states out over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);

        public void Stop() { foreach (AnimationState s in order) StopState(s); }
        public void Stop(string n) { if (states.TryGetValue(n, out AnimationState s)) StopState(s); }
        static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; s.ending = false; s.fresh = false; }

        // One frame: time advances by dt * speed. A Once clip that reaches its end holds it for that frame and stops
        // at the next; Loop wraps; ClampForever holds. Events passed on the way are sent to the object's scripts.
        internal void Tick(float dt)
        {
            foreach (AnimationState s in order.FindAll(x => x.enabled)) // not the ones that events start now
            {
                if (!s.enabled) continue;
                if (s.ending) { StopState(s); continue; }
                float len = s.length, prev = s.time, t = prev + dt * s.speed;
                bool fresh = s.fresh;
                s.fresh = false;
                // PingPong is handled like Loop here: time keeps rising and events wrap at each
                // clip length, whereas Unity plays the clip back and forth.
                bool loop = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong;
                if (!loop && s.wrapMode != WrapMode.ClampForever)
                {
                    if (t >= len && s.speed > 0f) { t = len; s.ending = true; }
                    else if (t <= 0f && s.speed < 0f) { t = 0f; s.ending = true; }
                }
                s.time = t;
                List<AnimationEvent> fire = Crossed(s.clip.Events, prev, t, len, loop, fresh);
                foreach (AnimationEvent e in fire)
                {
                    if (!s.enabled || !Alive(this)) break;
                    Send(s, e);
                }
            }
        }

        // Events whose time lies between prev and t (start included on the first frame), in playing order.
        static List<AnimationEvent> Crossed(List<AnimationEvent> evs, float prev, float t, float len, bool loop, bool fresh)
        {
            var r = new List<(float, AnimationEvent)>();
            if (evs.Count == 0 || t == prev && !fresh) return new List<AnimationEvent>();
            float lo = Math.Min(prev, t), hi = Math.Max(prev, t);
            bool fwd = t >= prev;
            int k0 = 0, k1 = 0;
            if (loop && len > 0f) { k0 = (int)Math.Floor(lo / len) - 1; k1 = (int)Math.Floor(hi / len); }
            for (int k = k0; k <= k1; k++)
                foreach (AnimationEvent e in evs)
                {
                    if (!loop && (e.time < 0f || e.time > len)) continue;
                    float at = k * len + e.time;
                    bool inside = fwd ? (at > prev || fresh && at >= prev) && at <= t : (at < prev || fresh && at <= prev) && at >= t;
                    if (inside && !r.Exists(x => x.Item1 == at && x.Item2 == e)) r.Add((at, e));
                }
            r.Sort((a, b) => fwd ? a.Item1.CompareTo(b.Item1) : b.Item1.CompareTo(a.Item1));
            return r.ConvertAll(x => x.Item2);
        }

        void Send(AnimationState s, AnimationEvent e)
        {
            e.animationState = s;
            bool any = false;
            foreach (Component c in gameObject.comps.ToArray())
            {
                if (!(c is MonoBehaviour) || !Alive(c)) continue;
                MethodInfo[] ms = Messages.Find(c.GetType(), e.functionName ?? "");
                if (ms.Length == 0) continue;
                any = true;
                MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == 1) ?? ms[0];
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new[] { pt == typeof(AnimationEvent) ? e : pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter
                        : pt == typeof(string) ? e.stringParameter : (object)e.objectReferenceParameter };
                }
                try { m.Invoke(c, args); }
                catch (TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); }
                catch (ArgumentException x) { Debug.LogException(x); }
            }
            if (!any) Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
        }
    }

    /// <summary>
    /// Empty here; Unity's Animator has the state-machine controls (parameters, Play, SetTrigger
    /// and the rest), and none of them exist on this stub.
    /// </summary>
    public class Animator : Behaviour { }
}
