// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation (the yieldable operation of SendWebRequest).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }
}
