// Stand-in for the Firebase Analytics SDK (Firebase.Analytics), as FbAnalytics.cs calls it:
// FirebaseAnalytics.LogEvent(name). Nothing is sent anywhere: each event is logged and kept, so a
// test can read what the game reported.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static readonly List<string> events = new List<string>();

        /// <summary>The names of the events logged, in order.</summary>
        public static IReadOnlyList<string> LoggedEvents { get { return events; } }

        public static void Reset() { events.Clear(); }

        public static void LogEvent(string name)
        {
            events.Add(name);
            Debug.Log("firebase event: " + name);
        }
    }
}
