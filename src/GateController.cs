using UnityEngine;
using UserLibrary;
using AUDIO;
using CreativeSpore.RpgMapEditor;

/// <summary>
/// A gate on the field: it blocks the way until its cost (gold or ★) is paid through the spend
/// dialog; its flag then keeps it open.
/// </summary>
public class GateController : NonPlayerController
{
    private int NormalAnimIndex;
    private int OpenAnimIndex;
    private int SeID;
    /// <summary>The flag that is on while the gate is open.</summary>
    private int OpenFlag;
    /// <summary>What the gate costs: GameDefine.eItemData.GOLD or HEROPOINT, and how much.</summary>
    private int CostKind;
    private int CostValue;
    /// <summary>An opened gate disappears instead of showing its open picture.</summary>
    private bool IsHideOpen;
    private string NormalAnimData = string.Empty;
    private string OpenAnimData = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        NpcKind = eNpcKind.Gate;
    }

    /// <summary>
    /// Reads its record: the two animation indices, the SE, the open flag, the cost kind and value,
    /// then values up to -999, whether it disappears when open, and the two animation names.
    /// </summary>
    public void CreateGate(int _id, UserLibrary.GEvent _evt)
    {
        NormalAnimIndex = (short)_evt.ReadEvent(EventWriteLength.I_16);
        OpenAnimIndex = (short)_evt.ReadEvent(EventWriteLength.I_16);
        SeID = (short)_evt.ReadEvent(EventWriteLength.I_16);
        OpenFlag = (short)_evt.ReadEvent(EventWriteLength.I_16);
        CostKind = (short)_evt.ReadEvent(EventWriteLength.I_16);
        CostValue = (short)_evt.ReadEvent(EventWriteLength.I_16);
        while ((short)_evt.ReadEvent(EventWriteLength.I_16) != -999) { }
        IsHideOpen = _evt.GetReadEventBool();
        NormalAnimData = _evt.ReadEventString();
        OpenAnimData = _evt.ReadEventString();
        SetOpenState();
    }

    private void SetOpenState()
    {
        bool m_isOpen = IsCheckOpenGate();
        IsColl = !m_isOpen;
        DirectionalAnimation m_anim = GetComponent<DirectionalAnimation>();
        m_anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + (m_isOpen ? OpenAnimData : NormalAnimData));
        m_anim.AnimIndex = m_isOpen ? OpenAnimIndex : NormalAnimIndex;
        if (m_isOpen && IsHideOpen) { gameObject.SetActive(false); }
    }

    public override bool IsCheckOpenGate()
    {
        return UserLibrary.GEvent.Instance.CheckFlag(OpenFlag);
    }

    /// <summary>The player confirms in front of the gate: the spend dialog asks for its cost.</summary>
    public override void OriginalMethod()
    {
        if (IsCheckOpenGate()) { return; }
        UserLibrary.GEvent.Instance.SetConsumeUI(false, ConsumeCheckUI.CONSUME_AC_KIND_GATE, CostValue, CostKind, Open);
    }

    private void Open()
    {
        UserLibrary.GEvent.Instance.ms_EV_EF_ON(OpenFlag);
        SetOpenState();
        AudioManager.Instance.PlaySe(((eSeName)SeID).GetName());
        SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).MinimapCtrl.DestroyMinimapIcon(transform);
        // The dialog takes the cost after this; the save waits a frame for it.
        CharacterManager.Instance.StartCoroutine(Util.DelayMethodFrame(1, () => OriginalGameData.Instance.ProcAutoSave((int)OriginalGameData.eLocationKind.Field, 1, 11, true)));
    }
}
