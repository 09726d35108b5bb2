// Stand-in for the phone's news plug-in, the Java class priritec.melretor.news_lib.NewsActivity, as
// NewsLib.cs calls it: create(x, screenHeight), showNews, hideEverything, OnResume, OnPause. The
// news panel is one view over the game: whether it is up is kept here (whichever Java object the
// game holds); each call is logged. Nothing is drawn or fetched.
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.melretor.news_lib.NewsActivity")]
    public sealed class NewsActivity
    {
        /// <summary>The panel is up.</summary>
        public static bool Visible { get; private set; }

        public static void Reset()
        {
            Visible = false;
        }

        public bool IsCreated { get; private set; }

        public void create(int x, int screenHeight)
        {
            IsCreated = true;
            Debug.Log("news: created at " + x + " for a screen " + screenHeight + " high");
        }

        public void showNews()
        {
            if (!IsCreated)
            {
                Debug.Log("news: show before create, ignored");
                return;
            }
            Visible = true;
            Debug.Log("news: shown");
        }

        public void hideEverything()
        {
            Visible = false;
            Debug.Log("news: hidden");
        }

        public void OnResume()
        {
            Debug.Log("news: resumed" + (Visible ? " (panel up)" : ""));
        }

        public void OnPause()
        {
            Debug.Log("news: paused");
        }
    }
}
