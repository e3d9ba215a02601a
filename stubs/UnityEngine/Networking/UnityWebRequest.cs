// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (GET of a local file: a plain path or a file:// URL; no network).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";

        private bool sent;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public Result result { get; private set; } = Result.InProgress;

        /// <summary>Null on success, else a description of the failure.</summary>
        public string error { get; private set; }

        public long responseCode { get; private set; }

        public bool isDone { get; private set; }

        public float downloadProgress
        {
            get { return isDone ? 1f : (sent ? 0f : -1f); }
        }

        /// <summary>Starts the request; it completes on the next frame, when the file is read.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            sent = true;
            operation = new UnityWebRequestAsyncOperation(this);
            WebRequestScheduler.Add(this);
            return operation;
        }

        /// <summary>Reads the file and finishes the request (called by the frame step one frame after SendWebRequest).</summary>
        internal void Complete()
        {
            if (isDone)
                return;
            string path = ToLocalPath(url);
            if (path == null)
            {
                Fail(Result.ConnectionError, 0, "Cannot connect to destination host");
            }
            else if (!File.Exists(path))
            {
                Fail(Result.ConnectionError, 0, "Cannot connect to destination host");
            }
            else
            {
                try
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    if (downloadHandler != null)
                    {
                        downloadHandler.SetData(bytes);
                        downloadHandler.isDone = true;
                    }
                    responseCode = 200;
                    error = null;
                    result = Result.Success;
                }
                catch (Exception e)
                {
                    Fail(Result.ConnectionError, 0, e.Message);
                }
            }
            isDone = true;
            if (operation != null)
                operation.Finish();
        }

        private void Fail(Result failure, long code, string message)
        {
            result = failure;
            responseCode = code;
            error = message;
            if (downloadHandler != null)
            {
                downloadHandler.SetData(null);
                downloadHandler.isDone = true;
            }
        }

        /// <summary>A file:// URL or a plain path as a local path; null for other schemes (no network in the stand-in).</summary>
        private static string ToLocalPath(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;
            if (uri.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return new Uri(uri).LocalPath;
                }
                catch (UriFormatException)
                {
                    return Uri.UnescapeDataString(uri.Substring(uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? 7 : 5));
                }
            }
            int scheme = uri.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 1)
                return null;
            return uri;
        }

        public void Abort()
        {
            if (isDone)
                return;
            WebRequestScheduler.Remove(this);
            Fail(Result.ConnectionError, 0, "Request aborted");
            isDone = true;
            if (operation != null)
                operation.Finish();
        }

        public void Dispose()
        {
            WebRequestScheduler.Remove(this);
            if (downloadHandler != null)
                downloadHandler.Dispose();
        }
    }

    /// <summary>Completes sent requests on the frame after they were sent (StandIn.OnFrame); StandIn.OnReset drops pending ones.</summary>
    internal static class WebRequestScheduler
    {
        private static readonly List<KeyValuePair<int, UnityWebRequest>> pending = new List<KeyValuePair<int, UnityWebRequest>>();

        static WebRequestScheduler()
        {
            StandIn.OnFrame += OnFrame;
            StandIn.OnReset += () => pending.Clear();
        }

        internal static void Add(UnityWebRequest request)
        {
            pending.Add(new KeyValuePair<int, UnityWebRequest>(Time.frameCount + 1, request));
        }

        internal static void Remove(UnityWebRequest request)
        {
            pending.RemoveAll(p => p.Value == request);
        }

        private static void OnFrame()
        {
            if (pending.Count == 0)
                return;
            int now = Time.frameCount;
            List<UnityWebRequest> due = new List<UnityWebRequest>();
            pending.RemoveAll(p =>
            {
                if (p.Key > now) return false;
                due.Add(p.Value);
                return true;
            });
            foreach (UnityWebRequest request in due)
                request.Complete();
        }
    }
}
