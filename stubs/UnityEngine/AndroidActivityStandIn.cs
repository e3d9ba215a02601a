// Stand-in for the game's Android activity and ad service (what AdManager reaches through UnityPlayer.currentActivity).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The activity answers as the Android side does through UnitySendMessage, on the next frame, to the GameObject "AdManager":
    /// PlayAd -> OnAdPlayed (the ad counts as watched), PlayBanner -> OnBannerPlayed; Quit -> Application.Quit();
    /// PlayNative, MoreGames, Agreedment are only logged. When StandIn.AndroidChannel is set, the activity sends
    /// GetChannel(channel) once, on the frame after it is created. StandIn.OnReset forgets the activity and pending answers.
    /// </summary>
    internal static class AndroidActivityStandIn
    {
        internal const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
        private const string ReceiverName = "AdManager";

        private struct Pending
        {
            public int frame;
            public string method;
            public string arg;
        }

        private static AndroidJavaObject activity;
        private static readonly List<Pending> pending = new List<Pending>();

        static AndroidActivityStandIn()
        {
            StandIn.OnFrame += OnFrame;
            StandIn.OnReset += OnReset;
        }

        internal static AndroidJavaObject GetActivity()
        {
            if (activity == null)
            {
                activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
                activity.isStandInActivity = true;
                string channel = StandIn.AndroidChannel;
                if (channel != null)
                    Schedule("GetChannel", channel);
            }
            return activity;
        }

        internal static void HandleCall(string methodName)
        {
            Debug.Log("[Android] " + methodName);
            switch (methodName)
            {
                case "PlayAd":
                    Schedule("OnAdPlayed", null);
                    break;
                case "PlayBanner":
                    Schedule("OnBannerPlayed", null);
                    break;
                case "Quit":
                    Application.Quit();
                    break;
            }
        }

        private static void Schedule(string method, string arg)
        {
            pending.Add(new Pending { frame = Time.frameCount + 1, method = method, arg = arg });
        }

        private static void OnFrame()
        {
            if (pending.Count == 0)
                return;
            int now = Time.frameCount;
            List<Pending> due = pending.FindAll(p => p.frame <= now);
            pending.RemoveAll(p => p.frame <= now);
            foreach (Pending p in due)
                Send(p.method, p.arg);
        }

        private static void Send(string method, string arg)
        {
            GameObject receiver = GameObject.Find(ReceiverName);
            if (receiver == null)
            {
                Debug.LogWarning("[Android] no GameObject named " + ReceiverName + " for " + method);
                return;
            }
            receiver.SendMessage(method, arg);
        }

        private static void OnReset()
        {
            activity = null;
            pending.Clear();
        }
    }
}
