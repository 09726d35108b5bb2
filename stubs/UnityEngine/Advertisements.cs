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
        public static bool isInitialized { get; private set; } = true;
        public static bool isShowing { get; private set; }
        public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }
        public static bool IsReady() { return true; }
        public static bool IsReady(string placement) { return true; }
        public static void Show() { Show(null, null); }
        public static void Show(string placement) { Show(placement, null); }
        public static void Show(ShowOptions options) { Show(null, options); }
        public static void Show(string placement, ShowOptions options)
        {
            Debug.Log("ad: playing " + (placement ?? "video"));
            isShowing = true;
            Action once = null;
            once = () =>
            {
                Player.BeforeFrame -= once;
                isShowing = false;
                Debug.Log("ad: finished");
                options?.resultCallback?.Invoke(ShowResult.Finished);
            };
            Player.BeforeFrame += once;
        }
    }
}
