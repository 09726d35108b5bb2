/*
 * Sets up a treasure chest from event data, decides whether it appears, and handles opening it.
 * CreateTreasure reads the chest's settings from a GEvent stream in a fixed order, restores the
 * opened state from OriginalGameData, picks the sprite and may hide the object. OriginalMethod
 * leads to TreasureOpen, which checks the opening condition and then calls GetTreasureItem, either
 * directly or through a consume dialog. GetTreasureItem rolls the items, applies gold, EXP or hero
 * points, shows one message, records the chest as opened and starts an auto-save. IsWait holds a
 * short real-time window after the dialog is cancelled.
 */
using UnityEngine;
using System.Collections.Generic;
using AUDIO;
using CreativeSpore.RpgMapEditor;
using UserLibrary;
using DataListDataHeader;

public class TreasureController : NonPlayerController
{
    // 宝箱開封のフラグ
    [SerializeField]
    private bool IsOpen = false;

    // 宝箱の設定番号
    [Header("----- Treasure Settings -----")]
    [SerializeField]
    private int TreasureID = -1;

    // FileName
    [Header("----- Anim -----")]
    [SerializeField]
    private string NormalAnimData = string.Empty;
    [SerializeField]
    private string OpenAnimData = string.Empty;

    // AnimIndex
    [SerializeField]
    private int NormalAnimIndex = 0;
    [SerializeField]
    private int OpenAnimIndex = 0;

    // SE
    [Header("----- SE -----")]
    [SerializeField]
    private int SeID = -1;

    [Header("----- Show -----")]
    [SerializeField]
    private int ShowFlag = 0;
    /// <summary>
    /// Percent chance of appearing when ShowFlag is not set: 100 always shows the chest and 0 never
    /// does.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private int ShowRate = 100;

    [Header("----- Item -----")]
    [SerializeField]
    private int[] ItemID = null;
    /// <summary>
    /// Count and percent chance for each item, matched by index to ItemID.
    /// </summary>
    [SerializeField]
    private int[] ItemLength = null;
    [SerializeField]
    private int[] ItemRate = null;
    /// <summary>
    /// In the count and rate lists this marker sets every entry to 1 item or to 100 percent.
    /// </summary>
    private const int ITEM_ALL_SET = -99;

    [Header("----- Other Treasure -----")]
    [SerializeField]
    private eTreaureType TreasureType = eTreaureType.Normal;
    /// <summary>
    /// Gold, EXP or hero points granted by a chest whose TreasureType is not Normal.
    /// </summary>
    [SerializeField]
    private int TreasureValue = 0;

    private enum eTreaureType
    {
        Normal = 0,
        Gold,
        Exp,
        HeroPoint,
    }

    [Header("----- Get Flag -----")]
    [SerializeField]
    private eTreasureGetFlag GetFlag = eTreasureGetFlag.None;
    /// <summary>
    /// Compared against the state that GetFlag selects in TreasureOpen; for Flag it is the flag
    /// number to check.
    /// </summary>
    [SerializeField]
    private int GetFlagValue = 0;

    private enum eTreasureGetFlag
    {
        None = 0,
        Flag,
        Gold,
        Level,
        Weapon,
        Guard,
        HeroPoint,
    }

    // 処理待ちのフラグ
    private bool IsWait = false;
    // Waitの終了で取り消す時間
    private float CanselAfterWaitEnd = 0.0f;
    // Waitの取り消し時間
    [Header("----- Wait Setting -----")]
    [SerializeField]
    private float CanselAfterWaitTime = 0.05f;


    // テキストの追加項目
    private const string GET_ITEM_TEXT_OPEN = "を手に入れた！";
    private const string GET_ITEM_TEXT_EMPTY = "中身は空っぽだった・・・";

    private const string GET_ITEM_TEXT_GOLD = "GOLD + ";
    private const string GET_ITEM_TEXT_EXP = "EXP + ";
    private const string GET_ITEM_TEXT_HERO = "★ + ";
    private const string NOT_OPEN_TEXT = "この宝箱は開かないようだ";



