// Stand-in for the phone's media scanner, the Java class android.media.MediaScannerConnection, as
// CaptureManager.cs calls it: the static scanFile(context, paths, mimeTypes, callback) adds files to
// the gallery. Here the gallery is a list: each existing file scanned is entered and logged with its
// MIME type (given, or else inferred from the file's extension); a missing file is logged and left out.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Phone
{
    [JavaClass("android.media.MediaScannerConnection")]
    public static class MediaScannerConnection
    {
        public sealed class Entry
        {
            public string Path { get; internal set; }
        }

        private static readonly List<Entry> gallery = new List<Entry>();

        /// <summary>The files scanned into the gallery, in order.</summary>
        public static IReadOnlyList<Entry> Gallery { get { return gallery; } }

        public static void Reset() { gallery.Clear(); }

        public static void scanFile(ApplicationContext context, string[] paths, string[] mimeTypes, object callback)
        {
            if (paths == null) return;
            for (int i = 0; i < paths.Length; i++)
            {
                var path = paths[i];
                if (path == null || !File.Exists(path))
                {
                    Debug.Log("media scan: no file " + path);
                    continue;
                }
                var mime = mimeTypes != null && i < mimeTypes.Length && mimeTypes[i] != null ? mimeTypes[i] : MimeOf(path);
                gallery.RemoveAll(e => e.Path == path);
                gallery.Add(new Entry { Path = path });
                Debug.Log("media scan: " + path + " (" + (mime ?? "unknown type") + ")");
            }
        }

        private static string MimeOf(string path)
        {
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".mp4": return "video/mp4";
                default: return null;
            }
        }
    }
}
