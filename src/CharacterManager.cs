using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The field's characters and eventers: their per-frame updates, the party's line, and what
/// blocks a step (map cells and characters).
/// </summary>
public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
    public MainPlayerController CtrlMain { get; private set; }
    public List<SubPlayerController> CtrlSub { get; private set; }
    public List<NonPlayerController> CtrlNon { get; private set; }
    public List<FiledEventer> CtrlEventer { get; private set; }
    public List<EncountData> CtrlEncount { get; private set; }

    /// <summary>While true no encounter is counted.</summary>
    public bool IsNonEncount { get; set; }
    public bool IsTreasureAlive { get; set; }
    public bool IsGateAlive { get; set; }
    public bool IsFieldItemAlive { get; set; }
    /// <summary>The player confirmed this frame.</summary>
    public bool IsMainPlayerActionConfirm { get; private set; }

    private readonly List<Action> deleters = new List<Action>();
    /// <summary>An eventer started its event during the player's step: that step is no encounter step.</summary>
    private bool isEventStep;
    /// <summary>The way the pad is held and since when: a hold shorter than the direction time (SysDirTime) only turns the player.</summary>
    private Vector2 dirHold;
    private float dirHoldStart;

    void Awake()
    {
        CheckInstance();
        DataClear();
    }

    /// <summary>Forgets every registration: the field's objects are gone.</summary>
    public void DataClear()
    {
        CtrlMain = null;
        CtrlSub = new List<SubPlayerController>();
        CtrlNon = new List<NonPlayerController>();
        CtrlEventer = new List<FiledEventer>();
        CtrlEncount = new List<EncountData>();
        deleters.Clear();
    }

    #region 登録
    public void EntryMainPlayer(MainPlayerController _ctrl) { CtrlMain = _ctrl; }

    public void EntrySubPlayer(SubPlayerController _ctrl)
    {
        if (!CtrlSub.Contains(_ctrl)) { CtrlSub.Add(_ctrl); }
    }

    public void EntryNonPlayer(NonPlayerController _ctrl)
    {
        if (!CtrlNon.Contains(_ctrl)) { CtrlNon.Add(_ctrl); }
    }

    public void EntryEventer(FiledEventer _ctrl)
    {
        if (CtrlEventer.Contains(_ctrl)) { return; }
        _ctrl.CtrlIndex = CtrlEventer.Count;
        CtrlEventer.Add(_ctrl);
    }

    /// <summary>Takes the eventer out; the others keep their index.</summary>
    public void RemoveEventer(int _index)
    {
        if (_index < CtrlEventer.Count) { CtrlEventer[_index] = null; }
    }

    public void EntryEncountData(EncountData _data)
    {
        if (!CtrlEncount.Contains(_data)) { CtrlEncount.Add(_data); }
    }

    /// <summary>Runs after this frame's updates: removals that must not happen inside them.</summary>
    public void AddListDeleter(Action _action)
    {
        deleters.Add(_action);
    }

    /// <summary>Before a map change: the map's characters and eventers are about to go.</summary>
    public void MapChange()
    {
        CtrlNon.Clear();
        CtrlEventer.Clear();
        CtrlEncount.Clear();
        CtrlMain.StopMove();
    }
    #endregion

    #region 更新
    /// <summary>The field's per-frame work: the player's confirm, the eventers.</summary>
    public void DoUpdate()
    {
        if (CtrlMain == null) { return; }
        if (IsMainPlayerActionConfirm && !CtrlMain.IsNowMove)
        {
            // A chest or a gate in front opens on confirm; a person talks through its eventer.
            NonPlayerController m_front = GetNonPlayerOnCell(CtrlMain.GetFrontCell());
            if (m_front != null && (m_front.NpcKind == NonPlayerController.eNpcKind.Treasure && !m_front.IsCheckOpenTreasure() ||
                m_front.NpcKind == NonPlayerController.eNpcKind.Gate && !m_front.IsCheckOpenGate()))
            {
                m_front.OriginalMethod();
            }
        }
        // An item on the ground is picked up when the player stands on it.
        if (!CtrlMain.IsNowMove)
        {
            NonPlayerController m_under = GetNonPlayerOnCell(CtrlMain.GetCell());
            if (m_under != null && m_under.IsCheckCollisionItem()) { m_under.OriginalMethod(); }
        }
        UpdateEventers();
        IsMainPlayerActionConfirm = false;
    }

    /// <summary>While an event plays: the eventers still run, the player walks only as a script moves it.</summary>
    public void DoUpdateEventNow()
    {
        if (CtrlMain != null && !CtrlMain.IsWaitHolding) { CtrlMain.MoveDirection = Vector3.zero; }
        UpdateEventers();
        IsMainPlayerActionConfirm = false;
    }

    private void UpdateEventers()
    {
        foreach (FiledEventer m_evt in CtrlEventer.ToArray())
        {
            if (m_evt != null && m_evt.isActiveAndEnabled) { isEventStep |= m_evt.UpdateEventer() && CtrlMain != null && CtrlMain.IsNowMove; }
        }
        foreach (Action m_del in deleters.ToArray()) { m_del(); }
        deleters.Clear();
    }

    /// <summary>The walking, once a frame.</summary>
    public void DoFixedUpdate()
    {
        if (CtrlMain == null) { return; }
        CtrlMain.DoMove();
        foreach (BaseCharacterController m_ctrl in GetFollowers())
        {
            if (m_ctrl is SubPlayerController) { m_ctrl.UpdateDirectionSubPlayer(false); }
            else { m_ctrl.UpdateDirectionNpc(false); }
            m_ctrl.DoMove();
        }
        foreach (NonPlayerController m_ctrl in CtrlNon.ToArray())
        {
            if (m_ctrl == null || m_ctrl.IsNowFrontTraking()) { continue; }
            m_ctrl.UpdateDirectionNpc();
            m_ctrl.DoMove();
        }
    }

    /// <summary>The line behind the player, in party order.</summary>
    private List<BaseCharacterController> GetFollowers()
    {
        var m_list = new List<BaseCharacterController>();
        foreach (SubPlayerController m_sub in CtrlSub) { if (m_sub != null) { m_list.Add(m_sub); } }
        foreach (NonPlayerController m_non in CtrlNon) { if (m_non != null && m_non.IsNowFrontTraking()) { m_list.Add(m_non); } }
        m_list.Sort((a, b) => a.GetPartyNumber().CompareTo(b.GetPartyNumber()));
        return m_list;
    }

    /// <summary>A step began: the one behind in the line walks to where it began.</summary>
    public void OnStepStart(BaseCharacterController _ctrl)
    {
        List<BaseCharacterController> m_line = GetFollowers();
        if (_ctrl == CtrlMain) { isEventStep = false; }
        if (_ctrl != CtrlMain && !m_line.Contains(_ctrl)) { return; }
        int m_next = _ctrl == CtrlMain ? 0 : m_line.IndexOf(_ctrl) + 1;
        if (m_next < m_line.Count) { m_line[m_next].FollowFront(_ctrl.StepFrom); }
    }
    /// <summary>A step ended: the player's cell is logged, and counts towards an encounter.</summary>
    public void OnStepEnd(BaseCharacterController _ctrl)
    {
        if (_ctrl != CtrlMain) { return; }
        Vector2 m_cell = _ctrl.GetCell();
        Debug.Log("player: cell (" + m_cell.x + ", " + m_cell.y + ")");
        if (IsNonEncount || isEventStep) { return; }
        foreach (EncountData m_enc in CtrlEncount)
        {
            if (m_enc == null || !m_enc.IsCheckStep(m_cell)) { continue; }
            FieldScene m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
            EncountTable m_table = m_field.EncParent.GetComponentInChildren<EncountTable>();
            OriginalGameData.Instance.SetBattleEnemy(m_table.DrawGroup(), false);
            m_field.SetEncount(true);
            CtrlMain.StopMove();
            break;
        }
    }
    #endregion

    #region 衝突
    /// <summary>True when the character may step onto the cell at _to.</summary>
    public bool IsCheckMove(BaseCharacterController _ctrl, Vector3 _to)
    {
        // The line behind the player walks where the one in front walked.
        if (_ctrl is SubPlayerController || _ctrl.IsNowFrontTraking()) { return true; }
        FieldScene m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        Vector2 m_cell = BaseCharacterController.CellOf(_to);
        if (m_field != null && !m_field.IsCheckMapWalk((int)m_cell.x, (int)m_cell.y)) { return false; }
        foreach (NonPlayerController m_non in CtrlNon)
        {
            if (m_non != null && m_non != _ctrl && m_non.IsColl && m_non.gameObject.activeInHierarchy && m_non.IsOnCell(m_cell)) { return false; }
        }
        if (_ctrl != CtrlMain && CtrlMain != null && CtrlMain.IsOnCell(m_cell)) { return false; }
        return true;
    }

    private NonPlayerController GetNonPlayerOnCell(Vector2 _cell)
    {
        foreach (NonPlayerController m_non in CtrlNon)
        {
            if (m_non != null && m_non.gameObject.activeInHierarchy && m_non.IsOnCell(_cell)) { return m_non; }
        }
        return null;
    }
    #endregion

    #region 入力
    public void SetMainPlayerMoveDirection(Vector2 _dir)
    {
        if (CtrlMain == null) { return; }
        if (_dir != dirHold) { dirHold = _dir; dirHoldStart = Time.time; }
        CtrlMain.MoveDirection = _dir;
        if (!CtrlMain.IsNowMove && Time.time - dirHoldStart < OriginalGameData.Instance.SysDirTime * 0.1f) { CtrlMain.UpdateDirectionAnimation(); CtrlMain.MoveDirection = Vector3.zero; }
    }

    public void SetMainPlayerActionConfirm(bool _isConfirm)
    {
        IsMainPlayerActionConfirm |= _isConfirm;
    }
    #endregion

    #region 位置と判定
    public Vector3 GetMainPlayerPosition() { return CtrlMain.transform.localPosition; }
    public ExRect GetMainPlayerCollRect() { return CtrlMain.GetCollRect(); }

    /// <summary>The cell in front of the player, as a rect from its position.</summary>
    public ExRect GetMainPlayerFrontCheckRect()
    {
        Vector2 d = CtrlMain.GetFrontCell() - CtrlMain.GetCell();
        return new ExRect((int)d.x, -(int)d.y, 1, 1);
    }

    public int GetSubPlayerLength() { return CtrlSub.Count; }
    public Vector3 GetSubPlayerPosition(int _index) { return CtrlSub[_index].transform.localPosition; }
    public ExRect GetSubPlayerCollRect(int _index) { return CtrlSub[_index].GetCollRect(); }

    /// <summary>The person with that character id.</summary>
    private NonPlayerController GetNonPlayer(int _id)
    {
        foreach (NonPlayerController m_non in CtrlNon) { if (m_non != null && m_non.CharaNumber == _id) { return m_non; } }
        return null;
    }
    public Vector3 GetNonPlayerPosition(int _id) { return GetNonPlayer(_id).transform.localPosition; }
    public ExRect GetNonPlayerCollRect(int _id) { return GetNonPlayer(_id).GetCollRect(); }

    /// <summary>A character by kind (0 the player, 1 a follower, 2 a person) and id.</summary>
    public BaseCharacterController GetCharCtrlClass(int _kind, int _id)
    {
        switch (_kind)
        {
        case 0: return CtrlMain;
        case 1:
            foreach (SubPlayerController m_sub in CtrlSub) { if (m_sub != null && m_sub.CharaNumber == _id) { return m_sub; } }
            return null;
        default: return GetNonPlayer(_id);
        }
    }

    /// <summary>Hides the eventers' near icons.</summary>
    public void AllHideEventIcon()
    {
        foreach (FiledEventer m_evt in CtrlEventer)
        {
            if (m_evt != null && m_evt.EmoCtrl != null) { m_evt.EmoCtrl.gameObject.SetActive(false); }
        }
    }
    #endregion
}
