// Stand-in for the Unity player loop: frames of 1/60 s, Start/Update/LateUpdate, coroutines, Invoke, end-of-frame destroy, a pumped SynchronizationContext, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly this long in this stub, whatever the wall-clock time, so
        /// deltaTime is always FrameTime times timeScale, unlike Unity, whose frame length follows
        /// the real time that has elapsed.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static event Action OnUpdate;
        public static event Action OnLateUpdate;
        public static event Action OnReset;
        public static int FrameCount => Time.frameCount;
        /// <summary>A scene's component: its serialized fields filled before its Awake and OnEnable, as a scene load gives them.</summary>
        public static Component AddComponent(GameObject go, Type type, Action<Component> fill) => go.AddComponent(type, fill);

        static bool s_InFrame;
        public static void Frame()
        {
            if (s_InFrame) return;
            s_InFrame = true;
            try { FrameCore(); } finally { s_InFrame = false; Time.s_InFixed = false; }
        }
        static void FrameCore()
        {
            Engine.EnsureContext();
            Time.Advance();
            Input.BeginFrame();
            var comps = Engine.Comps.ToArray();
            foreach (var c in comps) if (!c.m_Started && Engine.Live(c)) Engine.StartComponent(c);
            Time.s_FixedAcc += Time.deltaTime;
            while (Time.s_FixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                Time.s_FixedAcc -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                foreach (var c in comps) if (c.m_Started && Engine.Live(c)) Engine.Call(c, Engine.Msgs(c.GetType()).FixedUpdate);
                Engine.RunCoroutines(3);
                Time.s_InFixed = false;
            }
            foreach (var c in comps) if (c.m_Started && Engine.Live(c)) Engine.Call(c, Engine.Msgs(c.GetType()).Update);
            Engine.RunInvokes();
            Engine.RunCoroutines(0);
            Engine.Context.Pump();
            Engine.Raise(OnUpdate);
            foreach (var c in comps) if (c.m_Started && Engine.Live(c)) Engine.Call(c, Engine.Msgs(c.GetType()).LateUpdate);
            Engine.Raise(OnLateUpdate);
            Engine.RunCoroutines(2);
            Engine.EndFrame();
            SceneManager.ProcessPending();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Reset()
        {
            Engine.EnsureContext();
            foreach (var g in Engine.Objects.ToArray()) if (g.m_Transform.m_Parent == null) Engine.DestroyNow(g);
            foreach (var so in Engine.Assets.ToArray()) Engine.DestroyNow(so);
            Engine.Clear();
            Time.Clear();
            Input.Clear();
            Screen.Clear();
            SceneManager.Clear();
            Application.HasQuit = false;
            Engine.Raise(OnReset);
        }
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_LevelLoad, s_FixedTime;
        internal static float s_FixedAcc;
        internal static bool s_InFixed;
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Built from the same fixed 1/60 s steps as time, so it says nothing about real elapsed
        /// time, unlike Unity, where unscaled time follows the real clock.
        /// </summary>
        public static float unscaledTime => (float)s_Unscaled;
        /// <summary>
        /// Always equal to FrameTime after the first frame here, whereas in Unity it is the
        /// measured real duration of the previous frame.
        /// </summary>
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// The sum of the fixed frame steps, so it stands still between calls to Frame, unlike
        /// Unity, where it reads the real clock and advances even within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => (float)s_FixedTime;
        /// <summary>
        /// Equal to deltaTime with no smoothing, whereas Unity averages this value over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoad);

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineLoop.FrameTime;
            deltaTime = EngineLoop.FrameTime * Math.Max(0f, timeScale);
            s_Time += deltaTime;
            s_Unscaled += unscaledDeltaTime;
        }
        internal static void Clear() { s_Time = s_Unscaled = s_LevelLoad = s_FixedTime = 0; s_FixedAcc = 0; frameCount = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    sealed class EngineContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> m_Queue = new Queue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Enqueue((d, state)); }
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;
        internal void Clear() { lock (m_Queue) m_Queue.Clear(); }
        internal void Pump()
        {
            int n; lock (m_Queue) n = m_Queue.Count;
            while (n-- > 0)
            {
                (SendOrPostCallback d, object s) item;
                lock (m_Queue) { if (m_Queue.Count == 0) return; item = m_Queue.Dequeue(); }
                try { item.d(item.s); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal sealed class MessageSet
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Comps = new List<Component>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        internal static readonly EngineContext Context = new EngineContext();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<(Object o, double t)> s_Timed = new List<(Object, double)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly Dictionary<Type, MessageSet> s_Msgs = new Dictionary<Type, MessageSet>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int NoRegister;

        sealed class Invocation { public MonoBehaviour mb; public string name; public double time; public float rate; public bool dead; }

        internal static void EnsureContext() { if (SynchronizationContext.Current != Context) SynchronizationContext.SetSynchronizationContext(Context); }

        internal static void Clear()
        {
            Objects.Clear(); Comps.Clear(); Assets.Clear(); s_DestroyQueue.Clear(); s_Timed.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); Context.Clear();
        }

        internal static void Raise(Action a) { if (a == null) return; foreach (Action d in a.GetInvocationList()) try { d(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void Raise<T>(Action<T> a, T arg) { if (a == null) return; foreach (Action<T> d in a.GetInvocationList()) try { d(arg); } catch (Exception e) { Debug.LogException(e); } }

        // ---- registration and lifecycle ----
        internal static void Register(GameObject g)
        {
            if (NoRegister > 0) return;
            g.m_Registered = true; g.m_Scene = SceneManager.ActiveHandle; Objects.Add(g);
        }
        internal static void Attach(GameObject g, Component c)
        {
            c.m_GameObject = g;
            g.m_Components.Add(c);
            if (c is Transform t) g.m_Transform = t;
            if (g.m_Registered) Comps.Add(c);
        }
        internal static bool WantsRect(Type t)
        {
            for (; t != null; t = t.BaseType) { var ns = t.Namespace ?? ""; if (t.Name == "UIBehaviour" || t.Name.StartsWith("Canvas") || ns.StartsWith("UnityEngine.UI") || ns == "TMPro" || ns.StartsWith("EnhancedUI")) return true; }
            return false;
        }
        internal static int RootIndex(Transform t) { int i = 0; foreach (var g in Objects) { if (g.m_Transform == t) return i; if (g.m_Transform.m_Parent == null) i++; } return 0; }

        internal static MessageSet Msgs(Type t)
        {
            if (s_Msgs.TryGetValue(t, out var m)) return m;
            m = new MessageSet
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0), Update = FindMethod(t, "Update", 0),
                LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0), OnDisable = FindMethod(t, "OnDisable", 0),
                OnDestroy = FindMethod(t, "OnDestroy", 0), OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
            };
            return s_Msgs[t] = m;
        }
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (s_Methods.TryGetValue((type, name, args), out var r)) return r;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && r == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { r = m; break; }
            return s_Methods[(type, name, args)] = r;
        }
        internal static object Call(Object o, MethodInfo m, object[] args = null)
        {
            if (m == null || o.m_Destroyed && m.Name != "OnDestroy") return null;
            EnsureContext();
            try
            {
                var r = m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && o is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
                return r;
            }
            catch (Exception e) { Debug.LogException(e, o); return null; }
        }

        internal static bool Live(Component c) => !c.m_Destroyed && c.m_Awoken && (c is Behaviour b ? b.m_Live : c.m_GameObject.activeInHierarchy);
        internal static void StartComponent(Component c) { c.m_Started = true; Call(c, Msgs(c.GetType()).Start); }

        internal static void Sync(Component c)
        {
            var g = c.m_GameObject;
            if (c.m_Destroyed || g == null) return;
            if (!g.activeInHierarchy)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                if (c is Behaviour b0 && b0.m_Live) { b0.m_Live = false; Call(c, Msgs(c.GetType()).OnDisable); }
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is Behaviour bb) bb.m_Live = false;
                Call(c, Msgs(c.GetType()).Awake);
                if (c.m_Destroyed || !g.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.m_Enabled != b.m_Live)
            {
                b.m_Live = b.m_Enabled;
                Call(c, b.m_Live ? Msgs(c.GetType()).OnEnable : Msgs(c.GetType()).OnDisable);
            }
        }
        internal static void SyncTree(GameObject g)
        {
            var list = new List<Component>();
            void Walk(GameObject x) { list.AddRange(x.m_Components); foreach (var ch in x.m_Transform.m_Children.ToArray()) Walk(ch.m_GameObject); }
            Walk(g);
            foreach (var c in list) Sync(c);
        }

        internal static List<Object> Find(Type type, bool inactive, bool first)
        {
            var r = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (var g in Objects) if (!g.m_Destroyed && (inactive || g.activeInHierarchy)) { r.Add(g); if (first) return r; }
            if (type == typeof(GameObject)) { if (first) r.Add(null); return r; }
            foreach (var c in Comps) if (!c.m_Destroyed && type.IsInstanceOfType(c) && (inactive || c.m_GameObject.activeInHierarchy)) { r.Add(c); if (first) return r; }
            foreach (var a in Assets) if (!a.m_Destroyed && type.IsInstanceOfType(a)) { r.Add(a); if (first) return r; }
            if (first) r.Add(null);
            return r;
        }

        internal static ScriptableObject NewAsset(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Assets.Add(so);
            return so;
        }
        internal static void AwakeAsset(ScriptableObject so) { var m = Msgs(so.GetType()); Call(so, m.Awake); Call(so, m.OnEnable); }

        static Dictionary<string, Type> s_Types;
        internal static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Type[] ts; try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in ts)
                    {
                        if (t.FullName != null) s_Types.TryAdd(t.FullName, t);
                        if (!s_Types.TryGetValue(t.Name, out var old) || !typeof(Object).IsAssignableFrom(old) && typeof(Object).IsAssignableFrom(t)) s_Types[t.Name] = t;
                    }
                }
            }
            s_Types.TryGetValue(name, out var r);
            return r ?? Type.GetType(name);
        }

        // ---- destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            if (t > 0f) s_Timed.Add((o, Time.s_Time + t));
            else if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            switch (o)
            {
                case GameObject g: DestroyObject(g); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c is Behaviour b && b.m_Live) { b.m_Live = false; Call(c, Msgs(c.GetType()).OnDisable); }
                    if (c.m_Awoken) Call(c, Msgs(c.GetType()).OnDestroy);
                    Kill(c);
                    c.m_GameObject.m_Components.Remove(c);
                    break;
                default:
                    if (o is ScriptableObject so) { var m = Msgs(so.GetType()); Call(so, m.OnDisable); Call(so, m.OnDestroy); Assets.Remove(so); }
                    o.m_Destroyed = true;
                    break;
            }
        }
        static void DestroyObject(GameObject root)
        {
            var gos = new List<GameObject>();
            void Walk(GameObject x) { gos.Add(x); foreach (var ch in x.m_Transform.m_Children) Walk(ch.m_GameObject); }
            Walk(root);
            foreach (var g in gos) foreach (var c in g.m_Components.ToArray()) if (c is Behaviour b && b.m_Live && !c.m_Destroyed) { b.m_Live = false; Call(c, Msgs(c.GetType()).OnDisable); }
            foreach (var g in gos) foreach (var c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) Call(c, Msgs(c.GetType()).OnDestroy);
            if (root.m_Destroyed) return;
            root.m_Transform.m_Parent?.m_Children.Remove(root.m_Transform);
            foreach (var g in gos)
            {
                foreach (var c in g.m_Components) Kill(c);
                g.m_Destroyed = true;
                if (g.m_Registered) Objects.Remove(g);
            }
        }
        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
        }
        internal static void EndFrame()
        {
            for (int i = 0; i < s_Timed.Count; i++) if (s_Timed[i].t <= Time.s_Time + 1e-6) { Destroy(s_Timed[i].o, 0f); s_Timed.RemoveAt(i--); }
            while (s_DestroyQueue.Count > 0) { var o = s_DestroyQueue[0]; s_DestroyQueue.RemoveAt(0); DestroyNow(o); }
            Comps.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(x => x.dead);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = mb, m_Root = routine, m_Method = method };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which) { foreach (var c in s_Coroutines) if (c.m_Owner == (object)mb && !c.m_Done && which(c)) c.m_Done = true; }
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e, co.m_Owner); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); if (co.m_Stack.Count == 0) co.m_Done = true; continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.m_Kind = 1; co.m_Until = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_Kind = 2; return;
                    case WaitForFixedUpdate _: co.m_Kind = 3; return;
                    case Coroutine c: if (c.m_Done) continue; co.m_Kind = 4; co.m_Wait = c; return;
                    case AsyncOperation a: if (a.isDone) continue; co.m_Kind = 5; co.m_Wait = a; return;
                    case IEnumerator e: co.m_Stack.Push(e); continue;
                    default: co.m_Kind = 0; co.m_Frame = Time.frameCount; return;
                }
            }
        }
        internal static void RunCoroutines(int phase)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                bool ready = co.m_Kind switch
                {
                    0 => phase == 0 && Time.frameCount > co.m_Frame,
                    1 => phase == 0 && Time.s_Time >= co.m_Until - 1e-6,
                    2 => phase == 2,
                    3 => phase == 3,
                    4 => phase == 0 && ((Coroutine)co.m_Wait).m_Done,
                    _ => phase == 0 && ((AsyncOperation)co.m_Wait).isDone,
                };
                if (ready) Step(co);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) => s_Invokes.Add(new Invocation { mb = mb, name = name, time = Time.s_Time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name) { foreach (var i in s_Invokes) if (i.mb == (object)mb && (name == null || i.name == name)) i.dead = true; }
        internal static bool IsInvoking(MonoBehaviour mb, string name) => s_Invokes.Exists(i => !i.dead && i.mb == (object)mb && (name == null || i.name == name));
        internal static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.dead || i.time > Time.s_Time + 1e-6) continue;
                if (i.mb.m_Destroyed) { i.dead = true; continue; }
                if (i.rate > 0f) i.time += i.rate; else i.dead = true;
                var m = FindMethod(i.mb.GetType(), i.name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.mb.GetType().Name}.{i.name} couldn't be called.");
                else Call(i.mb, m);
            }
        }

        internal static void Quit()
        {
            foreach (var c in Comps.ToArray()) if (!c.m_Destroyed && c.m_Awoken) Call(c, Msgs(c.GetType()).OnApplicationQuit);
        }
    }
}
