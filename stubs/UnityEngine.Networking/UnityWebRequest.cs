// Stand-in for UnityEngine.Networking: UnityWebRequest and its DownloadHandler over real HTTP (HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // One finished exchange: status 0 and NetworkError set when no HTTP answer came back.
    internal sealed class HttpResult
    {
        public long Status;
        public string Reason, NetworkError;
        public byte[] Body;
    }

    internal static class Http
    {
        /// <summary>
        /// Every request here times out after 30 seconds. Unity's requests have no timeout by
        /// default (timeout 0).
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // Starts the request and registers it with the engine, so frames wait for it in real time.
        public static Task<HttpResult> Start(string url, byte[] post, Dictionary<string, string> headers, CancellationToken ct)
        {
            Task<HttpResult> t = Run(url, post, headers, ct);
            Engine.Track(t);
            return t;
        }

        static async Task<HttpResult> Run(string url, byte[] post, Dictionary<string, string> headers, CancellationToken ct)
        {
            try
            {
                using var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (post != null) req.Content = new ByteArrayContent(post);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            req.Content ??= new ByteArrayContent(Array.Empty<byte>());
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using var resp = await client.SendAsync(req, ct).ConfigureAwait(false);
                byte[] body = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                return new HttpResult { Status = (long)resp.StatusCode, Reason = resp.ReasonPhrase, Body = body };
            }
            catch (Exception e)
            {
                string msg = e is OperationCanceledException ? (ct.IsCancellationRequested ? "Request aborted" : "Request timeout")
                    : e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
                return new HttpResult { NetworkError = msg };
            }
        }
    }

    public class DownloadHandler
    {
        internal Task<HttpResult> task;
        public string text => task != null && task.IsCompleted && task.Result.Body != null ? Encoding.UTF8.GetString(task.Result.Body) : null;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        Task<HttpResult> task;

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone => task != null && task.IsCompleted;
        HttpResult result => isDone ? task.Result : null;
        // Only a network failure (no HTTP answer); an HTTP error status is not one.
        public bool isError => result?.NetworkError != null;
        public long responseCode => result?.Status ?? 0;
        public string error => result == null ? null : result.NetworkError ?? (result.Status >= 400 ? $"HTTP/1.1 {result.Status} {result.Reason}" : null);

        public AsyncOperation Send()
        {
            // A second Send reuses the request already running and returns a new operation over
            // it. Unity throws InvalidOperationException when a request is sent again.
            if (task == null)
                downloadHandler.task = task = Http.Start(url, null, null, cts.Token);
            return new AsyncOperation(() => isDone);
        }

        public void Dispose() => cts.Cancel();
    }
}
