using System.Collections.Generic;
using UnityEngine;
using UserLibrary;

/// <summary>
/// What an eventer plays and when: its event, the wait before it plays, how many times it plays
/// before it is removed, whether it holds the player, and its conditions: a rect meeting another
/// (the player, the party, a person) and flags.
/// </summary>
[System.Serializable]
public class EventerData
{
    /// <summary>Whose rect an eventer checks.</summary>
    public enum eEventerRect
    {
        None,
        Self,
        MainPlayer,
        PlayerParty,
        MainPlayerFrontCheck,
        NewCreate,
        NonPlayer,
    }

    /// <summary>When the rects count as met.</summary>
    public enum eRectRequirement
    {
        /// <summary>While they overlap.</summary>
        Hit,
        /// <summary>When they overlap and the player confirms.</summary>
        HitConfirm,
        /// <summary>On the frame they begin to overlap.</summary>
        HitEnter,
    }

    /// <summary>A further limit on the rect condition.</summary>
    public enum eRectRequirementOption
    {
        None,
    }

    [System.Serializable]
    public class RectClass
    {
        public eEventerRect SelfTrigger;
        public eEventerRect TargetTrigger;
        public int TargetTriggerIndex;
        public eRectRequirement CollisionType;
        public eRectRequirementOption OptionKind;
        public float OptionValue;
        public ExRect NewCreateRect = new ExRect();

        public void SetNewCreateRect(int _x, int _y, int _w, int _h)
        {
            NewCreateRect = new ExRect(_x, _y, _w, _h);
        }

        public ExRect GetNewCreateRect(GameObject _obj)
        {
            return NewCreateRect;
        }
    }

    /// <summary>The game-data condition FieldScene reads from an eventer's data; no eventer sets one, so it is not checked.</summary>
    [System.Serializable]
    public class GameDataClass
    {
        public int DataA;
        public int TargetA;
        public int NumA;
        public int TypeB;
        public int DataB;
        public int DataC;
    }

    public UserScene.eSceneKind SceneKind;
    public string EventFileName;
    public string PlayEventName;
    /// <summary>Plays left before the eventer is removed; 0 or less never removes it.</summary>
    public int DeleteCount;
    /// <summary>Seconds the conditions must hold before it plays.</summary>
    public float PlayWaitTime;
    /// <summary>It may play again while its event still plays.</summary>
    public bool IsMutilEventPlay;
    /// <summary>Seconds after its event before it may play again.</summary>
    public float PlayAfterWaitTime;
    /// <summary>The player stops while its event plays.</summary>
    public bool IsSuccessPlayetStop;
    public bool IsRect;
    public RectClass RectSetting = new RectClass();
    public bool IsFlag;
    /// <summary>0: every flag condition must hold; 1: one is enough.</summary>
    public int FlagMode;
    /// <summary>Flag conditions: n needs flag n on, -n needs it off.</summary>
    public List<int> FlagParam = new List<int>();
    public bool IsGameData;
    public GameDataClass GameDataSetting = new GameDataClass();
    /// <summary>The near icon shown over it; 0 none.</summary>
    public int PlayerNearIcon;

    public delegate void GetRectDelegate(eEventerRect _e, ref ExRect _rect, ref Vector3 _pos);
    public delegate void GetRectsDelegate(eEventerRect _e, int _index, ref ExRect _rect, ref Vector3 _pos);
    private GetRectDelegate getRect;
    private GetRectsDelegate getRects;
    private System.Func<bool> isActive;

    private float conditionStart = -1f;
    private float nextPlayTime;
    private bool wasHit;

    public void SetRectDelegate(GetRectDelegate _getRect, GetRectsDelegate _getRects, System.Func<bool> _isActive)
    {
        getRect = _getRect;
        getRects = _getRects;
        isActive = _isActive;
    }

    public void SetFlagClass(int _mode, List<int> _param)
    {
        FlagMode = _mode;
        FlagParam = new List<int>(_param);
    }

    /// <summary>
    /// Plays the event when its conditions hold; true when it played. _isDelete is set when the
    /// eventer has played its last time.
    /// </summary>
    public bool UpdateEventer(ref bool _isDelete)
    {
        // An eventer given no event (a FiledEventer the code only looked for) plays nothing.
        if (string.IsNullOrEmpty(EventFileName)) { return false; }
        GEvent m_evt = GEvent.Instance;
        bool m_isPlaying = m_evt.IsPlayingEventer(EventFileName, PlayEventName);
        if (m_isPlaying && !IsMutilEventPlay) { conditionStart = -1f; return false; }
        if (!IsCheckCondition() || Time.time < nextPlayTime)
        {
            conditionStart = -1f;
            return false;
        }
        if (conditionStart < 0f) { conditionStart = Time.time; }
        if (Time.time - conditionStart < PlayWaitTime) { return false; }
        conditionStart = -1f;
        if (!m_evt.SetEventer(EventFileName, PlayEventName, SceneKind)) { return false; }
        nextPlayTime = Time.time + PlayAfterWaitTime;
        if (IsSuccessPlayetStop)
        {
            CharacterManager.Instance.CtrlMain.StopMove();
        }
        if (DeleteCount > 0 && --DeleteCount == 0) { _isDelete = true; }
        return true;
    }

    private bool IsCheckCondition()
    {
        if (isActive != null && !isActive()) { return false; }
        if (IsFlag && !IsCheckFlag()) { return false; }
        if (IsRect && !IsCheckRect()) { return false; }
        return true;
    }

    private bool IsCheckFlag()
    {
        GEvent m_evt = GEvent.Instance;
        int m_hold = 0;
        foreach (int m_param in FlagParam)
        {
            if (m_evt.CheckFlag(Mathf.Abs(m_param)) == m_param > 0) { m_hold++; }
        }
        return FlagMode == 1 ? m_hold > 0 : m_hold == FlagParam.Count;
    }

    /// <summary>The rect condition: the self rect meets the target's (any of the party's for PlayerParty).</summary>
    private bool IsCheckRect()
    {
        ExRect m_self = new ExRect();
        Vector3 m_selfPos = Vector3.zero;
        getRect(RectSetting.SelfTrigger, ref m_self, ref m_selfPos);
        bool m_isHit = false;
        if (RectSetting.TargetTrigger == eEventerRect.PlayerParty)
        {
            for (int i = -1; i < CharacterManager.Instance.GetSubPlayerLength() && !m_isHit; i++)
            {
                ExRect m_rect = new ExRect();
                Vector3 m_pos = Vector3.zero;
                getRects(eEventerRect.PlayerParty, i, ref m_rect, ref m_pos);
                m_isHit = m_self.IsHit(m_selfPos, m_rect, m_pos);
            }
        }
        else
        {
            ExRect m_rect = new ExRect();
            Vector3 m_pos = Vector3.zero;
            getRect(RectSetting.TargetTrigger, ref m_rect, ref m_pos);
            m_isHit = m_self.IsHit(m_selfPos, m_rect, m_pos);
        }
        bool m_wasHit = wasHit;
        wasHit = m_isHit;
        switch (RectSetting.CollisionType)
        {
        case eRectRequirement.HitConfirm: return m_isHit && CharacterManager.Instance.IsMainPlayerActionConfirm;
        case eRectRequirement.HitEnter: return m_isHit && !m_wasHit;
        default: return m_isHit;
        }
    }
}
