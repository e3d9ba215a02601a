// Stand-in for Unity's UnityEngine.AndroidJavaObject (no Java here: calls on the current activity reach the stand-in activity, others do nothing).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        /// <summary>True for the object returned as UnityPlayer.currentActivity.</summary>
        internal bool isStandInActivity;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className ?? string.Empty;
        }

        internal string ClassName
        {
            get { return className; }
        }

        /// <summary>Calls a void Java method: on the stand-in activity it is logged and answered as the game's activity would.</summary>
        public void Call(string methodName, params object[] args)
        {
            if (isStandInActivity)
                AndroidActivityStandIn.HandleCall(methodName, args);
        }

        /// <summary>Calls a Java method that returns a value: the stand-in has nothing to return, so default(T).</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (isStandInActivity)
                AndroidActivityStandIn.HandleCall(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return default(T);
        }

        public void Set<T>(string fieldName, T val) { }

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

        public void SetStatic<T>(string fieldName, T val) { }

        public void Dispose() { }
    }
}
