using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The minimap: the map's picture, with the view following the player, and an icon for each
/// object the field marks on it.
/// </summary>
public class MinimapController : MonoBehaviour
{
    [SerializeField]
    private Image MapImage;

    private Transform cameraTransform;
    private Transform playerTransform;
    /// <summary>The objects marked on the minimap and their icons.</summary>
    private readonly Dictionary<Transform, GameObject> icons = new Dictionary<Transform, GameObject>();

    /// <summary>The map's picture, and an icon for each chest not yet opened and each closed gate.</summary>
    public void Set(Sprite _map, Transform _camera, Transform _player)
    {
        MapImage.sprite = _map;
        cameraTransform = _camera;
        playerTransform = _player;
        foreach (GameObject m_icon in icons.Values) { Destroy(m_icon); }
        icons.Clear();
        Transform m_npc = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).NpcParent;
        Sprite[] m_sprites = OriginalTexture.Instance.MapIconSprite;
        foreach (TreasureController m_chest in m_npc.GetComponentsInChildren<TreasureController>())
        {
            if (!m_chest.IsCheckOpenTreasure()) { CreateMinimapIcon(m_chest.transform, m_sprites[(int)eIconKind.Treasure]); }
        }
        foreach (GateController m_gate in m_npc.GetComponentsInChildren<GateController>())
        {
            if (!m_gate.IsCheckOpenGate()) { CreateMinimapIcon(m_gate.transform, m_sprites[(int)eIconKind.Gate]); }
        }
    }

    /// <summary>Marks an object on the minimap.</summary>
    public void CreateMinimapIcon(Transform _target, Sprite _icon)
    {
        GameObject m_icon = new GameObject("Icon_" + _target.name);
        m_icon.transform.SetParent(MapImage.transform, false);
        m_icon.AddComponent<Image>().sprite = _icon;
        icons[_target] = m_icon;
    }

    public void DestroyMinimapIcon(Transform _target)
    {
        GameObject m_icon;
        if (!icons.TryGetValue(_target, out m_icon)) { return; }
        Destroy(m_icon);
        icons.Remove(_target);
    }

    public int IconCount { get { return icons.Count; } }

    void LateUpdate()
    {
        if (playerTransform == null) { return; }
        // The map moves under the view so the player stays in its middle.
        MapImage.rectTransform.anchoredPosition = new Vector2(-playerTransform.localPosition.x, -playerTransform.localPosition.y) * 100f;
    }
}
