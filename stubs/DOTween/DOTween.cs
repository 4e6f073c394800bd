// Stand-in for DOTween (DG.Tweening): tweens moved frame by frame by the engine loop, with sequences, loops, eases and callbacks.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options { public struct NoOptions { } }

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal Func<T2, T2, float, T2> custom;
        internal Action<TweenerCore<T1, T2, TPlugOptions>> onInit;
        internal TweenerCore(DOGetter<T1> g, DOSetter<T1> s, T2 end, float d) { getter = g; setter = s; endValue = end; duration = d; }
        internal override void Startup()
        {
            startValue = (T2)(object)getter();
            if (relative && custom == null) endValue = Ops<T2>.Add(startValue, endValue);
            onInit?.Invoke(this);
            changeValue = Ops<T2>.Sub(endValue, startValue);
            if (speedBased && duration > 0) duration = Ops<T2>.Dist(startValue, endValue) / duration;
        }
        internal override void Render(int loop, float lp)
        {
            float f = duration > 0 ? lp / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            float e = Eases.Eval(ease, f, overshoot, period);
            float k = (loopType == LoopType.Incremental ? loop : 0) + e;
            setter((T1)(object)(custom != null ? custom(startValue, endValue, e) : k == 1 ? endValue : k == 0 ? startValue : Ops<T2>.Lerp(startValue, endValue, k)));
        }
    }

    static class Ops<T>
    {
        public static Func<T, T, float, T> Lerp;
        public static Func<T, T, T> Add, Sub;
        public static Func<T, T, float> Dist;
        static void Use<U>(Func<U, U, float, U> l, Func<U, U, U> a, Func<U, U, U> s, Func<U, U, float> d)
        { Lerp = (Func<T, T, float, T>)(object)l; Add = (Func<T, T, T>)(object)a; Sub = (Func<T, T, T>)(object)s; Dist = (Func<T, T, float>)(object)d; }
        static Ops()
        {
            // Only float, double, int, long, Vector2, Vector3, Color and Quaternion get
            // operations. For any other T, this constructor throws when Ops<T> is first used,
            // which happens when the tween starts and comes wrapped as a type initialization
            // error. DOTween itself also tweens types such as Vector4, Rect and string.
            var t = typeof(T);
            if (t == typeof(float)) Use<float>((a, b, x) => a + (b - a) * x, (a, b) => a + b, (a, b) => a - b, (a, b) => Math.Abs(b - a));
            else if (t == typeof(double)) Use<double>((a, b, x) => a + (b - a) * x, (a, b) => a + b, (a, b) => a - b, (a, b) => (float)Math.Abs(b - a));
            else if (t == typeof(int)) Use<int>((a, b, x) => (int)Math.Round(a + (b - a) * (double)x), (a, b) => a + b, (a, b) => a - b, (a, b) => Math.Abs(b - a));
            else if (t == typeof(long)) Use<long>((a, b, x) => (long)Math.Round(a + (b - a) * (double)x), (a, b) => a + b, (a, b) => a - b, (a, b) => Math.Abs(b - a));
            else if (t == typeof(Vector2)) Use<Vector2>((a, b, x) => a + (b - a) * x, (a, b) => a + b, (a, b) => a - b, (a, b) => (b - a).magnitude);
            else if (t == typeof(Vector3)) Use<Vector3>((a, b, x) => a + (b - a) * x, (a, b) => a + b, (a, b) => a - b, (a, b) => (b - a).magnitude);
            else if (t == typeof(Color)) Use<Color>((a, b, x) => a + (b - a) * x, (a, b) => a + b, (a, b) => a - b, (a, b) => MathF.Abs(b.a - a.a) + MathF.Abs(b.r - a.r) + MathF.Abs(b.g - a.g) + MathF.Abs(b.b - a.b));
            else if (t == typeof(Quaternion)) Use<Quaternion>(Quaternion.SlerpUnclamped, (a, b) => a * b, (a, b) => Quaternion.Inverse(a) * b, Quaternion.Angle);
            else throw new NotSupportedException("DOTween stand-in: cannot tween " + t);
        }
    }
}

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LinkBehaviour { PauseOnDisable, PauseOnDisablePlayOnEnable, PauseOnDisableRestartOnEnable, PlayOnEnable, RestartOnEnable, KillOnDisable, KillOnDestroy, CompleteOnDisable, CompleteAndKillOnDisable, RewindOnDisable, RewindAndKillOnDisable }
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    static class Eases
    {
        public static float Eval(Ease e, float t, float o, float p)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            // The Flash, InFlash, OutFlash and InOutFlash eases fall outside this range and play
            // as linear in this stub, whereas DOTween gives them their own flashing curves.
            if (e < Ease.InSine || e > Ease.InOutBounce) return t;
            int fam = (e - Ease.InSine) / 3, kind = (e - Ease.InSine) % 3;
            return kind == 0 ? In(fam, t, o, p) : kind == 1 ? 1 - In(fam, 1 - t, o, p)
                : t < 0.5f ? In(fam, 2 * t, o, p) / 2 : 1 - In(fam, 2 - 2 * t, o, p) / 2;
        }
        static float In(int fam, float x, float o, float p)
        {
            switch (fam)
            {
                case 0: return 1 - MathF.Cos(x * MathF.PI / 2);
                case 1: case 2: case 3: case 4: return MathF.Pow(x, fam + 1);
                case 5: return x <= 0 ? 0 : MathF.Pow(2, 10 * (x - 1));
                case 6: return 1 - MathF.Sqrt(1 - x * x);
                // The amplitude passed to SetEase is ignored by the elastic eases in this stub;
                // DOTween scales the oscillation by it when it is 1 or more.
                case 7: if (p <= 0) p = 0.3f; return -MathF.Pow(2, 10 * (x - 1)) * MathF.Sin((x - 1 - p / 4) * 2 * MathF.PI / p);
                case 8: return x * x * ((o + 1) * x - o);
                default:
                    x = 1 - x; float b;
                    if (x < 1 / 2.75f) b = 7.5625f * x * x;
                    else if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; b = 7.5625f * x * x + .75f; }
                    else if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; b = 7.5625f * x * x + .9375f; }
                    else { x -= 2.625f / 2.75f; b = 7.5625f * x * x + .984375f; }
                    return 1 - b;
            }
        }
    }

    public abstract class Tween
    {
        public float timeScale = 1;
        public object id, target;
        internal TweenCallback onStart, onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        internal float duration, delay, pos, overshoot = 1.70158f, period;
        internal int loops = 1, loopIdx;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, inited, startFired, complete, autoKill = true, unscaled, relative, speedBased;
        internal GameObject link;
        internal Sequence parent;
        internal TaskCompletionSource<bool> done;
        internal Tween() { DOTween.Add(this); }
        internal static void Fire(TweenCallback c) { try { c?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal virtual void Startup() { }
        internal abstract void Render(int loop, float lp);
        internal virtual void LoopRestart() { }
        internal float Span => delay + (loops < 0 ? duration : duration * Math.Max(1, loops));

        internal void Goto(float p)
        {
            if (inited && p == pos) return;
            bool back = p < pos; pos = p;
            float q = p - delay;
            if (q < 0) { if (inited) { Render(0, 0); loopIdx = 0; complete = false; } return; }
            if (!inited) { inited = true; Startup(); }
            if (!startFired) { startFired = true; Fire(onStart); Fire(onPlay); }
            int n = loops < 0 && duration > 0 ? int.MaxValue : Math.Max(1, loops);
            int loop = duration > 0 ? (int)Math.Min(n, Math.Floor(q / duration)) : n;
            float lp = loop >= n ? duration : q - loop * duration;
            int steps = 0;
            if (back) { complete = false; loopIdx = Math.Min(loopIdx, loop); }
            while (loopIdx < loop) { Render(loopIdx, duration); steps++; if (++loopIdx < n && loopType != LoopType.Yoyo) LoopRestart(); }
            if (loop < n) Render(loop, lp);
            Fire(onUpdate);
            while (steps-- > 0) Fire(onStepComplete);
            if (loop >= n && !complete)
            {
                complete = true;
                if (parent == null) playing = false;
                Fire(onComplete);
                done?.TrySetResult(true);
                if (autoKill && parent == null) DoKill();
            }
        }

        internal void DoComplete() { if (active && !complete && loops >= 0) Goto(Span); }
        internal virtual void DoKill()
        {
            if (!active) return;
            active = playing = false;
            DOTween.all.Remove(this);
            Fire(onKill);
            done?.TrySetResult(false);
        }
        internal void DoRewind()
        {
            playing = complete = startFired = false;
            if (inited) { Render(0, 0); LoopRestart(); }
            loopIdx = 0; pos = 0;
            Fire(onRewind);
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        float lastInsert, lastT = -1;
        internal Sequence() { ease = Ease.Linear; }

        void Add(float at, Tween t, TweenCallback cb)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, (at, t, cb));
            duration = Math.Max(duration, at + (t?.Span ?? 0));
        }
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            DOTween.all.Remove(t);
            t.parent = this; t.playing = true;
            if (t.loops < 0) t.loops = 1;
            lastInsert = atPosition;
            Add(atPosition, t, null);
            return this;
        }
        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);
        public Sequence Prepend(Tween t)
        {
            if (t == null || !t.active || t.parent != null) return this;
            Shift(t.Span); Insert(0, t); return this;
        }
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += interval; return this; }
        public Sequence PrependInterval(float interval) { Shift(interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence PrependCallback(TweenCallback callback) => InsertCallback(0, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { if (callback != null) Add(atPosition, null, callback); return this; }
        void Shift(float d)
        {
            for (int i = 0; i < items.Count; i++) items[i] = (items[i].at + d, items[i].t, items[i].cb);
            duration += d; lastInsert = 0;
        }

        internal override void Render(int loop, float lp)
        {
            float f = duration > 0 ? lp / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            float t = Eases.Eval(ease, f, overshoot, period) * duration;
            bool fwd = t >= lastT;
            for (int k = 0; k < items.Count; k++)
            {
                var (at, tw, cb) = items[fwd ? k : items.Count - 1 - k];
                if (cb != null) { if (fwd && lastT < at && at <= t) Fire(cb); continue; }
                if (!tw.active) continue;
                float cp = t - at;
                if (cp >= 0 || tw.inited) tw.Goto(Math.Min(Math.Max(cp, 0), tw.Span));
            }
            lastT = t;
        }
        internal override void LoopRestart() { Render(0, 0); lastT = -1; }
        internal override void DoKill()
        {
            if (!active) return;
            foreach (var it in items) it.t?.DoKill();
            base.DoKill();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> all = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            all.Add(t);
            if (hooked) return;
            hooked = true;
            EngineLoop.OnUpdate += Update;
            EngineLoop.OnReset += Clear;
        }
        static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (var t in all.ToArray())
            {
                if (!t.active) continue;
                try
                {
                    if ((t.link is not null && t.link == null) || (t.target is UnityEngine.Object o && o == null)) { t.DoKill(); continue; }
                    if (t.playing && !t.complete) t.Goto(t.pos + (t.unscaled ? udt : dt) * t.timeScale);
                }
                catch (Exception e) { Debug.LogException(e); t.DoKill(); }
            }
        }
        static void Clear()
        {
            foreach (var t in all) t.active = t.playing = false;
            all.Clear();
            EngineLoop.OnUpdate -= Update;
            EngineLoop.OnReset -= Clear;
            hooked = false;
        }
        static int Each(object o, Action<Tween> a)
        {
            int n = 0;
            foreach (var t in all.ToArray())
                if (t.active && (o == null || Equals(t.target, o) || Equals(t.id, o))) { a(t); n++; }
            return n;
        }

        public static Sequence Sequence() => new Sequence();
        public static TweenerCore<T, T, NoOptions> To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
            => new TweenerCore<T, T, NoOptions>(getter, setter, endValue, duration);
        public static int Kill(object targetOrId, bool complete = false) => targetOrId == null ? 0 : Each(targetOrId, t => t.Kill(complete));
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        /// <summary>
        /// withCallbacks is ignored in this stub. In DOTween it chooses whether a Sequence's inner
        /// callbacks fire when the Sequence is completed.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false) => targetOrId == null ? 0 : Each(targetOrId, t => t.DoComplete());
        public static int Pause(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Pause());
        public static int Play(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Play());
        public static int Restart(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Restart());
        public static int Rewind(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Rewind());
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in all)
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) && (!alsoCheckIfIsPlaying || t.playing && !t.complete)) return true;
            return false;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(ignoreTimeScale);
    }

    public static class TweenSettingsExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (Ok(t)) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (Ok(t)) t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Ok(t)) t.target = target; return t; }
        /// <summary>
        /// The behaviour argument is ignored in this stub: Update only kills the tween once the
        /// linked GameObject is destroyed. DOTween honours each LinkBehaviour, for example pausing
        /// on disable or restarting on enable.
        /// </summary>
        public static T SetLink<T>(this T t, GameObject gameObject, LinkBehaviour behaviour = LinkBehaviour.KillOnDestroy) where T : Tween { if (Ok(t)) t.link = gameObject; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { if (Ok(t) && !t.inited) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; } return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Ok(t)) t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (Ok(t)) { t.ease = ease; t.overshoot = overshoot; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (Ok(t)) { t.ease = ease; t.overshoot = amplitude; t.period = period; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Ok(t) && !t.inited) t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (Ok(t) && !t.inited) t.relative = isRelative; return t; }
        /// <summary>
        /// This does nothing in this stub; DOTween marks the tween so it can be reused after it is
        /// killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween => t;
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (Ok(t) && !t.inited) t.speedBased = isSpeedBased; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (Ok(t)) t.unscaled = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Ok(t)) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static void Complete(this Tween t) => Complete(t, false);
        /// <summary>
        /// withCallbacks is ignored in this stub, unlike DOTween, where it decides whether a
        /// Sequence's inner callbacks fire.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks) { if (Ok(t)) t.DoComplete(); }
        public static T Play<T>(this T t) where T : Tween
        {
            if (Ok(t) && !t.complete && !t.playing) { t.playing = true; Tween.Fire(t.onPlay); }
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (Ok(t) && t.playing) { t.playing = false; Tween.Fire(t.onPause); }
            return t;
        }
        public static void TogglePause(this Tween t) { if (Ok(t)) { if (t.playing) t.Pause(); else t.Play(); } }
        /// <summary>
        /// includeDelay is ignored in this stub, so DoRewind always goes back to position 0 before
        /// the delay. With false, DOTween rewinds to the point just after the delay.
        /// </summary>
        public static void Rewind(this Tween t, bool includeDelay = true) { if (Ok(t)) t.DoRewind(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (!Ok(t)) return;
            t.DoRewind();
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            if (!includeDelay) t.pos = t.delay;
            t.Play();
        }
        public static bool IsActive(this Tween t) => Ok(t);
        public static bool IsPlaying(this Tween t) => Ok(t) && t.playing && !t.complete;
        public static bool IsComplete(this Tween t) => Ok(t) && t.complete;
        public static float Duration(this Tween t, bool includeLoops = true) => !Ok(t) ? 0 : includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * Math.Max(1, t.loops)) : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) => !Ok(t) ? 0 : includeLoops ? Math.Max(0, t.pos - t.delay) : Math.Max(0, t.pos - t.delay) - t.loopIdx * t.duration;
        public static int CompletedLoops(this Tween t) => Ok(t) ? t.loopIdx : 0;
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitTween(t);
        sealed class WaitTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitTween(Tween t) => this.t = t;
            public override bool keepWaiting => t != null && t.active && !t.complete;
        }
    }

    public static class DOTweenModuleUnityVersion
    {
        public static Task AsyncWaitForCompletion(this Tween t)
        {
            if (t == null || !t.active || t.complete) return Task.CompletedTask;
            return (t.done ??= new TaskCompletionSource<bool>()).Task;
        }
    }
}
