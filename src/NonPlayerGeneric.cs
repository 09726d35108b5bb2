/*
 * Drives a general-purpose NPC that either follows the character ahead of it in the party or, when
 * not in a party, runs a configured idle behaviour. Party membership is tracked by IsFrontTraking
 * and PartyNumber, which AddParty sets and DelParty clears. While following, direction updates are
 * handed to a FrontCharacterTraking instance. Otherwise UpdateDirectionNpc runs the ActionKind
 * behaviour, and TimeMove uses the isEx flags and exFloat values as a small timed state machine
 * that InitEx resets on Awake and on every ActionKind change.
 */
using UnityEngine;

/// <summary>
/// NPC（汎用）の管理クラスです。
/// </summary>
public class NonPlayerGeneric : NonPlayerController
{
    #region 各種要素
#pragma warning disable 0108

    // パーティマネージャに登録する順番
    [SerializeField, Range(0, 10), Tooltip("隊列の番号を設定してください。\n番号が若い順に整列されます。")]
    private int partyNumber;
    /// <summary>
    /// Place in the party line; DelParty sets it to -1 when the NPC leaves.
    /// </summary>
    public int PartyNumber
    {
        get { return partyNumber; }
        set { partyNumber = value; }
    }

    /// <summary>
    /// NPCの行動の種類です。
    /// </summary>
    public enum eNonPlayerActionKind
    {
        None,
        TimeMove,
    }

    [Header("ActionSettings"), Space(), SerializeField, Tooltip("NPCの行動を設定してください。\n行動の内容はデフォルトの設定になります。\nNone：行動を行いません。\nTimeMove：１秒停止した後、０～４秒以内にいずれかの方向へ１歩移動します。")]
    private eNonPlayerActionKind actionKind;
    public eNonPlayerActionKind ActionKind
    {
        get { return actionKind; }
        set
        {
            actionKind = value;
            // Clears the TimeMove state so a changed behaviour starts from its first wait rather
            // than partway through a cycle.
            InitEx();
        }
    }

    /// <summary>
    /// When set, waits are measured with Time.realtimeSinceStartup, so they keep running while
    /// Time.timeScale slows or pauses game time.
    /// </summary>
    [Header("ActionOptions"), Space(), SerializeField, Tooltip("行動設定の時間指定をゲーム内時間ではなく、\n現実の時間で判定するかどうかの設定です。")]
    private bool isActionRealTime;
    public bool IsActionRealTime
    {
        get { return isActionRealTime; }
        set { isActionRealTime = value; }
    }

    // 行動の詳細を管理するクラス
    [System.Serializable]
    public class ActionOptionClass
    {
        /// <summary>
        /// For TimeMove the six values are, in order: the lowest and highest first wait, the lowest
        /// and highest second wait, and the lowest and highest step count. The step values are
        /// truncated to int when read.
        /// </summary>
        [SerializeField]
        private float exValue_0;
        [SerializeField]
        private float exValue_1;
        [SerializeField]
        private float exValue_2;
        [SerializeField]
        private float exValue_3;
        [SerializeField]
        private float exValue_4;
        [SerializeField]
        private float exValue_5;

        public float ExValue_0 { get { return exValue_0; } set { exValue_0 = value; } }
        public float ExValue_1 { get { return exValue_1; } set { exValue_1 = value; } }
        public float ExValue_2 { get { return exValue_2; } set { exValue_2 = value; } }
        public float ExValue_3 { get { return exValue_3; } set { exValue_3 = value; } }
        public float ExValue_4 { get { return exValue_4; } set { exValue_4 = value; } }
        public float ExValue_5 { get { return exValue_5; } set { exValue_5 = value; } }
    };
    [SerializeField, Tooltip("ActionOption を使用するかどうかの判定です。\nチェックを入れた場合は、\nActioOption を設定してください。\nチェックをはずした場合は、\nデフォルトの設定で処理を行います")]
    private bool isActionOption;
    public bool IsActionOption
    {
        get { return isActionOption; }
        set { isActionOption = value; }
    }
    /// <summary>
    /// True while the NPC is in the party and follows the character ahead; AddParty sets it and
    /// DelParty clears it.
    /// </summary>
    public bool IsFrontTraking;


    [SerializeField, Tooltip("行動の詳細設定です。\n使用する場合は IsActionOption にチェックを入れてください。\n行動ごとに項目の内容が変わるので、\n詳細は別でまとめます。")]
    private ActionOptionClass actionOption = new ActionOptionClass();
    public ActionOptionClass ActionOption
    {
        get { return actionOption; }
        set { actionOption = value; }
    }

    /// <summary>
    /// TimeMove phase flags: [0] first wait started, [1] second wait started, [2] step issued. All
    /// three false means a new cycle begins on the next update.
    /// </summary>
    private bool[] isEx = new bool[3];
    /// <summary>
    /// TimeMove timings: [0] first wait length and [1] its start time, [2] second wait length and
    /// [3] its start time, all on the clock chosen by GetNowTime.
    /// </summary>
    private float[] exFloat = new float[4];

    private FrontCharacterTraking FrontTraking = new FrontCharacterTraking();

