using System.Collections.Generic;
using UnityEngine;
using CreativeSpore.RpgMapEditor;

/// <summary>
/// Keeps the field's objects (the player, the party, the people, the eventers, the encounter
/// areas) through a battle or the menu, so the field comes back as it was.
/// </summary>
public class SceneChangeDataHold : SingletonMonoBehaviour<SceneChangeDataHold>
{
    /// <summary>The objects held, by name.</summary>
    private readonly Dictionary<string, Transform> holdList = new Dictionary<string, Transform>();

    public AutoTileMapData MapPrevData { get; set; }
    public string SaveFieldBgm { get; set; }
    public int MapID { get; set; }
    /// <summary>The field fades in after a battle that an event started.</summary>
    public bool IsBattleAfterFadeIn { get; set; }

    void Awake()
    {
        CheckInstance();
        SaveFieldBgm = string.Empty;
    }

    /// <summary>Keeps the object (with its children) out of the scene until it is asked for.</summary>
    public void DataHold(Transform _target)
    {
        if (holdList.ContainsKey(_target.name)) { Destroy(holdList[_target.name].gameObject); }
        _target.SetParent(transform, true);
        _target.gameObject.SetActive(false);
        holdList[_target.name] = _target;
    }

    /// <summary>The held object of the same name.</summary>
    public Transform GetChild(Transform _target)
    {
        Transform m_hold;
        return holdList.TryGetValue(_target.name, out m_hold) ? m_hold : null;
    }

    /// <summary>Moves the held children that carry T under the new parent of the same name.</summary>
    public void ChangeChildParent<T>(Transform _parent) where T : Component
    {
        Transform m_hold = GetChild(_parent);
        if (m_hold == null) { return; }
        var m_children = new List<Transform>();
        foreach (Transform m_child in m_hold) { m_children.Add(m_child); }
        foreach (Transform m_child in m_children)
        {
            if (m_child.GetComponents<T>().Length == 0) { continue; }
            m_child.SetParent(_parent, false);
        }
    }

    public void AllDataClear()
    {
        foreach (Transform m_hold in holdList.Values)
        {
            if (m_hold != null) { Destroy(m_hold.gameObject); }
        }
        holdList.Clear();
    }
}
