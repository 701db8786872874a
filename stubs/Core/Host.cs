// Stand-in for Unity's UnityEngine (player loop, Time, coroutines, scenes), written for this project's scripts; not Unity's code.
// Host is the one stand-in-only entry for host programs and tests: Reset, Step, Run, RegisterScene, Prefab,
// SceneName, QuitRequested, Exceptions. Other stand-in parts implement the partial hooks below.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Every stepped frame lasts exactly this long and all Time values advance by it alone,
        /// whereas Unity measures each frame from the real clock.
        /// </summary>
        internal const float FrameTime = 1f / 60f;

        /// <summary>Exceptions thrown by messages and coroutines (logged, then the loop goes on). Reset clears it.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Name of the scene loaded last (null before any).</summary>
        public static string SceneName { get; private set; }
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }

        internal static bool inStep, inFixed;
        static int fixedPhase; // 1 = FixedUpdate/physics messages, 2 = resuming WaitForFixedUpdate
        internal static double time, fixedTime, realtime, levelLoad, accumulator;
        internal static int frameCount;
        static long fixedSteps, nextSeq;
        internal static float timeScale = 1, fixedDelta = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>(); // live components per concrete type
        static readonly Dictionary<Type, List<Component>[]> finds = new Dictionary<Type, List<Component>[]>(); // query type -> matching lists
        static readonly List<Component>[] lists = { new List<Component>(), new List<Component>(), new List<Component>() }; // Fixed, Update, Late
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int pendingScene = -1;
        static bool dirty;
        static Component[] buf = new Component[256];
        static Coroutine[] coBuf = new Coroutine[64];

        static partial void BeginInputFrame();
        static partial void StepPhysics();
        static partial void ResetInput();

        // ---- host API ----

        /// <summary>Destroys everything at once (no messages), clears scenes, coroutines, Time, Exceptions, input and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var l in byType.Values) foreach (var c in l) c.destroyed = true;
            objects.Clear(); byType.Clear(); finds.Clear(); foreach (var l in lists) l.Clear();
            pendingStart.Clear(); pendingDestroy.Clear(); delayed.Clear(); coroutines.Clear(); scenes.Clear();
            pendingScene = -1; SceneName = null; QuitRequested = false; Exceptions.Clear();
            inStep = inFixed = false; fixedPhase = 0;
            time = fixedTime = realtime = levelLoad = accumulator = 0; frameCount = 0; fixedSteps = 0;
            timeScale = 1; fixedDelta = 0.02f;
            Screen.Reset(); Cursor.visible = true; Application.targetFrameRate = -1;
            PlayerPrefs.cache = null;
            ResetInput();
        }

        /// <summary>Advances frames of 1/60 s each.</summary>
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

        /// <summary>Advances round(seconds * 60) frames (unscaled seconds).</summary>
        public static void Run(float seconds) => Step((int)Math.Round(seconds / FrameTime));

        /// <summary>Registers the builder of a scene; its build index is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        /// <summary>A GameObject that stays out of the scene like a prefab asset (no messages, not found);
        /// its components may be added and set up, and Instantiate makes active clones. Scene loads keep it.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.asset = true;
            return g;
        }

        // ---- the frame ----

        static void Frame()
        {
            inStep = true;
            try
            {
                // A load asked between frames completes before the next one, as at the end of the frame that asked it.
                if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
                frameCount++;
                double dt = FrameTime * timeScale;
                time += dt; realtime += FrameTime;
                BeginInputFrame();
                RunStarts();
                accumulator += dt;
                while (accumulator >= fixedDelta - 1e-9 && fixedDelta > 0)
                {
                    accumulator -= fixedDelta; fixedTime += fixedDelta; fixedSteps++;
                    inFixed = true; fixedPhase = 1;
                    Broadcast(0);
                    StepPhysics();
                    fixedPhase = 2;
                    Resume(true);
                    inFixed = false; fixedPhase = 0;
                }
                RunStarts();
                Broadcast(1);
                Resume(false);
                Broadcast(2);
                for (int i = delayed.Count - 1; i >= 0; i--)
                    if (delayed[i].due <= time + 1e-6) { pendingDestroy.Add(delayed[i].obj); delayed.RemoveAt(i); }
                FlushDestroys();
                if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
                Compact();
            }
            finally { inStep = inFixed = false; fixedPhase = 0; }
        }

        static void Broadcast(int which)
        {
            var list = lists[which];
            int n = list.Count, m = Messages.FixedUpdate + which;
            if (buf.Length < n) buf = new Component[n * 2];
            list.CopyTo(buf);
            for (int i = 0; i < n; i++)
            {
                var c = buf[i];
                buf[i] = null;
                if (!c.started || !c.onEnabled || c.destroyed) continue;
                try { c.msg.m[m](c); }
                catch (Exception e) { Report(e); }
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var arr = pendingStart.ToArray();
                pendingStart.Clear();
                Array.Sort(arr, Compare);
                foreach (var c in arr)
                {
                    if (c.destroyed || c.started || !c.onEnabled) continue;
                    c.started = true;
                    if (Call(c, Messages.Start) is IEnumerator e && c.go.activeInHierarchy) StartCoroutine(c, e);
                }
            }
        }

        static int Compare(Component a, Component b) => a.msg.order != b.msg.order ? a.msg.order.CompareTo(b.msg.order) : a.seq.CompareTo(b.seq);

        static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(g => g.destroyed);
            foreach (var l in byType.Values) l.RemoveAll(c => c.destroyed);
            foreach (var l in lists) l.RemoveAll(c => c.destroyed);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static object Call(Component c, int which)
        {
            var f = c.msg.m[which];
            if (f == null) return null;
            try { return f(c); }
            catch (Exception e) { Report(e); return null; }
        }

        // ---- registry and lifecycle ----

        internal static void Register(GameObject g) => objects.Add(g);

        internal static Component CreateComponent(GameObject g, Type t)
        {
            var prev = Component.constructing;
            Component.constructing = g;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
            finally { Component.constructing = prev; }
            c.go = g;
            Cloner.FillSerialized(c);
            c.seq = ++nextSeq;
            c.msg = Messages.For(t);
            g.comps.Add(c);
            if (!byType.TryGetValue(t, out var same)) { byType[t] = same = new List<Component>(); finds.Clear(); }
            same.Add(c);
            for (int i = 0; i < 3; i++)
                if (c.msg.m[Messages.FixedUpdate + i] != null)
                {
                    var l = lists[i];
                    int at = l.Count;
                    while (at > 0 && l[at - 1].msg.order > c.msg.order) at--;
                    l.Insert(at, c);
                }
            return c;
        }

        internal static Component AddComponent(GameObject g, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return ReplaceTransform(g, t);
            foreach (var r in Messages.For(t).requires)
                if (g.GetComponent(r) == null && !r.IsAbstract && !r.IsInterface) AddComponent(g, r);
            var c = CreateComponent(g, t);
            if (g.activeInHierarchy)
            {
                c.awoken = true;
                Call(c, Messages.Awake);
                if (c.flag && !c.onEnabled && !c.destroyed && g.activeInHierarchy) Enable(c);
            }
            return c;
        }

        static Transform ReplaceTransform(GameObject g, Type t)
        {
            var old = g.tr;
            if (old.GetType() == t || !old.GetType().IsAssignableFrom(t)) return old;
            var n = (Transform)CreateComponent(g, t);
            g.comps.Remove(n); g.comps[g.comps.IndexOf(old)] = n;
            n.lp = old.lp; n.lr = old.lr; n.ls = old.ls; n.par = old.par;
            if (old.par != null) old.par.kids[old.par.kids.IndexOf(old)] = n;
            n.kids.AddRange(old.kids);
            foreach (var k in n.kids) k.par = n;
            old.destroyed = true; dirty = true;
            g.tr = n;
            return n;
        }

        static void Enable(Component c)
        {
            c.onEnabled = true;
            Call(c, Messages.OnEnable);
            if (!c.started && c.msg.any) pendingStart.Add(c);
        }

        static void Disable(Component c)
        {
            StopCoroutines(c);
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Call(c, Messages.OnDisable);
        }

        /// <summary>Awake (first time) and OnEnable through a hierarchy that has just become active.</summary>
        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) { c.awoken = true; Call(c, Messages.Awake); }
                if (c.flag && !c.onEnabled && !c.destroyed && g.activeInHierarchy) Enable(c);
            }
            foreach (var k in g.tr.kids.ToArray())
                if (k.go.activeInHierarchy) Activate(k.go);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Disable(c);
            foreach (var k in g.tr.kids.ToArray()) Deactivate(k.go);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.active == value || g.destroyed) return;
            bool before = g.activeInHierarchy;
            g.active = value;
            Changed(g, before);
        }

        /// <summary>Runs activation or deactivation if activeInHierarchy differs from before.</summary>
        internal static void Changed(GameObject g, bool before)
        {
            bool after = g.activeInHierarchy;
            if (before == after || g.destroying) return;
            if (after) Activate(g); else Deactivate(g);
        }

        internal static void SetEnabled(Component c, bool value)
        {
            if (c.flag == value) return;
            c.flag = value;
            if (c.destroyed || !c.awoken || !c.go.activeInHierarchy) return;
            if (value && !c.onEnabled) Enable(c);
            else if (!value && c.onEnabled) { c.onEnabled = false; Call(c, Messages.OnDisable); }
        }

        internal static IEnumerable<Object> Find(Type t, bool includeInactive)
        {
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                for (int i = 0; i < objects.Count; i++)
                {
                    var g = objects[i];
                    if (!g.destroyed && (includeInactive ? !Root(g).asset : g.activeInHierarchy)) yield return g;
                }
                if (t == typeof(GameObject)) yield break;
            }
            if (!finds.TryGetValue(t, out var found))
            {
                var match = new List<List<Component>>();
                foreach (var kv in byType) if (t.IsAssignableFrom(kv.Key)) match.Add(kv.Value);
                finds[t] = found = match.ToArray();
            }
            foreach (var l in found)
                for (int i = 0; i < l.Count; i++)
                {
                    var c = l[i];
                    if (c.destroyed) continue;
                    if (includeInactive ? !Root(c.go).asset : c.go.activeInHierarchy) yield return c;
                }
        }

        static GameObject Root(GameObject g)
        {
            var t = g.tr;
            while (t.par != null) t = t.par;
            return t.go;
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            // Outside Host.Step, a Destroy with no delay takes effect at once through DestroyNow,
            // whereas Unity always defers Destroy until after the current update loop; inside a
            // step it waits for FlushDestroys near the end of the frame.
            if (t > 0) delayed.Add((obj, time + t));
            else if (inStep) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }
            else DestroyNow(obj);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var arr = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in arr) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            dirty = true;
            // Destroying a Transform on its own is ignored without any message, whereas Unity logs
            // an error; the Transform is only marked destroyed once its GameObject already is.
            if (obj is GameObject g) DestroyObject(g);
            else if (obj is Transform) { if (obj is Component t && t.go.destroyed) t.destroyed = true; }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) Call(c, Messages.OnDestroy);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyObject(GameObject g)
        {
            if (g.destroying) return;
            if (g.activeInHierarchy) Deactivate(g);
            Kill(g);
            var p = g.tr.par;
            if (p != null) { p.kids.Remove(g.tr); g.tr.par = null; }
        }

        static void Kill(GameObject g)
        {
            g.destroying = true;
            foreach (var c in g.comps.ToArray())
            {
                StopCoroutines(c);
                if (c.awoken && !c.destroyed) Call(c, Messages.OnDestroy);
            }
            foreach (var k in g.tr.kids.ToArray()) if (!k.go.destroying) Kill(k.go);
            foreach (var c in g.comps) c.destroyed = true;
            g.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(Component owner, IEnumerator e)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(e);
            (owner.cos ??= new List<Coroutine>()).Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.cos?.Remove(co);
        }

        internal static void StopCoroutines(Component c)
        {
            if (c.cos == null || c.cos.Count == 0) return;
            foreach (var co in c.cos.ToArray()) Finish(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); ResumeWaiters(co); return; }
                    continue;
                }
                co.tick = frameCount + 1;
                switch (top.Current)
                {
                    case WaitForSeconds w: co.mode = 1; co.until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime r: co.mode = 2; co.until = realtime + r.waitTime; return;
                    case WaitForFixedUpdate _: co.mode = 3; co.tick = fixedSteps + (fixedPhase == 1 ? 0 : 1); return;
                    case Coroutine c: if (c.done) continue; co.mode = 4; co.wait = c; (c.waiters ??= new List<Coroutine>()).Add(co); return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    default: co.mode = 0; return;
                }
            }
        }

        /// <summary>A coroutine waiting on one that has just ended goes on at once.</summary>
        static void ResumeWaiters(Coroutine ended)
        {
            if (ended.waiters == null) return;
            foreach (var w in ended.waiters.ToArray()) if (!w.done && w.mode == 4 && w.wait == ended) Advance(w);
            ended.waiters = null;
        }

        static void Resume(bool fixedStep)
        {
            int n = coroutines.Count;
            if (n == 0) return;
            if (coBuf.Length < n) coBuf = new Coroutine[n * 2];
            coroutines.CopyTo(coBuf);
            bool anyDone = false;
            for (int i = 0; i < n; i++)
            {
                var co = coBuf[i];
                coBuf[i] = null;
                if (co.done) { anyDone = true; continue; }
                if (co.owner.destroyed) { Finish(co); anyDone = true; continue; }
                bool ready = fixedStep ? co.mode == 3 && fixedSteps >= co.tick
                    : co.mode == 0 ? frameCount >= co.tick
                    : co.mode == 1 ? frameCount >= co.tick && Time.time >= co.until - 1e-5
                    : co.mode == 2 ? frameCount >= co.tick && realtime >= co.until - 1e-5
                    : co.mode == 4 && co.wait.done;
                if (ready) Advance(co);
                if (co.done) anyDone = true;
            }
            if (anyDone) coroutines.RemoveAll(c => c.done);
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            // An unregistered name, or a bad build index below, throws here, unlike Unity, which
            // logs an error and leaves the current scene loaded.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not registered with Host.RegisterScene.");
            LoadScene(i);
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("No scene of build index " + index + " is registered with Host.RegisterScene.");
            // As in Unity, the load completes at the end of the frame, never during the call.
            pendingScene = index;
        }

        static void LoadNow(int index)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tr.par == null && !g.keep && !g.asset) DestroyNow(g);
            FlushDestroys();
            levelLoad = time;
            SceneName = scenes[index].name;
            scenes[index].build();
        }
    }

    public static class Time
    {
        /// <summary>1/60 * timeScale; inside FixedUpdate (and physics messages) it is fixedDeltaTime.</summary>
        public static float deltaTime => Host.inFixed ? Host.fixedDelta : Host.FrameTime * Host.timeScale;
        /// <summary>
        /// Always the fixed frame length here, not the measured duration of the last frame as in
        /// Unity.
        /// </summary>
        public static float unscaledDeltaTime => Host.FrameTime;
        public static float fixedDeltaTime { get => Host.fixedDelta; set => Host.fixedDelta = value; }
        public static float time => (float)(Host.inFixed ? Host.fixedTime : Host.time);
        public static float fixedTime => (float)Host.fixedTime;
        public static float timeSinceLevelLoad => (float)Math.Max(0, (Host.inFixed ? Host.fixedTime : Host.time) - Host.levelLoad);
        /// <summary>
        /// Grows only by one frame length per stepped frame, so it stands still between Host.Step
        /// calls, unlike Unity, where it follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)Host.realtime;
        public static int frameCount => Host.frameCount;
        public static float timeScale { get => Host.timeScale; set => Host.timeScale = Math.Max(0, value); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Component owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int mode; // 0 next frame, 1 scaled seconds, 2 real seconds, 3 fixed step, 4 another coroutine
        internal long tick;
        internal double until;
        internal Coroutine wait;
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Derives from YieldInstruction here, unlike Unity, where it is a CustomYieldInstruction with
    /// keepWaiting; Advance gives it its own waiting mode instead.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the current frame (outside Host.Step, before the next one); throws if no builder is registered.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
