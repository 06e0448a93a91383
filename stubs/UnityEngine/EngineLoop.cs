// Stand-in for the engine's player loop (engine): the frame loop that the start drives, the life cycle, Invoke, coroutines, Destroy; and UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        static volatile bool quit;
        public static bool QuitRequested => quit;
        internal static void RequestQuit() { quit = true; }

        const double Eps = 1e-5;
        static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Animation> animations = new List<Animation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static double time, realTime;
        internal static int frameCount;
        internal static float timeScale = 1f;
        static double fixedAcc;

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; public bool dead; }

        // Thread-safe: the action runs at the start of the next Step.
        public static void Post(Action a) => posts.Enqueue(a);

        // Outside work (an HTTP post) whose answer the next frame hands back: Step waits for it (at most 5 s of real
        // time), so a run does not depend on how fast the machine answers.
        static int outside;
        internal static void BeginOutside() => System.Threading.Interlocked.Increment(ref outside);
        internal static void EndOutside(Action answer) { posts.Enqueue(answer); System.Threading.Interlocked.Decrement(ref outside); }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n && !quit; i++) Step();
        }

        public static void Step()
        {
            float dt = FrameTime * timeScale;
            frameCount++;
            time += dt;
            realTime += FrameTime;
            // Unlike Unity, which never holds a frame back for a pending web request, each frame
            // here first waits, up to 5 s of real time, until every outside job has posted its
            // answer.
            System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref outside) <= 0, 5000);
            for (int n = posts.Count; n > 0 && posts.TryDequeue(out Action a); n--) Safe(a);

            // Start before the first frame of every awoken, enabled behaviour on an active object.
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !b.awoken || !Object.Alive(b) || !b.isActiveAndEnabled) continue;
                b.started = true;
                CallMessage(b, "Start");
            }
            fixedAcc += dt;
            // FixedUpdate uses the frame length as its fixed step. At timeScale 1 each frame
            // therefore gets exactly one FixedUpdate of 1/30 s. At timeScale 0.5, dt is 1/60, so
            // fixedAcc reaches 1/30 only every second frame. In Unity the fixed step is a separate
            // setting, 0.02 s by default.
            while (FrameTime > 0 && fixedAcc >= FrameTime - Eps)
            {
                fixedAcc -= FrameTime;
                Pass(b => b.cbFixed);
            }
            Pass(b => b.cbUpdate);
            RunInvokes();
            RunCoroutines();
            Pass(b => b.cbLate);
            // Animations advance here after LateUpdate. Unity evaluates them between Update and
            // LateUpdate, so LateUpdate here still sees poses from the previous frame's tick.
            for (int i = 0; i < animations.Count; i++)
            {
                Animation a = animations[i];
                if (Object.Alive(a) && a.isActiveAndEnabled) a.Tick(dt);
            }
            RunDestroys();
            Input.EndFrame();
        }

        // Destroys every object at once and clears the engine's statics (PlayerPrefs untouched).
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (Object.Alive(g) && g.transform.parentT == null) DestroyNow(g);
            foreach (GameObject g in objects) MarkDestroyed(g);
            objects.Clear(); behaviours.Clear(); animations.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            while (posts.TryDequeue(out _)) { }
            time = realTime = fixedAcc = 0; frameCount = 0; timeScale = 1f; quit = false;
            Input.Reset();
            Resources.Clear();
            Random.Reseed();
        }

        // A behaviour enabled during the pass gets its first call in the next frame's pass.
        static void Pass(Func<MonoBehaviour, Action> pick)
        {
            List<MonoBehaviour> due = behaviours.FindAll(b => pick(b) != null && b.started && Object.Alive(b) && b.isActiveAndEnabled);
            foreach (MonoBehaviour b in due)
            {
                if (Object.Alive(b) && b.isActiveAndEnabled) Safe(pick(b));
            }
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Engine message: a method with no parameters; one returning IEnumerator runs as a coroutine.
        static void CallMessage(MonoBehaviour b, string name)
        {
            foreach (MethodInfo m in Messages.Find(b.GetType(), name))
            {
                if (m.GetParameters().Length != 0) continue;
                object r = null;
                try { r = m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                // An IEnumerator returned by Awake, OnEnable, OnDisable or OnDestroy also starts a
                // coroutine here. In Unity, Awake cannot act as a coroutine.
                if (r is IEnumerator e2 && Object.Alive(b)) StartCoroutine(b, e2, null);
                return;
            }
        }

        static Action Resolve(MonoBehaviour b, string name)
        {
            foreach (MethodInfo m in Messages.Find(b.GetType(), name))
                if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), b, m);
            return null;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.cbFixed = Resolve(b, "FixedUpdate");
                b.cbUpdate = Resolve(b, "Update");
                b.cbLate = Resolve(b, "LateUpdate");
                behaviours.Add(b);
            }
            else if (c is Animation a) animations.Add(a);
        }

        // ---- activation ----
        internal static void AwakeAndEnable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            if (Object.Alive(b) && b.enabledField && !b.enableCalled && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                CallMessage(b, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        // Awake (once) and OnEnable for the behaviours of a tree that just became active, in hierarchy order.
        internal static void Activate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour b && Object.Alive(b) && ReferenceEquals(b.go, g)) AwakeAndEnable(b);
            }
            foreach (Transform ch in g.transform.children.ToArray())
                if (ch.go.activeInHierarchy) Activate(ch.go);
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour b && Object.Alive(b))
                {
                    StopCoroutines(b, x => true);
                    if (b.enableCalled) { b.enableCalled = false; CallMessage(b, "OnDisable"); }
                }
            foreach (Transform ch in g.transform.children.ToArray()) Deactivate(ch.go);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.go == null || !b.go.activeInHierarchy || !b.awoken) return;
            if (b.enabledField && !b.enableCalled) { b.enableCalled = true; CallMessage(b, "OnEnable"); }
            else if (!b.enabledField && b.enableCalled) { b.enableCalled = false; CallMessage(b, "OnDisable"); }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay) => pendingDestroy.Add((o, time + Math.Max(0f, delay)));

        static void RunDestroys()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                var (o, due) = pendingDestroy[i];
                if (due > time + Eps) continue;
                pendingDestroy.RemoveAt(i--);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            animations.RemoveAll(a => a.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                CallOnDestroy(g);
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                MarkDestroyed(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, x => true);
                    if (b.enableCalled) { b.enableCalled = false; CallMessage(b, "OnDisable"); }
                    if (b.awoken) CallMessage(b, "OnDestroy");
                }
                c.go?.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void CallOnDestroy(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour b && b.awoken && Object.Alive(b)) CallMessage(b, "OnDestroy");
            foreach (Transform ch in g.transform.children.ToArray()) CallOnDestroy(ch.go);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) StopCoroutines(b, x => true);
            }
            foreach (Transform ch in g.transform.children) MarkDestroyed(ch.go);
        }

        // ---- Invoke (game time) ----
        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float rate)
            => invokes.Add(new InvokeEntry { owner = b, method = method, due = time + delay, rate = rate });

        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            foreach (InvokeEntry e in invokes) if (ReferenceEquals(e.owner, b) && (method == null || e.method == method)) e.dead = true;
            invokes.RemoveAll(e => e.dead);
        }

        internal static bool IsInvoking(MonoBehaviour b, string method)
            => invokes.Exists(e => !e.dead && ReferenceEquals(e.owner, b) && (method == null || e.method == method));

        static void RunInvokes()
        {
            var due = invokes.FindAll(e => e.due <= time + Eps);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in due)
            {
                if (e.dead) continue;
                if (!Object.Alive(e.owner)) { e.dead = true; continue; }
                if (e.rate > 0f) e.due += e.rate;
                else if (e.rate == 0f) e.due = time + FrameTime;
                else e.dead = true;
                if (!Messages.Call(e.owner, e.method, null, false, out _))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
            invokes.RemoveAll(e => e.dead);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(b, routine, method);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.yieldFrame = frameCount;
            c.resumeAt = y is WaitForSeconds w ? time + w.seconds : 0;
            c.waitingFor = y as Coroutine;
            if (y is IEnumerator inner) c.waitingFor = StartCoroutine(c.owner, inner, null);
            if (c.waitingFor != null)
            {
                if (c.waitingFor.done) c.waitingFor = null;
                else c.waitingFor.waiter = c;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            Coroutine w = c.waiter;
            c.waiter = null;
            // The outer coroutine goes on at once when the nested one ends.
            if (w != null && !w.done && ReferenceEquals(w.waitingFor, c)) { w.waitingFor = null; Advance(w); }
        }

        static void RunCoroutines()
        {
            for (int i = 0; i < coroutines.Count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done || c.waitingFor != null || c.yieldFrame >= frameCount || c.resumeAt > time + Eps) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, b) && which(c)) c.done = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame length is fixed, so deltaTime is the same every frame at a given timeScale.
        /// Unity measures the real time that passed since the last frame.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameTime * EngineLoop.timeScale;
        /// <summary>
        /// This is read-only and always equals the frame length (1/30 s unless FrameTime is
        /// changed). Unity lets scripts set it, and its default is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime => EngineLoop.FrameTime;
        public static float time => (float)EngineLoop.time;
        public static float timeScale { get => EngineLoop.timeScale; set => EngineLoop.timeScale = Math.Max(0f, value); }
    }
}
