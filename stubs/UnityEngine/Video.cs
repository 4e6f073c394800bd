// Stand-in for UnityEngine.Video: a VideoPlayer whose playback time advances with real frames and ends after its clip's length.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoClip : Object
    {
        public const double DefaultLength = 3.0;
        public double length { get; set; } = DefaultLength;
        public double frameRate { get; set; } = 30;
        public ulong frameCount => (ulong)(length * frameRate);
    }

    public class VideoPlayer : Behaviour, IMediaTick
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler loopPointReached, prepareCompleted, started, seekCompleted;
        public event ErrorEventHandler errorReceived;

        VideoClip vclip; string vurl = "";
        bool preparing, playing, paused, prepared, wantPlay;
        double t;
        readonly float[] vols = new float[8] { 1, 1, 1, 1, 1, 1, 1, 1 };
        public VideoSource source { get; set; }
        public VideoClip clip { get => vclip; set { if (vclip != value) { Unload(); vclip = value; } } }
        public string url { get => vurl; set { if (vurl != value) { Unload(); vurl = value ?? ""; } } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.CameraFarPlane;
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.AudioSource;
        public bool isPrepared => prepared;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused || (prepared && !playing);
        public double length => vclip ? vclip.length : vurl != "" ? VideoClip.DefaultLength : 0;
        public float frameRate => (float)(vclip ? vclip.frameRate : 30);
        public ulong frameCount => (ulong)(length * frameRate);
        /// <summary>
        /// The seek finishes at once and seekCompleted fires inside the setter, where Unity seeks
        /// asynchronously and raises the event later.
        /// </summary>
        public double time { get => t; set { t = Math.Max(0, Math.Min(value, length)); seekCompleted?.Invoke(this); } }
        public long frame { get => prepared ? (long)(t * frameRate) : -1; set => time = value / (double)frameRate; }

        void Unload() { playing = paused = prepared = preparing = wantPlay = false; t = 0; }
        bool HasSource => vclip || vurl != "";
        public void Prepare()
        {
            if (prepared || preparing) return;
            if (!HasSource) { errorReceived?.Invoke(this, "No video source"); return; }
            preparing = true; MediaLoop.Add(this);
        }
        public void Play()
        {
            if (!HasSource) { errorReceived?.Invoke(this, "No video source"); return; }
            paused = false; MediaLoop.Add(this);
            if (prepared) Begin(); else { wantPlay = true; Prepare(); }
        }
        void Begin() { if (!playing) { playing = true; started?.Invoke(this); } }
        public void Pause() { if (!prepared) { wantPlay = false; Prepare(); } paused = true; }
        public void Stop() { playing = paused = prepared = preparing = wantPlay = false; t = 0; }
        void OnEnable() { if (playOnAwake && HasSource) Play(); }
        void OnDisable() => Stop();
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { if (trackIndex < 8) vols[trackIndex] = volume; }
        public float GetDirectAudioVolume(ushort trackIndex) => trackIndex < 8 ? vols[trackIndex] : 0;
        AudioSource target;
        /// <summary>
        /// The track index is ignored and one AudioSource is shared by all tracks, unlike Unity,
        /// which keeps a target per track.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => target = source;
        public AudioSource GetTargetAudioSource(ushort trackIndex) => target;

        bool IMediaTick.MediaTick()
        {
            if (!isActiveAndEnabled) { Stop(); return false; }
            if (preparing)
            {
                preparing = false; prepared = true;
                prepareCompleted?.Invoke(this);
                if (wantPlay && !paused) { wantPlay = false; Begin(); }
                return true;
            }
            if (!playing || paused) return prepared;
            // Playback is a clock advanced by unscaled frame time, with no decoding at all.
            t += Time.unscaledDeltaTime * playbackSpeed;
            if (t >= length)
            {
                if (isLooping) { t = length > 0 ? t % length : 0; loopPointReached?.Invoke(this); }
                else { t = length; playing = false; loopPointReached?.Invoke(this); }
            }
            return true;
        }
    }
}
