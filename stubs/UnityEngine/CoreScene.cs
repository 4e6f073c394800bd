// Stand-in for UnityEngine.SceneManagement: scenes as named groups of root objects; a load records the new active scene, destroys what is not DontDestroyOnLoad and raises the events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.Data D => SceneManager.Get(m_Handle);
        public int handle => m_Handle;
        public string name { get => D?.name; set { if (D != null) D.name = value; } }
        /// <summary>
        /// This stub builds the path from a fixed Assets/Scenes folder and the scene name, unlike
        /// Unity, which returns the scene asset's real path.
        /// </summary>
        public string path => D == null ? null : "Assets/Scenes/" + D.name + ".unity";
        public int buildIndex => D == null ? -1 : SceneManager.BuildScenes.IndexOf(D.name);
        public bool isLoaded => D != null && D.loaded;
        public bool IsValid() => D != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var l = new List<GameObject>(); GetRootGameObjects(l); return l.ToArray(); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (var g in Engine.Objects) if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == m_Handle) rootGameObjects.Add(g);
        }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public bool loaded = true; }
        const int DontDestroyHandle = -1;
        static readonly List<Data> s_Scenes = new List<Data>();
        static readonly Dictionary<int, Data> s_All = new Dictionary<int, Data>();
        static readonly Data s_DontDestroy = new Data { handle = DontDestroyHandle, name = "DontDestroyOnLoad" };
        static int s_Next = 1;
        static Data s_Active;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, Data unload)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation, Data)>();

        /// <summary>Scene names in build order (the host may fill it); buildIndex is the position here.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>Name of the scene that is active at start and after EngineLoop.Reset.</summary>
        public static string InitialSceneName = "Main";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static Data Active { get { if (s_Active == null) { s_Active = New(InitialSceneName); } return s_Active; } }
        static Data New(string name) { var d = new Data { handle = s_Next++, name = name }; s_Scenes.Add(d); s_All[d.handle] = d; return d; }
        internal static int ActiveHandle => Active.handle;
        internal static Data Get(int handle) => handle == DontDestroyHandle ? s_DontDestroy : s_All.TryGetValue(handle, out var d) ? d : null;
        internal static void Clear() { s_Scenes.Clear(); s_All.Clear(); s_Active = null; s_Pending.Clear(); }
        internal static void MarkDontDestroy(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            g.m_Transform.root.m_GameObject.m_Scene = DontDestroyHandle;
        }

        public static int sceneCount => Active == null ? 0 : s_Scenes.FindAll(d => d.loaded).Count;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(Active.handle);
        public static bool SetActiveScene(Scene scene)
        {
            var d = Get(scene.handle);
            if (d == null || !d.loaded || d == s_DontDestroy) return false;
            var old = Active;
            if (d == old) return true;
            s_Active = d;
            Fire(activeSceneChanged, new Scene(old.handle), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { _ = Active; return new Scene(s_Scenes.FindAll(d => d.loaded)[index].handle); }
        public static Scene GetSceneByName(string name) { var d = s_Scenes.Find(x => x.loaded && (x.name == name || "Assets/Scenes/" + x.name + ".unity" == name)); return new Scene(d?.handle ?? 0); }
        public static Scene CreateScene(string sceneName) { var d = New(sceneName); if (s_Active == null) s_Active = d; return new Scene(d.handle); }

        static string NameOf(int index) => index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Any name is queued and later loaded as a new, empty scene in this stub, unlike Unity,
        /// which refuses to load a scene that is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add((Strip(sceneName), mode, null, null));
        /// <summary>
        /// In this stub an index outside BuildScenes becomes a made-up name and still loads, unlike
        /// Unity, which rejects a build index that is not in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { var op = new AsyncOperation(); s_Pending.Add((Strip(sceneName), mode, op, null)); return op; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// This stub will queue an unload of the last loaded scene, unlike Unity, which refuses to
        /// unload the only loaded scene and asks for LoadScene instead.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = Get(scene.handle);
            if (d == null || !d.loaded) return null;
            var op = new AsyncOperation(); s_Pending.Add((null, LoadSceneMode.Additive, op, d)); return op;
        }
        static string Strip(string n) => n != null && n.EndsWith(".unity") ? System.IO.Path.GetFileNameWithoutExtension(n) : n;

        static void Fire<A>(UnityAction<A> ev, A a) { if (ev != null) foreach (UnityAction<A> d in ev.GetInvocationList()) try { d(a); } catch (Exception e) { Debug.LogException(e); } }
        static void Fire<A, B>(UnityAction<A, B> ev, A a, B b) { if (ev != null) foreach (UnityAction<A, B> d in ev.GetInvocationList()) try { d(a, b); } catch (Exception e) { Debug.LogException(e); } }

        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            var list = s_Pending.ToArray(); s_Pending.Clear();
            foreach (var p in list)
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; s_Pending.Add(p); continue; }
                if (p.unload != null) Unload(p.unload);
                else Load(p.name, p.mode);
                p.op?.Finish();
            }
        }
        static void Unload(Data d)
        {
            foreach (var g in Engine.Objects.ToArray()) if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == d.handle) Engine.DestroyNow(g);
            d.loaded = false;
            s_Scenes.Remove(d);
            if (s_Active == d) s_Active = s_Scenes.Find(x => x.loaded);
            Fire(sceneUnloaded, new Scene(d.handle));
        }
        static void Load(string name, LoadSceneMode mode)
        {
            var old = Active;
            var n = New(name);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = n;
                foreach (var d in s_Scenes.ToArray()) if (d != n) Unload(d);
                Time.s_LevelLoad = Time.s_Time;
                Fire(activeSceneChanged, new Scene(old.handle), new Scene(n.handle));
            }
            Fire(sceneLoaded, new Scene(n.handle), mode);
        }
    }
}