    /// <summary>
    /// 初期化処理です。
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 宝箱であることを設定
        NpcKind = eNpcKind.Treasure;
    }
    protected override void Start()
    {
        base.Start();
    }

    #region フィールドデータ関連処理です。

    /// <summary>
    /// The reads below must follow the stored layout exactly. It runs: three animation and SE
    /// values, show flag and rate, three lists that each end in -1, type and value, condition kind
    /// and value, one further value, then two strings. Each number is cast to short, so the -1 and
    /// -99 markers arrive as negative numbers.
    /// </summary>
    public void CreateTreasure(int _id, GEvent _evt)
    {
        // The opened state must be loaded before SetAnimation below, which uses it to pick the
        // opened or closed sprite and index.
        TreasureID = _id;
        // OriginalGameDataでのオープンチェック
        IsOpen = SingletonMonoBehaviour<OriginalGameData>.Instance.GetTreasure(TreasureID);

        // イベントデータのコピー用リスト
        List<int> CopyList = new List<int>();

        // ノーマルアニメーション
        NormalAnimIndex = (short)_evt.ReadEvent(EventWriteLength.I_16);
        OpenAnimIndex = (short)_evt.ReadEvent(EventWriteLength.I_16);
        SeID = (short)_evt.ReadEvent(EventWriteLength.I_16);

        // 表示フラグ
        ShowFlag = (short)_evt.ReadEvent(EventWriteLength.I_16);
        // 表示する確率
        ShowRate = (short)_evt.ReadEvent(EventWriteLength.I_16);

        // 手に入るアイテム   
        CopyList.Clear();
        for (; ; )
        {
            int num = (short)_evt.ReadEvent(EventWriteLength.I_16);
            if (num == -1)
            {
                break;
            }
            CopyList.Add(num);
        }
        // Counts and rates are sized to the item list. Entries that the next two lists do not fill
        // stay 0, so an item with no rate entry is never granted.
        ItemID = new int[CopyList.Count];
        ItemLength = new int[CopyList.Count];
        ItemRate = new int[CopyList.Count];
        CopyList.CopyTo(ItemID, 0);
        int count = 0;

        // 個数指定
        for (; ; )
        {
            int num = (short)_evt.ReadEvent(EventWriteLength.I_16);

            if (num == -1)
            {
                break;
            }
            // Example: IDs 5, 7, -1 followed by counts -99, -1 give ItemLength [1, 1]. The marker
            // does not advance count, so a later explicit value would overwrite from the first
            // slot.
            if (num == ITEM_ALL_SET)
            {
                for (int i = 0; i < CopyList.Count; i++)
                {
                    ItemLength[i] = 1;
                }
                continue;
            }
            ItemLength[count] = num;
            count++;
        }

        // 入手確率 0 ～ 100 
        count = 0;
        for (; ; )
        {
            int num = (short)_evt.ReadEvent(EventWriteLength.I_16);

            if (num == -1)
            {
                break;
            }
            if (num == ITEM_ALL_SET)
            {
                for (int i = 0; i < CopyList.Count; i++)
                {
                    ItemRate[i] = 100;
                }
                continue;
            }
            ItemRate[count] = num;
            count++;
        }

        // 宝箱の種別 ( 0:通常 1:金貨 2:経験値 )
        TreasureType = (eTreaureType)(short)_evt.ReadEvent(EventWriteLength.I_16);
        TreasureValue = (short)_evt.ReadEvent(EventWriteLength.I_16);

        // この宝箱を開ける条件(種類、値)
        GetFlag = (eTreasureGetFlag)(short)_evt.ReadEvent(EventWriteLength.I_16);
        GetFlagValue = (short)_evt.ReadEvent(EventWriteLength.I_16);

        // avoidance
        int avoidance = (short)_evt.ReadEvent(EventWriteLength.I_16);

        NormalAnimData = _evt.ReadEventString();
        OpenAnimData = _evt.ReadEventString();

        SetAnimation();

        CheckShow(_evt);
    }

    /// <summary>
    /// The chest appears if the event flag is set. Otherwise it is shown with ShowRate percent
    /// chance: a rate of 30 keeps it when the 0..99 roll is 0..29 and deactivates the GameObject
    /// for any other roll.
    /// </summary>
    private void CheckShow(GEvent _evt)
    {
        // 表示する場合の判定が取れた時
        if (_evt.CheckFlag(ShowFlag) == true)
        {
            return;
        }
        // 表示する確率で判定し、外れた場合は非表示にする
        if (Random.Range(0, 100) < ShowRate)
        {
            return;
        }
        gameObject.SetActive(false);
    }

    private void SetAnimation()
    {
        // アニメーションをセットアップ
        string path = "CharaAnime/";
        // The controller is loaded from Resources under CharaAnime/, and a DirectionalAnimation
        // component must be on the same object; the chest always faces down.
        string fileName = path + (IsOpen ? OpenAnimData : NormalAnimData);
        DirectionalAnimation _directionalAnimation = gameObject.GetComponent<DirectionalAnimation>();
        _directionalAnimation.DirectionalAnimController = Resources.Load<DirectionalAnimationController>(fileName);
        _directionalAnimation.AnimIndex = IsOpen ? OpenAnimIndex : NormalAnimIndex;
        _directionalAnimation.AnimDirection = eAnimDir.Down;
    }

    /// <summary>
    /// A hidden chest, or one inside the wait window after a cancel, gets the same true answer an
    /// opened chest gives. Once the window has passed, IsWait is cleared and the real state is
    /// returned.
    /// </summary>
    public override bool IsCheckOpenTreasure()
    {
        if (!gameObject.activeSelf)
        {
            return true;
        }

        if (IsWait)
        {
            if (CanselAfterWaitEnd > Time.realtimeSinceStartup)
            {
                return true;
            }
            IsWait = false;
        }

        return IsOpen;
    }

    void ShowSystemMessage(string _text)
    {
        GEvent _event = SingletonMonoBehaviour<GEvent>.Instance;
        _event.SetSystemMessage(false, _text);
    }

    public override void OriginalMethod()
    {
        TreasureOpen();
    }

    private void TreasureOpen()
    {
        OriginalGameData _gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
        GEvent _event = SingletonMonoBehaviour<GEvent>.Instance;

        // 開ける条件が付いていたら確認
        switch (GetFlag)
        {
            case eTreasureGetFlag.None:
                {
                    break;
                }
            default:
                {
                    // count receives the current state for the condition and value the required
                    // amount; Flag turns the flag into 1 or 0 and requires 1.
                    int count = 0;
                    int value = GetFlagValue;
                    int itemId = 0;

                    switch (GetFlag)
                    {
                        case eTreasureGetFlag.Flag:
                            {
                                count = _event.CheckFlag(value) ? 1 : 0;
                                value = 1;
                                break;
                            }
                        case eTreasureGetFlag.Gold:
                            {
                                count = _gameData.UserGold;
                                itemId = (int)GameDefine.eItemData.GOLD;
                                break;
                            }
                        case eTreasureGetFlag.Level:
                            {
                                // Level, Weapon and Guard all read party slot 0.
                                count = _gameData.GetLevel(0);
                                break;
                            }
                        case eTreasureGetFlag.Weapon:
                            {
                                count = _gameData.GetEquipATID(0);
                                break;
                            }
                        case eTreasureGetFlag.Guard:
                            {
                                count = _gameData.GetEquipDFID(0);
                                break;
                            }
                        case eTreasureGetFlag.HeroPoint:
                            {
                                count = _gameData.HeroPoint;
                                itemId = (int)GameDefine.eItemData.HEROPOINT;
                                break;
                            }
                    }

                    // 装備の場合は同じかどうかジャッジ
                    switch (GetFlag)
                    {
                        case eTreasureGetFlag.Weapon:
                        case eTreasureGetFlag.Guard:
                            {
                                // Equipment must match the configured ID exactly, not merely reach
                                // it.
                                if (count != value)
                                {
                                    ShowSystemMessage(NOT_OPEN_TEXT);
                                    return;
                                }
                                break;
                            }
                        case eTreasureGetFlag.Gold:
                        case eTreasureGetFlag.HeroPoint:
                            {
                                // Gold and HeroPoint pass value and itemId to SetConsumeUI and
                                // return. Items are granted only if its first callback runs, and
                                // the second callback starts the short wait through SetWait.
                                _event.SetConsumeUI(false, 0, value, itemId,
                                () =>   // 条件を満たしてメッセージを消した時
                                {
                                    GetTreasureItem();
                                },
                                () =>   // 条件は満たしたがキャンセルした時
                                {
                                    SetWait();
                                }
                                );
                                return;
                            }
                        default:
                            {
                                // 装備以外はそれ以上の場合でないとジャッジ
                                if (count < value)
                                {
                                    ShowSystemMessage(NOT_OPEN_TEXT);
                                    return;
                                }
                                break;
                            }
                    }
                    break;
                }
        }
        // Reached when there is no condition, or after a passed Flag, Level, Weapon or Guard
        // check.
        GetTreasureItem();
    }

    private void GetTreasureItem()
    {
        OriginalGameData _gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
        GEvent _event = SingletonMonoBehaviour<GEvent>.Instance;

        // 中身を確認するItemID, ItemLength
        int loopCount = ItemID.Length;
        List<int> resultItemID = new List<int>();
        List<int> resultItemLength = new List<int>();
        for (int jj = 0; jj < loopCount; jj++)
        {
            // Rate が満たない場合は条件満たさず
            if (Random.Range(0, 100) >= ItemRate[jj])
            {
                continue;
            }

            resultItemID.Add(ItemID[jj]);
            resultItemLength.Add(ItemLength[jj]);

            // ここでアイテムをOriginalGameDataに追加
            _gameData.AddItem(ItemID[jj], ItemLength[jj]);
        }

        // デフォルト（入ってた）
        bool isAdd = true;

        // 宝箱別に処理
        switch (TreasureType)
        {
            case eTreaureType.Normal:
                {
                    // A Normal chest adds nothing beyond its items, and that choice also drives
                    // the empty message below.
                    isAdd = false;
                    break;
                }
            case eTreaureType.Gold:
                {
                    _gameData.UserGold += TreasureValue;
                    break;
                }
            case eTreaureType.Exp:
                {
                    // Gives the EXP to each of the four party slots, skipping any slot that holds
                    // -1.
                    for (int jj = 0; jj < 4; jj++)
                    {
                        if (_gameData.dataParty[jj] == -1)
                        {
                            continue;
                        }

                        _gameData.AddExp(_gameData.dataParty[jj], TreasureValue);
                    }
                    break;
                }
            case eTreaureType.HeroPoint:
                {
                    _gameData.HeroPoint += TreasureValue;
                    break;
                }
        }

        // メッセージ出力のために新たに処理をする必要がある
        // アイテムが１つ以上かどうかの判定テキスト
        string text = string.Empty;
        loopCount = resultItemID.Count;
        for (int ii = 0; ii < loopCount; ii++)
        {
            // One line for each granted item, written as the name, ×, then the count.
            text += _gameData.itemStr[resultItemID[ii], DLDH.IT_STR_NAME] + " ×" + resultItemLength[ii] + "\n";
        }
        if (isAdd)
        {
            switch (TreasureType)
            {
                case eTreaureType.Gold:
                    {
                        text += GET_ITEM_TEXT_GOLD + TreasureValue + "\n";
                        break;
                    }
                case eTreaureType.Exp:
                    {
                        text += GET_ITEM_TEXT_EXP + TreasureValue + "\n";
                        break;
                    }
                case eTreaureType.HeroPoint:
                    {
                        text += GET_ITEM_TEXT_HERO + TreasureValue + "\n";
                        break;
                    }
            }
        }
        // アイテム入手
        text += GET_ITEM_TEXT_OPEN;

        // なにもない
        if (loopCount == 0 && !isAdd)
        {
            // Only a Normal chest whose item rolls all failed shows the empty text, which replaces
            // everything built above. A Gold chest with no items still shows GOLD + its value and
            // the found text.
            text = GET_ITEM_TEXT_EMPTY;
        }

        // メッセージ表示
        ShowSystemMessage(text);

        // Opened state is set before the sound and minimap; the auto-save waits a frame for a payment.
        IsOpen = true;
        _gameData.SetTreasureOn(TreasureID);
        // Switches to the opened sprite now that IsOpen is true.
        SetAnimation();
        
        // SEを再生
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(((eSeName)SeID).GetName());

        // Minimapに表示されている場合は削除
        FieldScene _scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        // This needs the FieldScene from SceneManager; the chest's transform identifies its icon
        // on the minimap.
        _scene.MinimapCtrl.DestroyMinimapIcon(this.transform);

        // 自動セーブ
        StartCoroutine(Util.DelayMethodFrame(1, () => _gameData.ProcAutoSave((int) OriginalGameData.eLocationKind.Field,
                            (int) eCharacterKind.Player0,
                            (int) NonPlayerController.eNpcKind.Treasure,
                            true)));
    }

    private void SetWait()
    {
        IsWait = true;
        // With the default 0.05 s, IsCheckOpenTreasure keeps returning true for 0.05 s of real
        // time after a cancel.
        CanselAfterWaitEnd = Time.realtimeSinceStartup + CanselAfterWaitTime;
    }

    // HeroPointの場合だけtrueを渡す
    public override bool IsCheckTreasureHero()
    {
        // True only when the opening condition is HeroPoint.
        return GetFlag == eTreasureGetFlag.HeroPoint;
    }
    #endregion
}
