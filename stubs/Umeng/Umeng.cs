// Stand-in for the Umeng analytics SDK: a service, not rebuilt. Each call is logged and nothing is sent.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        protected static void Log(string call) { Debug.Log("[Umeng] " + call); }
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Log("Start " + appKey + " " + channelId); }
        public static void SetLogEnabled(bool value) { Log("SetLogEnabled " + value); }
        public static void Event(string eventId) { Log("Event " + eventId); }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) { Log("StartLevel " + level); }
        public static void FinishLevel(string level) { Log("FinishLevel " + level); }
        public static void FailLevel(string level) { Log("FailLevel " + level); }
    }
}
