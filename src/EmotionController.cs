using UnityEngine;

/// <summary>
/// The icon over an eventer or a person that shows the player is near.
/// </summary>
public class EmotionController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer IconRenderer;

    public int IconKind { get; private set; }
    public bool IsChara { get; private set; }

    public void InitSetting(bool _isChara, int _icon)
    {
        IsChara = _isChara;
        IconKind = _icon;
        IconRenderer.sprite = Resources.Load<Sprite>("Images/Emotion" + _icon);
        gameObject.SetActive(false);
    }

    /// <summary>Shows the icon while the player is near.</summary>
    public void SetNear(bool _isNear)
    {
        gameObject.SetActive(_isNear);
    }
}
