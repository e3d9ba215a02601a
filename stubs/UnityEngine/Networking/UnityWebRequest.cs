// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (GET of a local file by plain path; no network).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : System.IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError }

        private static readonly List<(int frame, UnityWebRequest request)> pending = new List<(int, UnityWebRequest)>();
        private readonly string url;
        private readonly UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();

        static UnityWebRequest()
        {
            StandIn.OnFrame += CompleteDue;
            StandIn.OnReset += () => pending.Clear();
        }

        private UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public Result result { get; private set; } = Result.InProgress;

        /// <summary>Starts the request; it completes on the next frame, when the file is read (a missing file is a connection error).</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            pending.Add((Time.frameCount + 1, this));
            return operation;
        }

        private static void CompleteDue()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.frame > Time.frameCount) continue;
                pending.Remove(p);
                p.request.Complete();
            }
        }

        /// <summary>Drops the request if still pending and frees the downloaded data.</summary>
        public void Dispose()
        {
            pending.RemoveAll(p => p.request == this);
            downloadHandler.data = null;
        }

        private void Complete()
        {
            if (File.Exists(url))
            {
                downloadHandler.data = File.ReadAllBytes(url);
                result = Result.Success;
            }
            else result = Result.ConnectionError;
            operation.SetDone();
        }
    }
}
