// Stand-in for Unity's assets and their loading: Resources.Load gives a TextAsset from
// Resources/<path>.bytes or .txt, a GameObject as a blank prefab, and any other asset as a blank
// placeholder with that name (no art is shipped). AudioSource logs what it plays ("bgm: NAME",
// "se: NAME"); a blank clip lasts 1 s. Camera.main is the scene's camera, made on first use.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; } = 1;
        public int height { get; protected set; } = 1;
    }
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored in this stub; Unity uses them for the
        /// texture it creates.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the texture's changes to
        /// the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Unlike Unity, which decodes the image's pixels, this stub keeps no pixels. It only takes
        /// the width and height from the PNG header's IHDR fields, which are big-endian, at bytes
        /// 16 to 23.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
        /// <summary>A blank PNG of the texture's size: one colour type 2 image of zero bytes, deflated.</summary>
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new byte[13];
                BE(ihdr, 0, width); BE(ihdr, 4, height);
                ihdr[8] = 8; ihdr[9] = 2;
                Chunk(ms, "IHDR", ihdr);
                var raw = new byte[(width * 3 + 1) * height];
                using (var z = new MemoryStream())
                {
                    using (var d = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) d.Write(raw, 0, raw.Length);
                    Chunk(ms, "IDAT", z.ToArray());
                }
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }
        private static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        private static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length);
            s.Write(len, 0, 4);
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; BE(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// The pivot is ignored in this stub, and the sprite takes the texture's name. Unity keeps
        /// the pivot it is given.
        /// </summary>
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, name = t?.name ?? "" }; }
        internal static readonly Sprite Blank = new Sprite { name = "blank" };
    }
    public class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }
    public class Font : Object { }
    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
        public Material() { }
        public void SetFloat(string n, float v) { props[n] = v; }
        public void SetColor(string n, Color v) { props[n] = v; }
        public void SetTexture(string n, Texture v) { props[n] = v; }
    }
    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public static class Resources
    {
        private static string DataFile(string path)
        {
            foreach (var ext in new[] { ".bytes", ".txt" })
            {
                var f = Path.Combine(Player.ResourcesRoot, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Without a type to go by: a data file gives a TextAsset, an Audio/ path an AudioClip, any other path a GameObject prefab.</summary>
        public static Object Load(string path)
        {
            if (DataFile(path) != null) return Load(path, typeof(TextAsset));
            return Load(path, path.StartsWith("Audio/") ? typeof(AudioClip) : typeof(GameObject));
        }

        public static Object Load(string path, Type t)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var file = DataFile(path);
            if (t == typeof(TextAsset) || t == typeof(Object) && file != null)
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            var loader = Player.FindLoader(t);
            if (loader != null) return file == null ? null : loader(path, File.ReadAllBytes(file));
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                var g = new GameObject(name, true);
                Player.ApplyPrefabList(g, path);
                return g;
            }
            return Player.Asset(t, name);
        }

        /// <summary>
        /// This stub gives at most one asset, the one at the path itself. Unity's LoadAll gives
        /// every asset of that type in the folder at the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { var o = Load<T>(path); return o == null ? new T[0] : new[] { o }; }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        private float endTime = -1f;
        private bool oneShot;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>A blank clip lasts 1 s; a looping one plays until stopped.</summary>
        public bool isPlaying { get { return endTime >= 0 && (loop && !oneShot || Time.realtimeSinceStartup < endTime); } }
        public void Play()
        {
            if (clip == null) { Debug.LogWarning("AudioSource.Play: no clip"); return; }
            oneShot = false;
            endTime = Time.realtimeSinceStartup + clip.length;
            Debug.Log("bgm: " + clip.name + " (volume " + volume.ToString("0.##") + (mute ? ", muted" : "") + ")");
        }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float scale)
        {
            if (c == null) { Debug.LogWarning("PlayOneShot: no clip"); return; }
            oneShot = true;
            endTime = Time.realtimeSinceStartup + c.length;
            Debug.Log("se: " + c.name + " (volume " + (volume * scale).ToString("0.##") + (mute ? ", muted" : "") + ")");
        }
        public void Stop() { endTime = -1f; }
    }

    public class Camera : Behaviour
    {
        private static Camera main_;
        /// <summary>The scene's camera, made on first use.</summary>
        public static Camera main
        {
            get
            {
                if (main_ == null) main_ = new GameObject("Main Camera").AddComponent<Camera>();
                return main_;
            }
        }
    }
}
