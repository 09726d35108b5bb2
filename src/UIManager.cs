using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one canvas per UserUI.eUIKind: the UIController registered for that kind, or, when none
/// is, a canvas object with a UIController of that kind that it makes.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    private readonly Dictionary<UserUI.eUIKind, UIController> uiList = new Dictionary<UserUI.eUIKind, UIController>();

    void Awake()
    {
        CheckInstance();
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
