using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text shown over the field, such as what a chest gave.
/// </summary>
public class WorldSpaceUI : MonoBehaviour
{
    [SerializeField]
    private Text ViewText;

    public void SetText(string _text)
    {
        ViewText.text = _text;
    }
}
