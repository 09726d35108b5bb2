// Stand-in for the RPG Map Editor asset's DirectionalAnimationController (CreativeSpore.RpgMapEditor):
// a character's animation set, loaded with Resources.Load<DirectionalAnimationController>
// ("CharaAnime/<name>"). No art is shipped and there is no data file, so Resources.Load gives a blank
// one named <name> (Player.Asset); it holds any number of animations (the game's AnimIndex picks
// one), each with FramesPerDirection frames for every eAnimDir, played at FramesPerSecond. Each frame
// is a blank Sprite named "<name>_<anim>_<dir>_<frame>", made once and kept, so the same frame is
// always the same sprite.
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
    public class DirectionalAnimationController : UnityEngine.Object
    {
        private readonly Dictionary<(int, eAnimDir, int), Sprite> sprites = new Dictionary<(int, eAnimDir, int), Sprite>();

        /// <summary>Frames in each direction's loop.</summary>
        public int FramesPerDirection { get; set; } = 3;
        /// <summary>How fast a playing animation steps through its frames.</summary>
        public float FramesPerSecond { get; set; } = 6f;

        /// <summary>Frame `frame` (wrapped into the loop) of animation `animIndex` facing `dir`.</summary>
        public Sprite GetSprite(int animIndex, eAnimDir dir, int frame)
        {
            int n = Mathf.Max(1, FramesPerDirection);
            frame = ((frame % n) + n) % n;
            var key = (animIndex, dir, frame);
            if (!sprites.TryGetValue(key, out var s))
            {
                s = new Sprite { name = name + "_" + animIndex + "_" + dir + "_" + frame };
                sprites[key] = s;
            }
            return s;
        }
    }
}
