// Stand-in for the phone's notification plug-in, the Java class
// priritec.support.lib.localNotification, as FbMessag.cs calls it: localNotificationSet(activity,
// body) shows a notification now; almOn(activity, titles, messages, delays) sets one alarm a
// notification, each delay in milliseconds after the one before; almOff(activity) cancels them.
// Nothing is drawn: what is shown and what is set are kept here and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.support.lib.localNotification")]
    public static class LocalNotification
    {
        public sealed class Alarm
        {
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            /// <summary>Milliseconds after the alarm before it (after now for the first).</summary>
            public long DelayMs { get; internal set; }
            /// <summary>Milliseconds from the moment it was set.</summary>
            public long AtMs { get; internal set; }
        }

        private static readonly List<string> shown = new List<string>();
        private static readonly List<Alarm> alarms = new List<Alarm>();

        /// <summary>The bodies of the notifications shown, in order.</summary>
        public static IReadOnlyList<string> Shown { get { return shown; } }
        /// <summary>The alarms set and not cancelled.</summary>
        public static IReadOnlyList<Alarm> Alarms { get { return alarms; } }

        public static void Reset()
        {
            shown.Clear();
            alarms.Clear();
        }

        public static void localNotificationSet(UnityPlayerActivity activity, string body)
        {
            shown.Add(body);
            Debug.Log("notification: " + body);
        }

        /// <summary>Sets the alarms anew: the ones set before are replaced.</summary>
        public static void almOn(UnityPlayerActivity activity, string[] titles, string[] messages, long[] delays)
        {
            if (titles == null || messages == null || delays == null || titles.Length != messages.Length || titles.Length != delays.Length)
                throw new ArgumentException("localNotification.almOn: titles, messages and delays differ in length");
            alarms.Clear();
            long at = 0;
            for (int i = 0; i < titles.Length; i++)
            {
                at += delays[i];
                alarms.Add(new Alarm { Title = titles[i], Message = messages[i], DelayMs = delays[i], AtMs = at });
                Debug.Log("notification set: " + titles[i] + " / " + messages[i] + " in " + at + " ms");
            }
        }

        public static void almOff(UnityPlayerActivity activity)
        {
            Debug.Log("notification: " + alarms.Count + " alarm(s) cancelled");
            alarms.Clear();
        }
    }
}
