// Stand-in for UniRx (namespace UniRx): Subject, ReactiveProperty and the operators the game uses, timed by the engine loop's frames and game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    public interface IScheduler { }

    public static class Scheduler
    {
        sealed class Loop : IScheduler { }
        public static readonly IScheduler MainThreadIgnoreTimeScale = new Loop();
        internal static float Delta(IScheduler s) => s == MainThreadIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    // Work run once a frame after the engine's Update; an entry stays while it returns true (UniTask's runner).
    internal static class FrameLoop
    {
        internal static void Add(Func<bool> f) => Cysharp.Threading.Tasks.PlayerLoopRunner.Add(Cysharp.Threading.Tasks.PlayerLoopTiming.Update, f);
    }

    internal sealed class ActionDisposable : IDisposable
    {
        Action a;
        public ActionDisposable(Action a) { this.a = a; }
        public void Dispose() { var x = a; a = null; x?.Invoke(); }
    }

    internal sealed class AnonObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> f;
        public AnonObservable(Func<IObserver<T>, IDisposable> f) { this.f = f; }
        public IDisposable Subscribe(IObserver<T> o) => f(o);
    }

    // Subscriber: an OnError with no handler is rethrown, as UniRx does.
    internal sealed class AnonObserver<T> : IObserver<T>
    {
        readonly Action<T> n; readonly Action<Exception> e; readonly Action c; bool stopped;
        public AnonObserver(Action<T> n, Action<Exception> e, Action c) { this.n = n; this.e = e; this.c = c; }
        public void OnNext(T v) { if (!stopped) n?.Invoke(v); }
        public void OnError(Exception ex)
        {
            if (stopped) return;
            stopped = true;
            if (e == null) ExceptionDispatchInfo.Capture(ex).Throw();
            e(ex);
        }
        public void OnCompleted() { if (stopped) return; stopped = true; c?.Invoke(); }
    }

    // One subscription of an operator: user code that throws ends it with OnError; a throwing subscriber propagates upward.
    internal sealed class Op<T, R> : IObserver<T>, IDisposable
    {
        internal IObserver<R> o; internal IDisposable up, extra; internal bool stop; internal Action<T> next; internal Action done;
        public void OnNext(T v) { if (!stop) next(v); }
        public void OnError(Exception e) { if (stop) return; Dispose(); o.OnError(e); }
        public void OnCompleted() { if (stop) return; if (done != null) done(); else Complete(); }
        internal void Complete() { if (stop) return; Dispose(); o.OnCompleted(); }
        internal void Emit(R v) { if (!stop) o.OnNext(v); }
        internal void Last(R v) { if (stop) return; Dispose(); o.OnNext(v); o.OnCompleted(); }
        internal bool Try<X>(Func<X> f, out X r)
        {
            try { r = f(); return true; }
            catch (Exception e) { r = default; OnError(e); return false; }
        }
        internal void Later(int frames, Action a)
        {
            int t = Time.frameCount + frames;
            FrameLoop.Add(() => { if (stop) return false; if (Time.frameCount < t) return true; a(); return false; });
        }
        public void Dispose() { stop = true; up?.Dispose(); extra?.Dispose(); }
    }

    public class Subject<T> : IObserver<T>, IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped; Exception error;
        public void OnNext(T value) { if (stopped) return; foreach (var o in observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception e) { if (stopped) return; error = e; End(o => o.OnError(e)); }
        public void OnCompleted() { if (!stopped) End(o => o.OnCompleted()); }
        void End(Action<IObserver<T>> f) { stopped = true; var a = observers.ToArray(); observers.Clear(); foreach (var o in a) f(o); }
        public IDisposable Subscribe(IObserver<T> o)
        {
            if (stopped) { if (error != null) o.OnError(error); else o.OnCompleted(); return new ActionDisposable(null); }
            observers.Add(o);
            return new ActionDisposable(() => observers.Remove(o));
        }
    }

    // Raises its current value to each new subscriber, then every change.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        /// <summary>
        /// The value field has no SerializeField, so Unity neither serializes nor shows it in the
        /// Inspector. In UniRx this field is serialized.
        /// </summary>
        T value;
        readonly Subject<T> changed = new Subject<T>();
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }
        public T Value
        {
            get => value;
            set { if (EqualityComparer<T>.Default.Equals(this.value, value)) return; this.value = value; changed.OnNext(value); }
        }
        public IDisposable Subscribe(IObserver<T> o) { o.OnNext(value); return changed.Subscribe(o); }
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly List<IDisposable> list = new List<IDisposable>();
        bool disposed;
        public int Count => list.Count;
        public bool IsReadOnly => false;
        public void Add(IDisposable item) { if (item == null) return; if (disposed) item.Dispose(); else list.Add(item); }
        public bool Remove(IDisposable item) { if (!list.Remove(item)) return false; item.Dispose(); return true; }
        public void Clear() { var a = list.ToArray(); list.Clear(); foreach (var d in a) d.Dispose(); }
        public void Dispose() { disposed = true; Clear(); }
        public bool Contains(IDisposable item) => list.Contains(item);
        public void CopyTo(IDisposable[] array, int index) => list.CopyTo(array, index);
        public IEnumerator<IDisposable> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new AnonObserver<T>(onNext, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new AnonObserver<T>(onNext, onError, null));
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable { container.Add(disposable); return disposable; }
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null) { disposable.Dispose(); return disposable; }
            return disposable.AddTo(component.gameObject);
        }
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            var t = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (t == null) t = gameObject.AddComponent<ObservableDestroyTrigger>();
            t.AddDisposableOnDestroy(disposable);
            return disposable;
        }
    }

    public static partial class Observable
    {
        internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonObservable<T>(subscribe);
        internal static IObservable<T> Empty<T>() => Create<T>(o => { o.OnCompleted(); return new ActionDisposable(null); });
        internal static IObservable<T> Return<T>(T v) => Create<T>(o => { o.OnNext(v); o.OnCompleted(); return new ActionDisposable(null); });

        static IObservable<R> Lift<T, R>(IObservable<T> s, Func<Op<T, R>, Action<T>> make) => Create<R>(o =>
        {
            var op = new Op<T, R> { o = o };
            op.next = make(op);
            if (!op.stop) { op.up = s.Subscribe(op); if (op.stop) op.up.Dispose(); }
            return op;
        });

        // Runs on the engine loop from the frame after subscribing; step returns false to stop.
        static IObservable<T> Loop<T>(Func<IObserver<T>, Func<bool>> make) => Create<T>(o =>
        {
            bool stop = false; int f = Time.frameCount; var step = make(o);
            FrameLoop.Add(() => !stop && (Time.frameCount == f || step()));
            return new ActionDisposable(() => stop = true);
        });

        public static IObservable<long> EveryUpdate() => Loop<long>(o => { long i = 0; return () => { o.OnNext(i++); return true; }; });

        public static IObservable<long> Timer(TimeSpan dueTime) => Ticks(dueTime, null);
        public static IObservable<long> Interval(TimeSpan period) => Ticks(period, period);
        static IObservable<long> Ticks(TimeSpan due, TimeSpan? period) => Loop<long>(o =>
        {
            long i = 0; float el = 0, d = (float)due.TotalSeconds;
            return () =>
            {
                el += Time.deltaTime;
                if (el < d) return true;
                o.OnNext(i++);
                if (period == null) { o.OnCompleted(); return false; }
                el = 0; d = (float)period.Value.TotalSeconds;
                return true;
            };
        });

        // Checks the value each frame (the first check publishes it); completes when the source is null or destroyed.
        public static IObservable<P> ObserveEveryValueChanged<S, P>(this S source, Func<S, P> propertySelector) where S : class => Create<P>(o =>
        {
            bool stop = false, first = true; P prev = default;
            var uo = source as UnityEngine.Object;
            FrameLoop.Add(() =>
            {
                if (stop) return false;
                if (source == null || (object)uo != null && uo == null) { o.OnCompleted(); return false; }
                var v = propertySelector(source);
                if (first || !EqualityComparer<P>.Default.Equals(v, prev)) { first = false; prev = v; o.OnNext(v); }
                return true;
            });
            return new ActionDisposable(() => stop = true);
        });

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Lift<T, T>(source, op => v => { if (op.Try(() => predicate(v), out var ok) && ok) op.Emit(v); });

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            Lift<T, R>(source, op => v => { if (op.Try(() => selector(v), out var r)) op.Emit(r); });

        public static IObservable<T> First<T>(this IObservable<T> source) => source.First(_ => true);
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) => Lift<T, T>(source, op =>
        {
            op.done = () => op.OnError(new InvalidOperationException("sequence is empty"));
            return v => { if (op.Try(() => predicate(v), out var ok) && ok) op.Last(v); };
        });

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) => Lift<T, T>(source, op =>
        {
            op.done = () => op.Last(default);
            return op.Last;
        });

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) =>
            Lift<T, T>(source, op => { int i = 0; return v => { if (i >= count) op.Emit(v); else i++; }; });

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Lift<T, T>(source, op =>
        {
            bool has = false; T prev = default;
            return v =>
            {
                if (has && EqualityComparer<T>.Default.Equals(prev, v)) return;
                has = true; prev = v; op.Emit(v);
            };
        });

        // Lets a value through, then shuts for the given game time (unscaled with Scheduler.MainThreadIgnoreTimeScale), counted from the next frame.
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler = null) => Lift<T, T>(source, op =>
        {
            bool shut = false; float span = (float)dueTime.TotalSeconds;
            return v =>
            {
                if (shut) return;
                op.Emit(v); shut = true;
                float el = 0; int f = Time.frameCount;
                FrameLoop.Add(() =>
                {
                    if (op.stop || Time.frameCount == f) return !op.stop;
                    el += Scheduler.Delta(scheduler);
                    return shut = el < span;
                });
            };
        });

        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount) => Lift<T, T>(source, op =>
        {
            bool shut = false; int since = 0;
            return v =>
            {
                if (shut && Time.frameCount - since < frameCount) return;
                op.Emit(v); shut = true; since = Time.frameCount;
            };
        });

        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => Lift<T, T>(source, op =>
        {
            op.done = () => op.Later(frameCount, op.Complete);
            return v => op.Later(frameCount, () => op.Emit(v));
        });

        // Every interval of game time, passes on the latest value if one arrived since.
        public static IObservable<T> Sample<T>(this IObservable<T> source, TimeSpan interval) => Lift<T, T>(source, op =>
        {
            bool fresh = false; T latest = default; float el = 0, span = (float)interval.TotalSeconds;
            FrameLoop.Add(() =>
            {
                if (op.stop) return false;
                el += Time.deltaTime;
                if (el < span) return true;
                el = 0;
                if (fresh) { fresh = false; op.Emit(latest); }
                return true;
            });
            return v => { latest = v; fresh = true; };
        });

        static IObservable<T> TakeUntil<T, U>(IObservable<T> source, IObservable<U> other) => Lift<T, T>(source, op =>
        {
            op.extra = other.Subscribe(new AnonObserver<U>(_ => op.Complete(), op.OnError, null));
            if (op.stop) op.extra.Dispose();
            return op.Emit;
        });

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => TakeUntil(source, target.OnDestroyAsObservable());
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => TakeUntil(source, target.OnDisableAsObservable());
    }
}
