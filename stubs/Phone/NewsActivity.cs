// Stand-in for the phone's news plug-in, the Java class priritec.melretor.news_lib.NewsActivity, as
// NewsLib.cs calls it: create(x, screenHeight), showNews, hideEverything, OnResume, OnPause. The
// news panel is one view over the game: whether it is up, and whether the app is paused, are kept
// here (whichever Java object the game holds) and logged. Nothing is drawn or fetched.
using UnityEngine;

namespace Phone
{
    [JavaClass("priritec.melretor.news_lib.NewsActivity")]
    public sealed class NewsActivity
    {
        /// <summary>The panel is up.</summary>
        public static bool Visible { get; private set; }
        /// <summary>Between OnPause and OnResume.</summary>
        public static bool Paused { get; private set; }
        public static int ShowCount { get; private set; }

        public static void Reset()
        {
            Visible = false;
            Paused = false;
            ShowCount = 0;
        }

        public bool IsCreated { get; private set; }
        public int X { get; private set; }
        public int ScreenHeight { get; private set; }

        public void create(int x, int screenHeight)
        {
            IsCreated = true;
            X = x;
            ScreenHeight = screenHeight;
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
            ShowCount++;
            Debug.Log("news: shown");
        }

        public void hideEverything()
        {
            Visible = false;
            Debug.Log("news: hidden");
        }

        public void OnResume()
        {
            Paused = false;
            Debug.Log("news: resumed" + (Visible ? " (panel up)" : ""));
        }

        public void OnPause()
        {
            Paused = true;
            Debug.Log("news: paused");
        }
    }
}
