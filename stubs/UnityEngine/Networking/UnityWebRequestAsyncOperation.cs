// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation (the yieldable operation of SendWebRequest).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; internal set; }

        /// <summary>Marks the operation done (the request has read its file) and raises completed.</summary>
        internal void Finish()
        {
            SetDone();
        }
    }
}
