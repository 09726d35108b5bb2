/*
 * Runs the in-game menu as a per-frame state machine whose current screen lives in
 * exData[I_TURN_STATE]. Update dispatches to one Turn handler, which reads UI button events or
 * hard-key input, switches canvases and writes the next state. The screens are the top page
 * (party, play time, stars and chapter story log), HP recovery by item or hero points, party
 * status, equipment change, skill list, config, help and a deeper settings page. Scratch state
 * sits in the base class's exData, exDataf and isEx arrays, indexed by the I_, F_ and IS_
 * constants. Party portraits are gathered into AnimCharList groups and redrawn each frame from
 * AnimList. Leaving for the field or title raises a flag that IsCheckSceneChange turns into a
 * loading-manager run of ChangeScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CreativeSpore.RpgMapEditor;
using UnityEngine.UI;
using DataListDataHeader;

public class MenuScene : BaseScene
{
    /// <summary>
    /// Lazily fetches and caches the UIManager singleton; every canvas and child lookup in this
    /// class goes through it.
    /// </summary>
    private UIManager ui
    {
        get
        {
            if (___ui == null)
            {
                ___ui = SingletonMonoBehaviour<UIManager>.Instance;
            }
            return ___ui;
        }
    }

    /// <summary>
    /// Cached OriginalGameData singleton holding the party, items, chapters, system settings and
    /// the save call used throughout the menu.
    /// </summary>
    private OriginalGameData dt
    {
        get
        {
            if (___dt == null)
            {
                ___dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
            }
            return ___dt;
        }
    }

    //定数
    private const int EX_INT_LEN    = 17;   //拡張intの配列数
    private const int EX_FLOAT_LEN  = 1;    //拡張floatの配列数
    private const int EX_IS_LEN     = 7;    //拡張boolの配列数
    private const int EX_STR_LEN    = 0;    //拡張stringの配列数

    /// <summary>
    /// Slots in exData. Each screen keeps its state here instead of in fields: I_TURN_STATE holds a
    /// TURN_ value, list selections use -1 for none, and I_PREV_STAR and I_PREV_PLAY_TIME hold the
    /// last shown values so their text is rewritten only on change.
    /// </summary>
    private const int I_TURN_STATE              = 0;
    private const int I_NOW_CH                  = 1;
    private const int I_EQUIP_CHAR_ID           = 2;
    private const int I_STATUS_ANIM_INDEX       = 3;
    private const int I_EQUIP_ANIM_INDEX        = 4;
    private const int I_EQUIP_ANIM_CHAR_ID      = 5;
    private const int I_EQUIP_LIST_ID           = 6;
    private const int I_SKILL_LIST_ID           = 7;
    private const int I_SKILL_LIST_CHARA_ID     = 8;
    private const int I_SKILL_LIST_CHARA_NUM    = 9;
    private const int I_SINGLE_REC_VALUE        = 10;
    private const int I_CHANGE_SCENE_KIND       = 11;
    private const int I_NOW_PROGRESS_CH         = 12;
    private const int I_HELP_PAGE               = 13;
    private const int I_ARROW_ANIM_COUNT        = 14;
    private const int I_PREV_STAR               = 15;
    private const int I_PREV_PLAY_TIME          = 16;

    /// <summary>
    /// Slot in exDataf holding the realtimeSinceStartup at which the equip arrow sprite next flips.
    /// </summary>
    private const int F_ARROW_ANIM = 0;

    /// <summary>
    /// Flags in isEx. IS_CHANGE_FIELD and IS_CHANGE_TITLE request leaving the scene, and IS_LOADING
    /// stops that request from starting a second load. IS_EQ_AT picks the AT slot (true) or the DF
    /// slot (false). The others mark an open confirmation dialog or the form of the version text.
    /// </summary>
    private const int IS_CHANGE_FIELD       = 0;
    private const int IS_LOADING            = 1;
    private const int IS_EQ_AT              = 2;
    private const int IS_CHANGE_TITLE       = 3;
    private const int IS_EQUIP_CHECK_BACK   = 4;
    private const int IS_CHECK_TITLE        = 5;
    private const int IS_VERSION_TYPE       = 6;

    /// <summary>
    /// Values of exData[I_TURN_STATE]; the switch in Update maps each one to its Turn handler.
    /// </summary>
    private const int TURN_TOP          = 0;
    private const int TURN_CONFIG       = 1;
    private const int TURN_RECOVARY     = 2;
    private const int TURN_STATUS       = 3;
    private const int TURN_EQUIP        = 4;
    private const int TURN_SKILL_LIST   = 5;
    private const int TURN_HELP_SELECT  = 6;
    private const int TURN_HELP_PAGE    = 7;
    private const int TURN_DEEP_CONFIG  = 8;

    //プログラムからのシリアライズ項目
    [SerializeField]
    private Text PlayTimeText;
    [SerializeField]
    private Sprite[] StoryNumberSprite = new Sprite[10];
    [SerializeField]
    private Sprite[] ArrowSprite = new Sprite[2];

    [Header("----- Chapter -----")]
    [SerializeField]
    private GameObject ChapterPrefab;
    [SerializeField]
    private float ChapterMarginH;

    [Header("----- Help -----")]
    [SerializeField]
    private string[] HelpTitle = { "移動と会話", "戦闘", "セーブ" };
    [SerializeField]
    private GameObject[] HelpPageContent = new GameObject[3];

    /// <summary>
    /// Each deep-setting array holds one Image per choice, in the order GetDeepConfigSelNumber
    /// returns, so image i is lit when the stored setting equals i.
    /// </summary>
    [SerializeField]
    private Image[] PadSizeButtonImg = new Image[3];
    [SerializeField]
    private Image[] FPSModeButtonImg = new Image[2];
    [SerializeField]
    private Image[] DirTimeButtonImg = new Image[3];
    [SerializeField]
    private Image[] TalkTimeButtonImg = new Image[3];
    [SerializeField]
    private Image[] FCMButtonImg = new Image[2];
    [SerializeField]
    private Image[] HKButtonImg = new Image[2];

    /// <summary>
    /// Backing caches for the lazy properties below; each is filled on first access from the UI
    /// hierarchy or a singleton and then reused.
    /// </summary>
    private UIManager ___ui;
    private OriginalGameData ___dt;
    private Image ___equipArrowImg;
    private Text ___equipChangeHpText;
    private Text ___equipChangeAtText;
    private Text ___equipChangeDfText;
    private Transform ___helpPageViewport;
    private Text ___helpPageTitle;
    private ScrollRect ___helpPageScroll;
    private RectTransform ___helpContent;
    private Slider ___bgmSlider;
    private Slider ___seSlider;
    private Slider ___mapSlider;
    private Slider ___padSlider;
    private RectTransform ___dcScrollView;
    private RectTransform ___dcScrollContent;
    private Otoiawase ___otoiawaseCtrl;
    private HardKeyManager ___hardKey;
    private Text ___versionText;
    private RectTransform ___chapterScroll;

    //インスペクタからのシリアライズ項目
    [SerializeField]
    private string GameTitleString  = "ゲームのタイトル";
    /// <summary>
    /// Shown in place of an item name when a slot has nothing equipped, both on the status panel
    /// and in the equip comparison.
    /// </summary>
    [SerializeField]
    private string NonEquipText     = "――――――――";
    [SerializeField]
    private string WeaponAbilityNonSetText = "------------------";
    [SerializeField]
    private string NonEquipValueText = "――";
    [Header("----- Equip -----")]
    [SerializeField]
    private Color EquipUpColor;
    [SerializeField]
    private Color EquipUpEdgeColor;
    [SerializeField]
    private Color EquipDownColor;
    [SerializeField]
    private Color EquipDownEdgeColor;
    /// <summary>
    /// Seconds between arrow frames, measured with realtime rather than scaled time.
    /// </summary>
    [SerializeField]
    private float ArrowAnimSpeed        = 0.2f;
    /// <summary>
    /// Replaces the chapter goal when the browsed chapter lies beyond the current progress chapter.
    /// </summary>
    [SerializeField]
    private string ChapterNonReleaseText = "未解放のChapterです。";
    /// <summary>
    /// Text color for a released step whose completion flag is not yet set.
    /// </summary>
    [SerializeField]
    private Color ChapterNowColor       = Color.green;
    /// <summary>
    /// Item costs for each recovery mode. RecovarySingleRate is the percent of party max HP that
    /// the single use restores, and RecovaryHeroCount is passed to the consume dialog of the
    /// hero-point recovery.
    /// </summary>
    [Header("----- Recovary -----")]
    [SerializeField]
    private int RecovarySingleItemCount = 1;
    [SerializeField]
    private int RecovarySingleRate      = 20;
    [SerializeField]
    private int RecovaryAllItemCount    = 5;
    [SerializeField]
    private int RecovaryHeroCount       = 1;
    [Header("----- Deep Setting -----")]
    [SerializeField]
    private Color ButtonSelectLight     = new Color(0.5f, 0.5f, 0.5f, 1f);
    [SerializeField]
    private Color ButtonOtherLight      = new Color(0.35f, 0.35f, 0.35f, 1f);

    /// <summary>
    /// Animations registered through SetAnimationList. Entry j drives the j-th image of every
    /// AnimCharList group except the equip group.
    /// </summary>
    private List<DirectionalAnimation>  AnimList = new List<DirectionalAnimation>();
    /// <summary>
    /// Groups of party images whose sprites UpdateAnimList replaces each frame. A group's index is
    /// the list Count at the moment it is added, so the player space, status and equip groups are
    /// numbered in the order UIInitSetting creates them.
    /// </summary>
    private List<List<Image>>           AnimCharList = new List<List<Image>>();

    /// <summary>
    /// A negative value marks the deep-config row height as not yet measured; DCContentSize
    /// computes it once.
    /// </summary>
    private float ___dcContentSize = -1f;

    /// <summary>
    /// InitEx sizes the extension arrays from the EX_ lengths. It must run before Init, which
    /// writes into those arrays.
    /// </summary>
    private void Awake()
    {
        sceneKind = UserScene.eSceneKind.Menu;
        base.Init();
        InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
        Init();
    }
    /// <summary>
    /// Zeroes every extension slot and starts on the top screen; list ids and anim indices read 0
    /// until their screens set them.
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < EX_INT_LEN; i++)
        {
            exData[i] = 0;
        }
        for (int i = 0; i < EX_FLOAT_LEN; i++)
        {
            exDataf[i] = 0f;
        }
        for (int i = 0; i < EX_IS_LEN; i++)
        {
            isEx[i] = false;
        }
        exData[I_TURN_STATE] = TURN_TOP;
    }

    private void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    private void Update()
    {
        // While a scene change is already running, the menu does nothing more this frame.
        if (IsSceneChange()) { return; }

        // A pending field or title request is turned into a loading run before any input is read.
        IsCheckSceneChange();
        OnSceneChangeAfter();

        // Frames taken by the debug controller, or rejected by UpdateBefore, skip the menu logic.
        if (SingletonMonoBehaviour<DebugController>.Instance.IsCheckDebugProc()) { return; }
        if (!UpdateBefore()) { return; }

        // アニメーションリストバッファ
        UpdateAnimList();

        // Animations keep running above, but input handling waits while the hard-key manager is
        // still setting up its groups.
        if (hardKey.IsGroupSetWaiting()) { return; }

        // A handler returning false re-enters the switch, so it can dispatch on a state it has
        // just changed. Every Turn handler here returns true, so exactly one handler runs per
        // frame.
        while (true)
        {
            switch (exData[I_TURN_STATE])
            {
                case TURN_TOP:
                {
                    if (!TurnTop()) { continue; }
                    break;
                }
                case TURN_CONFIG:
                {
                    if (!TurnConfig()) { continue; }
                    break;
                }
                case TURN_RECOVARY:
                {
                    if (!TurnRecovary()) { continue; }
                    break;
                }
                case TURN_STATUS:
                {
                    if (!TurnStatus()) { continue; }
                    break;
                }
                case TURN_EQUIP:
                {
                    if (!TurnEquip()) { continue; }
                    break;
                }
                case TURN_SKILL_LIST:
                {
                    if (!TurnSkillList()) { continue; }
                    break;
                }
                case TURN_HELP_SELECT:
                {
                    if (!TurnHelpSelect()) { continue; }
                    break;
                }
                case TURN_HELP_PAGE:
                {
                    if (!TurnHelpPage()) { continue; }
                    break;
                }
                case TURN_DEEP_CONFIG:
                {
                    if (!TurnDeepConfig()) { continue; }
                    break;
                }
            }
            break;
        }
    }
    /// <summary>
    /// Turns the isEx flags into a scene-change kind (2 for field, 3 for title; field wins if both
    /// are set) and hands ChangeScene to the LoadingManager. It returns true whenever a change is
    /// pending, including later frames where IS_LOADING shows loading has already begun, so the
    /// load is started only once.
    /// </summary>
    private bool IsCheckSceneChange()
    {
        bool b = false;
        if (isEx[IS_CHANGE_FIELD])
        {
            b = true;
            exData[I_CHANGE_SCENE_KIND] = 2;
        }
        else if (isEx[IS_CHANGE_TITLE])
        {
            b = true;
            exData[I_CHANGE_SCENE_KIND] = 3;
        }
        if (!b) { return false; }
        
        if (isEx[IS_LOADING]) { return true; }

        float time = -1f;

        bool m_isViewLoadBar = false;
        // Both pending kinds show the loading bar and call ProcAutoSave with their own arguments
        // before the load starts.
        switch (exData[I_CHANGE_SCENE_KIND])
        {
        case 2:
            {
                m_isViewLoadBar = true;
                dt.ProcAutoSave(2, 1, 11, true);
                break;
            }
        case 3:
            {
                m_isViewLoadBar = true;
                dt.ProcAutoSave(7, 1, 11, true);
                break;
            }
        }

        // Input is cut off by disabling the event system before loading, so no menu button fires
        // during the transition.
        isEx[IS_LOADING] = true;
        ui.EventSystemDisable();
        if (time < 0f)
        {
            var LoadManager = SingletonMonoBehaviour<LoadingManager>.Instance;
            LoadManager.InitAction(m_isViewLoadBar, false);
            LoadManager.SetAction(ChangeScene, 1);
            LoadManager.LoadStart(-1, -1);
        }
        else
        {
            StartCoroutine(Util.DelayMethodTime(time,
            () =>
            {
                var LoadManager = SingletonMonoBehaviour<LoadingManager>.Instance;
                LoadManager.InitAction(m_isViewLoadBar, false);
                LoadManager.SetAction(ChangeScene, 1);
                LoadManager.LoadStart(-1, -1);
            }));
        }
        return true;
    }
    /// <summary>
    /// Runs as an IEnumerator driven by the LoadingManager. It steps the async scene load and
    /// yields each of its values, then bumps NowProcCount and yields -1 every frame until the
    /// target scene registers with SceneManager. Afterwards the field path restores held data, and
    /// the title path clears held data, effects and eventers. IsNowSceneChange stays true for the
    /// whole run and is cleared only at the end.
    /// </summary>
    private IEnumerator<float> ChangeScene()
    {
        // Hard-key groups are cleared first so no menu selection carries into the next scene.
        hardKey.InitGroup();
        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = true;

        int m_kind = exData[I_CHANGE_SCENE_KIND];
        // Any kind other than 2 or 3 keeps this default; IsCheckSceneChange sets only those two.
        eSceneName m_sceneName = eSceneName.BattleScene;
        switch (m_kind)
        {
        case 2:
            {
                m_sceneName = eSceneName.FieldScene;
                break;
            }
        case 3:
            {
                m_sceneName = eSceneName.TitleScene;
                break;
            }
        }

        IEnumerator<float> scene = SingletonMonoBehaviour<SceneChangeManager>.Instance.ChangeSceneAsync_2(m_sceneName);
        while (scene.MoveNext())
        {
            yield return scene.Current;
        }

        // After the async load has finished, the loading manager's process counter is bumped once.
        ++SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount;
        while (!IsCheckSceneChangeEnd(m_kind))
        {
            yield return -1f;
        }

        switch (m_kind)
        {
        case 2:
            {
                // On the field return, HoldDataAllPrev(1) is called on the field scene, which the
                // wait loop above has confirmed exists.
                var FieldS = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
                FieldS.HoldDataAllPrev(1);
                break;
            }
        case 3:
            {
                // The title return clears held scene data and effects, runs the title scene's
                // after-load setup and deletes every eventer.
                SingletonMonoBehaviour<SceneChangeDataHold>.Instance.AllDataClear();
                SingletonMonoBehaviour<EffectManager>.Instance.DataClear();
                var TitleS = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title);
                TitleS.LoadAfterInitSetting(true);
                Evt.DeleteAllEventer();
                break;
            }
        }

        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = false;
    }
    /// <summary>
    /// Returns true once the scene for the kind is registered with SceneManager; any other kind
    /// returns false.
    /// </summary>
    private bool IsCheckSceneChangeEnd(int _kind)
    {
        bool b = false;
        switch (_kind)
        {
        case 2:
            {
                b = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field) != null;
                break;
            }
        case 3:
            {
                b = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title) != null;
                break;
            }
        }
        return b;
    }
    /// <summary>
    /// Public entry that builds the top page and creates the status and equip animation groups.
    /// When AnimCharList starts empty, the player space group gets index 0, status gets 1 and equip
    /// gets 2.
    /// </summary>
    public void UIInitSetting()
    {
        UIPlayerSpaceSetting();
        UIChapterSpaceStting();

        SetRecovaryItemCount(GetRecovaryItem());

        exData[I_STATUS_ANIM_INDEX] = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());
        exData[I_EQUIP_ANIM_INDEX] = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());

        // Hard-key focus starts on the selector and on the first top button.
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel, 0, false, true, true);
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 0, false, true, true);
    }

    //回復アイテム
    private int GetRecovaryItem()
    {
        // The recovery item is item 0 everywhere in this class.
        return dt.GetItem(0, false);
    }
    private void SetRecovaryItem(int _add)
    {
        // Adds a signed delta; RecovaryProc passes the negative cost. No bound is applied here.
        dt.SetItem(0, dt.GetItem(0, false) + _add);
    }
    private Sprite GetRecovaryItemSprite()
    {
        // ItemSprite is indexed first by the item's image kind and then by its image number, both
        // read from itemData row 0.
        return SingletonMonoBehaviour<OriginalTexture>.Instance.ItemSprite[dt.itemData[0, DLDH.IT_IMG_KIND]][dt.itemData[0, DLDH.IT_IMG_NUM]];
    }

    /// <summary>
    /// Writes the top-page count and enables the recovery button only while party HP is below max.
    /// Use is passed as true, so the count text there never turns red.
    /// </summary>
    private void SetRecovaryItemCount(int _count)
    {
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton/Count").text = "× " + _count;
        UIRecovaryButtonState(
            ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton"),
            true, dt.GetPartyHP() < dt.GetPartyMaxHP());
    }
    public void UIPlayerSpaceSetting()
    {
        //プレイヤー欄
        int i;
        // A new animation group for the top-page portraits is appended on each call.
        int animIndex = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());
        Image img = null;
        // Visible slots get the party sprite and level. Portraits are keyed by slot i, so
        // AnimList[i] animates slot i.
        for (i = 0; i < dt.BattlePartyLength; i++)
        {
            img = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/Player" + (i + 1));
            img.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[i];
            AnimCharList[animIndex].Add(img);
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/Player" + (i + 1) + "/Level").text = GetLevelText(dt.dataParty[i]);
        }
        //透明化
        for (i = dt.BattlePartyLength; i < 4; i++)
        {
            // Slots past the battle party length, up to four, are made fully transparent and their
            // level text is emptied; they are not deactivated.
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/Player" + (i + 1)).color = new Color(1, 1, 1, 0);
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/Player" + (i + 1) + "/Level").text = string.Empty;
        }
        //HP
        UIPlayerSpaceSettingHP();
        //ゴールド
        int gold = dt.UserGold;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/StatusSpace/UseGold").text = gold.ToString();
        //PlayTime
        exData[I_PREV_PLAY_TIME] = -1;
        // The -1 written above can never match a real value, which forces SetPlayTime and SetStar
        // below to redraw on this first call.
        SetPlayTime();
        //story
        exData[I_PREV_STAR] = -1;
        SetStar();

        ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton/Icon").sprite = GetRecovaryItemSprite();
    }
    /// <summary>
    /// Formats UserPlayTime seconds as hh:mm:ss. For example, 3725 gives sec 5 and min 62, then
    /// hour 1 and min 2, shown as 01:02:05. Hours are not capped, so 100 hours shows three digits.
    /// The text is rebuilt only when the value differs from I_PREV_PLAY_TIME.
    /// </summary>
    private void SetPlayTime()
    {
        dt.UpdatePlayTime();
        if (exData[I_PREV_PLAY_TIME] == dt.UserPlayTime) { return; }
        exData[I_PREV_PLAY_TIME] = dt.UserPlayTime;
        int time = dt.UserPlayTime;
        int sec = time % 60;
        int min = time / 60;
        int hour = min / 60;
        min %= 60;
        PlayTimeText.text = (hour < 10 ? "0" + hour : hour.ToString()) + ":" + (min < 10 ? "0" + min : min.ToString()) + ":" + (sec < 10 ? "0" + sec : sec.ToString());
    }
    private void SetStar()
    {
        // Skips the text write when the hero point count has not changed since the last frame.
        if (exData[I_PREV_STAR] == dt.HeroPoint) { return; }
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/StatusSpace/UseStar").text = dt.HeroPoint.ToString();
        exData[I_PREV_STAR] = dt.HeroPoint;
    }
    /// <summary>
    /// Sets the numeric HP and scales the bar width by hp/maxHp against the mask's parent width;
    /// 120 of 200 on a 400-wide parent gives 240.
    /// </summary>
    private void UIPlayerSpaceSettingHP()
    {
        int hp = dt.GetPartyHP();
        int maxHp = dt.GetPartyMaxHP();
        string str = hp + " / " + maxHp;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/StatusSpace/HitPoint").text = str;
        RectTransform hpRect = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask/HpFront");
        float parentSize = hpRect.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        hpRect.sizeDelta = new Vector2(parentSize * ((float)hp / (float)maxHp), hpRect.sizeDelta.y);
    }
    public void UIChapterSpaceStting()
    {
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "BackWindow/TitleFrame/GameTitle").text = GameTitleString;
        // The browsed chapter and the progress chapter both start at the current chapter; paging
        // later changes only I_NOW_CH.
        exData[I_NOW_CH] = dt.GetNowChapter();
        exData[I_NOW_PROGRESS_CH] = exData[I_NOW_CH];
        UIChapterDataSetting(exData[I_NOW_CH]);
    }
    /// <summary>
    /// Shows one chapter's goal, progress gauge and step log. The id wraps: with 5 chapters, 5
    /// becomes 0 and -1 becomes 4, and the wrapped value is stored back in I_NOW_CH.
    /// </summary>
    private void UIChapterDataSetting(int _id)
    {
        int len = dt.chBData.GetLength(0);
        if (_id >= len)
        {
            _id = 0;
        }
        else if (_id < 0)
        {
            _id = len - 1;
        }
        exData[I_NOW_CH] = _id;

        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Count").text = (_id + 1) + " / " + len;
        string str = string.Empty;
        // Chapters after the progress chapter show the not-released text instead of their goal.
        if (exData[I_NOW_PROGRESS_CH] < exData[I_NOW_CH])
        {
            str = ChapterNonReleaseText;
        }
        else
        {
            str = dt.chBStr[_id, DLDH.CH_B_STR_TEXT];
        }
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/ChapterGoal").text = str;

        //ゲージ
        int progress = dt.GetChapterProgress(_id);
        // Progress is a percent, so the gauge width is the parent width × progress / 100; 45 on a
        // 300-wide parent gives 135.
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/GaugeBack/GaugeValue").text = progress + "%";
        RectTransform rect = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/GaugeBack/GaugeFront");
        float parentSize = rect.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        rect.sizeDelta = new Vector2(parentSize * (progress / 100f), rect.sizeDelta.y);

        //showChar
        int showCount = dt.chSData.GetLength(0);
        float height = 0;
        // Earlier entries are destroyed before rebuilding. Destroy takes effect at the end of the
        // frame, so the old entries still sit in the hierarchy while the new ones are added.
        Transform chapterScroll = ChapterScroll.transform;
        if (chapterScroll.childCount > 0)
        {
            foreach (Transform t in chapterScroll)
            {
                Destroy(t.gameObject);
            }
        }

        int i;
        // The first pass finds the highest step id whose release flag is set for this chapter. If
        // none is found it stays -1, and the log is left empty with zero height.
        int nowStep = -1;
        for (i = 0; i < showCount; i++)
        {
            // Rows whose release flag is unset are ignored when finding the newest step.
            if (!Evt.CheckFlag(dt.chSData[i, DLDH.CH_S_RE_FLG]))
            {
                continue;
            }
            if (_id == dt.chSData[i, DLDH.CH_S_B_ID] && nowStep < dt.chSData[i, DLDH.CH_S_ID])
            {
                nowStep = dt.chSData[i, DLDH.CH_S_ID];
            }
        }
        // The second pass lists steps from that highest id down to 0, newest on top, using the
        // first chSData row that matches each step id and chapter.
        for (; nowStep >= 0; nowStep--)
        {
            for (i = 0; i < showCount; i++)
            {
                if (nowStep == dt.chSData[i, DLDH.CH_S_ID] && _id == dt.chSData[i, DLDH.CH_S_B_ID])
                {
                    GameObject obj = Instantiate(ChapterPrefab);
                    Image num = obj.transform.Find("Number_0").gameObject.GetComponent<Image>();
                    // Two-digit step number: step 12 gives first 2 and second 1, while step 7
                    // gives second 0, whose image is made transparent. Hundreds and above are not
                    // shown.
                    int first = nowStep % 10;
                    num.sprite = StoryNumberSprite[first];
                    // Digit images are sized to twice the sprite's pixel rect.
                    num.rectTransform.sizeDelta = new Vector2(StoryNumberSprite[first].rect.width * 2f, StoryNumberSprite[first].rect.height * 2f);

                    num = null;
                    num = obj.transform.Find("Number_1").gameObject.GetComponent<Image>();
                    int second = (nowStep / 10) % 10;
                    if (second == 0)
                    {
                        num.color = new Color(1, 1, 1, 0f);
                    }
                    else
                    {
                        num.color = new Color(1, 1, 1, 1f);
                    }
                    num.sprite = StoryNumberSprite[second];
                    num.rectTransform.sizeDelta = new Vector2(StoryNumberSprite[second].rect.width * 2f, StoryNumberSprite[second].rect.height * 2f);

                    Text text = obj.transform.Find("Text").gameObject.GetComponent<Text>();
                    // A lower step that is not released keeps the prefab's default text. A
                    // released step shows its text, tinted with ChapterNowColor while its
                    // completion flag is unset, with %r turned into line breaks.
                    if (Evt.CheckFlag(dt.chSData[i, DLDH.CH_S_RE_FLG]))
                    {
                        text.text = dt.chSStr[i, DLDH.CH_S_STR_TEXT];
                        if (!Evt.CheckFlag(dt.chSData[i, DLDH.CH_S_CMP_FLG]))
                        {
                            text.color = ChapterNowColor;
                        }
                        text.text = Util.StringReplace(text.text, "%r", "\n");
                    }

                    RectTransform rt = (RectTransform)obj.transform;
                    // Each entry is shifted down by the height already used and sized to its
                    // text's preferred height; height then grows by that amount plus
                    // ChapterMarginH.
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - height);
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, text.preferredHeight);

                    text.GetComponent<RectTransform>().sizeDelta = new Vector2(text.GetComponent<RectTransform>().sizeDelta.x, text.preferredHeight);
                    height += text.preferredHeight + ChapterMarginH;
                    // SetParent with false keeps the local position just computed.
                    obj.transform.SetParent(chapterScroll, false);
                    break;
                }
            }
        }
        // The content height equals the summed entry heights and margins, so the scroll range
        // covers the whole log.
        ChapterScroll.sizeDelta = new Vector2(ChapterScroll.sizeDelta.x, height);
    }

    //リカバリ関数
    private void UIRecovarySetting()
    {
        //プレイヤー欄
        int i;
        // Each opening of the recovery window appends a further animation group for its portraits.
        int animIndex = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());
        Image img = null;
        for (i = 0; i < dt.BattlePartyLength; i++)
        {
            img = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/PlayerImage/Player" + (i + 1));
            img.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[i];
            AnimCharList[animIndex].Add(img);
        }
        //透明化
        for (i = dt.BattlePartyLength; i < 4; i++)
        {
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/PlayerImage/Player" + (i + 1)).color = new Color(1, 1, 1, 0);
        }
        //HP
        int hp = dt.GetPartyHP();
        int maxHp = dt.GetPartyMaxHP();
        UIRecovarySettingHp();

        //アイテム情報
        ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/Icon").sprite = GetRecovaryItemSprite();
        ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/SingleButton/Icon").sprite = GetRecovaryItemSprite();
        // Single-use heal amount, truncated to int: with max HP 250 and rate 20, 250 × 0.2 = 50.
        // It is fixed when the window opens.
        exData[I_SINGLE_REC_VALUE] = (int)(maxHp * (RecovarySingleRate / 100f));

        //ボタン可否
        UIRecovaryButtonState(GetRecovaryItem(), hp < maxHp);

        //単品使用
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/SingleButton/Count").text = "-" + RecovarySingleItemCount;

        // Hard-key focus moves into the recovery window's button row.
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Rec, 0, false, true, true);
    }
    /// <summary>
    /// Uses the same HP text and bar calculation as the top page, applied to the recovery window.
    /// </summary>
    private void UIRecovarySettingHp()
    {
        int hp = dt.GetPartyHP();
        int maxHp = dt.GetPartyMaxHP();
        string str = hp + " / " + maxHp;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/HpFrame/HitPoint").text = str;
        RectTransform rect = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/HpFrame/HpBack/HpMask/HpFront");
        float parentSize = rect.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        rect.sizeDelta = new Vector2(parentSize * ((float)hp / (float)maxHp), rect.sizeDelta.y);
    }

    /// <summary>
    /// Updates both the top-page and the recovery-window counts. The single-use button needs at
    /// least RecovarySingleItemCount items and HP below max, the full-recovery button
    /// RecovaryAllItemCount. The hero point count is refreshed at the same time.
    /// </summary>
    private void UIRecovaryButtonState(int _count, bool _isHp)
    {
        SetRecovaryItemCount(_count);
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/Count").text = "× " + _count;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/StarCount").text = "× " + dt.HeroPoint;
        UIRecovaryButtonState(
            ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/SingleButton"),
            RecovarySingleItemCount <= _count, _isHp);
        UIRecovaryButtonState(
            ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Recovary, "Window/AllButton"),
            RecovaryAllItemCount <= _count, _isHp);
    }
    /// <summary>
    /// A button is interactable only when the item count suffices and HP is below max. Its count
    /// text turns red only when the count is short, so a full party shows white counts on disabled
    /// buttons.
    /// </summary>
    private void UIRecovaryButtonState(Button _button, bool _isUse, bool _isHp)
    {
        bool b = true;
        if (!_isHp || !_isUse)
        {
            b = false;
        }
        _button.interactable = b;

        if (_isUse)
        {
            _button.transform.Find("Count").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        }
        else
        {
            _button.transform.Find("Count").GetComponent<Text>().color = new Color(1, 0, 0, 1);
        }
    }

    /// <summary>
    /// Recovery opens over the top canvas without hiding it, so the top buttons are disabled while
    /// it is up and re-enabled by ChangeRecovaryToTop.
    /// </summary>
    private void UITopButtonState(bool _isActive)
    {
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "BackButton").interactable = _isActive;
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton").interactable = _isActive;
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/StatusButton").interactable = _isActive;
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ButtonSpace/ConfigButton").interactable = _isActive;
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Left").interactable = _isActive;
        ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Right").interactable = _isActive;
    }

    /// <summary>
    /// Fills the party totals and the per-member panels. The status canvas shows four slots, with
    /// slot i for party member i. The equip canvas shows only Player1, filled with the given slot
    /// number and character id.
    /// </summary>
    private void UIStatusSetting(UserUI.eUIKind _e, int _count = -1, int _id = -1)
    {
        //総合ステータス
        int maxHp = dt.GetPartyMaxHP();
        int at = dt.GetPartyAT();
        int df = dt.GetPartyDF();

        ui.GetUIChild<Text>(_e, "ValueSpace/HP").text = maxHp.ToString();
        ui.GetUIChild<Text>(_e, "ValueSpace/AT").text = at.ToString();
        ui.GetUIChild<Text>(_e, "ValueSpace/DF").text = df.ToString();

        int len = 4;
        if (_e == UserUI.eUIKind.Canvas_Menu_Equip)
        {
            len = 1;
        }
        for (int i = 0; i < len; i++)
        {
            UIStatusSetting(_e, i, (_count == -1) ? i : _count, (_id == -1) ? dt.dataParty[i] : _id);
        }
    }
    /// <summary>
    /// _path picks the panel, _count the party slot and _id the character. Slots at or past the
    /// battle party length are deactivated. Columns 2 and 3 of dataChara hold the item ids of the
    /// AT and DF slots, with -1 for empty.
    /// </summary>
    private void UIStatusSetting(UserUI.eUIKind _e, int _path, int _count, int _id)
    {
        string path = "PlayerSpace/Player" + (_path + 1);
        if (_count >= dt.BattlePartyLength)
        {
            ui.SetUIChildActive(_e, path, false);
            return;
        }
        string name = dt.charStr[_id, DLDH.CH_STR_NAME];
        int id = 0;
        string at = NonEquipText;
        string df = NonEquipText;

        id = dt.dataChara[_id][2];
        if (id != -1)
        {
            at = dt.itemStr[id, DLDH.IT_STR_NAME];
        }
        id = dt.dataChara[_id][3];
        if (id != -1)
        {
            df = dt.itemStr[id, DLDH.IT_STR_NAME];
        }

        //HP
        int hp = dt.CalcHP(_id);
        int at_stat = dt.CalcAT(_id);
        int df_stat = dt.CalcDF(_id);

        ui.GetUIChild<Text>(_e, path + "/Name").text = name;
        ui.GetUIChild<Text>(_e, path + "/Level").text = GetLevelText(_id);
        ui.GetUIChild<Text>(_e, path + "/HP").text = hp.ToString();
        ui.GetUIChild<Text>(_e, path + "/AT").text = at_stat.ToString();
        ui.GetUIChild<Text>(_e, path + "/DF").text = df_stat.ToString();

        if (_e == UserUI.eUIKind.Canvas_Menu_Status)
        {
            int index = exData[I_STATUS_ANIM_INDEX];
            int animLen = AnimCharList[index].Count;
            // A status portrait is registered only once per slot, so reopening the status screen
            // reuses the images already in the group.
            if (animLen <= _count)
            {
                Image img = ui.GetUIChild<Image>(_e, path + "/Player");
                img.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[_count];
                AnimCharList[index].Add(img);
            }
        }
        else
        {
            int index = exData[I_EQUIP_ANIM_INDEX];
            // The equip group holds a single image, and the slot number stored here chooses which
            // AnimList entry UpdateAnimList draws into it.
            exData[I_EQUIP_ANIM_CHAR_ID] = _count;
            if (AnimCharList[index].Count == 0)
            {
                Image img = ui.GetUIChild<Image>(_e, path + "/Player");
                img.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[_count];
                AnimCharList[index].Add(img);
            }
        }

        if (_e == UserUI.eUIKind.Canvas_Menu_Status)
        {
            Sprite sprite = GetWeaponSprite(dt.dataChara[_id][2]);
            ui.GetUIChild<Image>(_e, path + "/ButtonSpace/ATButton/Icon").sprite = sprite;
            sprite = GetWeaponSprite(dt.dataChara[_id][3]);
            ui.GetUIChild<Image>(_e, path + "/ButtonSpace/DFButton/Icon").sprite = sprite;
            ui.GetUIChild<Text>(_e, path + "/ButtonSpace/ATButton/Text").text = at;
            ui.GetUIChild<Text>(_e, path + "/ButtonSpace/DFButton/Text").text = df;
        }
    }
    private string GetLevelText(int _id)
    {
        return "Lv." + dt.GetLevel(_id);
    }
    /// <summary>
    /// Uses the same two-level sprite lookup as the recovery item, for any item id.
    /// </summary>
    private Sprite GetWeaponSprite(int _id)
    {
        // Nothing worn has no icon.
        if (_id < 0) { return null; }
        return SingletonMonoBehaviour<OriginalTexture>.Instance.ItemSprite[dt.itemData[_id, DLDH.IT_IMG_KIND]][dt.itemData[_id, DLDH.IT_IMG_NUM]];
    }

    /// <summary>
    /// Returns true when the player owns at least one item of the requested kind (5 or 6, matched
    /// exactly) whose weapon equip flag has bit _charID set; character 2, for example, needs bit
    /// value 4. Items with a count of zero are skipped.
    /// </summary>
    private bool IsCheckEquipItem(int _kind, int _charID)
    {
        int len = dt.GetItemArrayLength();
        for (int i = 0; i < len; i++)
        {
            if (dt.GetItem(i, false) <= 0) { continue; }
            switch (_kind)
            {
            case 5:
                {
                    if (dt.itemData[i, DLDH.IT_KIND] < 5) { break; }
                    if (dt.itemData[i, DLDH.IT_KIND] >= 6) { break; }
                    int weaponID = dt.itemData[i, DLDH.IT_WE];
                    if ((dt.weaponData[weaponID, DLDH.WE_EQ_FLG] & (1 << _charID)) == 0) { break; }
                    return true;
                }
            case 6:
                {
                    if (dt.itemData[i, DLDH.IT_KIND] < 6) { break; }
                    if (dt.itemData[i, DLDH.IT_KIND] >= 7) { break; }
                    int weaponID = dt.itemData[i, DLDH.IT_WE];
                    if ((dt.weaponData[weaponID, DLDH.WE_EQ_FLG] & (1 << _charID)) == 0) { break; }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the equip list for the character in I_EQUIP_CHAR_ID, listing kind 5 items for the AT
    /// slot or kind 6 for DF. The current item is shown on the left and the right side starts
    /// empty.
    /// </summary>
    private void UIEquipSetting()
    {
        ScrollWeaponList list = ui.GetUIChild<ScrollWeaponList>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content");
        list.CharaID = exData[I_EQUIP_CHAR_ID];
        list.CreateList((isEx[IS_EQ_AT]) ? 5 : 6);
        UIEquipEffText((isEx[IS_EQ_AT]) ?
            dt.dataChara[exData[I_EQUIP_CHAR_ID]][2] : dt.dataChara[exData[I_EQUIP_CHAR_ID]][3],
            "PlayerSpace/Player1/PreEquip/");
        UIEquipEffText(-1, "PlayerSpace/Player1/NexEquip/");

        // The list selection stays -1 until a delayed callback, one frame later, sets the start
        // entry and previews it. A -1 result leaves nothing selected.
        exData[I_EQUIP_LIST_ID] = -1;
        StartCoroutine(Util.DelayMethodFrame(1,
            () =>
            {
                exData[I_EQUIP_LIST_ID] = SetInitListStartSelect(list, null);
                if (exData[I_EQUIP_LIST_ID] != -1)
                {
                    EquipListSelect(exData[I_EQUIP_LIST_ID], -1);
                }
            }));
        EquipChangeHpText.text = string.Empty;
        EquipChangeAtText.text = string.Empty;
        EquipChangeDfText.text = string.Empty;

        // The arrow restarts at frame 0, with the next flip ArrowAnimSpeed seconds ahead.
        exData[I_ARROW_ANIM_COUNT] = 0;
        EquipArrowImg.sprite = ArrowSprite[exData[I_ARROW_ANIM_COUNT]];
        exDataf[F_ARROW_ANIM] = Time.realtimeSinceStartup + ArrowAnimSpeed;

        hardKey.SetGroup(eHardKeyButtonKind.Menu_Weapn_List, 0, false, true, true);
    }
    private Image EquipArrowImg
    {
        get
        {
            if (___equipArrowImg == null)
            {
                ___equipArrowImg = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/Arrow");
            }
            return ___equipArrowImg;
        }
    }
    private Text EquipChangeHpText
    {
        get
        {
            if (___equipChangeHpText == null)
            {
                ___equipChangeHpText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/HPChange");
            }
            return ___equipChangeHpText;
        }
    }
    private Text EquipChangeAtText
    {
        get
        {
            if (___equipChangeAtText == null)
            {
                ___equipChangeAtText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/ATChange");
            }
            return ___equipChangeAtText;
        }
    }
    private Text EquipChangeDfText
    {
        get
        {
            if (___equipChangeDfText == null)
            {
                ___equipChangeDfText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/DFChange");
            }
            return ___equipChangeDfText;
        }
    }

    /// <summary>
    /// Builds an effect label such as "AT + 5". Id 19 means no ability and returns
    /// WeaponAbilityNonSetText, and ids 0 and 1 both read HP. An id not listed gives an empty
    /// label, so the text starts with " + ".
    /// </summary>
    private string GetEquipEffectString(int _id, int _value)
    {
        string str = string.Empty;
        switch (_id)
        {
        case 19:
            return WeaponAbilityNonSetText;
        case 0:
        case 1:
            str = "HP";
            break;
        case 2:
            str = "AT";
            break;
        case 3:
            str = "DF";
            break;
        case 4:
            str = "クリティカル率";
            break;
        case 5:
            str = "コンボ率";
            break;
        case 6:
            str = "回避率";
            break;
        case 8:
            str = "成長値";
            break;
        case 9:
            str = "毒耐性";
            break;
        case 10:
            str = "やけど耐性";
            break;
        case 11:
            str = "猛毒耐性";
            break;
        case 12:
            str = "転倒耐性";
            break;
        case 13:
            str = "麻痺耐性";
            break;
        case 14:
            str = "睡眠耐性";
            break;
        case 15:
            str = "凍結耐性";
            break;
        case 16:
            str = "沈黙耐性";
            break;
        case 17:
            str = "弱化耐性";
            break;
        case 18:
            str = "呪い耐性";
            break;
        }
        return str + " + " + _value;
    }

    /// <summary>
    /// _id is an item id, or -1 for an empty side, which hides the icon and shows the placeholder
    /// texts. The AT or DF slot icon is shown according to IS_EQ_AT.
    /// </summary>
    private void UIEquipEffText(int _id, string _path)
    {
        string name = string.Empty;
        string value = string.Empty;
        string effect = string.Empty;

        Image img = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "Icon");
        if (_id == -1)
        {
            name = NonEquipText;
            value = NonEquipValueText;
            effect = WeaponAbilityNonSetText;
            img.color = new Color(1, 1, 1, 0);
        }
        else
        {
            int weaponID = dt.itemData[_id, DLDH.IT_WE];
            name = dt.itemStr[_id, DLDH.IT_STR_NAME];
            // The value is the weapon's first stat amount; the effect is built from its second
            // stat kind and amount.
            value = dt.weaponData[weaponID, DLDH.WE_ST_VA_0].ToString();
            effect = GetEquipEffectString(dt.weaponData[weaponID, DLDH.WE_ST_1], dt.weaponData[weaponID, DLDH.WE_ST_VA_1]);
            img.color = new Color(1, 1, 1, 1);
            img.sprite = GetWeaponSprite(_id);
        }
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "Name").text = name;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "Value").text = value;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "Effect").text = effect;
        if (isEx[IS_EQ_AT])
        {
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "ATIcon").color = new Color(1, 1, 1, 1);
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "DFIcon").color = new Color(1, 1, 1, 0);
        }
        else
        {
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "DFIcon").color = new Color(1, 1, 1, 1);
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Menu_Equip, _path + "ATIcon").color = new Color(1, 1, 1, 0);
        }
    }
    private void UIEquipRelease()
    {
        ui.GetUIChild<ScrollWeaponList>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content").RemoveList();
    }
    /// <summary>
    /// Moves the highlight from the old entry to the new one, then refreshes the right-hand preview
    /// and the change arrows.
    /// </summary>
    private void EquipListSelect(int _newID, int _oldID)
    {
        exData[I_EQUIP_LIST_ID] = _newID;
        SetListSelectImageData(ui.GetUIChild<ScrollWeaponList>(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content"), exData[I_EQUIP_LIST_ID], _oldID, null);
        UIEquipEffText(exData[I_EQUIP_LIST_ID], "PlayerSpace/Player1/NexEquip/");
        EquipStatusChangeText();
    }
    /// <summary>
    /// Compares the weapon equipped in the current slot (-1 when empty) with the selected item's
    /// weapon, once for stat pair 1 and once for pair 3. The second call may overwrite a text set
    /// by the first when both touch the same stat.
    /// </summary>
    private void EquipStatusChangeText()
    {
        int now = -1;
        int nex = -1;
        EquipChangeHpText.text = string.Empty;
        EquipChangeAtText.text = string.Empty;
        EquipChangeDfText.text = string.Empty;
        if (isEx[IS_EQ_AT])
        {
            // The current weapon id is read through itemData's IT_WE column, or stays -1 when the
            // slot holds nothing.
            now = (dt.dataChara[exData[I_EQUIP_CHAR_ID]][2] == -1) ? -1 : dt.itemData[dt.dataChara[exData[I_EQUIP_CHAR_ID]][2], DLDH.IT_WE];
        }
        else
        {
            now = (dt.dataChara[exData[I_EQUIP_CHAR_ID]][3] == -1) ? -1 : dt.itemData[dt.dataChara[exData[I_EQUIP_CHAR_ID]][3], DLDH.IT_WE];
        }
        // The selected list entry is an item id, turned into its weapon id the same way.
        nex = dt.itemData[exData[I_EQUIP_LIST_ID], DLDH.IT_WE];
        EquipStatusChangeText(1, now, nex);
        EquipStatusChangeText(3, now, nex);
    }
    /// <summary>
    /// Column target holds a stat kind and column value holds its amount (columns 1/2 or 3/4). When
    /// both weapons share a kind, one text shows the difference: AT 10 to AT 15 gives ↑5. Otherwise
    /// the old kind loses its whole amount and the new kind gains its own: HP 20 to AT 8 gives HP
    /// ↓20 and AT ↑8. A zero change leaves the text as the caller cleared it, and kinds outside 0–3
    /// show nothing.
    /// </summary>
    private void EquipStatusChangeText(int _num, int _now, int _new)
    {
        int target = (_num == 1) ? 1 : 3;
        int value = (_num == 1) ? 2 : 4;
        int calc_1 = 0;
        int calc_2 = 0;
        Text text = null;
        Text text_2 = null;
        if (_now != -1 && dt.weaponData[_now, target] == dt.weaponData[_new, target])
        {
            switch (dt.weaponData[_now, target])
            {
            case 0:
            case 1:
                {
                    text = EquipChangeHpText;
                    break;
                }
            case 2:
                {
                    text = EquipChangeAtText;
                    break;
                }
            case 3:
                {
                    text = EquipChangeDfText;
                    break;
                }
            }
            calc_1 = dt.weaponData[_new, value] - dt.weaponData[_now, value];
        }
        else
        {
            switch ((_now == -1) ? -1 : dt.weaponData[_now, target])
            {
            case 0:
            case 1:
                {
                    text = EquipChangeHpText;
                    break;
                }
            case 2:
                {
                    text = EquipChangeAtText;
                    break;
                }
            case 3:
                {
                    text = EquipChangeDfText;
                    break;
                }
            }
            calc_1 = (_now == -1) ? 0 : -dt.weaponData[_now, value];

            switch (dt.weaponData[_new, target])
            {
            case 0:
            case 1:
                {
                    text_2 = EquipChangeHpText;
                    break;
                }
            case 2:
                {
                    text_2 = EquipChangeAtText;
                    break;
                }
            case 3:
                {
                    text_2 = EquipChangeDfText;
                    break;
                }
            }
            calc_2 = dt.weaponData[_new, value];
        }
        if (text != null)
        {
            if (calc_1 > 0)
            {
                text.text = "↑" + calc_1;
                text.color = EquipUpColor;
                // CircleOutline's edge color is switched together with the text color.
                text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipUpEdgeColor;
            }
            else if (calc_1 < 0)
            {
                text.text = "↓" + Mathf.Abs(calc_1);
                text.color = EquipDownColor;
                text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipDownEdgeColor;
            }
        }
        if (text_2 != null)
        {
            if (calc_2 > 0)
            {
                text_2.text = "↑" + calc_2;
                text_2.color = EquipUpColor;
                text_2.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipUpEdgeColor;
            }
            else if (calc_2 < 0)
            {
                text_2.text = "↓" + Mathf.Abs(calc_2);
                text_2.color = EquipDownColor;
                text_2.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipDownEdgeColor;
            }
        }
    }

    /// <summary>
    /// Public hook for animations to register themselves; registration order fixes which party slot
    /// each one animates.
    /// </summary>
    public void SetAnimationList(DirectionalAnimation _anim)
    {
        AnimList.Add(_anim);
    }

    /// <summary>
    /// Advances every animation by the frame delta, then copies each one's current down-facing
    /// frame into the images. Image j of a normal group takes AnimList[j], and every image of the
    /// equip group takes the slot in I_EQUIP_ANIM_CHAR_ID.
    /// </summary>
    private void UpdateAnimList()
    {
        int len = AnimList.Count;
        for (int i = 0; i < len; i++)
        {
            AnimList[i].UpdateAnim(Time.deltaTime);
        }

        len = AnimCharList.Count;
        for (int i = 0; i < len; i++)
        {
            int len_2 = AnimCharList[i].Count;
            for (int j = 0; j < len_2; j++)
            {
                if (i == exData[I_EQUIP_ANIM_INDEX])
                {
                    AnimCharList[i][j].sprite = GetAnimSprite(exData[I_EQUIP_ANIM_CHAR_ID]);
                }
                else
                {
                    AnimCharList[i][j].sprite = GetAnimSprite(j);
                }
            }
        }
    }

    private Sprite GetAnimSprite(int _index)
    {
        // Returns the down-facing frame of AnimList[_index]; the index must be below
        // AnimList.Count.
        return AnimList[_index].GetCurrentSprite(eAnimDir.Down);
    }

    /// <summary>
    /// Flips to the next arrow frame once realtime passes the stored time, wrapping to 0 after the
    /// last sprite, and schedules the next flip ArrowAnimSpeed later.
    /// </summary>
    private void ArrowAnimation()
    {
        if (exDataf[F_ARROW_ANIM] > Time.realtimeSinceStartup) { return; }
        ++exData[I_ARROW_ANIM_COUNT];
        if (exData[I_ARROW_ANIM_COUNT] >= ArrowSprite.Length)
        {
            exData[I_ARROW_ANIM_COUNT] = 0;
        }
        EquipArrowImg.sprite = ArrowSprite[exData[I_ARROW_ANIM_COUNT]];
        exDataf[F_ARROW_ANIM] = Time.realtimeSinceStartup + ArrowAnimSpeed;
    }

    //Turn//
    private bool TurnTop()
    {
        // Top screen. Play time and stars are refreshed every frame. Clicks come from
        // GetButtonEventUnique, and hard-key input can override them: B means back, left and right
        // move between group images, and the selected image decides what up, down, A, L and R do.
        SetPlayTime();
        SetStar();
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        if (hardKey.IsCheckEnable())
        {
            if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                ub = UserUI.eButtonUniquType.Back;
            }
            else
            {
                // The image number before any move is kept so the button cursor of the image being
                // left can be reset.
                int old = hardKey.GetGroupImageNumber();
                bool isMoveGroup = false;
                // Stick right moves the group image by -1 and stick left by +1.
                if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
                {
                    hardKey.MoveGroup(-1, 1, true, true, -1);
                    isMoveGroup = true;
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
                {
                    hardKey.MoveGroup(1, 1, true, true, -1);
                    isMoveGroup = true;
                }
                else
                {
                    switch (hardKey.GetGroupImageNumber())
                    {
                    // Image 0 is the button column: up and down step through it, and A takes the
                    // focused button's type.
                    case 0:
                        if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                        {
                            hardKey.MoveGroup(-1, 0, false, true, -1);
                        }
                        else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                        {
                            hardKey.MoveGroup(1, 0, false, true, -1);
                        }
                        else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                        {
                            ub = hardKey.GetGroupButtonType();
                        }
                        break;
                    // Image 1 is the chapter area. R and L page through chapters; otherwise the
                    // stick scrolls the log, moving the content by -(axis y × ScrollSpeedRate).
                    case 1:
                        if (hardKey.GetInputKey(eHardKeyKind.R, eHardKeyInput.Down))
                        {
                            ub = UserUI.eButtonUniquType.Menu_Chapter_Right;
                        }
                        else if (hardKey.GetInputKey(eHardKeyKind.L, eHardKeyInput.Down))
                        {
                            ub = UserUI.eButtonUniquType.Menu_Chapter_Left;
                        }
                        else
                        {
                            hardKey.CreateAxisVector();
                            ChapterScroll.anchoredPosition = new Vector2(ChapterScroll.anchoredPosition.x,
                                ChapterScroll.anchoredPosition.y - (hardKey.GetAxisVector().y * hardKey.ScrollSpeedRate));
                        }
                        break;
                    }
                }
                if (isMoveGroup)
                {
                    if (old != hardKey.GetGroupImageNumber())
                    {
                        // Leaving image 0 clears its button cursor, and leaving image 1 rebuilds
                        // the top button group at its first entry.
                        switch (old)
                        {
                        case 0:
                            {
                                hardKey.InitGroupButton();
                                break;
                            }
                        case 1:
                            {
                                hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 0, false, true, true);
                                break;
                            }
                        }
                    }
                }
            }
        }
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                // Only a flag is set here; IsCheckSceneChange on the next frame starts the return
                // to the field.
                isEx[IS_CHANGE_FIELD] = true;
                break;
            }
        case UserUI.eButtonUniquType.Menu_Config:
            {
                ChangeTopToConfig();
                break;
            }
        case UserUI.eButtonUniquType.Menu_Chapter_Left:
        case UserUI.eButtonUniquType.Menu_Chapter_Right:
            {
                // Left steps -1 and right steps +1; UIChapterDataSetting wraps past either end.
                int step = 1;
                if (ub == UserUI.eButtonUniquType.Menu_Chapter_Left)
                {
                    step = -1;
                }
                UIChapterDataSetting(exData[I_NOW_CH] + step);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Recovary:
            {
                // Recovery overlays the top page, which stays active but has its buttons disabled.
                exData[I_TURN_STATE] = TURN_RECOVARY;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Recovary, true);
                UIRecovarySetting();
                UITopButtonState(false);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Status:
            {
                exData[I_TURN_STATE] = TURN_STATUS;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, true);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Top, false);
                UIStatusSetting(UserUI.eUIKind.Canvas_Menu_Status);
                hardKey.InitGroupButton();
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Status_Sel, 0, false, true, true);
                break;
            }
        }
        return true;
    }
    /// <summary>
    /// Opens config and fills the sliders from the stored volumes. The listeners are attached on
    /// first access, so these assignments also pass through dt whenever the value changes.
    /// </summary>
    private void ChangeTopToConfig()
    {
        exData[I_TURN_STATE] = TURN_CONFIG;
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Config, true);
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Top, false);
        BgmSlider.value = dt.SysBgmVol;
        SeSlider.value = dt.SysSeVol;
        SetVersion();
        hardKey.InitGroupButton();
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Sel, 0, false, true, true);
    }
    /// <summary>
    /// isEx[IS_VERSION_TYPE] toggles the text between the application version and a fixed string.
    /// </summary>
    private void SetVersion()
    {
        if (!isEx[IS_VERSION_TYPE])
        {
            VersionText.text = "Ver " + Application.version;
        }
        else
        {
            VersionText.text = "2017/12/13\n17:45";
        }
    }
    /// <summary>
    /// Lazy lookup that also attaches the change listener. It runs only while the cache is null, so
    /// the listener is added once per cached slider.
    /// </summary>
    private Slider BgmSlider
    {
        get
        {
            if (___bgmSlider == null)
            {
                ___bgmSlider = ui.GetUIChild<Slider>(UserUI.eUIKind.Canvas_Menu_Config, "Window/SliderSpace/BgmVol/Slider");
                ___bgmSlider.onValueChanged.AddListener(v => { dt.SysBgmVol = v; dt.UpdateSysBgm(); });
            }
            return ___bgmSlider;
        }
    }
    private Slider SeSlider
    {
        get
        {
            if (___seSlider == null)
            {
                ___seSlider = ui.GetUIChild<Slider>(UserUI.eUIKind.Canvas_Menu_Config, "Window/SliderSpace/SeVol/Slider");
                ___seSlider.onValueChanged.AddListener(v => { dt.SysSeVol = v; dt.UpdateSysSe(); });
            }
            return ___seSlider;
        }
    }
    /// <summary>
    /// The map and pad alpha listeners only store the value in dt, while the volume sliders also
    /// call an update method.
    /// </summary>
    private Slider MapSlider
    {
        get
        {
            if (___mapSlider == null)
            {
                ___mapSlider = ui.GetUIChild<Slider>(UserUI.eUIKind.Canvas_Menu_DeepConfig, "Window/ScrollView/Viewport/Content/MapAlpha/Slider");
                ___mapSlider.onValueChanged.AddListener(v => dt.SysMapAlpha = v);
            }
            return ___mapSlider;
        }
    }
    private Slider PadSlider
    {
        get
        {
            if (___padSlider == null)
            {
                ___padSlider = ui.GetUIChild<Slider>(UserUI.eUIKind.Canvas_Menu_DeepConfig, "Window/ScrollView/Viewport/Content/PadAlpha/Slider");
                ___padSlider.onValueChanged.AddListener(v => dt.SysPadAlpha = v);
            }
            return ___padSlider;
        }
    }

    /// <summary>
    /// Config screen. While the title confirmation is open, left and right move between yes and no,
    /// A reads the chosen answer and B answers no. Yes raises IS_CHANGE_TITLE; no closes the dialog
    /// and refocuses button entry 6.
    /// </summary>
    private bool TurnConfig()
    {
        if (isEx[IS_CHECK_TITLE])
        {
            if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(1, 0, false, true, -1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(-1, 0, false, true, -1);
            }

            bool yes = false;
            bool ev = false;
            if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                ev = hardKey.GetGroupButtonYesNo(ref yes);
            }
            else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                ev = true;
                yes = false;
            }

            if (ev || ui.IsButtonEventYesNo(ref yes))
            {
                if (yes)
                {
                    isEx[IS_CHANGE_TITLE] = true;
                }
                else
                {
                    isEx[IS_CHECK_TITLE] = false;
                    ui.SetUIChildActive(UserUI.eUIKind.Canvas_Menu_Config, "CheckTitleBack", false);
                    hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button, 6, false, true, true);
                }
            }
            return true;
        }
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        
        if (hardKey.IsCheckEnable())
        {
            // Rows 0 and 1 are the BGM and SE sliders, and rows 2 and up are buttons. A on a
            // slider row enters adjust mode. A on a button row takes its type and saves both group
            // cursors for later restore.
            if (!hardKey.GetGroupImageSelect())
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    ub = UserUI.eButtonUniquType.Back;
                }
                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                {
                    if (hardKey.GetGroupImageNumber() < 2)
                    {
                        hardKey.SetGroupImageSelect(true);
                    }
                    else
                    {
                        ub = hardKey.GetGroupButtonType();
                        hardKey.SetGroupSave(0);
                        hardKey.SetGroupSave(1);
                    }
                }
                else
                {
                    int oldRow = hardKey.GetGroupImageNumber();
                    bool isMove = false;
                    if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                    {
                        hardKey.MoveGroup(-1, 1, false, true, -1);
                        isMove = true;
                    }
                    else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                    {
                        hardKey.MoveGroup(1, 1, false, true, -1);
                        isMove = true;
                    }
                    // Entering a button row builds the button group at that row, and moving from a
                    // button row back to a slider row clears it.
                    if (isMove)
                    {
                        int newRow = hardKey.GetGroupImageNumber();
                        if (newRow >= 2)
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button, newRow, false, true, true);
                        }
                        else if (oldRow >= 2)
                        {
                            hardKey.InitGroupButton();
                        }
                    }
                }
            }
            else
            {
                // In adjust mode, A or B leaves it; otherwise the stick's x × SliderSpeedRate is
                // added to the slider of the current row.
                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)
                    || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(false);
                }
                else
                {
                    hardKey.CreateAxisVector();
                    float vecBuf = hardKey.GetAxisVector().x * hardKey.SliderSpeedRate;
                    switch (hardKey.GetGroupImageNumber())
                    {
                    case 0:
                        {
                            BgmSlider.value += vecBuf;
                            break;
                        }
                    case 1:
                        {
                            SeSlider.value += vecBuf;
                            break;
                        }
                    }
                }
            }
        }

        switch (ub)
        {
        case UserUI.eButtonUniquType.Menu_Version:
            {
                isEx[IS_VERSION_TYPE] = !isEx[IS_VERSION_TYPE];
                SetVersion();
                break;
            }
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_TOP;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Config, false);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Top, true);
                // ProcAutoSave is called with these arguments before returning to the top, where
                // focus lands on top button entry 2.
                dt.ProcAutoSave(-1, 0, 0, false);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel, 0, false, true, true);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 2, false, true, true);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Eula:
            {
                SingletonMonoBehaviour<EulaLib>.Instance.Show();
                break;
            }
        case UserUI.eButtonUniquType.Menu_TitleBack:
            {
                // Returning to the title is not immediate: a confirmation dialog opens, and it is
                // handled at the top of this method on later frames.
                isEx[IS_CHECK_TITLE] = true;
                ui.SetUIChildActive(UserUI.eUIKind.Canvas_Menu_Config, "CheckTitleBack", true);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_TitleBack, 0, false, true, true);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Help:
            {
                exData[I_TURN_STATE] = TURN_HELP_SELECT;
                ui.SetUIActive(UserUI.eUIKind.Canvas_HelpSelect, true);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Help, 0, false, true, true);
                break;
            }
        case UserUI.eButtonUniquType.Menu_DeppSetting:
            {
                ChangeDeepConfig();
                break;
            }
        case UserUI.eButtonUniquType.Menu_Otoiawase:
            {
                OtoiawaseCtrl.OtoiawaseProc();
                break;
            }
        }
        return true;
    }
    /// <summary>
    /// Created with new on first use and kept for later presses.
    /// </summary>
    private Otoiawase OtoiawaseCtrl
    {
        get
        {
            if (___otoiawaseCtrl == null)
            {
                ___otoiawaseCtrl = new Otoiawase();
            }
            return ___otoiawaseCtrl;
        }
    }

    private HardKeyManager hardKey
    {
        get
        {
            if (___hardKey == null)
            {
                ___hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
            }
            return ___hardKey;
        }
    }

    private Text VersionText
    {
        get
        {
            if (___versionText == null)
            {
                ___versionText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Menu_Config, "Window/Version/Text");
            }
            return ___versionText;
        }
    }

    /// <summary>
    /// Recovery window: hard-key B is back, left and right move across the buttons, and A presses
    /// the focused one.
    /// </summary>
    private bool TurnRecovary()
    {
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        if (hardKey.IsCheckEnable())
        {
            if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                ub = UserUI.eButtonUniquType.Back;
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(1, 0, false, true, -1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(-1, 0, false, true, -1);
            }
            else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                ub = hardKey.GetGroupButtonType();
            }
        }

        // sub is the item cost. It stays -1 for back and for hero recovery, so RecovaryProc is not
        // run for them below.
        int sub = -1;
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                ChangeRecovaryToTop();
                break;
            }
        case UserUI.eButtonUniquType.Menu_Recovary_Signle:
            {
                // The single use adds the amount fixed when the window opened; the cost is taken
                // after the switch.
                sub = RecovarySingleItemCount;

                //HPを回復
                dt.SetPartyHp(dt.GetPartyHP() + exData[I_SINGLE_REC_VALUE]);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Recovary_All:
            {
                sub = RecovaryAllItemCount;

                //HPを回復
                dt.SetPartyHp(dt.GetPartyMaxHP());
                // Full recovery returns to the top first. RecovaryProc then charges the cost,
                // refreshes both HP views and finds HP at max.
                ChangeRecovaryToTop();
                break;
            }
        case UserUI.eButtonUniquType.Menu_Recovary_Hero:
            {
                // Hero recovery goes through a consume dialog. Its callback heals fully and runs
                // RecovaryProc with a cost of zero, so only the displays, the sound and the return
                // to the top happen.
                Evt.SetConsumeUI(false, 2, RecovaryHeroCount, 31,
                () =>
                {
                    dt.SetPartyHp(dt.GetPartyMaxHP());
                    RecovaryProc(0);
                    SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_STAR_REC, -1, true);
                },null);
                break;
            }
        }
        if (sub > 0)
        {
            RecovaryProc(sub);
        }
        return true;
    }
    //回復用共通
    private void RecovaryProc(int _sub)
    {
        // Shared tail of every recovery: charge the cost, update the button states and both HP
        // views, play the recovery sound, and go back to the top once HP is full.
        SetRecovaryItem(-_sub);
        //チェック
        UIRecovaryButtonState(
            GetRecovaryItem(),
            dt.GetPartyHP() < dt.GetPartyMaxHP());
        //HP ステータス
        UIPlayerSpaceSettingHP();
        UIRecovarySettingHp();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.RecovarySe));
        if (dt.GetPartyHP() >= dt.GetPartyMaxHP())
        {
            ChangeRecovaryToTop();
        }
    }
    /// <summary>
    /// Closes recovery, re-enables the top buttons, redraws the item count and puts hard-key focus
    /// on top button entry 0.
    /// </summary>
    private void ChangeRecovaryToTop()
    {
        exData[I_TURN_STATE] = TURN_TOP;
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Recovary, false);
        UITopButtonState(true);
        SetRecovaryItemCount(GetRecovaryItem());
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 0, false, true, true);
    }
    /// <summary>
    /// Status screen. setID is the party slot, taken from the clicked button group or, when A is
    /// pressed in button mode, from the hard-key panel. Hard-key navigation has two levels: first a
    /// panel is chosen on a two-column grid (left/right ±1, up/down ±2), then A opens that panel's
    /// own button group, Menu_Status_Sel_0 plus the panel number.
    /// </summary>
    private bool TurnStatus()
    {
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        int setID = ui.ButtonGroup;
        if (hardKey.IsCheckEnable())
        {
            if (!hardKey.GetGroupImageSelect())
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    ub = UserUI.eButtonUniquType.Back;
                }
                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(true);
                    hardKey.SetGroup(eHardKeyButtonKind.Menu_Status_Sel_0 + hardKey.GetGroupImageNumber(), 0, false, true, true);
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
                {
                    hardKey.MoveGroup(1, 1, false, true, -1);
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
                {
                    hardKey.MoveGroup(-1, 1, false, true, -1);
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                {
                    hardKey.MoveGroup(-2, 1, false, true, -1);
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                {
                    hardKey.MoveGroup(2, 1, false, true, -1);
                }
            }
            else
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(false);
                    hardKey.InitGroupButton();
                }
                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                {
                    // Both group cursors are saved before leaving, so ChangeEquipToStatus or the
                    // skill list's back can restore them.
                    hardKey.SetGroupSave(0);
                    hardKey.SetGroupSave(1);
                    ub = hardKey.GetGroupButtonType();
                    setID = hardKey.GetGroupImageNumber();
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                {
                    hardKey.MoveGroup(-1, 0, false, true, -1);
                }
                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                {
                    hardKey.MoveGroup(1, 0, false, true, -1);
                }
            }
        }
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_TOP;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, false);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Top, true);
                UIPlayerSpaceSettingHP();
                SetRecovaryItemCount(GetRecovaryItem());
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel, 0, false, true, true);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 1, false, true, true);
                break;
            }
        case UserUI.eButtonUniquType.Menu_Status_At:
        case UserUI.eButtonUniquType.Menu_Status_Df:
            {
                // When no owned item fits the slot for this character, a message and the cancel
                // sound play and the screen stays on status.
                if (!IsCheckEquipItem((ub == UserUI.eButtonUniquType.Menu_Status_At) ? 5 : 6,
                    dt.dataParty[setID]))
                {
                    Evt.SetSystemMessage(false, "変更できる装備がありません", true, 0.3f, 0);
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe));
                    break;
                }

                exData[I_TURN_STATE] = TURN_EQUIP;
                exData[I_EQUIP_CHAR_ID] = dt.dataParty[setID];
                isEx[IS_EQUIP_CHECK_BACK] = false;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Equip, true);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, false);
                //ATがONならATが装備画面
                isEx[IS_EQ_AT] = true;
                if (ub == UserUI.eButtonUniquType.Menu_Status_Df)
                {
                    isEx[IS_EQ_AT] = false;
                }
                // The equip canvas' Player1 panel is filled with slot setID and its character
                // before the list is built. UIEquipSetting reads I_EQUIP_CHAR_ID and IS_EQ_AT,
                // which are set just above.
                UIStatusSetting(UserUI.eUIKind.Canvas_Menu_Equip, setID, exData[I_EQUIP_CHAR_ID]);
                UIEquipSetting();
                break;
            }
        case UserUI.eButtonUniquType.Menu_Status_Sk:
            {
                exData[I_SKILL_LIST_ID] = -1;
                exData[I_SKILL_LIST_CHARA_ID] = dt.dataParty[setID];
                exData[I_SKILL_LIST_CHARA_NUM] = setID;

                // OnSkillList is given the exData slot for the list selection; when it returns
                // false, the state stays on status.
                if (!OnSkillList(I_SKILL_LIST_ID, false, exData[I_SKILL_LIST_CHARA_ID], exData[I_SKILL_LIST_CHARA_NUM], false))
                {
                    break;
                }
                exData[I_TURN_STATE] = TURN_SKILL_LIST;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, false);
                break;
            }
        }
        return true;
    }
    /// <summary>
    /// Frees the weapon list, swaps canvases, redraws every status panel so a new item shows, and
    /// restores the saved cursors.
    /// </summary>
    private void ChangeEquipToStatus()
    {
        exData[I_TURN_STATE] = TURN_STATUS;
        UIEquipRelease();
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Equip, false);
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, true);
        UIStatusSetting(UserUI.eUIKind.Canvas_Menu_Status);
        hardKey.ResotreGroupSave(0);
        hardKey.ResotreGroupSave(1);
    }
    /// <summary>
    /// Equip screen, where the arrow animates every frame. Choosing takes two steps: picking a
    /// different entry previews it, and picking the previewed entry again writes it to the
    /// character's AT or DF slot and returns to status.
    /// </summary>
    private bool TurnEquip()
    {
        ArrowAnimation();
        // While the back-confirm dialog is open it takes all input, and yes returns to status.
        if (isEx[IS_EQUIP_CHECK_BACK])
        {
            bool yes = false;
            if (ui.IsButtonEventYesNo(ref yes))
            {
                isEx[IS_EQUIP_CHECK_BACK] = false;
                ui.SetUIChildActive(UserUI.eUIKind.Canvas_Menu_Equip, "BackCheck", false);
                if (yes)
                {
                    ChangeEquipToStatus();
                }
            }
            return true;
        }
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            ub = UserUI.eButtonUniquType.Back;
        }
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                ChangeEquipToStatus();
                break;
            }
        default:
            {
                int next = ui.GetButtonEventSelect();
                if (hardKey.IsCheckEnable())
                {
                    // With hard keys, the cursor entry is previewed when it differs from the
                    // current one, and A confirms the current one. For example, with current 3 and
                    // cursor 5, entry 5 is previewed; pressing A then gives 5 again and equips it.
                    next = hardKey.GetGroupButtonSelNumber();
                    if (exData[I_EQUIP_LIST_ID] == next)
                    {
                        next = -1;
                    }
                    if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                    {
                        next = exData[I_EQUIP_LIST_ID];
                    }
                }
                if (next < 0) { break; }
                if (exData[I_EQUIP_LIST_ID] != next)
                {
                    EquipListSelect(next, exData[I_EQUIP_LIST_ID]);
                }
                else
                {
                    if (isEx[IS_EQ_AT])
                    {
                        dt.dataChara[exData[I_EQUIP_CHAR_ID]][2] = next;
                    }
                    else
                    {
                        dt.dataChara[exData[I_EQUIP_CHAR_ID]][3] = next;
                    }
                    ChangeEquipToStatus();
                }
                break;
            }
        }

        return true;
    }
    //バトルのスキルリストを一部流用
    private bool TurnSkillList()
    {
        // SelectSkillList handles the list itself. Only Back is acted on here, restoring the
        // status canvas and its saved cursors.
        UserUI.eButtonUniquType ub = SelectSkillList(I_SKILL_LIST_ID, false, exData[I_SKILL_LIST_CHARA_ID], false);
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_STATUS;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Status, true);
                hardKey.ResotreGroupSave(0);
                hardKey.ResotreGroupSave(1);
                break;
            }
        }
        return true;
    }
    /// <summary>
    /// Help topic selection on a two-column grid, moved ±2 vertically and ±1 horizontally. A page
    /// number chosen by a click or by A opens that page; -1 means nothing was chosen this frame.
    /// </summary>
    private bool TurnHelpSelect()
    {
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            ub = UserUI.eButtonUniquType.Back;
        }
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_CONFIG;
                ui.SetUIActive(UserUI.eUIKind.Canvas_HelpSelect, false);
                // Back from the topic list returns to config with focus on button entry 3.
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button, 3, false, true, true);
                break;
            }
        }
        int page = ui.GetButtonEventSelect();
        if (hardKey.IsCheckEnable())
        {
            if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
            {
                hardKey.MoveGroup(-2, 0, false, true, -1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
            {
                hardKey.MoveGroup(2, 0, false, true, -1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(1, 0, false, true, -1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(-1, 0, false, true, -1);
            }
            else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                page = hardKey.GetGroupButtonSelNumber();
                // The cursor is saved so that back from the page returns to this topic.
                hardKey.SetGroupSave(0);
            }
        }
        if (page < 0) { return true; }
        exData[I_HELP_PAGE] = page;
        exData[I_TURN_STATE] = TURN_HELP_PAGE;
        ui.SetUIActive(UserUI.eUIKind.Canvas_HelpPage, true);
        ui.SetUIActive(UserUI.eUIKind.Canvas_HelpSelect, false);
        LoadHelpPage();
        return true;
    }
    /// <summary>
    /// Help page: the stick scrolls the content by axis y × ScrollSpeedRate, and B returns to the
    /// topic list with the saved cursor.
    /// </summary>
    private bool TurnHelpPage()
    {
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        if (hardKey.IsCheckEnable())
        {
            if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                ub = UserUI.eButtonUniquType.Back;
            }
            else
            {
                hardKey.CreateAxisVector();
                HelpContent.anchoredPosition = new Vector2(HelpContent.anchoredPosition.x,
                    HelpContent.anchoredPosition.y - (hardKey.GetAxisVector().y * hardKey.ScrollSpeedRate));
            }
        }

        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_HELP_SELECT;
                ui.SetUIActive(UserUI.eUIKind.Canvas_HelpSelect, true);
                ui.SetUIActive(UserUI.eUIKind.Canvas_HelpPage, false);
                hardKey.ResotreGroupSave(0);
                break;
            }
        }
        return true;
    }
    /// <summary>
    /// Opens the deep settings: the sliders take the stored alphas, and each button row lights its
    /// stored choice.
    /// </summary>
    private void ChangeDeepConfig()
    {
        exData[I_TURN_STATE] = TURN_DEEP_CONFIG;
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Config, false);
        ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_DeepConfig, true);

        MapSlider.value = dt.SysMapAlpha;
        PadSlider.value = dt.SysPadAlpha;
        SetButtonLight(0, GetDeepConfigSelNumber(0));
        SetButtonLight(1, GetDeepConfigSelNumber(1));
        SetButtonLight(2, GetDeepConfigSelNumber(2));
        SetButtonLight(3, GetDeepConfigSelNumber(3));
        SetButtonLight(4, GetDeepConfigSelNumber(4));
        SetButtonLight(5, GetDeepConfigSelNumber(5));

        // The hard-key row is shown only when a hard-key device is present. childCount includes
        // inactive children, so childCorrection removes the hidden row from the count; with 8 rows
        // and that row hidden, the height is 7 × row height.
        int childCorrection = 0;
        // HKButtonImg's grandparent is taken as the hard-key row object.
        GameObject obj = HKButtonImg[0].transform.parent.parent.gameObject;
        bool keyActive = hardKey.IsCheckHardKeyDevice();
        if (obj.activeInHierarchy)
        {
            if (!keyActive)
            {
                obj.SetActive(false);
                --childCorrection;
            }
        }
        else
        {
            --childCorrection;
            if (keyActive)
            {
                obj.SetActive(true);
                ++childCorrection;
            }
        }

        // The row height comes from DCContentSize, which is the grid cell height plus spacing.
        DCScrollContent.sizeDelta = new Vector2(DCScrollContent.sizeDelta.x,
                    DCContentSize * (DCScrollContent.transform.childCount + childCorrection));
        // Hard-key focus starts on the first deep-setting row.
        hardKey.InitGroupButton();
        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_Sel, 0, false, true, true);
    }
    /// <summary>
    /// Maps a setting kind to the index of its lit button. Boolean settings use 0 for on and 1 for
    /// off, kind 5 reads whether hard-key input is enabled, and unknown kinds give -1.
    /// </summary>
    private int GetDeepConfigSelNumber(int _kind)
    {
        switch (_kind)
        {
        case 0:
            {
                return dt.SysPadSize;
            }
        case 1:
            {
                return dt.SysFpsLow ? 0 : 1;
            }
        case 2:
            {
                return dt.SysDirTime;
            }
        case 3:
            {
                return dt.SysTalkTime;
            }
        case 4:
            {
                return dt.SysFCM ? 0 : 1;
            }
        case 5:
            {
                return hardKey.IsCheckEnable() ? 0 : 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// Lights the chosen index and dims the rest; -1 dims every button.
    /// </summary>
    private void SetButtonLight(int _kind, int _sel)
    {
        //変えたいボタンを取得して処理を回す
        Image[] imgs = GetDeepConfigButtonImg(_kind);
        int len = imgs.Length;
        for (int i = 0; i < len; i++)
        {
            if (_sel == i)
            {
                imgs[i].color = ButtonSelectLight;
            }
            else
            {
                imgs[i].color = ButtonOtherLight;
            }
        }
    }

    /// <summary>
    /// Kinds 0–5 follow the same order as GetDeepConfigSelNumber and the settings switch in
    /// TurnDeepConfig.
    /// </summary>
    private Image[] GetDeepConfigButtonImg(int _kind)
    {
        switch (_kind)
        {
        case 0:
            {
                return PadSizeButtonImg;
            }
        case 1:
            {
                return FPSModeButtonImg;
            }
        case 2:
            {
                return DirTimeButtonImg;
            }
        case 3:
            {
                return TalkTimeButtonImg;
            }
        case 4:
            {
                return FCMButtonImg;
            }
        case 5:
            {
                return HKButtonImg;
            }
        }
        return null;
    }

    private RectTransform DCScrollView
    {
        get
        {
            if (___dcScrollView == null)
            {
                ___dcScrollView = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_DeepConfig, "Window/ScrollView");
            }
            return ___dcScrollView;
        }
    }

    private RectTransform DCScrollContent
    {
        get
        {
            if (___dcScrollContent == null)
            {
                ___dcScrollContent = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_DeepConfig, "Window/ScrollView/Viewport/Content");
            }
            return ___dcScrollContent;
        }
    }

    /// <summary>
    /// Measured once from the content's GridLayoutGroup; a cell height of 80 and spacing of 10 give
    /// 90 per row.
    /// </summary>
    private float DCContentSize
    {
        get
        {
            if (___dcContentSize < 0f)
            {
                GridLayoutGroup layoutGroup = DCScrollContent.gameObject.GetComponent<GridLayoutGroup>();
                ___dcContentSize = layoutGroup.cellSize.y + layoutGroup.spacing.y;
            }
            return ___dcContentSize;
        }
    }

    /// <summary>
    /// Deep settings screen. Rows 0 and 1 are the map and pad alpha sliders, and rows 2 to 7 are
    /// button rows for setting kinds 0 to 5, so kind = row - 2.
    /// </summary>
    private bool TurnDeepConfig()
    {
        UserUI.eButtonUniquType ub = ui.GetButtonEventUnique();
        int slideKind = -1;
        int moveSlideKind = -1;
        if (hardKey.IsCheckEnable())
        {
            if (!hardKey.GetGroupImageSelect())
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    ub = UserUI.eButtonUniquType.Back;
                }
                else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                {
                    // A on a button row opens that row's button group with the stored choice
                    // focused. On slider rows the switch matches no case and slideNum is not used.
                    hardKey.SetGroupImageSelect(true);

                    int slideNum = hardKey.GetGroupImageNumber() - 2;
                    slideNum = GetDeepConfigSelNumber(slideNum);

                    switch (hardKey.GetGroupImageNumber())
                    {
                    case 2:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_PadSize, slideNum, false, true, true);
                            break;
                        }
                    case 3:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_FpsMode, slideNum, false, true, true);
                            break;
                        }
                    case 4:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_ChangeDir, slideNum, false, true, true);
                            break;
                        }
                    case 5:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_BattleTalk, slideNum, false, true, true);
                            break;
                        }
                    case 6:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_FCM, slideNum, false, true, true);
                            break;
                        }
                    case 7:
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_HK, slideNum, false, true, true);
                            break;
                        }
                    }
                }
                else
                {
                    int oldRow = hardKey.GetGroupImageNumber();
                    bool isMove = false;
                    if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                    {
                        hardKey.MoveGroup(-1, 1, false, true, -1);
                        isMove = true;
                    }
                    else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                    {
                        hardKey.MoveGroup(1, 1, false, true, -1);
                        isMove = true;
                    }
                    int newRow = hardKey.GetGroupImageNumber();
                    if (isMove && oldRow != newRow)
                    {
                        // Both rects are recentred on world positions so they can be compared in
                        // the same space. view tracks how far the content has been shifted so far.
                        Rect scrollRect = DCScrollView.rect;
                        scrollRect.center = DCScrollView.position;

                        RectTransform selectButton = hardKey.GetGroupImageRect();
                        Rect selButRect = selectButton.rect;
                        selButRect.center = selectButton.position;
                        Vector2 dcScrollBase = DCScrollContent.anchoredPosition;

                        float view = 0;
                        // While the selected row sticks out below or above the viewport, the
                        // content moves one row at a time: up (way 1) when the row's bottom is
                        // below the view, and down otherwise.
                        while (scrollRect.y > (selButRect.y + view)
                                || (selButRect.y + selButRect.height + view) > (scrollRect.y + scrollRect.height))
                        {
                            int way;
                            if (scrollRect.y > (selButRect.y + view))
                            {
                                way = 1;
                            }
                            else
                            {
                                way = -1;
                            }
                            DCScrollContent.anchoredPosition = new Vector2(dcScrollBase.x,
                                DCScrollContent.anchoredPosition.y + (DCContentSize * way));
                            view += DCContentSize * way;
                        }
                    }
                }
            }
            else
            {
                //ImageSelect
                int oldRow = hardKey.GetGroupImageNumber();
                // In select mode, a button row reports its focused button every frame in
                // slideKind, and moveSlideKind gives the row's kind, so the setting below is
                // applied as the cursor moves.
                bool isButtonRow = (hardKey.GetGroupImageNumber() >= 2);
                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)
                    || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(false);
                }
                else if (isButtonRow)
                {
                    if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
                    {
                        hardKey.MoveGroup(1, 0, false, true, -1);
                    }
                    else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
                    {
                        hardKey.MoveGroup(-1, 0, false, true, -1);
                    }
                    slideKind = hardKey.GetGroupButtonSelNumber();
                    moveSlideKind = oldRow - 2;
                }
                else
                {
                    hardKey.CreateAxisVector();
                    float vecBuf = hardKey.GetAxisVector().x * hardKey.SliderSpeedRate;
                    switch (oldRow)
                    {
                    case 0:
                        {
                            MapSlider.value += vecBuf;
                            break;
                        }
                    case 1:
                        {
                            PadSlider.value += vecBuf;
                            break;
                        }
                    }
                }
            }
        }
        switch (ub)
        {
        case UserUI.eButtonUniquType.Back:
            {
                exData[I_TURN_STATE] = TURN_CONFIG;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_Config, true);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Menu_DeepConfig, false);
                // Back returns to config with the selector and the button group both focused on
                // entry 4.
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Sel, 4, false, true, true);
                hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button, 4, false, true, true);
                break;
            }
        }

        // The choice index comes from a clicked button or from the hard-key selection; when there
        // is neither, the method ends here.
        int num = ui.GetButtonEventSelect();
        if (slideKind >= 0)
        {
            num = slideKind;
        }
        if (num < 0)
        {
            return true;
        }

        // The kind comes from the clicked button's group, or from the hard-key row.
        int id = ui.ButtonGroup;
        if (moveSlideKind >= 0)
        {
            id = moveSlideKind;
        }
        SetButtonLight(id, num);
        switch(id)
        {
        case 0:
            {
                dt.SysPadSize = num;
                break;
            }
        case 1:
            {
                // Button 0 means on for the boolean settings.
                dt.SysFpsLow = num == 0 ? true : false;
                dt.UpdateFpsLow();
                break;
            }
        case 2:
            {
                dt.SysDirTime = num;
                break;
            }
        case 3:
            {
                dt.SysTalkTime = num;
                break;
            }
        case 4:
            {
                dt.SysFCM = num == 0 ? true : false;
                dt.UpdateSysFCM();
                break;
            }
        case 5:
            {
                // Turning hard keys on enables processing before building the group focused on row
                // 7, the hard-key row itself. Turning them off clears every group. IsProc is then
                // set in both cases.
                var wasOn = hardKey.IsProc;
                var isOn = num == 0 ? true : false;
                if (wasOn != isOn)
                {
                    if (isOn)
                    {
                        hardKey.IsProc = isOn;
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_Sel, 7, false, true, true);
                    }
                    else
                    {
                        hardKey.InitGroup();
                    }
                }
                hardKey.IsProc = isOn;
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Replaces the help content with a new instance of the chosen page and sizes it to fit its
    /// texts.
    /// </summary>
    private void LoadHelpPage()
    {
        int i = exData[I_HELP_PAGE];
        HelpContent = null;
        foreach (Transform t in HelpPageViewport)
        {
            Destroy(t.gameObject);
        }
        // Destroy is deferred to the end of the frame, so the old children are detached now,
        // leaving only the new page under the viewport.
        HelpPageViewport.DetachChildren();
        HelpPageTitle.text = HelpTitle[i];
        float height = 0;
        HelpContent = (RectTransform)Instantiate(HelpPageContent[i], HelpPageViewport).transform;
        Text[] child = HelpContent.gameObject.GetComponentsInChildren<Text>();
        if (child != null)
        {
            for (int j = 0; j < child.Length; j++)
            {
                // Each text is sized to its preferred size, and height becomes the deepest bottom
                // edge; a text at y -300 with height 120 gives 420.
                child[j].rectTransform.sizeDelta = new Vector2(child[j].preferredWidth, child[j].preferredHeight);
                height = Mathf.Max(height, Mathf.Abs(child[j].rectTransform.anchoredPosition.y - child[j].rectTransform.sizeDelta.y));
            }
        }
        // The ScrollRect is pointed at the new content, because the previous content was
        // destroyed.
        HelpPageScroll.content = HelpContent;
        HelpContent.sizeDelta = new Vector2(HelpContent.sizeDelta.x, height);
    }

    private Transform HelpPageViewport
    {
        get
        {
            if (___helpPageViewport == null)
            {
                ___helpPageViewport = ui.GetUIChild<Transform>(UserUI.eUIKind.Canvas_HelpPage, "Window/ScrollView/Viewport");
            }
            return ___helpPageViewport;
        }
    }

    private Text HelpPageTitle
    {
        get
        {
            if (___helpPageTitle == null)
            {
                ___helpPageTitle = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_HelpPage, "Window/Title");
            }
            return ___helpPageTitle;
        }
    }

    private ScrollRect HelpPageScroll
    {
        get
        {
            if (___helpPageScroll == null)
            {
                ___helpPageScroll = ui.GetUIChild<ScrollRect>(UserUI.eUIKind.Canvas_HelpPage, "Window/ScrollView");
            }
            return ___helpPageScroll;
        }
    }
    private RectTransform HelpContent
    {
        get
        {
            return ___helpContent;
        }
        set
        {
            ___helpContent = value;
        }
    }

    /// <summary>
    /// Content of the chapter log's scroll view, rebuilt by UIChapterDataSetting and scrolled by
    /// TurnTop.
    /// </summary>
    private RectTransform ChapterScroll
    {
        get
        {
            if (___chapterScroll == null)
            {
                ___chapterScroll = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Menu_Top, "ChapterSpace/ScrollSpace/ScrollView/Viewport/Content");
            }
            return ___chapterScroll;
        }
    }
}
