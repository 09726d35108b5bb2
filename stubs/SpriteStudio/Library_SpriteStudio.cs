// Stand-in for the SpriteStudio player library's data side (namespace Library_SpriteStudio), as
// EffectManager.cs uses it: Library_SpriteStudio.Data.AttributeUserData, the user data a frame of an
// animation carries (IsText/Text, IsNumber/Number). No SpriteStudio data is shipped here, so an
// animation is read from a small text file (the format is below, at EffectData) and its art is blank.
using System;
using System.Collections.Generic;
using System.Globalization;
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
    /// One effect's animation, read from its data file, Resources/Effects/&lt;prefab&gt;.frames.txt.
    /// <code>
    /// # a comment; blank lines are skipped
    /// frames 20              the animation's length in frames (60 a second at rate 1.0)
    /// frame 8 text=1         user data on frame 8 (0 is the first frame); several lines may name
    /// frame 8 part=spark text=0 number=AUDIO.eSeName.se_hit    the same frame, fired in file order
    /// </code>
    /// On a frame line: part=NAME (the part carrying the data; "root" if not given), text=VALUE,
    /// number=INTEGER or number=Namespace.Enum.member (a member of an enum the game defines, read as
    /// its integer value). text= and number= set IsText and IsNumber.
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

        public int Frames = -1;
        public readonly List<Key> Keys = new List<Key>();

        public static EffectData Parse(string source, string text)
        {
            var data = new EffectData();
            var parts = new List<string> { "root" };
            var lines = text.Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                var line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var where = source + ":" + (n + 1);
                var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "frames":
                        if (words.Length != 2 || !int.TryParse(words[1], out data.Frames) || data.Frames < 0)
                        {
                            Debug.LogError(where + ": expected \"frames N\"");
                            data.Frames = 0;
                        }
                        break;
                    case "frame":
                        {
                            if (words.Length < 2 || !int.TryParse(words[1], out var frame) || frame < 0)
                            {
                                Debug.LogError(where + ": expected \"frame N key=value ...\"");
                                break;
                            }
                            var key = new Key { Frame = frame, Part = "root", Data = new Data.AttributeUserData() };
                            for (int i = 2; i < words.Length; i++)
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
                            data.Keys.Add(key);
                            break;
                        }
                    default:
                        Debug.LogError(where + ": unknown line \"" + line + "\"");
                        break;
                }
            }
            if (data.Frames < 0)
            {
                Debug.LogError(source + ": no \"frames\" line");
                data.Frames = 0;
            }
            foreach (var k in data.Keys)
                if (k.Frame >= data.Frames)
                    Debug.LogError(source + ": user data on frame " + k.Frame + ", past its " + data.Frames + " frames");
            return data;
        }

        private static bool TryNumber(string value, out int number)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return true;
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
