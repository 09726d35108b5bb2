using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one canvas per UserUI.eUIKind: the UIController registered for that kind, or, when none
/// is, a canvas object with a UIController of that kind that it makes.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    private readonly Dictionary<UserUI.eUIKind, UIController> uiList = new Dictionary<UserUI.eUIKind, UIController>();

    // このフレームのボタン入力
    private UserUI.eButtonUniquType buttonUnique = UserUI.eButtonUniquType.None;
    private int buttonSelect = -1;
    private int buttonYesNo = -1;
    private int buttonGroup = -1;
    private bool isEventSystem = true;

    /// <summary>The group of the button tapped this frame, or -1.</summary>
    public int ButtonGroup { get { return buttonGroup; } }

    /// <summary>The list row the controller's cursor rests on.</summary>
    public GameObject ButtonSelectListObject { get; set; }

    void Awake()
    {
        CheckInstance();
    }

    /// <summary>A tap's button events last for the frame they came in.</summary>
    void LateUpdate()
    {
        buttonUnique = UserUI.eButtonUniquType.None;
        buttonSelect = -1;
        buttonYesNo = -1;
        buttonGroup = -1;
    }

    /// <summary>A tap on a button hands its unique type, select number or answer here.</summary>
    public void SetButtonEvent(UserUI.eButtonUniquType _unique, int _select = -1, int _yesNo = -1, int _group = -1)
    {
        if (!isEventSystem) { return; }
        buttonUnique = _unique;
        buttonSelect = _select;
        buttonYesNo = _yesNo;
        buttonGroup = _group;
    }

    /// <summary>Clears the button events after a screen change.</summary>
    public void InitButton()
    {
        LateUpdate();
    }

    public bool IsUIActive(UserUI.eUIKind _kind)
    {
        return GetCanvas(_kind).gameObject.activeSelf;
    }

    public UserUI.eButtonUniquType GetButtonEventUnique()
    {
        return buttonUnique;
    }

    /// <summary>The select number of the row tapped this frame, or -1.</summary>
    public int GetButtonEventSelect()
    {
        return buttonSelect;
    }

    /// <summary>True when Yes or No was tapped this frame; the answer in _isYes.</summary>
    public bool IsButtonEventYesNo(ref bool _isYes)
    {
        if (buttonYesNo < 0) { return false; }
        _isYes = buttonYesNo == 1;
        return true;
    }

    /// <summary>While the event system is off, taps reach no button.</summary>
    public bool IsEventSystemEnable()
    {
        return isEventSystem;
    }

    public void EventSystemDisable()
    {
        isEventSystem = false;
    }

    /// <summary>Turns taps back on after a frame, so the tap that changed the scene does not land in it.</summary>
    public IEnumerator EventSystemLoadAfterEnable()
    {
        yield return null;
        isEventSystem = true;
    }

    public void SetUIChildActive(UserUI.eUIKind _kind, string _path, bool _isActive)
    {
        GetCanvas(_kind).transform.Find(_path).gameObject.SetActive(_isActive);
    }

    /// <summary>Shakes the canvas's T by _width for _time seconds.</summary>
    public void SetUIShake<T>(UserUI.eUIKind _kind, int _width, float _time) where T : Component
    {
        Transform m_target = GetUI<T>(_kind).transform;
        Vector3 m_pos = m_target.localPosition;
        StartCoroutine(Util.MultiShakeProc(_width, _time, new Vector2[] { m_pos },
            new System.Action<float, float>[] { (x, y) => m_target.localPosition = new Vector3(x, y, m_pos.z) }));
    }

    public void EntryUIList(UIController _ui)
    {
        uiList[_ui.UIKind] = _ui;
    }

    public void RemoveUIList(UserUI.eUIKind _kind)
    {
        UIController m_ui;
        // A canvas that was replaced keeps the newer one registered.
        if (uiList.TryGetValue(_kind, out m_ui) && m_ui == null)
        {
            uiList.Remove(_kind);
        }
    }

    /// <summary>
    /// The canvas of that kind; made when none is registered.
    /// </summary>
    public UIController GetCanvas(UserUI.eUIKind _kind)
    {
        UIController m_ui;
        if (!uiList.TryGetValue(_kind, out m_ui) || m_ui == null)
        {
            m_ui = new GameObject(_kind.ToString()).AddComponent<UIController>();
            m_ui.UIKind = _kind;
            uiList[_kind] = m_ui;
        }
        return m_ui;
    }

    public T GetUI<T>(UserUI.eUIKind _kind)
    {
        return GetCanvas(_kind).GetComponent<T>();
    }

    public T GetUIChild<T>(UserUI.eUIKind _kind, string _path)
    {
        return GetCanvas(_kind).transform.Find(_path).GetComponent<T>();
    }

    public void SetUIActive(UserUI.eUIKind _kind, bool _isActive)
    {
        GetCanvas(_kind).gameObject.SetActive(_isActive);
    }
}
