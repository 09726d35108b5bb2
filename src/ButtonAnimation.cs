using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A list row or button the player picks (its select number and group from ButtonController),
/// and the flash that marks it as chosen.
/// </summary>
public class ButtonAnimation : ButtonController, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private eFlashKind FlashKind = eFlashKind.Normal;

    /// <summary>True while the row flashes as the chosen one.</summary>
    public bool IsFlash { get; private set; }

    /// <summary>A button that is not a list row flashes from its start.</summary>
    void Start()
    {
        if (SelectNumber < 0) { EntryFlashManager(); }
    }

    private bool isHolding;

    /// <summary>True while the button is held down (a long press).</summary>
    public bool IsCheckHolding()
    {
        return isHolding;
    }

    public void OnPointerDown(PointerEventData _eventData) { isHolding = true; }

    public void OnPointerUp(PointerEventData _eventData) { isHolding = false; }

    public void EntryFlashManager()
    {
        EntryFlashManager(new Image[] { GetComponent<Image>() });
    }

    public void EntryFlashManager(Image[] _images)
    {
        if (IsFlash) { return; }
        IsFlash = true;
        ButtonFlashManager.Instance.AddButton(gameObject, _images, (int)FlashKind);
    }

    public void RemoveFlashManager(bool _isDestroy = false)
    {
        if (!IsFlash) { return; }
        IsFlash = false;
        ButtonFlashManager.Instance.RemoveButton(gameObject, _isDestroy);
    }
}
