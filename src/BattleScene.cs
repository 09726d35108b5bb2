/*
 * Runs a turn-based battle as a state machine. exData[I_TURN_STATE] holds the current turn: Update
 * polls the turns that wait for input, and coroutines play out the rest. EffectBeforeLoad builds
 * enemyList from dt.BattleEnemy and keeps the party's HP and items for a retry. Commands are
 * collected in commandList one party member at a time; then TurnAction, EnemyAction and
 * CountStates run in that order. Damage and heals are staged in pendingTarget, pendingDamage and
 * pendingHeal, and ViewDamageNumber applies them at an effect's damage frame. Win, Lose, Retry and
 * the scene changes end or restart the flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AUDIO;
using BattleSceneHeader;
using DataListDataHeader;
using UserLibrary;
using UserUI;

/// <summary>
/// The battle: the enemies appear with their comment; each turn every party member chooses a
/// command (attack, guard, skill, item), or the party escapes or fights on auto; the commands act,
/// then each enemy acts; states count down; victory gives EXP, gold and drops, defeat offers revive
/// with ★, retry or the title; then back to the field where it was.
/// </summary>
public class BattleScene : BaseScene
{
    #region 定数
    /// <summary>
    /// The four exData indexes named below are 0 to 3, within this length.
    /// </summary>
    private const int EX_INT_LEN = 4;
    private const int I_TURN_STATE = 0;
    private const int I_ITEM_LIST_ID = 1;
    private const int I_SKILL_LIST_ID = 2;
    /// <summary>Which lose question is shown: 0 revive, 1 retry, 2 title.</summary>
    private const int I_LOSE_STEP = 3;

    /// <summary>
    /// CRITICAL_RATE and ESCAPE_RATE are percentages checked against Random.Range(0, 100), so 70
    /// succeeds on 70 of its 100 values.
    /// </summary>
    private const int CRITICAL_RATE = 5;
    private const float CRITICAL_MAGNI = 1.5f;
    private const int ESCAPE_RATE = 70;
    /// <summary>
    /// REVIVAL_COST, HERO_COST and EXP_COST are the amounts passed to SetConsumeUI with HEROPOINT.
    /// </summary>
    private const int REVIVAL_COST = 3;
    /// <summary>
    /// STATE_TURN is how many turns a poison lasts. STATE_POISON is matched against a skill
    /// effect's SK_EF_ST.
    /// </summary>
    private const int STATE_TURN = 3;
    private const int STATE_POISON = 1;
    private const int HERO_COST = 1;
    private const int EXP_COST = 1;
    #endregion

    #region UI
    public GameObject GaugeNumPrefab;
    public GameObject StateIconPrefab;
    public Sprite[] StateIconNumSprite = new Sprite[10];
    /// <summary>The digits 0 to 9 of each kind of number (BTSH NORMAL_NUM to MISS_NUM).</summary>
    [SerializeField] private Sprite[] NumberSprite = new Sprite[50];
    [SerializeField] private Transform CommandUI;
    [SerializeField] private Transform CommentUI;
    [SerializeField] private Transform HpUI;
    [SerializeField] private Transform LoseUI;
    [SerializeField] private Transform ResultUI;
    #endregion

    /// <summary>An enemy in the battle.</summary>
    private class EnemyState
    {
        public int ID;
        /// <summary>
        /// ViewDamageNumber keeps Hp at 0 or more. An enemy at 0 is skipped by FrontEnemy,
        /// EnemyAction and CountStates.
        /// </summary>
        public int Hp;
        public int MaxHp;
        /// <summary>
        /// Turns of poison left; 0 means not poisoned.
        /// </summary>
        public int PoisonTurn;
    }

    private readonly List<EnemyState> enemyList = new List<EnemyState>();
    /// <summary>The command each party member chose this turn: its kind and its skill or item.</summary>
    private readonly List<KeyValuePair<eButtonUniquType, int>> commandList = new List<KeyValuePair<eButtonUniquType, int>>();
    /// <summary>
    /// The party shares one poison count, shown by an icon in StateArea.
    /// </summary>
    private int partyPoisonTurn;
    /// <summary>
    /// One Guard command covers the whole party for the rest of the turn; StartCommand clears it.
    /// </summary>
    private bool isGuard;
    private bool isAuto;
    /// <summary>
    /// Set when ★ is paid through Battle_Hero. It makes the next party Attack critical, and Attack
    /// then clears it.
    /// </summary>
    private bool isCritical;
    /// <summary>
    /// The item choice has two phases: false while picking from the list, true while the yes/no
    /// question is open.
    /// </summary>
    private bool isUse;
    /// <summary>The damage waiting for the effect's damage frame: its target and amount.</summary>
    private EnemyState pendingTarget;
    private int pendingDamage;
    /// <summary>
    /// A pendingDamage with no pendingTarget hits the party.
    /// </summary>
    private int pendingHeal;
    /// <summary>The state at the battle's start, for a retry: party HP and items.</summary>
    private int startHp;
    private int[] startItem;

    private OriginalGameData dt { get { return OriginalGameData.Instance; } }
    private UIManager ui { get { return UIManager.Instance; } }

    void Awake()
    {
        sceneKind = UserScene.eSceneKind.Battle;
        base.Init();
        InitEx(EX_INT_LEN, 0, 0, 0);
        // -1 leaves the turn unset until EffectBeforeLoad sets TURN_ENEMY_APPEAR.
        exData[I_TURN_STATE] = -1;
        CommandUI.gameObject.SetActive(false);
        LoseUI.gameObject.SetActive(false);
        ResultUI.gameObject.SetActive(false);
    }

    new void Start()
    {
        base.Start();
    }

    #region 開始
    /// <summary>Sets the battle up once the scene has loaded: its enemies, the party's HP and the music.</summary>
    public void EffectBeforeLoad()
    {
        EnemyCreator m_creator = ui.GetUIChild<EnemyCreator>(UserUI.eUIKind.Canvas_Battle_EnemyParent, BTSH.BT_CRATOR_VIEW_PATH);
        m_creator.CreateEnemyCount(dt.BattleEnemy.Length);
        enemyList.Clear();
        foreach (int m_id in dt.BattleEnemy)
        {
            // Each id, even a repeated one, gets its own entry at full HP.
            enemyList.Add(new EnemyState { ID = m_id, Hp = dt.enemyData[m_id, DLDH.EN_HP], MaxHp = dt.enemyData[m_id, DLDH.EN_HP] });
            m_creator.CreateEnemyImage(m_id, 1f);
        }
        startHp = dt.GetPartyHP();
        // Cloning the int array keeps a separate copy, so items used later in the battle do not
        // change it.
        startItem = (int[])dt.dataItem.Clone();
        for (int i = 0; i < dt.BattlePartyLength; i++) { dt.SetPlayerSkillData(dt.dataParty[i]); }
        // TableBGM is cast to eBgmName, and that value's name is passed to PlayBgm.
        AudioManager.Instance.PlayBgm(((eBgmName)dt.TableBGM).GetName());
        UpdateHp();
        // Update starts the appearance coroutine on its next frame.
        ChangeTurn(BTSH.TURN_ENEMY_APPEAR);
    }
    #endregion

    #region 表示
    private static void SetText(Transform _root, string _path, string _text)
    {
        _root.Find(_path).GetComponent<Text>().text = _text;
    }

    /// <summary>The comment window's line, also logged.</summary>
    private void SetComment(string _text)
    {
        CommentUI.Find(BTSH.COMMENT_WINDOW_PATH).gameObject.SetActive(true);
        SetText(CommentUI, BTSH.COMMENT_MESSAGE_PATH, _text);
        Debug.Log("battle: " + _text);
    }

    private void UpdateHp()
    {
        SetText(HpUI, BTSH.HP_NUM_NOW_PATH, dt.GetPartyHP().ToString());
        SetText(HpUI, BTSH.HP_NUM_MAX_PATH, dt.GetPartyMaxHP().ToString());
        HpUI.Find(BTSH.HP_NUM_NOW_PATH).GetComponent<GaugeNumberCreator>().SetNumber(this, dt.GetPartyHP());
    }

    /// <summary>The wait after a battle line: its time at the normal talk speed, half as long when fast, half again when slow (SysTalkTime 0, 1, 2).</summary>
    private WaitForSeconds TalkWait(float _time)
    {
        // With _time 0.5 the wait is 0.25 s at SysTalkTime 0, 0.5 s at 1 and 0.75 s at 2.
        return new WaitForSeconds(_time * (dt.SysTalkTime + 1) / 2f);
    }

    private StateIconCreator StateArea { get { return HpUI.Find(BTSH.STATE_AREA_PATH).GetComponent<StateIconCreator>(); } }

    /// <summary>The command buttons shown while the party chooses.</summary>
    private void SetCommandActive(bool _isActive)
    {
        CommandUI.gameObject.SetActive(_isActive);
        if (_isActive)
        {
            // commandList.Count is the slot of the member now choosing: after two commands, it
            // names dataParty[2].
            SetText(CommandUI, "Turn", dt.charStr[dt.dataParty[commandList.Count], DLDH.CH_STR_NAME] + " のコマンド");
        }
    }

    /// <summary>The digit sprite of a kind of number.</summary>
    public Sprite GetNumberSprite(int _number, int _kind)
    {
        // Each kind uses ten sprites in a row, so kind 2, digit 7 is sprite 27. The 50 slots hold
        // kinds 0 to 4.
        return NumberSprite[_kind * 10 + _number];
    }

    /// <summary>The effect's damage frame: the waiting damage or heal lands.</summary>
    public void ViewDamageNumber()
    {
        // A staged enemy target takes the damage. Otherwise any positive damage falls on the
        // party, and a heal is added in either case.
        if (pendingTarget != null)
        {
            pendingTarget.Hp = Mathf.Max(0, pendingTarget.Hp - pendingDamage);
            SetComment(EnemyName(pendingTarget) + " に " + pendingDamage + " のダメージ！ (HP " + pendingTarget.Hp + "/" + pendingTarget.MaxHp + ")");
            pendingTarget = null;
        }
        else if (pendingDamage > 0)
        {
            dt.SetPartyHp(dt.GetPartyHP() - pendingDamage);
            SetComment(BTSH.COMMENT_PLEYAR + " " + pendingDamage + " のダメージを受けた！ (HP " + dt.GetPartyHP() + "/" + dt.GetPartyMaxHP() + ")");
        }
        if (pendingHeal > 0)
        {
            dt.SetPartyHp(dt.GetPartyHP() + pendingHeal);
            SetComment(BTSH.COMMENT_PLEYAR + " HP が " + pendingHeal + " 回復した！ (HP " + dt.GetPartyHP() + "/" + dt.GetPartyMaxHP() + ")");
        }
        // Clearing both values stops PlayEffect's end-of-effect check from applying them a second
        // time.
        pendingDamage = 0;
        pendingHeal = 0;
        UpdateHp();
    }

    private string EnemyName(EnemyState _enemy)
    {
        return dt.enemyStr[_enemy.ID, DLDH.EN_STR_NAME];
    }
    #endregion

    #region 更新
    private void ChangeTurn(int _turn)
    {
        exData[I_TURN_STATE] = _turn;
    }

    void Update()
    {
        if (IsSceneChange()) { return; }
        OnSceneChangeAfter();
        UpdateBefore();
        // The turn logic pauses while events play.
        if (IsPlayAllEventNowPlaying()) { UpdateAfter(); return; }
        // Turns set inside coroutines, such as TURN_EFFECT and TURN_EN_ACTION, have no case here,
        // so Update stays idle while those coroutines run. Each handled turn changes the state
        // before starting a coroutine, so the coroutine starts once.
        switch (exData[I_TURN_STATE])
        {
        case BTSH.TURN_ENEMY_APPEAR: TurnEnemyAppear(); break;
        case BTSH.TURN_INPUT_COMMAND: TurnInputCommand(); break;
        case BTSH.TURN_ITEM_SELECT: TurnItemSelect(); break;
        case BTSH.TURN_SKILL_SELECT: TurnSkillSelect(); break;
        case BTSH.TURN_WIN_RESULT_UI_SHOW: TurnResult(); break;
        case BTSH.TURN_LOSE_INPUT: TurnLoseInput(); break;
        }
        // While auto plays the turns, a press of Auto ends it: the commands come back at the next command turn.
        if (isAuto && exData[I_TURN_STATE] != BTSH.TURN_INPUT_COMMAND && ui.GetButtonEventUnique() == eButtonUniquType.Battle_Auto) { isAuto = false; }
        UpdateAfter();
    }

    private void TurnEnemyAppear()
    {
        // The state changes first so the next frame does not start a second appearance coroutine.
        ChangeTurn(BTSH.TURN_ENEMY_APPEAR_COMMENT);
        StartCoroutine(EnemyAppear());
    }

    private IEnumerator EnemyAppear()
    {
        SetComment(BTSH.COMMENT_ENEMY_APPEAR);
        yield return TalkWait(0.5f);
        foreach (EnemyState m_enemy in enemyList)
        {
            SetComment(dt.enemyStr[m_enemy.ID, DLDH.EN_STR_TALK]);
            yield return TalkWait(0.5f);
        }
        StartCommand();
    }

    private void StartCommand()
    {
        // Each turn starts with no commands and no guard.
        commandList.Clear();
        isGuard = false;
        ChangeTurn(BTSH.TURN_INPUT_COMMAND);
        SetCommandActive(true);
        SetText(CommandUI, BTSH.BUTTON_AUTO_PATH + "/Text", isAuto ? BTSH.AUTO_ON_TEXT : BTSH.AUTO_OFF_TEXT);
        HardKeyManager.Instance.SetGroup(eHardKeyButtonKind.Battle_Command, 0);
    }

    /// <summary>The command of the party member whose turn it is.</summary>
    private void TurnInputCommand()
    {
        if (isAuto)
        {
            // Auto fills every slot still empty with Attack (-1 for no skill or item), keeping
            // choices already made this turn. TurnAction changes the turn at once, so this runs a
            // single time.
            while (commandList.Count < dt.BattlePartyLength) { commandList.Add(new KeyValuePair<eButtonUniquType, int>(eButtonUniquType.Battle_Attack, -1)); }
            StartCoroutine(TurnAction());
            return;
        }
        eButtonUniquType m_key = ui.GetButtonEventUnique();
        HardKeyManager m_hard = HardKeyManager.Instance;
        // Right and left move the controller cursor across BATTLE_COMMAND's six entries, and A
        // picks the highlighted one in place of any button press.
        if (m_hard.IsCheckEnable())
        {
            if (m_hard.GetInputAxis(eHardKeyKind.L_AxisR)) { m_hard.MoveGroup(1, 0, true, true, BATTLE_COMMAND.Length); }
            else if (m_hard.GetInputAxis(eHardKeyKind.L_AxisL)) { m_hard.MoveGroup(-1, 0, true, true, BATTLE_COMMAND.Length); }
            if (m_hard.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)) { m_key = BATTLE_COMMAND[m_hard.GetGroupButtonSelNumber()]; }
        }
        switch (m_key)
        {
        case eButtonUniquType.Battle_Attack:
        case eButtonUniquType.Battle_Guard:
            AddCommand(m_key, -1);
            break;
        case eButtonUniquType.Battle_Skill:
        {
            // The skill list opens for the member whose slot comes next.
            int m_slot = commandList.Count;
            if (OnSkillList(I_SKILL_LIST_ID, true, dt.dataParty[m_slot], m_slot, false))
            {
                SetCommandActive(false);
                ChangeTurn(BTSH.TURN_SKILL_SELECT);
            }
            break;
        }
        case eButtonUniquType.Battle_Item:
            if (OnItemList(I_ITEM_LIST_ID, true))
            {
                SetCommandActive(false);
                ChangeTurn(BTSH.TURN_ITEM_SELECT);
            }
            break;
        case eButtonUniquType.Battle_Escape:
            SetCommandActive(false);
            StartCoroutine(Escape());
            break;
        case eButtonUniquType.Battle_Auto:
            isAuto = true;
            SetText(CommandUI, BTSH.BUTTON_AUTO_PATH + "/Text", BTSH.AUTO_ON_TEXT);
            break;
        case eButtonUniquType.Battle_Cansel:
            // Back to the member before.
            if (commandList.Count > 0) { commandList.RemoveAt(commandList.Count - 1); SetCommandActive(true); }
            break;
        case eButtonUniquType.Battle_Hero:
            // While a critical is already bought, the offer is not shown again. The flag is set
            // only in the callback, once ★ is paid.
            if (!isCritical)
            {
                Evt.SetConsumeUI(false, ConsumeCheckUI.CONSUME_AC_KIND_BT, HERO_COST, (int)GameDefine.eItemData.HEROPOINT, () =>
                {
                    isCritical = true;
                    FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_STAR_BT);
                });
            }
            break;
        }
    }

    /// <summary>The commands the controller's cursor moves through, in order.</summary>
    private static readonly eButtonUniquType[] BATTLE_COMMAND =
    {
        eButtonUniquType.Battle_Attack, eButtonUniquType.Battle_Guard, eButtonUniquType.Battle_Skill,
        eButtonUniquType.Battle_Item, eButtonUniquType.Battle_Escape, eButtonUniquType.Battle_Auto,
    };

    private void AddCommand(eButtonUniquType _kind, int _id)
    {
        commandList.Add(new KeyValuePair<eButtonUniquType, int>(_kind, _id));
        // While members are left, the same turn asks the next member; the last command starts the
        // actions.
        if (commandList.Count < dt.BattlePartyLength)
        {
            ChangeTurn(BTSH.TURN_INPUT_COMMAND);
            SetCommandActive(true);
            return;
        }
        SetCommandActive(false);
        StartCoroutine(TurnAction());
    }

    private void TurnSkillSelect()
    {
        int m_slot = commandList.Count;
        // Skill_Use stores the chosen skill id from exData[I_SKILL_LIST_ID]. Back returns the same
        // member to the command buttons.
        switch (SelectSkillList(I_SKILL_LIST_ID, true, dt.dataParty[m_slot], false))
        {
        case eButtonUniquType.Skill_Use: AddCommand(eButtonUniquType.Battle_Skill, exData[I_SKILL_LIST_ID]); break;
        case eButtonUniquType.Back: ChangeTurn(BTSH.TURN_INPUT_COMMAND); SetCommandActive(true); break;
        }
    }

    private void TurnItemSelect()
    {
        // Back returns to the command buttons from either phase.
        if (BackItemList()) { ChangeTurn(BTSH.TURN_INPUT_COMMAND); SetCommandActive(true); return; }
        if (!isUse)
        {
            isUse = SelectItemList(I_ITEM_LIST_ID, true);
            return;
        }
        bool m_isYes = false;
        // False means the question is still unanswered, so the next frame asks again.
        if (!YesNoItemList(I_ITEM_LIST_ID, ref m_isYes)) { return; }
        isUse = false;
        // No returns to the list. The item is not spent here but when the command acts in
        // TurnAction.
        if (m_isYes) { AddCommand(eButtonUniquType.Battle_Item, exData[I_ITEM_LIST_ID]); }
    }
    #endregion

    #region 行動
    private EnemyState FrontEnemy()
    {
        // The first living enemy in list order is the target of every party action.
        foreach (EnemyState m_enemy in enemyList) { if (m_enemy.Hp > 0) { return m_enemy; } }
        return null;
    }

    /// <summary>Plays an effect by its data id over the target and waits for it to end; its damage frame lands the waiting damage.</summary>
    private IEnumerator PlayEffect(int _effect, bool _isEnemyTarget)
    {
        EffectManager m_eff = EffectManager.Instance;
        // An enemy-side effect plays at the origin; a party-side one is offset 200 downward.
        int m_index = m_eff.CreateEffectDataList(_effect, _isEnemyTarget ? Vector2.zero : new Vector2(0f, -200f), false, 0, 0, true);
        // A negative index means no effect was made, so the staged values land at once.
        if (m_index < 0) { ViewDamageNumber(); yield break; }
        m_eff.PlayWaitingAnimetion(m_index);
        // Waits one frame at a time until the effect stops showing.
        while (m_eff.ViewList[m_index].IsView) { yield return null; }
        // An effect without a damage frame still lands its damage when it ends.
        if (pendingTarget != null || pendingDamage > 0 || pendingHeal > 0) { ViewDamageNumber(); }
    }

    /// <summary>
    /// Damage from attack to defence: the attack less half the defence, at least 1, varied by
    /// up to a tenth either way; a critical hit is half as much again.
    /// </summary>
    public static int CalcDamage(int _at, int _df, bool _isCritical)
    {
        // Example: attack 20 against defence 11 gives 20 - 5 = 15, varied to 13.5 to 16.5. A
        // critical raises that to 20.25 to 24.75 before rounding. The outer Max keeps at least 1.
        float m_damage = Mathf.Max(1, _at - _df / 2) * Random.Range(0.9f, 1.1f);
        if (_isCritical) { m_damage *= CRITICAL_MAGNI; }
        return Mathf.Max(1, Mathf.RoundToInt(m_damage));
    }

    /// <summary>The party's commands, then the enemies' actions, then the states count down.</summary>
    private IEnumerator TurnAction()
    {
        // TURN_EFFECT has no case in Update, so no input is read while the actions play.
        ChangeTurn(BTSH.TURN_EFFECT);
        for (int i = 0; i < commandList.Count; i++)
        {
            int m_chara = dt.dataParty[i];
            string m_name = dt.charStr[m_chara, DLDH.CH_STR_NAME];
            KeyValuePair<eButtonUniquType, int> m_cmd = commandList[i];
            EnemyState m_target = FrontEnemy();
            // Members after the last enemy falls do not act.
            if (m_target == null) { break; }
            switch (m_cmd.Key)
            {
            case eButtonUniquType.Battle_Attack:
                yield return StartCoroutine(Attack(m_chara, m_name, m_target));
                break;
            case eButtonUniquType.Battle_Guard:
                isGuard = true;
                SetComment(m_name + " は身を守っている！");
                yield return TalkWait(0.5f);
                break;
            case eButtonUniquType.Battle_Skill:
                SetComment(m_name + " の " + dt.skillStr[m_cmd.Value, DLDH.SK_STR_NAME] + "！");
                yield return StartCoroutine(UseSkill(m_cmd.Value, dt.CalcAT(m_chara), m_target, true));
                break;
            case eButtonUniquType.Battle_Item:
                // The item is spent when its command acts, not when it is chosen.
                dt.AddItem(m_cmd.Value, -1);
                SetComment(m_name + " は " + dt.itemStr[m_cmd.Value, DLDH.IT_STR_NAME] + BTSH.COMMENT_USE_ITEM);
                // An item's skill acts with attack 0, so its damage comes from its effect's DA
                // alone.
                yield return StartCoroutine(UseSkill(dt.itemData[m_cmd.Value, DLDH.IT_SK], 0, m_target, true));
                break;
            }
            if (FrontEnemy() == null) { break; }
        }
        // If all enemies are down, the enemies' turn is skipped.
        if (FrontEnemy() == null) { yield return StartCoroutine(Win()); yield break; }
        yield return StartCoroutine(EnemyTurn());
    }

    /// <summary>The enemies act, then the states count down; then the next turn, or the battle's end.</summary>
    private IEnumerator EnemyTurn()
    {
        yield return StartCoroutine(EnemyAction());
        // HP is checked after the enemy actions and again after poison, since either can end the
        // battle.
        if (dt.GetPartyHP() <= 0) { yield return StartCoroutine(Lose()); yield break; }
        yield return StartCoroutine(CountStates());
        if (dt.GetPartyHP() <= 0) { yield return StartCoroutine(Lose()); yield break; }
        if (FrontEnemy() == null) { yield return StartCoroutine(Win()); yield break; }
        StartCommand();
    }

    private IEnumerator Attack(int _chara, string _name, EnemyState _target)
    {
        int m_enemyID = _target.ID;
        // EN_AV is the percent chance to evade: 25 evades on 25 of the 100 values.
        if (Random.Range(0, 100) < dt.enemyData[m_enemyID, DLDH.EN_AV])
        {
            SetComment(_name + " の攻撃！ " + EnemyName(_target) + " はかわした！");
            yield return TalkWait(0.5f);
            yield break;
        }
        // A bought critical or a CRITICAL_RATE roll makes this hit critical. The bought flag is
        // used up either way.
        bool m_isCritical = isCritical || Random.Range(0, 100) < CRITICAL_RATE;
        isCritical = false;
        pendingTarget = _target;
        // The damage is staged here and lands on the effect's damage frame.
        pendingDamage = CalcDamage(dt.CalcAT(_chara), dt.enemyData[m_enemyID, DLDH.EN_DF], m_isCritical);
        SetComment(_name + " の攻撃！" + (m_isCritical ? " クリティカル！" : string.Empty));
        // A negative value at index 2 of the character's dataChara entry gives no weapon row, and
        // then effect 0 plays.
        int m_weapon = dt.dataChara[_chara][2] < 0 ? -1 : dt.itemData[dt.dataChara[_chara][2], DLDH.IT_WE];
        yield return StartCoroutine(PlayEffect(m_weapon < 0 ? 0 : dt.weaponData[m_weapon, DLDH.WE_AT_EFF], true));
    }

    /// <summary>
    /// A skill's effects (SKILL_EF_DATA): on a foe (TA 0) damage of its DA plus half the user's
    /// attack; on the own side (TA 1) a heal of its DA; and its state (ST) by its rate (ST_RA).
    /// </summary>
    private IEnumerator UseSkill(int _skill, int _at, EnemyState _target, bool _isParty)
    {
        // Up to five effect slots are read, and negative entries are skipped.
        for (int s = DLDH.SK_EF_0; s <= DLDH.SK_EF_4; s++)
        {
            int m_ef = dt.skillData[_skill, s];
            if (m_ef < 0) { continue; }
            bool m_isFoe = dt.skillEfData[m_ef, DLDH.SK_EF_TA] == 0;
            int m_value = dt.skillEfData[m_ef, DLDH.SK_EF_DA];
            if (m_isFoe && _isParty)
            {
                pendingTarget = _target;
                // Example: DA 10 with the user's attack 20 hits as attack 20 against the enemy's
                // defence.
                pendingDamage = CalcDamage(m_value + _at / 2, dt.enemyData[_target.ID, DLDH.EN_DF], false);
            }
            else if (m_isFoe)
            {
                // An enemy's foe effect hits the party, whose defence comes from PartyDefence, so
                // guarding halves nothing here but doubles the defence.
                pendingDamage = CalcDamage(m_value + _at / 2, PartyDefence(), false);
            }
            else
            {
                pendingHeal = m_value;
            }
            // m_isFoe == _isParty is true for a party skill on a foe, which plays the effect on
            // the enemy side.
            yield return StartCoroutine(PlayEffect(dt.skillData[_skill, DLDH.SK_EFF], m_isFoe == _isParty));
            // The poison roll comes after the effect, as a percent chance from SK_EF_ST_RA.
            if (dt.skillEfData[m_ef, DLDH.SK_EF_ST] == STATE_POISON && Random.Range(0, 100) < dt.skillEfData[m_ef, DLDH.SK_EF_ST_RA])
            {
                if (_isParty) { _target.PoisonTurn = STATE_TURN; SetComment(EnemyName(_target) + " は" + BTSH.COMMENT_PO); }
                else { SetPartyPoison(); }
                yield return TalkWait(0.3f);
            }
        }
    }

    private void SetPartyPoison()
    {
        // A second poison replaces the icon instead of adding one. Either way the count starts
        // again at STATE_TURN.
        if (partyPoisonTurn > 0) { StateArea.OverrideState(this, (int)OriginalGameData.eStateIcon.Poison, STATE_TURN); }
        else { StateArea.AddState(this, (int)OriginalGameData.eStateIcon.Poison, STATE_TURN); }
        partyPoisonTurn = STATE_TURN;
        SetComment(BTSH.COMMENT_PLEYAR + BTSH.COMMENT_PO);
    }

    /// <summary>The party's defence against one blow: its DF shared by its members, doubled while guarding.</summary>
    private int PartyDefence()
    {
        // Example: DF 30 over 3 members is 10, or 20 while guarding; Max keeps an empty party from
        // dividing by zero.
        int m_df = dt.GetPartyDF() / Mathf.Max(1, dt.BattlePartyLength);
        return isGuard ? m_df * 2 : m_df;
    }

    /// <summary>Each enemy attacks or uses one of its skills; its critical and combo rates are its own.</summary>
    private IEnumerator EnemyAction()
    {
        ChangeTurn(BTSH.TURN_EN_ACTION);
        foreach (EnemyState m_enemy in enemyList)
        {
            if (m_enemy.Hp <= 0) { continue; }
            int m_id = m_enemy.ID;
            var m_skills = new List<int>();
            // The enemy's skill ids come from EN_SK_0 to EN_SK_4; negative entries are left out.
            for (int s = DLDH.EN_SK_0; s <= DLDH.EN_SK_4; s++) { if (dt.enemyData[m_id, s] >= 0) { m_skills.Add(dt.enemyData[m_id, s]); } }
            // Half of the time an enemy with skills uses one.
            if (m_skills.Count > 0 && Random.Range(0, 2) == 0)
            {
                int m_skill = m_skills[Random.Range(0, m_skills.Count)];
                SetComment(EnemyName(m_enemy) + " の " + dt.skillStr[m_skill, DLDH.SK_STR_NAME] + "！");
                yield return StartCoroutine(UseSkill(m_skill, dt.enemyData[m_id, DLDH.EN_AT], null, false));
            }
            else
            {
                // EN_CO is the percent chance of a second hit; each hit rolls its own critical.
                int m_hits = Random.Range(0, 100) < dt.enemyData[m_id, DLDH.EN_CO] ? 2 : 1;
                for (int h = 0; h < m_hits; h++)
                {
                    bool m_isCritical = Random.Range(0, 100) < dt.enemyData[m_id, DLDH.EN_CR];
                    pendingDamage = CalcDamage(dt.enemyData[m_id, DLDH.EN_AT], PartyDefence(), m_isCritical);
                    SetComment(EnemyName(m_enemy) + " の攻撃！" + (m_isCritical ? " クリティカル！" : string.Empty));
                    yield return StartCoroutine(PlayEffect(dt.enemyData[m_id, DLDH.EN_AT_EFF], false));
                }
            }
            // Once the party falls, the remaining enemies do not act.
            if (dt.GetPartyHP() <= 0) { yield break; }
        }
    }

    /// <summary>Poison takes a tenth of the HP each turn and counts down.</summary>
    private IEnumerator CountStates()
    {
        ChangeTurn(BTSH.TURN_CALC_BAD_STATE);
        if (partyPoisonTurn > 0)
        {
            // A tenth of max HP, at least 1: max HP 95 loses 9, and max HP 5 loses 1.
            pendingDamage = Mathf.Max(1, dt.GetPartyMaxHP() / 10);
            ViewDamageNumber();
            // Damage comes before the countdown, so a poison of 3 hurts on three turns.
            partyPoisonTurn--;
            StateArea.UpdateState(this);
            yield return TalkWait(0.3f);
        }
        foreach (EnemyState m_enemy in enemyList)
        {
            if (m_enemy.Hp <= 0 || m_enemy.PoisonTurn <= 0) { continue; }
            pendingTarget = m_enemy;
            pendingDamage = Mathf.Max(1, m_enemy.MaxHp / 10);
            ViewDamageNumber();
            m_enemy.PoisonTurn--;
            yield return TalkWait(0.3f);
        }
    }

    private IEnumerator Escape()
    {
        ChangeTurn(BTSH.TURN_CHECK_ESCAPE);
        // Against a boss, the commands return and the enemies do not act.
        if (dt.IsBossBattle)
        {
            SetComment(BTSH.ESCAPE_BOSS_TEXT);
            yield return TalkWait(0.5f);
            StartCommand();
            yield break;
        }
        if (Random.Range(0, 100) < ESCAPE_RATE)
        {
            ChangeTurn(BTSH.TURN_ESCAPE_SUCCESS);
            SetComment(BTSH.COMMENT_PLEYAR + "逃げ出した！");
            yield return TalkWait(0.5f);
            ChangeField();
            yield break;
        }
        ChangeTurn(BTSH.TURN_ESCAPE_FAILURE);
        SetComment("逃げられなかった！");
        yield return TalkWait(0.5f);
        // After a failed escape the enemies act, and the party's commands for this turn are lost.
        yield return StartCoroutine(EnemyTurn());
    }
    #endregion

    #region 勝敗
    private int resultExp;
    private int resultGold;

    /// <summary>Victory: EXP to each member (with its level-ups), gold and drops; then the offer to gain them again for ★.</summary>
    private IEnumerator Win()
    {
        ChangeTurn(BTSH.TURN_WIN_ENEMY_HIED);
        SetCommandActive(false);
        // The enemy images are hidden before the results are shown.
        ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EnemyParent, false);
        resultExp = 0;
        resultGold = 0;
        foreach (EnemyState m_enemy in enemyList)
        {
            // Every enemy counts, since all are down when Win runs.
            resultExp += dt.enemyData[m_enemy.ID, DLDH.EN_EXP];
            resultGold += dt.enemyData[m_enemy.ID, DLDH.EN_GOLD];
        }
        AudioManager.Instance.PlayBgm(BgmList.Instance.ResultJingle.GetName());
        SetComment("戦闘に勝利した！");
        // The reward is given once here. The ★ offer below gives the same EXP and gold again.
        GiveReward();
        foreach (EnemyState m_enemy in enemyList)
        {
            int m_drop = dt.enemyData[m_enemy.ID, DLDH.EN_DROP_ID];
            // EN_DROP_RATE is the percent chance that the enemy's drop is given.
            if (m_drop < 0 || Random.Range(0, 100) >= dt.enemyData[m_enemy.ID, DLDH.EN_DROP_RATE]) { continue; }
            dt.AddItem(m_drop, dt.enemyData[m_enemy.ID, DLDH.EN_DROP_NUM]);
            SetText(ResultUI, "Drop", dt.itemStr[m_drop, DLDH.IT_STR_NAME] + " ×" + dt.enemyData[m_enemy.ID, DLDH.EN_DROP_NUM] + " を手に入れた！");
            Debug.Log("battle: " + dt.itemStr[m_drop, DLDH.IT_STR_NAME] + " を手に入れた！");
        }
        yield return TalkWait(0.5f);
        ChangeTurn(BTSH.TURN_WIN_RESULT_UI_SHOW);
        // The extra reward is given only in this callback, once ★ is paid.
        Evt.SetConsumeUI(false, ConsumeCheckUI.CONSUME_AC_KIND_EXP, EXP_COST, (int)GameDefine.eItemData.HEROPOINT, () =>
        {
            GiveReward();
            FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_STAR_EXP);
        });
    }

    private void GiveReward()
    {
        dt.UserGold += resultGold;
        for (int i = 0; i < dt.BattlePartyLength; i++)
        {
            int m_chara = dt.dataParty[i];
            int m_level = dt.GetLevel(m_chara);
            dt.AddExp(m_chara, resultExp);
            if (dt.GetLevel(m_chara) > m_level)
            {
                Debug.Log("battle: " + dt.charStr[m_chara, DLDH.CH_STR_NAME] + " のレベルが " + dt.GetLevel(m_chara) + " に上がった！");
            }
        }
        UpdateHp();
        ResultUI.gameObject.SetActive(true);
        SetText(ResultUI, "Exp", "EXP + " + resultExp);
        SetText(ResultUI, "Gold", "GOLD + " + resultGold);
        Debug.Log("battle: EXP + " + resultExp + " GOLD + " + resultGold);
    }

    /// <summary>Once the ★ offer is answered, back to the field.</summary>
    private void TurnResult()
    {
        // Waits until the ★ offer is closed. Setting the turn to -1 makes this run once.
        if (Evt.ConsumeUI.IsProc) { return; }
        ChangeTurn(-1);
        ChangeField();
    }

    private static readonly string[][] LOSE_TEXT =
    {
        new[] { BTSH.LOSE_REVIVL_TEXT, BTSH.LOSE_REVIVL_YES_TEXT, BTSH.LOSE_REVIVL_NO_TEXT },
        new[] { BTSH.LOSE_RETRY_TEXT, BTSH.LOSE_RETRY_YES_TEXT, BTSH.LOSE_RETRY_NO_TEXT },
        new[] { BTSH.LOSE_TITLE_TEXT, BTSH.LOSE_TITLE_YES_TEXT, BTSH.LOSE_TITLE_NO_TEXT },
    };

    private IEnumerator Lose()
    {
        ChangeTurn(BTSH.TURN_LOSE_UI_SHOW);
        SetCommandActive(false);
        SetComment("パーティは力尽きた…");
        FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_DEAD);
        yield return TalkWait(0.5f);
        ShowLoseQuestion(0);
    }

    private void ShowLoseQuestion(int _step)
    {
        exData[I_LOSE_STEP] = _step;
        LoseUI.gameObject.SetActive(true);
        SetText(LoseUI, BTSH.LOSE_MESSAGE_PATH, LOSE_TEXT[_step][0]);
        SetText(LoseUI, BTSH.LOSE_YES_TEXT_PATH, LOSE_TEXT[_step][1]);
        SetText(LoseUI, BTSH.LOSE_NO_TEXT_PATH, LOSE_TEXT[_step][2]);
        Debug.Log("battle: " + LOSE_TEXT[_step][0]);
        ChangeTurn(BTSH.TURN_LOSE_INPUT);
    }

    /// <summary>The three lose questions in turn: revive with ★, retry the battle, go to the title; No asks the next.</summary>
    private void TurnLoseInput()
    {
        if (Evt.ConsumeUI.IsProc) { return; }
        bool m_isYes = false;
        if (!ui.IsButtonEventYesNo(ref m_isYes)) { return; }
        if (!m_isYes)
        {
            // No moves through the questions in a cycle: revive, retry, title, then revive again.
            ShowLoseQuestion((exData[I_LOSE_STEP] + 1) % LOSE_TEXT.Length);
            return;
        }
        switch (exData[I_LOSE_STEP])
        {
        case 0:
            // Revival restores full HP and returns to the commands, with the enemies as they were.
            Evt.SetConsumeUI(false, ConsumeCheckUI.CONSUME_AC_KIND_REVIVAL, REVIVAL_COST, (int)GameDefine.eItemData.HEROPOINT, () =>
            {
                LoseUI.gameObject.SetActive(false);
                dt.SetPartyHp(dt.GetPartyMaxHP());
                UpdateHp();
                SetComment("パーティは復活した！");
                FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_STAR_RIVIVAL);
                StartCommand();
            });
            break;
        case 1:
            LoseUI.gameObject.SetActive(false);
            Retry();
            break;
        default:
            LoseUI.gameObject.SetActive(false);
            ChangeTurn(-1);
            ChangeTitle();
            break;
        }
    }

    /// <summary>The battle from its start again: the party's HP and items as they were, the enemies whole.</summary>
    private void Retry()
    {
        dt.SetPartyHp(startHp);
        // The saved values are copied back into the existing dataItem array.
        System.Array.Copy(startItem, dt.dataItem, startItem.Length);
        // The enemies return to full HP without poison.
        foreach (EnemyState m_enemy in enemyList) { m_enemy.Hp = m_enemy.MaxHp; m_enemy.PoisonTurn = 0; }
        if (partyPoisonTurn > 0) { StateArea.RemoveState(this, (int)OriginalGameData.eStateIcon.Poison); }
        partyPoisonTurn = 0;
        // Auto is turned off, so the retried battle starts with manual commands.
        isAuto = false;
        UpdateHp();
        SetComment("戦闘をやり直す！");
        StartCommand();
    }
    #endregion

    #region シーン移行
    /// <summary>Back to the field where it was.</summary>
    private void ChangeField()
    {
        // The controller groups are reset before loading. After the field scene registers,
        // HoldDataAllPrev(0) is called on it.
        ChangeScene(eSceneName.FieldScene, UserScene.eSceneKind.Field, () =>
        {
            HardKeyManager.Instance.InitGroup();
        }, _scene => ((FieldScene)_scene).HoldDataAllPrev(0));
    }

    /// <summary>To the title, leaving the game's held data and events behind.</summary>
    private void ChangeTitle()
    {
        ChangeScene(eSceneName.TitleScene, UserScene.eSceneKind.Title, () =>
        {
            // The held data and all event objects are cleared before the title loads.
            SceneChangeDataHold.Instance.AllDataClear();
            Evt.DeleteAllEventer();
        }, _scene => ((TitleScene)_scene).LoadAfterInitSetting(true));
    }

    /// <summary>Through the loading screen to the scene: _before runs first, _after once the scene has registered.</summary>
    private void ChangeScene(eSceneName _name, UserScene.eSceneKind _kind, System.Action _before, System.Action<BaseScene> _after)
    {
        LoadingManager m_load = LoadingManager.Instance;
        m_load.InitAction(false, false);
        // The scene change runs as the loading screen's action.
        m_load.SetAction(() => ChangeSceneAsync(_name, _kind, _before, _after), 1);
        m_load.LoadStart();
    }

    private IEnumerator<float> ChangeSceneAsync(eSceneName _name, UserScene.eSceneKind _kind, System.Action _before, System.Action<BaseScene> _after)
    {
        SceneChangeManager m_change = SceneChangeManager.Instance;
        // IsNowSceneChange stays true from before _before until after _after has run.
        m_change.IsNowSceneChange = true;
        _before();
        IEnumerator<float> m_scene = m_change.ChangeSceneAsync_2(_name);
        // The inner scene change's values are passed on, step by step, to the loading screen.
        while (m_scene.MoveNext()) { yield return m_scene.Current; }
        BaseScene m_next = SceneManager.Instance.GetScene<BaseScene>(_kind);
        while (m_next == null)
        {
            // Yields -1 each step until the new scene of _kind is registered with SceneManager.
            yield return -1f;
            m_next = SceneManager.Instance.GetScene<BaseScene>(_kind);
        }
        _after(m_next);
        m_change.IsNowSceneChange = false;
    }
    #endregion
}
