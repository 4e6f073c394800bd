// Stand-in for UnityEngine asset types (Sprite, Texture, Material, Shader, AudioClip, AnimationClip, ...): plain data holders, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IMediaTick { bool MediaTick(); }

    internal static class MediaLoop
    {
        static readonly HashSet<IMediaTick> set = new HashSet<IMediaTick>(ReferenceEqualityComparer.Instance);
        static readonly List<IMediaTick> buf = new List<IMediaTick>();
        public static void Add(IMediaTick t)
        {
            if (!set.Add(t) || set.Count > 1) return;
            EngineLoop.OnUpdate -= Tick; EngineLoop.OnUpdate += Tick;
            EngineLoop.OnReset -= set.Clear; EngineLoop.OnReset += set.Clear;
        }
        static void Tick()
        {
            buf.Clear(); buf.AddRange(set);
            foreach (var t in buf)
            {
                bool keep = false;
                try { keep = !(t is Object o && o == null) && t.MediaTick(); } catch (Exception e) { Debug.LogException(e); }
                if (!keep) set.Remove(t);
            }
        }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected int w = 64, h = 64;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { w = width; h = height; }
        /// <summary>
        /// The format and mip chain arguments are ignored in this stub, while Unity creates the
        /// texture in the given format with or without mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
    }

    public class RenderTexture : Texture
    {
        bool created;
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public bool IsCreated() => created;
        /// <summary>
        /// Create only sets a flag here; Unity allocates the texture on the GPU.
        /// </summary>
        public bool Create() => created = true;
        public void Release() => created = false;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; set; } = new Vector2(50, 50);
        public float pixelsPerUnit { get; set; } = 100;
        public Vector4 border { get; set; }
        public Rect textureRect => rect;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, where Find returns null when no
        /// shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { id = ids.Count + 1; ids[name] = id; names[id] = name; }
            return id;
        }
        internal static string IDName(int id) => names.TryGetValue(id, out var n) ? n : "#" + id;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> v = new Dictionary<string, object>();
        readonly HashSet<string> kw = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;
        public Material() { name = "Material"; }
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var p in source.v) v[p.Key] = p.Value;
            kw.UnionWith(source.kw);
        }
        T Get<T>(string n, T d) => v.TryGetValue(n, out var o) && o is T t ? t : d;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// HasProperty ignores the shader in this stub: it is true for any name set on this
        /// material, and always for _Color and _MainTex, while Unity answers from the material's
        /// shader.
        /// </summary>
        public bool HasProperty(string n) => v.ContainsKey(n) || n == "_Color" || n == "_MainTex";
        public bool HasProperty(int id) => HasProperty(Shader.IDName(id));
        public void SetFloat(string n, float x) => v[n] = x;
        public void SetFloat(int id, float x) => SetFloat(Shader.IDName(id), x);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IDName(id));
        public void SetInt(string n, int x) => v[n] = (float)x;
        public void SetInt(int id, int x) => SetInt(Shader.IDName(id), x);
        public int GetInt(string n) => (int)GetFloat(n);
        public int GetInt(int id) => GetInt(Shader.IDName(id));
        public void SetColor(string n, Color c) => v[n] = c;
        public void SetColor(int id, Color c) => SetColor(Shader.IDName(id), c);
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0));
        public Color GetColor(int id) => GetColor(Shader.IDName(id));
        public void SetVector(string n, Vector4 x) => v[n] = x;
        public void SetVector(int id, Vector4 x) => SetVector(Shader.IDName(id), x);
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public Vector4 GetVector(int id) => GetVector(Shader.IDName(id));
        public void SetTexture(string n, Texture t) => v[n] = t;
        public void SetTexture(int id, Texture t) => SetTexture(Shader.IDName(id), t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => GetTexture(Shader.IDName(id));
        public void EnableKeyword(string k) => kw.Add(k);
        public void DisableKeyword(string k) => kw.Remove(k);
        public bool IsKeywordEnabled(string k) => kw.Contains(k);
        public bool SetPass(int pass) => true;
    }

    public class AudioClip : Object
    {
        public int samples { get; set; } = 44100;
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public float length { get => frequency > 0 ? (float)samples / frequency : 0; set => samples = (int)(value * frequency); }
    }

    public class Mesh : Object { }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        /// <summary>The state graph's transitions: from "" = any state, trigger "" = when from's clip ends, to "" = exit.</summary>
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        public virtual AnimationClip[] animationClips => clips;
    }

    [Serializable] public class AnimatorTransition { public string from = "", to = "", trigger = ""; }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> map = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public AnimationClip this[string name] { get => map.TryGetValue(name, out var c) ? c : null; set => map[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
        public override AnimationClip[] animationClips
        {
            get
            {
                var l = new List<AnimationClip>(runtimeAnimatorController ? runtimeAnimatorController.animationClips : clips);
                for (int i = 0; i < l.Count; i++) if (l[i] && map.TryGetValue(l[i].name, out var c) && c) l[i] = c;
                return l.ToArray();
            }
        }
    }

    public static class GL
    {
        public const int TRIANGLES = 4;
        /// <summary>
        /// All GL calls are empty in this stub, unlike Unity, where they issue immediate-mode
        /// drawing.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void MultiTexCoord3(int unit, float x, float y, float z) { }
    }
}
