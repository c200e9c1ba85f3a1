// Stand-in for UnityEngine.WWW: a real HTTP GET or POST (through the Networking stand-in's HttpClient).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly Task<HttpResult> task;

        public WWW(string url) { task = Http.Start(url, null, null, cts.Token); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { task = Http.Start(url, postData, headers, cts.Token); }

        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        HttpResult result => isDone ? task.Result : null;
        // null while running and on a 2xx/3xx answer.
        public string error => result == null ? null : result.NetworkError ?? (result.Status >= 400 ? $"{result.Status} {result.Reason}" : null);
        public string text => result?.Body == null ? "" : Encoding.UTF8.GetString(result.Body);

        public void Dispose() => cts.Cancel();
    }
}
