using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The controller: its keys by name, and the groups its cursor moves through: an image cursor (the
/// part of the screen chosen, in an image group, moved with MoveGroup on axis 1) and a button
/// cursor (the button inside it, in a button group, moved on axis 0). The keys count once the
/// player uses them; a touch hands control back to the screen.
/// </summary>
public class HardKeyManager : SingletonMonoBehaviour<HardKeyManager>
{
    /// <summary>False when no controller is there: the keys are then not read.</summary>
    public bool IsProc { get; set; }
    /// <summary>The stick's speed on a slider and on a scrolled text.</summary>
    public float SliderSpeedRate = 0.02f;
    public float ScrollSpeedRate = 10f;
    /// <summary>Seconds a held stick waits before it repeats.</summary>
    [SerializeField]
    private float AxisDelayTime = 0.25f;

    private class GroupState
    {
        public eHardKeyButtonKind Kind;
        public int ButtonNumber;
        public eHardKeyButtonKind ImageKind;
        public int ImageNumber;
        public bool IsImageSelect;

        public GroupState Copy() { return (GroupState)MemberwiseClone(); }
    }

    /// <summary>The groups whose cursor chooses a part of the screen (its image), not a button.</summary>
    private static readonly HashSet<eHardKeyButtonKind> imageGroups = new HashSet<eHardKeyButtonKind>
    {
        eHardKeyButtonKind.Shop_Check_Sel, eHardKeyButtonKind.Menu_Top_Sel, eHardKeyButtonKind.Menu_Status_Sel,
        eHardKeyButtonKind.Menu_Config_Sel, eHardKeyButtonKind.Menu_DConfig_Sel,
    };
    /// <summary>The lists: the stick moves their cursor by itself.</summary>
    private static readonly HashSet<eHardKeyButtonKind> listGroups = new HashSet<eHardKeyButtonKind>
    {
        eHardKeyButtonKind.Common_Item_List, eHardKeyButtonKind.Common_Skill_List, eHardKeyButtonKind.Shop_List, eHardKeyButtonKind.Menu_Weapn_List,
    };

    private GroupState group = new GroupState();
    private readonly Dictionary<int, GroupState> saveList = new Dictionary<int, GroupState>();
    /// <summary>The buttons of each group; a button's place in it is its HardKeyGroupIndex.</summary>
    private readonly Dictionary<eHardKeyButtonKind, List<ButtonController>> groupButtons = new Dictionary<eHardKeyButtonKind, List<ButtonController>>();
    private bool isKeyMode;
    private bool isGroupSetWait;
    private float axisDelayEnd;
    private Vector2 axisVector;

    void Awake()
    {
        CheckInstance();
        IsProc = true;
    }

    void Update()
    {
        // A touch hands control to the screen; a key takes it back.
        if (Input.touchCount > 0) { isKeyMode = false; }
        else if (Input.anyKey) { isKeyMode = true; }
        if (!IsCheckEnable() || !listGroups.Contains(group.Kind) || isGroupSetWait) { return; }
        if (GetInputAxis(eHardKeyKind.L_AxisU)) { MoveGroup(-1); }
        else if (GetInputAxis(eHardKeyKind.L_AxisD)) { MoveGroup(1); }
    }

    void LateUpdate()
    {
        isGroupSetWait = false;
    }

    /// <summary>The key a controller key arrives as.</summary>
    public static KeyCode GetKeyCode(eHardKeyKind _kind)
    {
        switch (_kind)
        {
        case eHardKeyKind.A: return KeyCode.JoystickButton0;
        case eHardKeyKind.B: return KeyCode.JoystickButton1;
        case eHardKeyKind.X: return KeyCode.JoystickButton2;
        case eHardKeyKind.Y: return KeyCode.JoystickButton3;
        case eHardKeyKind.L: return KeyCode.JoystickButton4;
        case eHardKeyKind.R: return KeyCode.JoystickButton5;
        case eHardKeyKind.Start: return KeyCode.JoystickButton7;
        case eHardKeyKind.L_AxisU: return KeyCode.UpArrow;
        case eHardKeyKind.L_AxisD: return KeyCode.DownArrow;
        case eHardKeyKind.L_AxisL: return KeyCode.LeftArrow;
        default: return KeyCode.RightArrow;
        }
    }

    /// <summary>A touch on a button: control goes back to the screen.</summary>
    public void SetTouch()
    {
        isKeyMode = false;
    }

    /// <summary>True when a controller is connected.</summary>
    public bool IsCheckHardKeyDevice()
    {
        foreach (string m_name in Input.GetJoystickNames())
        {
            if (!string.IsNullOrEmpty(m_name)) { return true; }
        }
        return false;
    }

    /// <summary>True while the controller is in use.</summary>
    public bool IsCheckEnable()
    {
        return IsProc && isKeyMode;
    }

    /// <summary>
    /// The key's state this frame; _isGroup and _group are the caller's context and do not change it.
    /// A press is not taken again in the frame it opened a group or moved a message on.
    /// </summary>
    public bool GetInputKey(eHardKeyKind _kind, eHardKeyInput _input, bool _isGroup = false, int _group = -1)
    {
        if (!IsProc) { return false; }
        KeyCode m_key = GetKeyCode(_kind);
        switch (_input)
        {
        case eHardKeyInput.Down: return !isGroupSetWait && Input.GetKeyDown(m_key);
        case eHardKeyInput.Up: return Input.GetKeyUp(m_key);
        default: return Input.GetKey(m_key);
        }
    }

    /// <summary>A stick direction: pressed this frame, or held past the repeat delay.</summary>
    public bool GetInputAxis(eHardKeyKind _kind)
    {
        if (GetInputKey(_kind, eHardKeyInput.Down)) { return true; }
        return GetInputKey(_kind, eHardKeyInput.Press) && Time.realtimeSinceStartup >= axisDelayEnd;
    }

    /// <summary>Holds the stick's repeat back for a while.</summary>
    public void SetInputAxisDelay()
    {
        axisDelayEnd = Time.realtimeSinceStartup + AxisDelayTime;
    }

    /// <summary>Reads the stick into the axis vector (x right, y up).</summary>
    public void CreateAxisVector()
    {
        axisVector = Vector2.zero;
        if (GetInputKey(eHardKeyKind.L_AxisR, eHardKeyInput.Press)) { axisVector.x += 1f; }
        if (GetInputKey(eHardKeyKind.L_AxisL, eHardKeyInput.Press)) { axisVector.x -= 1f; }
        if (GetInputKey(eHardKeyKind.L_AxisU, eHardKeyInput.Press)) { axisVector.y += 1f; }
        if (GetInputKey(eHardKeyKind.L_AxisD, eHardKeyInput.Press)) { axisVector.y -= 1f; }
    }

    /// <summary>The stick as CreateAxisVector last read it.</summary>
    public Vector2 GetAxisVector()
    {
        return axisVector;
    }

    #region グループ
    /// <summary>A button of a group, in the order it registered.</summary>
    public void EntryGroupButton(eHardKeyButtonKind _kind, ButtonController _button)
    {
        List<ButtonController> m_list;
        if (!groupButtons.TryGetValue(_kind, out m_list)) { m_list = new List<ButtonController>(); groupButtons[_kind] = m_list; }
        if (!m_list.Contains(_button)) { m_list.Add(_button); }
    }

    public void RemoveGroupButton(eHardKeyButtonKind _kind, ButtonController _button)
    {
        List<ButtonController> m_list;
        if (groupButtons.TryGetValue(_kind, out m_list)) { m_list.Remove(_button); }
    }

    private List<ButtonController> GetButtons(eHardKeyButtonKind _kind)
    {
        List<ButtonController> m_list;
        if (!groupButtons.TryGetValue(_kind, out m_list)) { return new List<ButtonController>(); }
        m_list.RemoveAll(b => b == null);
        return m_list;
    }

    /// <summary>The group's button at that place, or null.</summary>
    private ButtonController GetButton(eHardKeyButtonKind _kind, int _number)
    {
        return GetButtons(_kind).Find(b => b.HardKeyGroupIndex == _number);
    }

    /// <summary>
    /// Moves the cursor to a group: an image group (a part of the screen) sets the image cursor,
    /// any other the button cursor inside it. The keys wait for the rest of the frame, so the
    /// press that got here does not act in it.
    /// </summary>
    public void SetGroup(eHardKeyButtonKind _kind, int _number = 0, bool _isImageSelect = false, bool _isWait = false, bool _isImage = false)
    {
        if (imageGroups.Contains(_kind))
        {
            group.ImageKind = _kind;
            group.ImageNumber = _number;
            group.IsImageSelect = _isImageSelect;
        }
        else
        {
            group.Kind = _kind;
            group.ButtonNumber = _number;
        }
        isGroupSetWait = true;
    }

    public bool IsGroupSetWaiting()
    {
        return isGroupSetWait;
    }

    public bool IsCheckNowKey(int _kind)
    {
        return (int)group.Kind == _kind;
    }

    /// <summary>Moves the button cursor (axis 0) or the image cursor (axis 1); it stays inside the group's places when they are known, and wraps with _isLoop.</summary>
    public void MoveGroup(int _move, int _axis = 0, bool _isLoop = false, bool _isSe = false, int _limit = -1)
    {
        List<ButtonController> m_list = GetButtons(_axis == 1 ? group.ImageKind : group.Kind);
        int m_count = _limit;
        if (m_count <= 0)
        {
            foreach (ButtonController m_button in m_list) { m_count = Mathf.Max(m_count, m_button.HardKeyGroupIndex + 1); }
        }
        int m_now = (_axis == 1 ? group.ImageNumber : group.ButtonNumber) + _move;
        if (m_count > 0)
        {
            m_now = _isLoop ? (m_now % m_count + m_count) % m_count : Mathf.Clamp(m_now, 0, m_count - 1);
        }
        else
        {
            m_now = Mathf.Max(0, m_now);
        }
        if (_axis == 1) { group.ImageNumber = m_now; }
        else { group.ButtonNumber = m_now; }
        SetInputAxisDelay();
    }

    /// <summary>The select number of the button under the cursor (-1 when it is off); the cursor's place where its buttons are not known.</summary>
    public int GetGroupButtonSelNumber()
    {
        ButtonController m_button = GetButton(group.Kind, group.ButtonNumber);
        if (m_button == null) { return group.ButtonNumber; }
        return m_button.GetComponent<UnityEngine.UI.Button>().interactable ? m_button.SelectNumber : -1;
    }

    /// <summary>The unique type of the button under the cursor.</summary>
    public UserUI.eButtonUniquType GetGroupButtonType()
    {
        ButtonController m_button = GetButton(group.Kind, group.ButtonNumber);
        return m_button != null && m_button.GetComponent<UnityEngine.UI.Button>().interactable ? m_button.UniqueType : UserUI.eButtonUniquType.None;
    }

    /// <summary>A on the group's Yes (0) or No (1): true with the answer.</summary>
    public bool GetGroupButtonYesNo(ref bool _isYes)
    {
        if (!GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)) { return false; }
        _isYes = group.ButtonNumber == 0;
        return true;
    }

    public int GetGroupImageNumber()
    {
        return group.ImageNumber;
    }

    /// <summary>Whether the cursor has gone inside the chosen image.</summary>
    public void SetGroupImageSelect(bool _isSelect)
    {
        group.IsImageSelect = _isSelect;
    }

    public bool GetGroupImageSelect()
    {
        return group.IsImageSelect;
    }

    /// <summary>The chosen image's rect; null when it is not known.</summary>
    public RectTransform GetGroupImageRect()
    {
        ButtonController m_image = GetButton(group.ImageKind, group.ImageNumber);
        return m_image != null ? (RectTransform)m_image.transform : null;
    }

    /// <summary>The button cursor back to the first button.</summary>
    public void InitGroupButton()
    {
        group.ButtonNumber = 0;
    }

    /// <summary>No group: the cursor is nowhere.</summary>
    public void InitGroup()
    {
        group = new GroupState();
    }

    /// <summary>A stray key after a group change is not taken as a choice.</summary>
    public void SetMissNextLimit()
    {
        isGroupSetWait = true;
    }

    public void SetGroupSave(int _slot)
    {
        saveList[_slot] = group.Copy();
    }

    public void ResotreGroupSave(int _slot)
    {
        GroupState m_save;
        if (saveList.TryGetValue(_slot, out m_save)) { group = m_save.Copy(); }
    }
    #endregion
}