    #endregion
    #region 初期化・更新処理
    /// <summary>
    /// 初期化処理です。
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitEx();
    }
    private void InitEx()
    {
        for (int ii = 0; ii < isEx.Length; ii++)
        {
            isEx[ii] = false;
        }
        for (int ii = 0; ii < exFloat.Length; ii++)
        {
            exFloat[ii] = 0f;
        }
    }
    /// <summary>
    /// 開始処理です。
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }
    #endregion

    #region 処理
    #region パーティの状態です。
    public override int GetPartyNumber()
    {
        return PartyNumber;
    }
    #endregion
    private float GetNowTime()
    {
        if (!IsActionRealTime)
        {
            return Time.time;
        }
        return Time.realtimeSinceStartup;
    }

    private Vector3 GetRandomMoveDirection()
    {
        // Random.Range with int arguments excludes the upper bound, so 0..3 are drawn and each of
        // the four directions on the X/Y plane has a one-in-four chance.
        switch (Random.Range(0, 4))
        {
            case 0:
                return new Vector3(0, 1, 0);
            case 1:
                return new Vector3(0, -1, 0);
            case 2:
                return new Vector3(1, 0, 0);
            default:
                return new Vector3(-1, 0, 0);
        }
    }

    public override bool IsNowFrontTraking()
    {
        return IsFrontTraking;
    }

    protected override void UpdateNextDirectionSubPlayer(Vector3 _pos)
    {
        FrontTraking.CheckNextDirection(this, _pos, PartyNumber);
    }

    /// <summary>
    /// Joining the party switches UpdateDirectionNpc to following mode for the given slot.
    /// </summary>
    public override void AddParty(int _number)
    {
        IsFrontTraking = true;
        PartyNumber = _number;
    }

    public override void DelParty()
    {
        IsFrontTraking = false;
        PartyNumber = -1;
    }

    public override void ChangePartyNumber(int _number)
    {
        PartyNumber = _number;
    }

    /// <summary>
    /// A following NPC returns right after FrontTraking updates and skips the
    /// UpdateDirectionAnimation call at the end; only the idle branches reach it.
    /// </summary>
    public override void UpdateDirectionNpc()
    {
        if (IsFrontTraking)
        {
            FrontTraking.UpdateFrontTraking(this, PartyNumber, false);
            return;
        }
        else
        {
            if (IsNowMove)
            {
                // While a step is still in progress no new direction is queued, and no TimeMove
                // phase is checked until the step ends.
                NextMoveDirection = Vector3.zero;
            }
            else
            {
                switch (ActionKind)
                {
                    case eNonPlayerActionKind.None:
                        {
                            // IsWaitHolding keeps an existing MoveDirection in place; otherwise
                            // the NPC is held still.
                            if (!IsWaitHolding)
                            {
                                MoveDirection = Vector3.zero;
                            }
                            break;
                        }
                    case eNonPlayerActionKind.TimeMove:
                        {
                            // Without IsActionOption the defaults give a 1 s first wait, a second
                            // wait drawn from 0 to 4 s, and a single step.
                            float ex0 = (!IsActionOption ? 1.0f : ActionOption.ExValue_0);
                            float ex1 = (!IsActionOption ? 1.0f : ActionOption.ExValue_1);
                            float ex2 = (!IsActionOption ? 0.0f : ActionOption.ExValue_2);
                            float ex3 = (!IsActionOption ? 4.0f : ActionOption.ExValue_3);
                            int ex4 = (!IsActionOption ? 1 : (int)ActionOption.ExValue_4);
                            int ex5 = (!IsActionOption ? 1 : (int)ActionOption.ExValue_5);

                            // The three phase checks below are separate ifs, not else-ifs. A phase
                            // whose wait has already passed, for example a wait of 0, therefore
                            // lets the next phase run in the same call.
                            if (!isEx[0] && !isEx[1] && !isEx[2])
                            {
                                isEx[0] = true;
                                if (ex0 == ex1)
                                {
                                    exFloat[0] = ex0;
                                }
                                else
                                {
                                    // Float Random.Range includes both ends, so a setting of 1 and
                                    // 3 can yield any wait from 1 to 3 s.
                                    exFloat[0] = Random.Range(ex0, ex1);
                                }
                                exFloat[1] = GetNowTime();
                            }

                            if (isEx[0] && !isEx[1] && !isEx[2])
                            {
                                if (GetNowTime() - exFloat[1] >= exFloat[0])
                                {
                                    isEx[1] = true;
                                    if (ex2 == ex3)
                                    {
                                        exFloat[2] = ex2;
                                    }
                                    else
                                    {
                                        exFloat[2] = Random.Range(ex2, ex3);
                                    }
                                    exFloat[3] = GetNowTime();
                                }
                            }

                            if (isEx[0] && isEx[1] && !isEx[2])
                            {
                                if (GetNowTime() - exFloat[3] >= exFloat[2])
                                {
                                    isEx[2] = true;
                                    if (ex4 == ex5)
                                    {
                                        MoveLength = ex4;
                                    }
                                    else
                                    {
                                        // Int Random.Range excludes the upper bound, so ExValue_4
                                        // = 1 and ExValue_5 = 3 give a MoveLength of 1 or 2.
                                        MoveLength = Random.Range(ex4, ex5);
                                    }
                                    MoveDirection = GetRandomMoveDirection();
                                    // Clearing all flags restarts the cycle, so the next idle
                                    // update draws a fresh first wait.
                                    isEx[0] = isEx[1] = isEx[2] = false;
                                }
                            }
                            break;
                        }
                }
            }
        }
        UpdateDirectionAnimation();
    }

    /// <summary>
    /// In this overload only a following NPC does anything, and it returns FrontTraking's result;
    /// every other NPC reports false.
    /// </summary>
    public override bool UpdateDirectionNpc(bool _isCall)
    {
        if (IsFrontTraking)
        {
            return FrontTraking.UpdateFrontTraking(this, PartyNumber, _isCall);
        }
        return false;
    }
    #endregion
}
