// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events and the UI parts of UnityEngine):
// Graphic, Image, Text (preferredWidth/Height from the character count and font size), Button
// (onClick, interactable, colors), CanvasGroup, Slider (value, onValueChanged),
// ScrollRect, InputField, GridLayoutGroup, Shadow, SpriteRenderer. Values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { listeners.Add(a); }
        public void Invoke() { foreach (var a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
        public void Invoke(T0 v) { foreach (var a in listeners.ToArray()) a(v); }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    /// <summary>A touch on a UI object (Input.Press names the object in place of a raycast).</summary>
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        private Material material_;
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// With no material set, this stub creates and keeps a new Material on first read, unlike
        /// Unity, which returns the graphic's default material.
        /// </summary>
        public virtual Material material { get { return material_ ?? (material_ = new Material()); } set { material_ = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        /// <summary>The art is not here: an image starts with a blank placeholder sprite.</summary>
        public Sprite sprite { get; set; } = Sprite.Blank;
        /// <summary>
        /// An empty body here: in Unity this resizes the RectTransform to the sprite's pixel size,
        /// so sizes never change in this stub.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        /// <summary>The longest line's characters times the font size.</summary>
        public float preferredWidth
        {
            get { float w = 0; foreach (var l in (text ?? "").Split('\n')) w = Mathf.Max(w, l.Length * fontSize); return w; }
        }
        /// <summary>The lines times the font size.</summary>
        public float preferredHeight { get { return (text ?? "").Split('\n').Length * fontSize; } }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) }; } }
    }

    public class Selectable : UIBehaviour
    {
        private bool interactable_ = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public bool interactable
        {
            get { return interactable_; }
            set { interactable_ = value; }
        }
        /// <summary>
        /// Only the object's own flag counts here, unlike Unity, where an enclosing CanvasGroup
        /// with interactable off also makes this false.
        /// </summary>
        public bool IsInteractable() { return interactable_; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A finger's tap: an active, interactable button invokes onClick.</summary>
        public void Tap()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
            else Debug.Log("tap ignored: " + name + (interactable ? " is not active" : " is not interactable"));
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float value_;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get { return value_; }
            set
            {
                var v = Mathf.Clamp01(value);
                if (v == value_) return;
                value_ = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        private string text_ = "";
        /// <summary>
        /// Each set invokes onValueChanged even with the same text, unlike Unity's InputField,
        /// which returns early when the text is unchanged.
        /// </summary>
        public string text { get { return text_; } set { text_ = value ?? ""; onValueChanged.Invoke(text_); } }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }

    public class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }
}
