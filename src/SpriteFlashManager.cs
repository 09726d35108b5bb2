/*
 * Each frame, while any image is entered, one current colour is worked out per FlashControl
 * between its default and flash colours, and every entered image is painted with its kind's
 * colour. ImageList and FlashKindImageList run in parallel: one index holds an image and its
 * FlashCtrl index, so both lists change together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes the images entered with it: each flash kind swings its colour between its default and
/// its flash colour.
/// </summary>
public class SpriteFlashManager<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    [System.Serializable]
    public class FlashControl
    {
        public Color DefaultColor = Color.white;
        public Color FlashColor = new Color(0.6f, 0.6f, 0.6f, 1f);
        /// <summary>Swings a second.</summary>
        public float Speed = 1f;
        public Color NowColor = Color.white;
    }

    /// <summary>One per eFlashKind.</summary>
    [SerializeField]
    protected FlashControl[] FlashCtrl = { new FlashControl(), new FlashControl { FlashColor = new Color(0.3f, 0.3f, 0.3f, 1f) } };

    protected List<Image> ImageList = new List<Image>();
    protected List<int> FlashKindImageList = new List<int>();

    protected virtual void Awake()
    {
        CheckInstance();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (ImageList.Count == 0) { return; }
        UpdateFlash();
        SetImageColor();
    }

    /// <summary>Moves each kind's colour on by the time.</summary>
    protected void UpdateFlash()
    {
        foreach (FlashControl m_ctrl in FlashCtrl)
        {
            // Real time ignores timeScale. At Speed 1, PingPong(t*2, 1) rises from 0 to 1 and
            // falls back once a second; at 0.25 s it is 0.5, halfway between the colours.
            m_ctrl.NowColor = Color.Lerp(m_ctrl.DefaultColor, m_ctrl.FlashColor, Mathf.PingPong(Time.realtimeSinceStartup * m_ctrl.Speed * 2f, 1f));
        }
    }

    protected void SetImageColor()
    {
        for (int i = 0; i < ImageList.Count; i++)
        {
            // A destroyed image compares equal to null and is skipped but stays listed.
            if (ImageList[i] != null) { ImageList[i].color = FlashCtrl[FlashKindImageList[i]].NowColor; }
        }
    }

    public void AddImage(Image _image, int _kind)
    {
        ImageList.Add(_image);
        FlashKindImageList.Add(_kind);
    }

    public void RemoveImage(Image _image)
    {
        int m_index = ImageList.IndexOf(_image);
        if (m_index < 0) { return; }
        // The removed image is put back to its kind's default colour; ListClear leaves colours as
        // they are.
        if (_image != null) { _image.color = FlashCtrl[FlashKindImageList[m_index]].DefaultColor; }
        ImageList.RemoveAt(m_index);
        FlashKindImageList.RemoveAt(m_index);
    }

    public virtual void ListClear()
    {
        ImageList.Clear();
        FlashKindImageList.Clear();
    }
}
