using UnityEngine;

/// <summary>
/// The controller: its keys by name, and the button group its cursor moves through.
/// </summary>
public class HardKeyManager : SingletonMonoBehaviour<HardKeyManager>
{
    /// <summary>False when no controller is there: the keys are then not read.</summary>
    public bool IsProc { get; set; }

    private eHardKeyButtonKind groupKind;
    private int groupNumber;
    private eHardKeyButtonKind saveKind;
    private int saveNumber;

    void Awake()
    {
        CheckInstance();
        IsProc = true;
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

    /// <summary>True when a controller is connected.</summary>
    public bool IsCheckHardKeyDevice()
    {
        foreach (string m_name in Input.GetJoystickNames())
        {
            if (!string.IsNullOrEmpty(m_name)) { return true; }
        }
        return false;
    }

    public bool IsCheckEnable()
    {
        return IsProc;
    }

    /// <summary>The key's state this frame; _isGroup and _group are the caller's context and do not change it.</summary>
    public bool GetInputKey(eHardKeyKind _kind, eHardKeyInput _input, bool _isGroup = false, int _group = -1)
    {
        if (!IsProc) { return false; }
        KeyCode m_key = GetKeyCode(_kind);
        switch (_input)
        {
        case eHardKeyInput.Down: return Input.GetKeyDown(m_key);
        case eHardKeyInput.Up: return Input.GetKeyUp(m_key);
        default: return Input.GetKey(m_key);
        }
    }

    /// <summary>A stick direction pressed this frame.</summary>
    public bool GetInputAxis(eHardKeyKind _kind)
    {
        return GetInputKey(_kind, eHardKeyInput.Down);
    }

    public void SetGroup(eHardKeyButtonKind _kind, int _number = 0, bool _a = false, bool _b = false, bool _c = false)
    {
        groupKind = _kind;
        groupNumber = _number;
    }

    public bool IsCheckNowKey(int _kind)
    {
        return (int)groupKind == _kind;
    }

    public void MoveGroup(int _x, int _y, bool _a = false, bool _b = false)
    {
        groupNumber = Mathf.Max(0, groupNumber + _x + _y);
    }

    public int GetGroupButtonSelNumber()
    {
        return groupNumber;
    }

    /// <summary>A on the group's Yes (0) or No (1): true with the answer.</summary>
    public bool GetGroupButtonYesNo(ref bool _isYes)
    {
        if (!GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)) { return false; }
        _isYes = groupNumber == 0;
        return true;
    }

    public void SetGroupSave(int _slot)
    {
        saveKind = groupKind;
        saveNumber = groupNumber;
    }

    public void ResotreGroupSave(int _slot)
    {
        groupKind = saveKind;
        groupNumber = saveNumber;
    }

    public void InitGroup()
    {
        groupKind = eHardKeyButtonKind.None;
        groupNumber = 0;
    }
}
