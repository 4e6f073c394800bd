// Stand-in for UnityEngine.Playables and UnityEngine.Timeline: a PlayableDirector that advances its time each frame and runs
// the playable graph built from its TimelineAsset's tracks (track mixer + clip playables), calling the behaviours' callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    internal class PGraph { public readonly List<PNode> nodes = new List<PNode>(), roots = new List<PNode>(); public bool playing, valid = true; }
    internal class PNode
    {
        public PGraph g; public object b; public readonly List<PNode> ins = new List<PNode>(); public readonly List<float> w = new List<float>();
        public double time, duration = double.MaxValue; public PlayState state = PlayState.Playing;
    }

    public interface IPlayable { PlayableHandle GetHandle(); }
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable); void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable); void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info); void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info); void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
    public interface IPlayableAsset { double duration { get; } Playable CreatePlayable(PlayableGraph graph, GameObject owner); }
    public struct PlayableHandle { internal PNode n; public bool IsValid() => n != null && n.g.valid; }

    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        /// <summary>
        /// effectiveWeight just mirrors weight in this stub, while Unity accumulates the weights
        /// along the path through the graph.
        /// </summary>
        public float effectiveWeight => weight;
        public ulong frameId { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
    }

    public struct Playable : IPlayable
    {
        internal PNode n;
        internal Playable(PNode n) { this.n = n; }
        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.Add(null, inputCount));
        public PlayableHandle GetHandle() => new PlayableHandle { n = n };
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        internal PNode n;
        public static ScriptPlayable<T> Null => default;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Make(graph, new T(), inputCount);
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
            => Make(graph, template is PlayableBehaviour pb ? (T)(object)pb.Copy() : template ?? new T(), inputCount);
        static ScriptPlayable<T> Make(PlayableGraph g, T b, int inputs) { var p = new ScriptPlayable<T> { n = g.Add(b, inputs) }; b.OnPlayableCreate(p); return p; }
        public T GetBehaviour() => n?.b as T;
        public PlayableHandle GetHandle() => new PlayableHandle { n = n };
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable(p.n);
        public static explicit operator ScriptPlayable<T>(Playable p)
        {
            if (p.n != null && !(p.n.b is T)) throw new InvalidCastException("Playable is not a ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T> { n = p.n };
        }
    }

    public struct PlayableGraph
    {
        internal PGraph g;
        /// <summary>
        /// The name argument is ignored here, while Unity keeps it as the graph's editor name.
        /// </summary>
        public static PlayableGraph Create(string name = null) => new PlayableGraph { g = new PGraph() };
        internal PNode Add(object b, int inputs)
        {
            var n = new PNode { g = g, b = b };
            for (int i = 0; i < inputs; i++) { n.ins.Add(null); n.w.Add(0); }
            g.nodes.Add(n); return n;
        }
        public bool IsValid() => g != null && g.valid;
        public bool IsPlaying() => g != null && g.playing;
        public int GetRootPlayableCount() => g == null ? 0 : g.roots.Count;
        public Playable GetRootPlayable(int index) => g != null && index < g.roots.Count ? new Playable(g.roots[index]) : Playable.Null;
        /// <summary>
        /// Play only sets a flag in this stub, and nothing advances the graph on its own. Unity
        /// evaluates a playing graph every frame; here PlayableDirector drives all evaluation
        /// through EvaluateAt.
        /// </summary>
        public void Play() => g.playing = true;
        public void Stop() => g.playing = false;
        public void Destroy()
        {
            if (g == null || !g.valid) return;
            foreach (var n in g.nodes) (n.b as IPlayableBehaviour)?.OnPlayableDestroy(new Playable(n));
            g.valid = g.playing = false;
        }
    }

    public static class PlayableExtensions
    {
        static PNode N<U>(U p) where U : struct, IPlayable => p.GetHandle().n;
        public static bool IsNull<U>(this U p) where U : struct, IPlayable => N(p) == null;
        public static bool IsValid<U>(this U p) where U : struct, IPlayable => p.GetHandle().IsValid();
        public static PlayableGraph GetGraph<U>(this U p) where U : struct, IPlayable => new PlayableGraph { g = N(p)?.g };
        public static int GetInputCount<U>(this U p) where U : struct, IPlayable => N(p)?.ins.Count ?? 0;
        public static Playable GetInput<U>(this U p, int i) where U : struct, IPlayable { var n = N(p); return n != null && i >= 0 && i < n.ins.Count ? new Playable(n.ins[i]) : Playable.Null; }
        public static float GetInputWeight<U>(this U p, int i) where U : struct, IPlayable { var n = N(p); return n != null && i >= 0 && i < n.w.Count ? n.w[i] : 0; }
        public static void SetInputWeight<U>(this U p, int i, float w) where U : struct, IPlayable { var n = N(p); if (i >= 0 && i < n.w.Count) n.w[i] = w; }
        /// <summary>
        /// sourceOutputIndex is ignored here, since each node has a single output, and the input
        /// list grows to fit index i with empty zero-weight slots. Unity connects the given output
        /// port of the source.
        /// </summary>
        public static void ConnectInput<U, V>(this U p, int i, V source, int sourceOutputIndex, float weight = 0) where U : struct, IPlayable where V : struct, IPlayable
        {
            var n = N(p);
            while (n.ins.Count <= i) { n.ins.Add(null); n.w.Add(0); }
            n.ins[i] = N(source); n.w[i] = weight;
        }
        public static int AddInput<U, V>(this U p, V source, int sourceOutputIndex, float weight = 0) where U : struct, IPlayable where V : struct, IPlayable
        { int i = p.GetInputCount(); p.ConnectInput(i, source, sourceOutputIndex, weight); return i; }
        public static double GetTime<U>(this U p) where U : struct, IPlayable => N(p)?.time ?? 0;
        public static void SetTime<U>(this U p, double t) where U : struct, IPlayable => N(p).time = t;
        public static double GetDuration<U>(this U p) where U : struct, IPlayable => N(p)?.duration ?? 0;
        public static void SetDuration<U>(this U p, double d) where U : struct, IPlayable => N(p).duration = d;
        public static PlayState GetPlayState<U>(this U p) where U : struct, IPlayable => N(p)?.state ?? PlayState.Paused;
        public static void Play<U>(this U p) where U : struct, IPlayable => N(p).state = PlayState.Playing;
        public static void Pause<U>(this U p) where U : struct, IPlayable => N(p).state = PlayState.Paused;
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        internal PlayableBehaviour Copy() => (PlayableBehaviour)MemberwiseClone();
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.PositiveInfinity;
    }

    public class PlayableDirector : Behaviour, IMediaTick
    {
        class Run { public TrackAsset track; public Playable mixer; public TimelineClip[] clips; public Playable[] ins; public bool[] on; }
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        readonly List<Run> runs = new List<Run>();
        PlayableGraph graph; Playable root; bool started; ulong frameId; PlayableAsset asset;
        public event Action<PlayableDirector> played, paused, stopped;
        public PlayableAsset playableAsset { get => asset; set { if (asset != value) { if (graph.IsValid()) Stop(); asset = value; } } }
        public PlayState state { get; private set; } = PlayState.Paused;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public double duration { get { var d = asset ? asset.duration : 0; return double.IsInfinity(d) ? 0 : d; } }
        public PlayableGraph playableGraph => graph;
        public void SetGenericBinding(Object key, Object value) { if (key) bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key && bindings.TryGetValue(key, out var v) ? v : null;

        public void RebuildGraph()
        {
            bool wasPlaying = state == PlayState.Playing;
            DestroyGraph();
            graph = PlayableGraph.Create();
            if (asset is TimelineAsset tl)
            {
                var tracks = tl.GetOutputTracks().Where(t => !t.muted).ToList();
                root = Playable.Create(graph);
                root.SetDuration(tl.duration);
                foreach (var t in tracks)
                {
                    var clips = t.GetClips().Where(c => c.asset is IPlayableAsset).OrderBy(c => c.start).ToArray();
                    var r = new Run { track = t, clips = clips, ins = new Playable[clips.Length], on = new bool[clips.Length], mixer = t.CreateTrackMixer(graph, gameObject, clips.Length) };
                    if (r.mixer.IsNull()) r.mixer = Playable.Create(graph, clips.Length);
                    for (int i = 0; i < clips.Length; i++)
                    {
                        var p = ((IPlayableAsset)clips[i].asset).CreatePlayable(graph, gameObject);
                        if (p.IsNull()) p = Playable.Create(graph);
                        p.SetDuration(clips[i].duration);
                        r.ins[i] = p; r.mixer.ConnectInput(i, p, 0);
                    }
                    root.AddInput(r.mixer, 0, 1f);
                    runs.Add(r);
                }
            }
            else if (asset) root = asset.CreatePlayable(graph, gameObject);
            if (!root.IsNull()) graph.g.roots.Add(root.n);
            if (wasPlaying) StartGraph();
        }

        void DestroyGraph()
        {
            if (graph.IsValid())
            {
                foreach (var r in runs) for (int i = 0; i < r.ins.Length; i++) if (r.on[i]) { var p = r.ins[i]; Call(p, b => b.OnBehaviourPause(p, Frame(0, 0))); }
                if (started) foreach (var n in graph.g.nodes) (n.b as IPlayableBehaviour)?.OnGraphStop(new Playable(n));
                graph.Destroy();
            }
            runs.Clear(); root = Playable.Null; started = false;
        }

        void StartGraph()
        {
            if (!graph.IsValid()) RebuildGraph();
            graph.Play();
            if (!started) { started = true; foreach (var n in graph.g.nodes.ToArray()) (n.b as IPlayableBehaviour)?.OnGraphStart(new Playable(n)); }
        }

        static void Call(Playable p, Action<IPlayableBehaviour> a) { if (p.n?.b is IPlayableBehaviour b) a(b); }
        FrameData Frame(float dt, float w) => new FrameData { deltaTime = dt, weight = w, frameId = frameId, effectivePlayState = state };

        void EvaluateAt(double t, float dt)
        {
            if (!graph.IsValid()) RebuildGraph();
            frameId++;
            if (!root.IsNull()) { root.SetTime(t); Call(root, b => b.PrepareFrame(root, Frame(dt, 1))); }
            double end = duration;
            foreach (var r in runs)
            {
                object bound = Bound(r.track);
                var cs = r.clips; var m = r.mixer;
                for (int i = 0; i < cs.Length; i++)
                {
                    var c = cs[i]; var p = r.ins[i];
                    bool on = t >= c.start && (t < c.end || (t <= c.end && t >= end));
                    float w = 0;
                    if (on)
                    {
                        // Blend weights ramp linearly in this stub, whereas Unity shapes eases and
                        // blends with the clip's mix-in and mix-out curves. Overlap with a
                        // neighbour counts as an ease: for a clip at 2..6 after a clip at 0..3,
                        // inD is 1, so at t=2.5 its weight is 0.5.
                        double inD = Math.Max(c.easeInDuration, i > 0 ? cs[i - 1].end - c.start : 0), outD = Math.Max(c.easeOutDuration, i + 1 < cs.Length ? c.end - cs[i + 1].start : 0);
                        w = (float)Math.Min(1, Math.Min(inD > 0 ? (t - c.start) / inD : 1, outD > 0 ? (c.end - t) / outD : 1));
                    }
                    m.SetInputWeight(i, w);
                    p.SetTime(c.clipIn + (t - c.start) * c.timeScale);
                    if (on && !r.on[i]) { r.on[i] = true; p.Play(); Call(p, b => b.OnBehaviourPlay(p, Frame(dt, w))); }
                    else if (!on && r.on[i]) { r.on[i] = false; p.Pause(); Call(p, b => b.OnBehaviourPause(p, Frame(dt, 0))); }
                }
                m.SetTime(t);
                Call(m, b => b.PrepareFrame(m, Frame(dt, 1)));
                for (int i = 0; i < cs.Length; i++) if (r.on[i]) { var p = r.ins[i]; var f = Frame(dt, m.GetInputWeight(i)); Call(p, b => { b.PrepareFrame(p, f); b.ProcessFrame(p, f, bound); }); }
                Call(m, b => b.ProcessFrame(m, Frame(dt, 1), bound));
                if (r.track is ActivationTrack && bound is GameObject go) go.SetActive(r.on.Any(x => x));
            }
            if (!root.IsNull()) Call(root, b => b.ProcessFrame(root, Frame(dt, 1), null));
        }

        object Bound(TrackAsset track)
        {
            var o = GetGenericBinding(track) ?? GameObject.Find(track.binding);
            var bt = track.GetType().GetCustomAttributes(typeof(TrackBindingTypeAttribute), true).FirstOrDefault() as TrackBindingTypeAttribute;
            if (o is GameObject go && bt != null && typeof(Component).IsAssignableFrom(bt.type)) return go.GetComponent(bt.type);
            return o ? o : null;
        }

        public void Play() { MediaLoop.Add(this); StartGraph(); state = PlayState.Playing; EvaluateAt(time, 0); played?.Invoke(this); }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Pause() { if (state != PlayState.Playing) return; state = PlayState.Paused; if (graph.IsValid()) graph.Stop(); paused?.Invoke(this); }
        public void Resume() { if (state == PlayState.Playing) return; MediaLoop.Add(this); StartGraph(); state = PlayState.Playing; }
        public void Stop()
        {
            bool was = graph.IsValid() || state == PlayState.Playing;
            state = PlayState.Paused; DestroyGraph(); time = 0;
            if (was) stopped?.Invoke(this);
        }
        public void Evaluate() => EvaluateAt(time, 0);
        void OnEnable() { if (playOnAwake && asset) Play(); }
        void OnDisable() { if (graph.IsValid() || state == PlayState.Playing) Stop(); }

        bool IMediaTick.MediaTick()
        {
            if (state != PlayState.Playing) return false;
            if (timeUpdateMode == DirectorUpdateMode.Manual) return true;
            // DSPClock advances by unscaled frame time here, not by the audio DSP clock as in
            // Unity.
            double d = duration, t = time + (timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime);
            if (t >= d)
            {
                if (extrapolationMode == DirectorWrapMode.Loop && d > 0) t %= d;
                else if (extrapolationMode == DirectorWrapMode.Hold) t = d;
                else { time = d; EvaluateAt(d, Time.deltaTime); Stop(); return false; }
            }
            time = t; EvaluateAt(t, Time.deltaTime);
            return true;
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags] public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, AutoScale = 32, All = ~None }
    public interface ITimelineClipAsset { ClipCaps clipCaps { get; } }
    /// <summary>
    /// The colour arguments are discarded here, while Unity's attribute keeps them as the colour
    /// the editor shows for the track.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class TrackClipTypeAttribute : Attribute { public readonly Type inspectedType; public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackBindingTypeAttribute : Attribute { public readonly Type type; public TrackBindingTypeAttribute(Type type) { this.type = type; } }

    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; } = 5;
        public double end => start + duration;
        public double clipIn { get; set; }
        public double timeScale { get; set; } = 1;
        public double easeInDuration { get; set; }
        public double easeOutDuration { get; set; }
        public string displayName { get; set; } = "";
        public Object asset { get; set; }
        public TrackAsset parentTrack { get; internal set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();
        internal string binding; // a track loaded from JSON: the path of the object its director binds it to, as a scene's director holds it
        public bool muted { get; set; }
        public PlayableAsset parent { get; internal set; }
        public IEnumerable<TimelineClip> GetClips() => clips;
        public override double duration => clips.Count == 0 ? 0 : clips.Max(c => c.end);
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            var a = ScriptableObject.CreateInstance<T>();
            var c = new TimelineClip { asset = a, displayName = typeof(T).Name, parentTrack = this, start = duration };
            double d = a.duration; if (d > 0 && !double.IsInfinity(d)) c.duration = d;
            clips.Add(c); return c;
        }
        public bool DeleteClip(TimelineClip clip) => clips.Remove(clip);
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode { BasedOnClips, FixedLength }
        readonly List<TrackAsset> tracks = new List<TrackAsset>();
        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }
        public override double duration => durationMode == DurationMode.FixedLength ? fixedDuration : tracks.Select(t => t.duration).DefaultIfEmpty(0).Max();
        public IEnumerable<TrackAsset> GetRootTracks() => tracks.Where(t => t.parent == this);
        public IEnumerable<TrackAsset> GetOutputTracks() => tracks;
        public int outputTrackCount => tracks.Count;
        public TrackAsset GetOutputTrack(int i) => tracks[i];
        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new() => (T)CreateTrack(typeof(T), parent, name);
        public T CreateTrack<T>(string name) where T : TrackAsset, new() => CreateTrack<T>(null, name);
        public TrackAsset CreateTrack(Type type, TrackAsset parent, string name)
        {
            var t = (TrackAsset)ScriptableObject.CreateInstance(type);
            t.name = name ?? type.Name; t.parent = parent ? parent : this;
            tracks.Add(t); return t;
        }
        public bool DeleteTrack(TrackAsset t) => tracks.Remove(t);
        /// <summary>
        /// Returns an empty playable with no inputs. In this stub, PlayableDirector.RebuildGraph
        /// builds the per-track mixers and clip playables itself, whereas Unity's TimelineAsset
        /// builds the whole timeline graph in this method.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph);
    }

    [TrackBindingType(typeof(Animator))] public class AnimationTrack : TrackAsset { }
    [TrackBindingType(typeof(GameObject))] public class ActivationTrack : TrackAsset { }

    public class AnimationPlayableAsset : PlayableAsset
    {
        public AnimationClip clip { get; set; }
        public override double duration => clip ? clip.length : base.duration;
        /// <summary>
        /// Returns an empty playable, so nothing samples the clip or animates the bound Animator in
        /// this stub. Unity plays the clip through an animation playable.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph);
    }
}
