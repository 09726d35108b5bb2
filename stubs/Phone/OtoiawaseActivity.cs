// Stand-in for the phone's contact-mail plug-in, the Java class
// priritec.melretor.otoiawase.OtoiawaseActivity, as Otoiawase.cs calls it: sendMail(appId) opens a
// mail to the support desk for that app. No mailer here: each request is logged.
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.melretor.otoiawase.OtoiawaseActivity")]
    public sealed class OtoiawaseActivity
    {
        public void sendMail(string appId)
        {
            Debug.Log("contact mail: opened for app " + appId + " (" + Application.identifier + " " + Application.version + ")");
        }
    }
}
