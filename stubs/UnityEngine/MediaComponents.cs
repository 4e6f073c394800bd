// Stand-in for UnityEngine's Animator, AudioSource, Camera, renderers, BoxCollider2D and UnityEngine.Audio: state kept and advanced with game time, nothing drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal int hash, full; internal float t, len, spd; internal bool lp;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == hash || h == full; }
        /// <summary>
        /// IsTag is always false and tagHash is 0 in this stub, unlike Unity, which compares
        /// against the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) => false;
        public int shortNameHash => hash;
        public int fullPathHash => full;
        public int nameHash => full;
        public int tagHash => 0;
        public float normalizedTime => t;
        public float length => len;
        public float speed => spd;
        public float speedMultiplier => 1f;
        public bool loop => lp;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour, IMediaTick
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
            hashNames[(int)h] = name;
            return (int)h;
        }

        readonly Dictionary<int, object> p = new Dictionary<int, object>();
        RuntimeAnimatorController ctrl;
        int state; float nt;
        public float speed { get; set; } = 1f;
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get => keepAnimatorStateOnDisable; set => keepAnimatorStateOnDisable = value; }
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get => ctrl; set { ctrl = value; Rebind(); } }
        public bool isInitialized => ctrl != null;

        T Get<T>(int id) { MediaLoop.Add(this); return p.TryGetValue(id, out var o) && o is T t ? t : default; }
        void Set(int id, object v) { MediaLoop.Add(this); p[id] = v; }
        public void SetBool(string name, bool v) => Set(StringToHash(name), v);
        public void SetBool(int id, bool v) => Set(id, v);
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int v) => Set(StringToHash(name), v);
        public void SetInteger(int id, int v) => Set(id, v);
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetFloat(string name, float v) => Set(StringToHash(name), v);
        public void SetFloat(int id, float v) => Set(id, v);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// Transitions are checked at once when SetTrigger is called in this stub, while Unity
        /// evaluates them on the Animator's next update.
        /// </summary>
        public void SetTrigger(int id) { Set(id, true); Transit(); }
        public void ResetTrigger(string name) => Set(StringToHash(name), false);
        public void ResetTrigger(int id) => Set(id, false);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            MediaLoop.Add(this);
            if (stateNameHash == state && float.IsNegativeInfinity(normalizedTime)) return;
            if (stateNameHash != state)
            {
                if (state != 0) ForBehaviours(b => b.OnStateExit(this, Info(), 0));
                state = stateNameHash; nt = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
                ForBehaviours(b => b.OnStateEnter(this, Info(), 0));
            }
            else nt = normalizedTime;
        }
        /// <summary>
        /// CrossFade ignores duration and switches at once through Play, so IsInTransition stays
        /// false and GetNextAnimatorStateInfo gives default, unlike Unity, which blends between the
        /// states over the duration.
        /// </summary>
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);
        public void CrossFade(int hash, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(hash, layer, normalizedTime);

        float Len()
        {
            if (ctrl && hashNames.TryGetValue(state, out var n))
                foreach (var c in ctrl.animationClips) if (c && c.name == n) return Mathf.Max(c.length, 0.0001f);
            return 1f;
        }
        AnimatorStateInfo Info() => new AnimatorStateInfo { hash = state, full = hashNames.TryGetValue(state, out var n) ? StringToHash("Base Layer." + n) : state, t = nt, len = Len(), spd = speed };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { MediaLoop.Add(this); return Info(); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;

        void ForBehaviours(Action<StateMachineBehaviour> a) { if (ctrl) foreach (var b in ctrl.behaviours.ToArray()) if (b) a(b); }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { if (ctrl) foreach (var b in ctrl.behaviours) if (b is T t) return t; return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var l = new List<T>();
            if (ctrl) foreach (var b in ctrl.behaviours) if (b is T t) l.Add(t);
            return l.ToArray();
        }

        public void Update(float deltaTime)
        {
            MediaLoop.Add(this);
            nt += deltaTime * speed / Len();
            if (state != 0) ForBehaviours(b => b.OnStateUpdate(this, Info(), 0));
            Transit();
        }
        void Transit()
        {
            if (!ctrl) return;
            foreach (var t in ctrl.transitions)
            {
                bool from = t.from == "" || StringToHash(t.from) == state;
                if (t.trigger != "" ? !from || !Get<bool>(StringToHash(t.trigger)) : t.from == "" || !from || nt < 1f) continue;
                if (t.trigger != "") p[StringToHash(t.trigger)] = false;
                if (t.to != "") Play(t.to);
                else { ForBehaviours(b => b.OnStateExit(this, Info(), 0)); state = 0; nt = 0; }
                return;
            }
        }
        public void Rebind() { p.Clear(); if (state != 0) ForBehaviours(b => b.OnStateExit(this, Info(), 0)); state = 0; nt = 0; }
        /// <summary>
        /// Empty in this stub; Unity writes the default values back to the animated properties.
        /// </summary>
        public void WriteDefaultValues() { }
        void OnDisable() { if (!keepAnimatorStateOnDisable) { state = 0; nt = 0; } }
        bool IMediaTick.MediaTick()
        {
            if (isActiveAndEnabled) Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            return true;
        }
    }

    public class AudioSource : Behaviour, IMediaTick
    {
        bool playing, paused; float delay, oneShot;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool ignoreListenerPause { get; set; }
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => (playing && !paused) || oneShot > 0;

        public void Play() { playing = clip; paused = false; time = 0; delay = 0; MediaLoop.Add(this); }
        public void PlayDelayed(float d) { Play(); delay = d; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c) { oneShot = Mathf.Max(oneShot, c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); MediaLoop.Add(this); } }
        public void Stop() { playing = paused = false; time = 0; oneShot = 0; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        void OnEnable() { if (playOnAwake && clip) Play(); }
        void OnDisable() => Stop();
        bool IMediaTick.MediaTick()
        {
            if (!isActiveAndEnabled) { Stop(); return false; }
            if (paused || (AudioListener.pause && !ignoreListenerPause)) return true;
            float dt = Time.unscaledDeltaTime;
            if (oneShot > 0) oneShot -= dt;
            if (playing)
            {
                if (delay > 0) delay -= dt;
                else
                {
                    time += dt * pitch;
                    float len = clip ? clip.length : 0;
                    if (time >= len) { if (loop && len > 0) time %= len; else { playing = false; time = 0; } }
                }
            }
            return playing || oneShot > 0;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect
        {
            get { float w = targetTexture ? targetTexture.width : Screen.width, h = targetTexture ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
        }
        public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;
        float Half(float z) => orthographic ? orthographicSize : Mathf.Abs(z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        /// <summary>
        /// Only the camera's position is used here, not its rotation, unlike Unity, which maps
        /// points through the camera's full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var r = pixelRect; float k = Half(s.z) / Mathf.Max(r.height * 0.5f, 1e-5f); var c = transform.position;
            return new Vector3(c.x + (s.x - r.x - r.width * 0.5f) * k, c.y + (s.y - r.y - r.height * 0.5f) * k, c.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var r = pixelRect; var d = w - transform.position; float k = Mathf.Max(r.height * 0.5f, 1e-5f) / Mathf.Max(Half(d.z), 1e-5f);
            return new Vector3(r.x + r.width * 0.5f + d.x * k, r.y + r.height * 0.5f + d.y * k, d.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
        /// <summary>
        /// Render does nothing in this stub, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { }
    }

    /// A 2D box collider: size and offset in the object's space.
    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public bool OverlapPoint(Vector2 point)
        {
            var p = transform.InverseTransformPoint(point);
            return isActiveAndEnabled && Mathf.Abs(p.x - offset.x) <= size.x * 0.5f && Mathf.Abs(p.y - offset.y) <= size.y * 0.5f;
        }
    }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToID(string name) { int i = names.IndexOf(name ?? "Default"); if (i < 0) { names.Add(name); i = names.Count - 1; } return i; }
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    public class Renderer : Component
    {
        Material[] mats; bool inst;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// isVisible here only checks enabled and whether the object is active; in Unity it is true
        /// when some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public Material sharedMaterial
        {
            get { if (mats == null || mats.Length == 0) mats = new[] { new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" } }; return mats[0]; }
            set { mats = new[] { value }; inst = false; }
        }
        public Material material
        {
            get { if (!inst) { var m = sharedMaterial; mats[0] = m ? new Material(m) { name = m.name + " (Instance)" } : null; inst = true; } return mats[0]; }
            set { sharedMaterial = value; inst = true; }
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }


    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (!sprite) return base.bounds;
                var b = sprite.bounds; var s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
            }
        }
    }

    public class ParticleSystem : Component
    {
        bool playing, paused;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public void Play(bool withChildren = true) { playing = true; paused = false; Kids(withChildren, p => p.Play(false)); }
        public void Stop(bool withChildren = true) { playing = paused = false; Kids(withChildren, p => p.Stop(false)); }
        public void Pause(bool withChildren = true) { paused = true; Kids(withChildren, p => p.Pause(false)); }
        /// <summary>
        /// Clear is empty in this stub; Unity removes the system's live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        void Kids(bool on, Action<ParticleSystem> a) { if (on) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> v = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// SetFloat accepts any name and returns true in this stub, while Unity returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { v[name] = value; return true; }
        public bool GetFloat(string name, out float value) => v.TryGetValue(name, out value);
        /// <summary>
        /// Returns one new group named after subPath instead of searching the mixer's groups, as
        /// Unity does.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new[] { new AudioMixerGroup { name = subPath ?? "Master", audioMixer = this } };
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
}
