// Stand-in for Unity's UnityEngine.Networking.DownloadHandler and DownloadHandlerBuffer (the bytes and text a request received).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        /// <summary>The received bytes; null when nothing was received.</summary>
        public byte[] data
        {
            get { return received; }
        }

        /// <summary>The received bytes as UTF-8 text (without a byte order mark); null when nothing was received.</summary>
        public string text
        {
            get
            {
                if (received == null)
                    return null;
                int skip = received.Length >= 3 && received[0] == 0xEF && received[1] == 0xBB && received[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(received, skip, received.Length - skip);
            }
        }

        public bool isDone { get; internal set; }

        internal void SetData(byte[] bytes)
        {
            received = bytes;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }
}
