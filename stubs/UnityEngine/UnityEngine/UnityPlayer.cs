// Stand-in-only entry (not a Unity API): the frame loop that player/ and the tests drive; runs Unity's messages, coroutines and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public static float frameTime = 1f / 60f;
        public static bool isQuitting { get; private set; }
        public static event Action onFrame;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        internal static readonly List<Action> s_fixedStepHooks = new List<Action>();
        static bool s_inFrame, s_quitRequested;

        public static void RunFrame()
        {
            if (isQuitting) return;
            s_inFrame = true;
            try
            {
                // Each frame moves the clock on by the fixed frameTime, unlike Unity, where the
                // step is measured, so RunFrames and RunUntil count simulated seconds; only Run
                // sleeps to keep frames at real-time pace.
                Time.Advance(frameTime);
                Input.BeginFrame();
                onFrame?.Invoke();
                foreach (var b in Snapshot()) if (b.m_enabledState && !b.m_started) CallStart(b);
                while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.time)
                {
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    Time.s_inFixedStep = true;
                    foreach (var h in s_fixedStepHooks.ToArray()) h();
                    foreach (var b in Snapshot()) if (b.m_enabledState) Messages.Send(b, "FixedUpdate");
                    Time.s_inFixedStep = false;
                }
                foreach (var b in Snapshot()) if (b.m_enabledState && b.m_started) Messages.Send(b, "Update");
                foreach (var op in s_operations.ToArray()) if (op.Poll()) { s_operations.Remove(op); op.Complete(); }
                foreach (var c in s_coroutines.ToArray()) Step(c);
                foreach (var b in Snapshot()) if (b.m_enabledState && b.m_started) Messages.Send(b, "LateUpdate");
                foreach (var d in s_destroyQueue.ToArray()) { s_destroyQueue.Remove(d); DestroyNow(d); }
            }
            finally { s_inFrame = false; }
            if (s_quitRequested) DoQuit();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !isQuitting; i++) RunFrame(); }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition() && Time.unscaledTime < end && !isQuitting) RunFrame();
            return condition();
        }

        public static void Run()
        {
            var sw = Stopwatch.StartNew();
            double next = 0;
            while (!isQuitting)
            {
                RunFrame();
                next += frameTime;
                var wait = next - sw.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                else if (wait < -0.25) next = sw.Elapsed.TotalSeconds;
            }
        }

        public static void SetPaused(bool paused)
        {
            foreach (var b in Snapshot()) if (b.m_awoken) Messages.Send(b, "OnApplicationPause", paused);
        }

        internal static void RequestQuit() { if (s_inFrame) s_quitRequested = true; else DoQuit(); }
        static void DoQuit()
        {
            if (isQuitting) return;
            foreach (var b in Snapshot()) if (b.m_awoken) Messages.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            isQuitting = true;
        }

        static MonoBehaviour[] Snapshot() => s_behaviours.ToArray();

        static void CallStart(MonoBehaviour b)
        {
            b.m_started = true;
            if (Messages.Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
        }

        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static void Adopt(GameObject go)
        {
            go.m_isAsset = false;
            Register(go);
            foreach (var c in go.m_components) if (c is MonoBehaviour b) s_behaviours.Add(b);
            foreach (var ch in go.transform.m_children) Adopt(ch.gameObject);
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        // Lifecycle
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            s_behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.m_destroyed) return;
            if (!b.m_awoken) { b.m_awoken = true; Messages.Send(b, "Awake"); }
            if (b.enabled && !b.m_enabledState && !b.m_destroyed && b.gameObject.activeInHierarchy) { b.m_enabledState = true; Messages.Send(b, "OnEnable"); }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (!b.m_enabledState) return;
            b.m_enabledState = false;
            Messages.Send(b, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.m_gameObject == null || !b.gameObject.activeInHierarchy || !b.m_awoken) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive) ActivateTree(go); else DeactivateTree(go);
        }
        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy) Activate(b);
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.gameObject.activeInHierarchy) ActivateTree(ch.gameObject);
        }
        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour b) { Deactivate(b); StopAllCoroutines(b); }
                else if (c is Rigidbody2D rb) { rb.velocity = Vector2.zero; rb.angularVelocity = 0; }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.gameObject.m_activeSelf) DeactivateTree(ch.gameObject);
        }

        internal static void SendToObject(GameObject go, string message)
        {
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour b && b.m_awoken && !b.m_destroyed) Messages.Send(b, message);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj is GameObject g && g.m_isAsset || obj is Component c && c.m_gameObject.m_isAsset || !(obj is GameObject || obj is Component)) DestroyNow(obj);
            else s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Deactivate(b);
                    StopAllCoroutines(b);
                    if (b.m_awoken) Messages.Send(b, "OnDestroy");
                    s_behaviours.Remove(b);
                }
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopAllCoroutines(b);
                    if (b.m_awoken) Messages.Send(b, "OnDestroy");
                    s_behaviours.Remove(b);
                }
            foreach (var ch in go.transform.m_children.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.m_done = true;
            s_coroutines.Remove(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in s_coroutines.ToArray()) if (c.m_owner == owner) StopCoroutine(c);
        }

        internal static void Track(AsyncOperation op) => s_operations.Add(op);

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (!c.Ready()) return;
                var top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(c); return; }
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { StopCoroutine(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                c.Wait(y);
                return;
            }
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name, int args)
        {
            if (s_cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsAbstract && !mi.ContainsGenericParameters) { m = mi; break; }
            return s_cache[(type, name)] = m;
        }

        internal static object Send(Object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
