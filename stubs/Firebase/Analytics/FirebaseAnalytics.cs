// Stand-in for Firebase's Firebase.Analytics.FirebaseAnalytics: each call prints one line.
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// This stub only prints, so nothing is sent or kept, unlike Firebase, which queues events for
    /// upload.
    /// </summary>
    public static class FirebaseAnalytics
    {
        public static void Initialize(App app) { Debug.Log("FirebaseAnalytics.Initialize"); }

        public static void SetUserId(string id) { Debug.Log("FirebaseAnalytics.SetUserId " + id); }

        public static void SetUserProperty(string name, string property) { Debug.Log("FirebaseAnalytics.SetUserProperty " + name + "=" + property); }

        public static void SetAnalyticsCollectionEnabled(bool enabled) { Debug.Log("FirebaseAnalytics.SetAnalyticsCollectionEnabled " + enabled); }

        public static void LogEvent(string name) { Debug.Log("FirebaseAnalytics.LogEvent " + name); }

        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " {" + string.Join(", ", (object[])parameters) + "}");
        }
    }
}
