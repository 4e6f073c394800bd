// Stand-in for UniTask (Cysharp.Threading.Tasks): awaitables completed inside the engine loop, timed by its frames and game time.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks.Triggers;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization, LastInitialization, EarlyUpdate, LastEarlyUpdate, FixedUpdate, LastFixedUpdate, PreUpdate, LastPreUpdate,
        Update, LastUpdate, PreLateUpdate, LastPreLateUpdate, PostLateUpdate, LastPostLateUpdate, TimeUpdate, LastTimeUpdate
    }

    // Work run each frame after the engine's Update (timings up to LastUpdate) or LateUpdate; an entry stays while it returns true.
    internal static class PlayerLoopRunner
    {
        static readonly List<Func<bool>> update = new List<Func<bool>>(), late = new List<Func<bool>>();
        static bool hooked;
        internal static void Add(PlayerLoopTiming timing, Func<bool> f)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnUpdate += () => Run(update);
                EngineLoop.OnLateUpdate += () => Run(late);
                EngineLoop.OnReset += () => { update.Clear(); late.Clear(); };
            }
            (timing >= PlayerLoopTiming.PreLateUpdate && timing <= PlayerLoopTiming.LastPostLateUpdate ? late : update).Add(f);
        }
        static void Run(List<Func<bool>> l)
        {
            for (int i = 0, n = l.Count; i < n && i < l.Count; i++)
            {
                var f = l[i];
                bool keep;
                try { keep = f != null && f(); }
                catch (Exception e) { keep = false; Debug.LogException(e); }
                if (!keep && i < l.Count && l[i] == f) l[i] = null;
            }
            l.RemoveAll(f => f == null);
        }
    }

    // Completion of one UniTask; continuations run at once where it completes (in the loop).
    internal sealed class Promise<T>
    {
        bool done; T result; ExceptionDispatchInfo error; Action cont;
        internal Action move;
        internal bool IsDone => done;
        internal bool TrySetResult(T r) => Finish(r, null);
        internal bool TrySetException(Exception e) => Finish(default, e);
        internal bool TrySetCanceled(CancellationToken ct) => Finish(default, new OperationCanceledException(ct));
        bool Finish(T r, Exception e)
        {
            if (done) return false;
            done = true; result = r;
            if (e != null) error = ExceptionDispatchInfo.Capture(e);
            var c = cont; cont = null; c?.Invoke();
            return true;
        }
        internal void OnCompleted(Action c) { if (done) c(); else cont += c; }
        internal T GetResult()
        {
            if (!done) throw new InvalidOperationException("UniTask is not completed yet.");
            error?.Throw();
            return result;
        }
        // The async method's state machine, boxed once at its first pending await.
        internal static Action Move<S>(ref Promise<T> p, ref S sm) where S : IAsyncStateMachine
        {
            p ??= new Promise<T>();
            if (p.move == null) { IAsyncStateMachine box = sm; p.move = box.MoveNext; }
            return p.move;
        }
    }

    /// <summary>
    /// The Promise behind a UniTask keeps its result and collects every continuation, so the same
    /// task can be awaited any number of times here. In UniTask, awaiting a task from an async
    /// method a second time throws.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Promise<object> p;
        internal UniTask(Promise<object> p) { this.p = p; }
        public Awaiter GetAwaiter() => new Awaiter(p);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise<object> p;
            internal Awaiter(Promise<object> p) { this.p = p; }
            public bool IsCompleted => p == null || p.IsDone;
            public void GetResult() => p?.GetResult();
            public void OnCompleted(Action continuation) { if (p == null) continuation(); else p.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }

        // Exceptions of a forgotten task are logged; cancellation is not.
        public void Forget()
        {
            var a = GetAwaiter();
            void Report() { try { a.GetResult(); } catch (OperationCanceledException) { } catch (Exception e) { Debug.LogException(e); } }
            if (a.IsCompleted) Report(); else a.OnCompleted(Report);
        }

        public UniTask<bool> SuppressCancellationThrow() => Suppress(this);
        static async UniTask<bool> Suppress(UniTask t)
        {
            try { await t; return false; }
            catch (OperationCanceledException) { return true; }
        }

        // Checked once per frame at the timing until done; a cancelled token ends it at the next check.
        static UniTask Loop(PlayerLoopTiming timing, CancellationToken ct, Func<bool> done)
        {
            var p = new Promise<object>();
            if (ct.IsCancellationRequested) { p.TrySetCanceled(ct); return new UniTask(p); }
            PlayerLoopRunner.Add(timing, () =>
            {
                if (ct.IsCancellationRequested) { p.TrySetCanceled(ct); return false; }
                bool fin;
                try { fin = done(); }
                catch (Exception e) { p.TrySetException(e); return false; }
                if (fin) p.TrySetResult(null);
                return !fin;
            });
            return new UniTask(p);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        // Adds up the frames' (unscaled) delta time from the frame after the call.
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            float el = 0, s = (float)delayTimeSpan.TotalSeconds; int f = Time.frameCount;
            return Loop(delayTiming, cancellationToken, () =>
            {
                if (Time.frameCount == f) return false;
                el += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                return el >= s;
            });
        }

        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int c = 0, f = Time.frameCount;
            return Loop(delayTiming, cancellationToken, () => delayFrameCount == 0 || (Time.frameCount != f && ++c >= delayFrameCount));
        }

        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int f = Time.frameCount;
            return Loop(timing, cancellationToken, () => Time.frameCount != f);
        }
        public static UniTask Yield(CancellationToken cancellationToken) => Yield(PlayerLoopTiming.Update, cancellationToken);

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Loop(timing, cancellationToken, predicate);
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Loop(timing, cancellationToken, () => !predicate());
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> p; readonly T v;
        public UniTask(T result) { p = null; v = result; }
        internal UniTask(Promise<T> p) { this.p = p; v = default; }
        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> t;
            internal Awaiter(UniTask<T> t) { this.t = t; }
            public bool IsCompleted => t.p == null || t.p.IsDone;
            public T GetResult() => t.p == null ? t.v : t.p.GetResult();
            public void OnCompleted(Action continuation) { if (t.p == null) continuation(); else t.p.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        Promise<object> p;
        public static AsyncUniTaskMethodBuilder Create() => default;
        public UniTask Task => new UniTask(p);
        public void Start<S>(ref S stateMachine) where S : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() => p?.TrySetResult(null);
        public void SetException(Exception e) => (p ??= new Promise<object>()).TrySetException(e);
        public void AwaitOnCompleted<A, S>(ref A awaiter, ref S stateMachine) where A : INotifyCompletion where S : IAsyncStateMachine =>
            awaiter.OnCompleted(Promise<object>.Move(ref p, ref stateMachine));
        public void AwaitUnsafeOnCompleted<A, S>(ref A awaiter, ref S stateMachine) where A : ICriticalNotifyCompletion where S : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(Promise<object>.Move(ref p, ref stateMachine));
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> p; T result;
        public static AsyncUniTaskMethodBuilder<T> Create() => default;
        public UniTask<T> Task => p != null ? new UniTask<T>(p) : new UniTask<T>(result);
        public void Start<S>(ref S stateMachine) where S : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult(T r) { if (p != null) p.TrySetResult(r); else result = r; }
        public void SetException(Exception e) => (p ??= new Promise<T>()).TrySetException(e);
        public void AwaitOnCompleted<A, S>(ref A awaiter, ref S stateMachine) where A : INotifyCompletion where S : IAsyncStateMachine =>
            awaiter.OnCompleted(Promise<T>.Move(ref p, ref stateMachine));
        public void AwaitUnsafeOnCompleted<A, S>(ref A awaiter, ref S stateMachine) where A : ICriticalNotifyCompletion where S : IAsyncStateMachine =>
            awaiter.UnsafeOnCompleted(Promise<T>.Move(ref p, ref stateMachine));
    }

    public class UniTaskCompletionSource
    {
        readonly Promise<object> p = new Promise<object>();
        public UniTask Task => new UniTask(p);
        public bool TrySetResult() => p.TrySetResult(null);
        public bool TrySetException(Exception exception) => p.TrySetException(exception);
        public bool TrySetCanceled(CancellationToken cancellationToken = default) => p.TrySetCanceled(cancellationToken);
    }

    // A token cancelled after the given game time unless Reset first.
    public sealed class TimeoutController
    {
        CancellationTokenSource cts; int run;
        public CancellationToken Timeout(TimeSpan timeout)
        {
            if (cts == null || cts.IsCancellationRequested) cts = new CancellationTokenSource();
            var c = cts; int r = ++run, f = Time.frameCount; float el = 0, s = (float)timeout.TotalSeconds;
            PlayerLoopRunner.Add(PlayerLoopTiming.Update, () =>
            {
                if (r != run) return false;
                if (Time.frameCount == f) return true;
                el += Time.deltaTime;
                if (el < s) return true;
                c.Cancel();
                return false;
            });
            return cts.Token;
        }
        public bool IsTimeout() => cts != null && cts.IsCancellationRequested;
        public void Reset() => run++;
    }

    public static class UniTaskCancellationExtensions
    {
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component) =>
            component == null ? new CancellationToken(true) : component.gameObject.GetCancellationTokenOnDestroy();
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            if (gameObject == null) return new CancellationToken(true);
            var t = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (t == null) t = gameObject.AddComponent<AsyncDestroyTrigger>();
            return t.CancellationToken;
        }
    }

    // Bridge to UniRx.
    public static class UniTaskObservableExtensions
    {
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false, CancellationToken cancellationToken = default)
        {
            var p = new Promise<T>();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask<T>(p); }
            bool has = false; T last = default; IDisposable sub = null;
            var reg = cancellationToken.Register(() => { p.TrySetCanceled(cancellationToken); sub?.Dispose(); });
            sub = source.Subscribe(new AnonObserver<T>(
                v => { if (useFirstValue) { p.TrySetResult(v); sub?.Dispose(); } else { has = true; last = v; } },
                e => p.TrySetException(e),
                () => { if (has) p.TrySetResult(last); else p.TrySetException(new InvalidOperationException("Exception: Sequence contains no elements")); }));
            p.OnCompleted(() => { reg.Dispose(); sub?.Dispose(); });
            return new UniTask<T>(p);
        }

        public static IObservable<T> ToObservable<T>(this UniTask<T> task) => new AnonObservable<T>(o =>
        {
            bool stop = false; var a = task.GetAwaiter();
            void Publish()
            {
                if (stop) return;
                T v;
                try { v = a.GetResult(); } catch (Exception e) { o.OnError(e); return; }
                o.OnNext(v); o.OnCompleted();
            }
            if (a.IsCompleted) Publish(); else a.OnCompleted(Publish);
            return new ActionDisposable(() => stop = true);
        });
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    // Cancels its token when the GameObject is destroyed.
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        CancellationTokenSource cts; bool called, awake;
        void Awake() => awake = true;
        void OnDestroy() { called = true; cts?.Cancel(); }
        public CancellationToken CancellationToken
        {
            get
            {
                if (called) return new CancellationToken(true);
                if (cts == null)
                {
                    cts = new CancellationTokenSource();
                    // Never woke (object never active): no OnDestroy will come, so watch for destruction.
                    if (!awake) PlayerLoopRunner.Add(PlayerLoopTiming.Update, () => { if (called || awake) return false; if (this == null) { OnDestroy(); return false; } return true; });
                }
                return cts.Token;
            }
        }
    }
}
