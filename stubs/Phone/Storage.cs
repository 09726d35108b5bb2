// Stand-in for the phone's shared storage as CaptureManager.cs reaches it: the Java classes
// android.os.Environment (DIRECTORY_PICTURES, getExternalStoragePublicDirectory,
// getExternalStorageDirectory) and java.io.File (toString). The phone's external storage is a real
// folder here, so files written there can be read back: Root, the folder "storage" in
// Application.persistentDataPath (the save folder the start or the test chose).
using System.IO;
using UnityEngine;

namespace Phone
{
    [JavaClass("android.os.Environment")]
    public static class AndroidEnvironment
    {
        public static readonly string DIRECTORY_PICTURES = "Pictures";

        /// <summary>The external storage's folder, under persistentDataPath.</summary>
        public static string Root { get { return Path.Combine(Application.persistentDataPath, "storage"); } }

        public static JavaFile getExternalStorageDirectory()
        {
            return new JavaFile(Root);
        }

        public static JavaFile getExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(Root, type);
            Debug.Log("storage: public directory " + type + " is " + path);
            return new JavaFile(path);
        }
    }

    [JavaClass("java.io.File")]
    public sealed class JavaFile
    {
        public string Path { get; }
        public JavaFile(string path) { Path = path; }
        public string toString() { return Path; }
        public override string ToString() { return Path; }
    }
}
