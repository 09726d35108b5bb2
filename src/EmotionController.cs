using UnityEngine;

/// <summary>
/// The icon over an eventer or a person that shows the player is near.
/// </summary>
public class EmotionController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer IconRenderer;

    public void InitSetting(bool _isChara, int _icon)
    {
        IconRenderer.sprite = Resources.Load<Sprite>("Images/Emotion" + _icon);
        gameObject.SetActive(false);
    }
}
