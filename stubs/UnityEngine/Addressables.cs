// Stand-in for Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement.AsyncOperations): loads by key through
// Resources.Load, with a blank named placeholder for art and sound; an operation completes on the next frame.
// A loaded asset is counted per handle; when its last handle is released it is unloaded (destroyed), as Addressables does.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal class AOp : IMediaTick
    {
        public Func<object> load; public object result; public AsyncOperationStatus status; public Exception ex;
        public bool done, released; public int frame = Time.frameCount; public string name;
        public Action<AOp> completed;
        readonly TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        public Task<object> Task => tcs.Task;
        public void Complete()
        {
            if (done) return;
            try { result = load(); } catch (Exception e) { ex = e; }
            // A missing key fails with a plain Exception whose message only names
            // InvalidKeyException. Real Addressables reports an InvalidKeyException object as the
            // OperationException.
            if (ex == null && result == null) ex = new Exception($"InvalidKeyException: No Location found for Key={name}");
            status = ex == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            done = true;
            if (ex == null && !released) UnityEngine.AddressableAssets.Addressables.Hold(result, 1);
            if (ex != null) Debug.LogError(ex.Message);
            tcs.TrySetResult(result);
            var c = completed; completed = null;
            if (c != null) foreach (Action<AOp> a in c.GetInvocationList()) try { a(this); } catch (Exception e) { Debug.LogException(e); }
        }
        public void OnDone(Action<AOp> a) { if (done) a(this); else completed += a; }
        bool IMediaTick.MediaTick() { if (!done && Time.frameCount > frame) Complete(); return !done; }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal AOp op;
        internal AsyncOperationHandle(AOp op) { this.op = op; }
        public TObject Result => op?.result is TObject t ? t : default;
        public AsyncOperationStatus Status => op == null || !op.done ? AsyncOperationStatus.None : op.status;
        public bool IsDone => op != null && op.done;
        public Exception OperationException => op?.ex;
        public bool IsValid() => op != null && !op.released;
        public Task<TObject> Task { get { var o = op; return o.Task.ContinueWith(t => o.result is TObject r ? r : default, TaskContinuationOptions.ExecuteSynchronously); } }
        /// <summary>
        /// The remove accessor is empty, so a callback cannot be unsubscribed here. It still runs
        /// when the operation completes, unlike Addressables, where removing the handler stops it.
        /// </summary>
        public event Action<AsyncOperationHandle<TObject>> Completed { add { var v = value; op.OnDone(o => v(new AsyncOperationHandle<TObject>(o))); } remove { } }
        public TObject WaitForCompletion() { op.Complete(); return Result; }
        public void Release() => UnityEngine.AddressableAssets.Addressables.Release(this);
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.op);
        public bool Equals(AsyncOperationHandle<TObject> o) => op == o.op;
        object IEnumerator.Current => Result;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal AOp op;
        internal AsyncOperationHandle(AOp op) { this.op = op; }
        public object Result => op?.result;
        public AsyncOperationStatus Status => op == null || !op.done ? AsyncOperationStatus.None : op.status;
        public bool IsDone => op != null && op.done;
        public Exception OperationException => op?.ex;
        public bool IsValid() => op != null && !op.released;
        public Task<object> Task => op.Task;
        public event Action<AsyncOperationHandle> Completed { add { var v = value; op.OnDone(o => v(new AsyncOperationHandle(o))); } remove { } }
        public object WaitForCompletion() { op.Complete(); return Result; }
        public void Release() => UnityEngine.AddressableAssets.Addressables.Release(this);
        object IEnumerator.Current => Result;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static AsyncOperationHandle<T> Start<T>(string name, Func<object> load)
        {
            var op = new AOp { name = name, load = load };
            MediaLoop.Add(op);
            return new AsyncOperationHandle<T>(op);
        }

        internal static object Load(Type t, string key)
        {
            var o = string.IsNullOrEmpty(key) ? null : Resources.Load(key, t);
            if (o) return o;
            if (typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)
                && t != typeof(GameObject) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && !string.IsNullOrEmpty(key))
            {
                var p = (Object)Activator.CreateInstance(t);
                p.name = key.Substring(key.LastIndexOf('/') + 1);
                return p;
            }
            return null;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) { var k = key?.ToString(); return Start<TObject>(k, () => Load(typeof(TObject), k)); }
        /// <summary>
        /// The body is empty, so releasing by asset lowers no count and unloads nothing.
        /// Addressables releases the handle that loaded the asset, and only the handle overloads
        /// below do that here.
        /// </summary>
        public static void Release<TObject>(TObject obj) { }
        public static void Release(AsyncOperationHandle handle) => Release(handle.op);
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => Release(handle.op);
        static void Release(AOp op)
        {
            if (op == null || op.released) return;
            op.released = true;
            if (op.done && op.status == AsyncOperationStatus.Succeeded) Hold(op.result, -1);
        }
        static readonly System.Collections.Generic.Dictionary<object, int> s_Held = new System.Collections.Generic.Dictionary<object, int>();
        static Addressables() { EngineLoop.OnReset += () => s_Held.Clear(); }
        internal static void Hold(object asset, int n)
        {
            if (asset == null) return;
            s_Held[asset] = (s_Held.TryGetValue(asset, out var c) ? c : 0) + n;
            if (s_Held[asset] > 0) return;
            s_Held.Remove(asset);
            if (asset is Object o) Object.DestroyImmediate(o);
        }
    }
}
