// Stand-in for UnityEngine.Networking: UnityWebRequest sends a real HTTP request (HttpClient); its operation completes in the engine loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] d;
        public byte[] data => d;
        public string contentType { get; set; }
        /// <summary>
        /// Dispose releases nothing in this stub, unlike Unity, where disposing a handler frees its
        /// native buffer.
        /// </summary>
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { d = data; } }

    public class DownloadHandler : IDisposable
    {
        internal byte[] d;
        public byte[] data => d;
        public string text => d == null ? "" : Encoding.UTF8.GetString(d);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }


    public class UnityWebRequest : IDisposable, IMediaTick
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        static readonly HttpClient http = new HttpClient();

        readonly Dictionary<string, string> reqHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> respHeaders;
        Task<(long code, byte[] body, Dictionary<string, string> headers, string err)> task;
        CancellationTokenSource cts;
        UnityWebRequestAsyncOperation op;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, string postData)
            => Post(uri, string.IsNullOrEmpty(postData) ? postData : Uri.EscapeDataString(postData), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(string uri, string postData, string contentType)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(postData)) { contentType = contentType });

        public void SetRequestHeader(string name, string value) => reqHeaders[name] = value;
        public string GetRequestHeader(string name) => reqHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => respHeaders != null && respHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be retransmitted.");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            task = Send(cts.Token);
            MediaLoop.Add(this);
            return op;
        }

        async Task<(long, byte[], Dictionary<string, string>, string)> Send(CancellationToken ct)
        {
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var u)) return (0, null, null, "Cannot resolve destination host");
                var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), u);
                var body = uploadHandler?.data;
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    var ctype = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", ctype);
                }
                foreach (var h in reqHeaders)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await http.SendAsync(req, ct).ConfigureAwait(false);
                var bytes = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers) hs[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) hs[h.Key] = string.Join(", ", h.Value);
                int code = (int)resp.StatusCode;
                return (code, bytes, hs, code >= 400 ? $"HTTP/1.1 {code} {resp.ReasonPhrase}" : null);
            }
            catch (OperationCanceledException) { return (0, null, null, timeout > 0 && !aborted ? "Request timeout" : "Request aborted"); }
            catch (HttpRequestException e) { return (0, null, null, e.InnerException?.Message ?? e.Message); }
            catch (Exception e) { return (0, null, null, e.Message); }
        }

        bool aborted;
        public void Abort() { aborted = true; cts?.Cancel(); }

        bool IMediaTick.MediaTick()
        {
            // Each engine tick blocks the calling thread for up to 16 ms while the HTTP task runs,
            // unlike Unity, whose requests complete without blocking the main thread.
            if (!task.IsCompleted) { try { task.Wait(16); } catch { } if (!task.IsCompleted) return true; }
            var (code, body, hs, err) = task.Result;
            responseCode = code; respHeaders = hs; error = err;
            // Only Success, ConnectionError and ProtocolError can come out here. Status 0, from a
            // failed send or an unusable URL, maps to ConnectionError. DataProcessingError, which
            // Unity reports when a download handler fails, never occurs in this stub.
            result = code == 0 ? Result.ConnectionError : code >= 400 ? Result.ProtocolError : Result.Success;
            if (downloadHandler != null) { downloadHandler.d = body; downloadHandler.isDone = true; }
            isDone = true;
            op.Finish();
            return false;
        }

        public void Dispose()
        {
            cts?.Dispose(); cts = null;
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}
