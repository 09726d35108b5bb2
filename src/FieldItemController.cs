using UnityEngine;
using UserLibrary;
using AUDIO;
using DataListDataHeader;

/// <summary>
/// An item lying on the field: it sparkles until the player steps on it, and is picked up once.
/// </summary>
public class FieldItemController : NonPlayerController
{
    private const int SPARKLE_EFFECT_ID = 2;
    private const string GET_ITEM_TEXT_OPEN = "を手に入れた！";

    private int FieldItemID = -1;
    private int ItemID = -1;
    private int ItemCount = 0;
    private int SeID = 0;
    private int EffectIndex = -1;

    protected override void Awake()
    {
        base.Awake();
        NpcKind = eNpcKind.FieldItem;
        // The player walks onto it to pick it up.
        IsColl = false;
    }

    /// <summary>
    /// Reads its record: the item, its count and the SE, then values up to -999.
    /// </summary>
    public void CreateFieldItem(int _id, UserLibrary.GEvent _evt)
    {
        FieldItemID = _id;
        ItemID = (short)_evt.ReadEvent(EventWriteLength.I_16);
        ItemCount = (short)_evt.ReadEvent(EventWriteLength.I_16);
        SeID = (short)_evt.ReadEvent(EventWriteLength.I_16);
        while ((short)_evt.ReadEvent(EventWriteLength.I_16) != -999) { }
        ShowEffect();
    }

    /// <summary>The sparkle over the item.</summary>
    public void ShowEffect()
    {
        Vector3 m_pos = transform.localPosition;
        EffectManager m_eff = EffectManager.Instance;
        EffectIndex = m_eff.CreateEffectDataList(SPARKLE_EFFECT_ID, new Vector2(m_pos.x, m_pos.y), true, 0, 0, false);
        if (EffectIndex >= 0) { m_eff.PlayWaitingAnimetion(EffectIndex); }
    }

    /// <summary>True while the item still lies there.</summary>
    public override bool IsCheckCollisionItem()
    {
        return gameObject.activeSelf && !OriginalGameData.Instance.GetFieldItem(FieldItemID);
    }

    /// <summary>Picks the item up.</summary>
    public override void OriginalMethod()
    {
        OriginalGameData m_dt = OriginalGameData.Instance;
        m_dt.AddItem(ItemID, ItemCount);
        m_dt.SetFieldItemOn(FieldItemID);
        UserLibrary.GEvent.Instance.SetSystemMessage(false, m_dt.itemStr[ItemID, DLDH.IT_STR_NAME] + " ×" + ItemCount + "\n" + GET_ITEM_TEXT_OPEN);
        AudioManager.Instance.PlaySe(((eSeName)SeID).GetName());
        if (EffectIndex >= 0) { EffectManager.Instance.RequestDestory(EffectIndex); }
        SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).MinimapCtrl.DestroyMinimapIcon(transform);
        gameObject.SetActive(false);
        m_dt.ProcAutoSave((int)OriginalGameData.eLocationKind.Field, 1, 11, true);
    }
}
