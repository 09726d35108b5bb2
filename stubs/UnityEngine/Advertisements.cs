// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, plays (logged) and
// finishes on the next frame, then its result reaches the caller.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() { return true; }
        public static void Show(ShowOptions options)
        {
            Debug.Log("ad: playing video");
            Action once = null;
            once = () =>
            {
                Player.BeforeFrame -= once;
                Debug.Log("ad: finished");
                options?.resultCallback?.Invoke(ShowResult.Finished);
            };
            Player.BeforeFrame += once;
        }
    }
}
