// Stand-in for Unity's UnityEngine.Networking.DownloadHandler (the text a request received).
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;

        /// <summary>The received bytes as UTF-8 text (without a byte order mark); null when nothing was received.</summary>
        public string text
        {
            get
            {
                if (data == null)
                    return null;
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }
}
