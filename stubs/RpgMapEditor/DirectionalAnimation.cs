// Stand-in for the RPG Map Editor asset's DirectionalAnimation (CreativeSpore.RpgMapEditor): the
// component that plays a character's DirectionalAnimationController. The game sets the controller,
// the animation index and the direction, stops it (IsPlaying), and reads sprites for portraits; the
// menu steps kept characters itself with UpdateAnim. Each step (Update does one a frame with
// Time.deltaTime) moves the frame on at the controller's FramesPerSecond, looping, while playing,
// then puts the current frame's sprite in TargetSpriteRenderer, which, unless one is set, is the
// object's own SpriteRenderer (added when missing).
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
    public class DirectionalAnimation : MonoBehaviour
    {
        [SerializeField] private DirectionalAnimationController controller;
        [SerializeField] private SpriteRenderer targetSpriteRenderer;
        private int frame;
        private float frameTime;

        /// <summary>The animation set played; nothing is drawn without one.</summary>
        public DirectionalAnimationController DirectionalAnimController
        {
            get { return controller; }
            set { controller = value; }
        }
        /// <summary>Which of the controller's animations plays.</summary>
        public int AnimIndex { get; set; }
        /// <summary>The way the character faces.</summary>
        public eAnimDir AnimDirection { get; set; } = eAnimDir.Down;
        /// <summary>False holds the current frame.</summary>
        public bool IsPlaying { get; set; } = true;

        /// <summary>Where the current frame is drawn: the one set, else this object's SpriteRenderer.</summary>
        public SpriteRenderer TargetSpriteRenderer
        {
            get
            {
                if (targetSpriteRenderer == null) targetSpriteRenderer = GetComponent<SpriteRenderer>();
                return targetSpriteRenderer;
            }
            set { targetSpriteRenderer = value; }
        }

        /// <summary>The current frame facing `dir`; null without a controller.</summary>
        public Sprite GetCurrentSprite(eAnimDir dir) { return GetCurrentSprite(dir, frame); }

        /// <summary>Frame `frameIndex` of the current animation facing `dir`; null without a controller.</summary>
        public Sprite GetCurrentSprite(eAnimDir dir, int frameIndex)
        {
            return controller == null ? null : controller.GetSprite(AnimIndex, dir, frameIndex);
        }

        /// <summary>Steps the animation by `deltaTime` seconds (when playing) and draws the current frame.</summary>
        public void UpdateAnim(float deltaTime)
        {
            if (controller == null) return;
            if (IsPlaying && controller.FramesPerSecond > 0f)
            {
                frameTime += deltaTime;
                float step = 1f / controller.FramesPerSecond;
                while (frameTime >= step - 1e-5f)
                {
                    frameTime -= step;
                    frame = (frame + 1) % Mathf.Max(1, controller.FramesPerDirection);
                }
            }
            TargetSpriteRenderer.sprite = GetCurrentSprite(AnimDirection);
        }

        private void Update()
        {
            UpdateAnim(Time.deltaTime);
        }
    }
}
