// Stand-in for Unity's Input: the start and the tests set key, touch and pad state for the coming
// frames (Hold, Touch, Drag, Press on a UI object), and the game reads it through the members
// Unity has.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        Mouse0, Mouse1
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        private static readonly HashSet<KeyCode> wasHeld = new HashSet<KeyCode>();
        private static Vector2? touchAt, lastTouch, dragTo;
        private static int touchFrames;
        private static bool touchEnded;
        public static string[] Joysticks { get; set; } = new string[0];

        internal static void Reset()
        {
            held.Clear(); wasHeld.Clear(); wasTouching = false;
            touchAt = lastTouch = dragTo = null; pressed = null; touchFrames = 0; touchEnded = false;
            Joysticks = new string[0];
        }

        /// <summary>Holds a key for the coming frames (1 = a press of one frame).</summary>
        public static void Hold(KeyCode key, int frames) { held[key] = frames; }
        /// <summary>Holds a touch at a screen position for the coming frames; it ends on the frame after.</summary>
        public static void Touch(Vector2 position, int frames) { touchAt = position; touchFrames = frames; dragTo = null; }
        /// <summary>A touch that begins at from and is held at to for the frames after.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames) { touchAt = from; touchFrames = frames; dragTo = to; }
        /// <summary>A drag that holds a UI object down: it gets the pointer down now and the pointer up as the touch ends.</summary>
        public static void Press(GameObject target, Vector2 from, Vector2 to, int frames)
        {
            Drag(from, to, frames);
            pressed = target;
            foreach (var h in target.GetComponents<EventSystems.IPointerDownHandler>()) h.OnPointerDown(new EventSystems.PointerEventData());
        }
        private static GameObject pressed;

        internal static void EndFrame()
        {
            wasHeld.Clear();
            foreach (var k in held.Keys.ToList())
            {
                wasHeld.Add(k);
                if (--held[k] <= 0) held.Remove(k);
            }
            wasTouching = touchAt != null;
            if (dragTo != null && touchAt != null) { touchAt = dragTo; dragTo = null; }
            touchEnded = false;
            if (touchAt != null && --touchFrames <= 0) { lastTouch = touchAt; touchAt = null; touchEnded = true; }
            if (touchEnded && pressed != null)
            {
                foreach (var h in pressed.GetComponents<EventSystems.IPointerUpHandler>()) h.OnPointerUp(new EventSystems.PointerEventData());
                pressed = null;
            }
        }

        private static bool IsHeld(KeyCode k) { return held.ContainsKey(k); }
        public static bool GetKey(KeyCode k) { return IsHeld(k); }
        public static bool GetKeyDown(KeyCode k) { return IsHeld(k) && !wasHeld.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return !IsHeld(k) && wasHeld.Contains(k); }
        public static bool anyKey { get { return held.Count > 0 || touchAt != null; } }
        public static string[] GetJoystickNames() { return Joysticks; }

        public static int touchCount { get { return touchAt != null || touchEnded ? 1 : 0; } }
        public static Touch GetTouch(int i)
        {
            var p = touchAt ?? lastTouch ?? Vector2.zero;
            return new Touch { position = p, phase = touchEnded ? TouchPhase.Ended : touchStarted ? TouchPhase.Began : TouchPhase.Stationary };
        }
        private static bool touchStarted { get { return touchAt != null && !wasTouching; } }
        private static bool wasTouching;
    }
}
