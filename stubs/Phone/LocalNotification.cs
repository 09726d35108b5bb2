// Stand-in for the phone's notification plug-in, the Java class
// priritec.support.lib.localNotification, as FbMessag.cs calls it: localNotificationSet(activity,
// body) shows a notification now; almOn(activity, titles, messages, delays) sets one alarm a
// notification, each delay in milliseconds after the one before; almOff(activity) cancels them.
// Nothing is drawn: what is shown and what is set are logged, and the alarms set are counted.
using System;
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.support.lib.localNotification")]
    public static class LocalNotification
    {
        /// <summary>The alarms set and not cancelled.</summary>
        private static int alarms;

        public static void Reset()
        {
            alarms = 0;
        }

        public static void localNotificationSet(UnityPlayerActivity activity, string body)
        {
            Debug.Log("notification: " + body);
        }

        /// <summary>Sets the alarms anew: the ones set before are replaced.</summary>
        public static void almOn(UnityPlayerActivity activity, string[] titles, string[] messages, long[] delays)
        {
            if (titles == null || messages == null || delays == null || titles.Length != messages.Length || titles.Length != delays.Length)
                throw new ArgumentException("localNotification.almOn: titles, messages and delays differ in length");
            alarms = titles.Length;
            long at = 0;
            for (int i = 0; i < titles.Length; i++)
            {
                at += delays[i];
                Debug.Log("notification set: " + titles[i] + " / " + messages[i] + " in " + at + " ms");
            }
        }

        public static void almOff(UnityPlayerActivity activity)
        {
            Debug.Log("notification: " + alarms + " alarm(s) cancelled");
            alarms = 0;
        }
    }
}
