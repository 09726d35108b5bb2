// Stand-in for the SpriteStudio player library's data side (namespace Library_SpriteStudio), as
// EffectManager.cs uses it: Library_SpriteStudio.Data.AttributeUserData, the user data a frame of an
// animation carries (IsText/Text, IsNumber/Number). No SpriteStudio data is shipped here, so an
// animation is read from a small text file (the format is below, at EffectData) and its art is blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Library_SpriteStudio
{
    public static class Data
    {
        /// <summary>The user data one key frame of a part carries: a text, a number, either or both.</summary>
        public sealed class AttributeUserData
        {
            public bool IsText { get; internal set; }
            public string Text { get; internal set; } = "";
            public bool IsNumber { get; internal set; }
            public int Number { get; internal set; }

            public override string ToString()
            {
                return (IsText ? "text=" + Text : "") + (IsText && IsNumber ? " " : "") + (IsNumber ? "number=" + Number : "");
            }
        }
    }

    /// <summary>
    /// One effect's animations, read from its data file, Resources/Effects/&lt;prefab&gt;.frames.txt.
    /// <code>
    /// # a comment; blank lines are skipped
    /// animation 1            starts animation 1 (what IndexAnimation picks); lines before any
    ///                        "animation" line belong to animation 0
    /// frames 20              the animation's length in frames (60 a second at rate 1.0)
    /// frame 8 text=1         user data on frame 8 (0 is the first frame); several lines may name
    /// frame 8 part=spark text=0 number=AUDIO.eSeName.se_hit    the same frame, fired in file order
    /// </code>
    /// On a frame line: part=NAME (the part carrying the data; "root" if not given), text=VALUE (or
    /// text="with spaces"), number=INTEGER or number=Namespace.Enum.member (a member of an enum the
    /// game defines, read as its integer value). text= and number= set IsText and IsNumber.
    /// </summary>
    internal sealed class EffectData
    {
        internal sealed class Key
        {
            public int Frame;
            public string Part;
            public int PartId;
            public Data.AttributeUserData Data;
        }

        internal sealed class Animation
        {
            public int Frames = -1;
            public readonly List<Key> Keys = new List<Key>();
        }

        public readonly Dictionary<int, Animation> Animations = new Dictionary<int, Animation>();

        public static EffectData Parse(string source, string text)
        {
            var data = new EffectData();
            var parts = new List<string> { "root" };
            int current = 0;
            var lines = text.Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                var line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var where = source + ":" + (n + 1);
                var words = Split(line);
                if (!data.Animations.TryGetValue(current, out var anim)) data.Animations[current] = anim = new Animation();
                switch (words[0])
                {
                    case "animation":
                        if (words.Count != 2 || !int.TryParse(words[1], out current) || current < 0)
                        {
                            Debug.LogError(where + ": expected \"animation N\"");
                            current = 0;
                        }
                        else if (!data.Animations.ContainsKey(current)) data.Animations[current] = new Animation();
                        break;
                    case "frames":
                        if (words.Count != 2 || !int.TryParse(words[1], out anim.Frames) || anim.Frames < 0)
                        {
                            Debug.LogError(where + ": expected \"frames N\"");
                            anim.Frames = 0;
                        }
                        break;
                    case "frame":
                        {
                            if (words.Count < 2 || !int.TryParse(words[1], out var frame) || frame < 0)
                            {
                                Debug.LogError(where + ": expected \"frame N key=value ...\"");
                                break;
                            }
                            var key = new Key { Frame = frame, Part = "root", Data = new Data.AttributeUserData() };
                            for (int i = 2; i < words.Count; i++)
                            {
                                var eq = words[i].IndexOf('=');
                                var name = eq < 0 ? words[i] : words[i].Substring(0, eq);
                                var value = eq < 0 ? "" : words[i].Substring(eq + 1);
                                switch (name)
                                {
                                    case "part": key.Part = value; break;
                                    case "text": key.Data.IsText = true; key.Data.Text = value; break;
                                    case "number":
                                        if (TryNumber(value, out var num)) { key.Data.IsNumber = true; key.Data.Number = num; }
                                        else Debug.LogError(where + ": number \"" + value + "\" is neither an integer nor a member of a game enum");
                                        break;
                                    default: Debug.LogError(where + ": unknown \"" + name + "\""); break;
                                }
                            }
                            key.PartId = parts.IndexOf(key.Part);
                            if (key.PartId < 0) { parts.Add(key.Part); key.PartId = parts.Count - 1; }
                            anim.Keys.Add(key);
                            break;
                        }
                    default:
                        Debug.LogError(where + ": unknown line \"" + line + "\"");
                        break;
                }
            }
            foreach (var pair in data.Animations)
            {
                if (pair.Value.Frames < 0)
                {
                    Debug.LogError(source + ": animation " + pair.Key + " has no \"frames\" line");
                    pair.Value.Frames = 0;
                }
                foreach (var k in pair.Value.Keys)
                    if (k.Frame >= pair.Value.Frames)
                        Debug.LogError(source + ": animation " + pair.Key + " has user data on frame " + k.Frame + ", past its " + pair.Value.Frames + " frames");
            }
            return data;
        }

        /// <summary>Words split on spaces; a value in double quotes may hold spaces (the quotes are dropped).</summary>
        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (var ch in line)
            {
                if (ch == '"') { quoted = !quoted; continue; }
                if (!quoted && char.IsWhiteSpace(ch))
                {
                    if (sb.Length > 0) { words.Add(sb.ToString()); sb.Clear(); }
                    continue;
                }
                sb.Append(ch);
            }
            if (sb.Length > 0) words.Add(sb.ToString());
            return words;
        }

        private static bool TryNumber(string value, out int number)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return true;
            if (value.StartsWith("0x") && int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number)) return true;
            var dot = value.LastIndexOf('.');
            if (dot <= 0) return false;
            var type = Player.FindType(value.Substring(0, dot));
            var member = value.Substring(dot + 1);
            if (type == null || !type.IsEnum || !Enum.IsDefined(type, member)) return false;
            number = Convert.ToInt32(Enum.Parse(type, member));
            return true;
        }
    }
}
