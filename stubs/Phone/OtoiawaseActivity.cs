// Stand-in for the phone's contact-mail plug-in, the Java class
// priritec.melretor.otoiawase.OtoiawaseActivity, as Otoiawase.cs calls it: sendMail(appId) opens a
// mail to the support desk for that app. No mailer here: each request is kept and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.melretor.otoiawase.OtoiawaseActivity")]
    public sealed class OtoiawaseActivity
    {
        private static readonly List<string> mails = new List<string>();

        /// <summary>The app id of each contact mail opened, in order.</summary>
        public static IReadOnlyList<string> Mails { get { return mails; } }

        public static void Reset() { mails.Clear(); }

        public void sendMail(string appId)
        {
            mails.Add(appId);
            Debug.Log("contact mail: opened for app " + appId + " (" + Application.identifier + " " + Application.version + ")");
        }
    }
}
