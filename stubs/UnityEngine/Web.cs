// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over HttpClient; only loopback hosts and local files are reached.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        enum Result { InProgress, Success, ConnectionError, ProtocolError }

        HttpResponseMessage response;
        volatile bool finished;
        bool sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        Result result;
        public bool isDone => finished;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public string GetResponseHeader(string name)
        {
            if (response == null) return null;
            if (response.Headers.TryGetValues(name, out var v) || response.Content.Headers.TryGetValues(name, out v)) return string.Join(", ", v);
            return null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent");
            sent = true;
            result = Result.InProgress;
            Task.Run(Send);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Send()
        {
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile)
                {
                    string path = uri != null && uri.IsFile ? uri.LocalPath : url;
                    if (File.Exists(path)) { Complete(200, File.ReadAllBytes(path)); }
                    else Fail(Result.ConnectionError, "Cannot connect to destination host");
                    return;
                }
                if (!uri.IsLoopback) { Fail(Result.ConnectionError, "Cannot resolve destination host"); return; }
                var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
                using var cts = new CancellationTokenSource();
                if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                response = await client.SendAsync(msg, cts.Token);
                byte[] body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                Complete((long)response.StatusCode, body);
            }
            catch (OperationCanceledException) { Fail(Result.ConnectionError, "Request timeout"); }
            catch (Exception) { Fail(Result.ConnectionError, "Cannot connect to destination host"); }
        }

        void Complete(long code, byte[] body)
        {
            responseCode = code;
            if (downloadHandler != null) downloadHandler.data = body;
            if (code >= 400)
            {
                result = Result.ProtocolError;
                error = "HTTP/1.1 " + code + " " + (response?.ReasonPhrase ?? ((HttpStatusCode)code).ToString());
            }
            else result = Result.Success;
            finished = true;
        }

        void Fail(Result r, string message)
        {
            result = r;
            error = message;
            finished = true;
        }

        public void Dispose() { response?.Dispose(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] data;
        public byte[] bytes => data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public bool isDone => data != null;
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
