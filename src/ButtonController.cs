using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button's part in the game: a tap hands its unique type, its select number, its answer
/// (Yes 1, No 0, none -1) and its group to UIManager for that frame; a button with a controller
/// group joins it, so the controller's cursor reaches it.
/// </summary>
public class ButtonController : MonoBehaviour
{
    [SerializeField]
    private UserUI.eButtonUniquType uniqueType = UserUI.eButtonUniquType.None;
    [SerializeField]
    private int selectNumber = -1;
    [SerializeField]
    private int yesNo = -1;
    [SerializeField]
    private int buttonGroup = -1;
    [SerializeField]
    private eHardKeyButtonKind hardKeyKind = eHardKeyButtonKind.None;

    public UserUI.eButtonUniquType UniqueType { get { return uniqueType; } set { uniqueType = value; } }
    public int SelectNumber { get { return selectNumber; } set { selectNumber = value; } }
    public int YesNo { get { return yesNo; } set { yesNo = value; } }
    public int ButtonGroup { get { return buttonGroup; } set { buttonGroup = value; } }
    public int HardKeyGroupIndex { get; set; }

    protected virtual void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    protected virtual void OnEnable()
    {
        if (hardKeyKind != eHardKeyButtonKind.None) { HardKeyManager.Instance.EntryGroupButton(hardKeyKind, this); }
    }

    protected virtual void OnDisable()
    {
        if (hardKeyKind != eHardKeyButtonKind.None && HardKeyManager.Instance != null) { HardKeyManager.Instance.RemoveGroupButton(hardKeyKind, this); }
    }

    /// <summary>A tap: it is a touch, so the controller hands control back to the screen.</summary>
    public void OnClick()
    {
        HardKeyManager.Instance.SetTouch();
        UIManager.Instance.SetButtonEvent(UniqueType, SelectNumber, YesNo, ButtonGroup);
    }
}
