// Stand-in for Unity's UnityEngine.AndroidJavaObject (no Java here: calls on the current activity reach the stand-in activity, others do nothing).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;

        /// <summary>True for the object returned as UnityPlayer.currentActivity.</summary>
        internal bool isStandInActivity;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>Calls a void Java method: on the stand-in activity it is logged and answered as the game's activity would.</summary>
        public void Call(string methodName, params object[] args)
        {
            if (isStandInActivity)
                AndroidActivityStandIn.HandleCall(methodName);
        }

        /// <summary>
        /// Reads a static Java field: "currentActivity" of com.unity3d.player.UnityPlayer is the stand-in activity; anything else is default(T).
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (className == AndroidActivityStandIn.UnityPlayerClass && fieldName == "currentActivity"
                && typeof(T).IsAssignableFrom(typeof(AndroidJavaObject)))
            {
                return (T)(object)AndroidActivityStandIn.GetActivity();
            }
            return default(T);
        }
    }
}
