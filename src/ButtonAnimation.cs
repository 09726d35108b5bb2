using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list row or button the player picks: its select number, its place in the controller's
/// group, and the flash that marks it as chosen.
/// </summary>
public class ButtonAnimation : MonoBehaviour
{
    public int SelectNumber { get; set; }
    public int HardKeyGroupIndex { get; set; }
    /// <summary>True while the row flashes as the chosen one.</summary>
    public bool IsFlash { get; private set; }

    public void EntryFlashManager()
    {
        EntryFlashManager(new Image[] { GetComponent<Image>() });
    }

    public void EntryFlashManager(Image[] _images)
    {
        IsFlash = true;
    }

    public void RemoveFlashManager(bool _isResetColor = true)
    {
        IsFlash = false;
    }
}
