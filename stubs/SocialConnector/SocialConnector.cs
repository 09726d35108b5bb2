// Stand-in for the SocialConnector plug-in (the phone's share sheet), as CaptureManager.cs calls
// it: SocialConnector.Share(text, url, imagePath). No share sheet here: each share is kept and
// logged, with whether the image file it names exists.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public sealed class Shared
        {
            public bool ImageFound { get; internal set; }
        }

        private static readonly List<Shared> shares = new List<Shared>();

        /// <summary>Every share asked for, in order.</summary>
        public static IReadOnlyList<Shared> Shares { get { return shares; } }

        public static void Reset() { shares.Clear(); }

        public static void Share(string text, string url = null, string textureUrl = null)
        {
            bool found = !string.IsNullOrEmpty(textureUrl) && File.Exists(textureUrl);
            shares.Add(new Shared { ImageFound = found });
            Debug.Log("share: " + text + " " + url + (string.IsNullOrEmpty(textureUrl) ? "" : " image " + textureUrl + (found ? "" : " (missing)")));
        }
    }
}
