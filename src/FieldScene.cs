using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CreativeSpore.RpgMapEditor;
using UserLibrary;

using AUDIO;
using DataListDataHeader;
using FieldSceneHeader;

/// <summary>
/// フィールド情報
/// </summary>
[DisallowMultipleComponent]
public class FieldScene : BaseScene
{
    #region Constant

    /// <summary>使用する拡張変数の個数.int型</summary>
    const int EX_INT_LEN = 19;
    /// <summary>使用する拡張変数の個数.float型</summary>
    const int EX_FLOAT_LEN = 4;
    /// <summary>使用する拡張変数の個数.bool型</summary>
    const int EX_IS_LEN = 20;
    /// <summary>使用する拡張変数の個数.string型</summary>
    const int EX_STR_LEN = 0;

    /// <summary>ショップ. ショップ用アイテムの個数</summary>
    const int I_SHOP_CH_COUNT = 0;
    /// <summary>ショップ. 現在の金</summary>
    const int I_SHOP_CH_GOLD = 1;
    /// <summary>ショップ. 選択しているアイテムID</summary>
    const int I_SHOP_CH_ID = 2;
    /// <summary>ショップ. 最小</summary>
    const int I_SHOP_CH_MIN = 3;
    /// <summary>ショップ. 最大</summary>
    const int I_SHOP_CH_MAX = 4;
    /// <summary>ショップ. 種類</summary>
    const int I_SHOP_KIND = 5;

    /// <summary>マップ変更.ID</summary>
    const int I_CHANGE_MAP_ID = 7;
    /// <summary>マップ変更.X</summary>
    const int I_CHANGE_MAP_X = 8;
    /// <summary>マップ変更.Y</summary>
    const int I_CHANGE_MAP_Y = 9;
    /// <summary>マップ変更.方向</summary>
    const int I_CHANGE_MAP_DIR = 10;

    /// <summary>ターン.状態</summary>
    const int I_TURN_STATE = 11;

    /// <summary>シーン遷移.シーンの種類</summary>
    const int I_CHANGE_SCENE_KIND = 12;

    /// <summary>チャプター.大</summary>
    const int I_CHAPTER_B_ID = 13;
    /// <summary>チャプター.小</summary>
    const int I_CHAPTER_S_ID = 14;

    /// <summary>ガイドの前フレームのｘ座標</summary>
    const int I_PREV_GUIDE_X = 15;
    /// <summary>ガイドの前フレームのｙ座標</summary>
    const int I_PREV_GUIDE_Y = 16;

    /// <summary>アイテムリスト用ID</summary>
    const int I_ITEM_LIST_ID = 17;

    /// <summary>スター.フラッシュ用の色を選択</summary>
    const int I_TIMER_FLASH_SIGN = 18;

    /// <summary>マップ変更.動き出すまでの時間</summary>
    const int F_MAP_CHANGE_AFTER_WAIT = 0;

    /// <summary>ガイド.エフェクト時間</summary>
    const int F_GUIDE_EFF_TIME = 1;

    /// <summary>スター.フラッシュ用</summary>
    const int F_TIMER_FLASH_TIME = 2;

    /// <summary>メニューボタンのフェードスピード</summary>
    const int F_MENU_BUTTON_FAD = 3;

    /// <summary>ショップ.買うか.</summary>
    const int IS_SHOP = 0;
    /// <summary>ショップ.買う</summary>
    const int IS_SHOP_BUY = 1;
    /// <summary>ショップ.チェック.</summary>
    const int IS_SHOP_CHECK = 2;
    /// <summary>エンカウント状態.</summary>
    const int IS_ENCOUNT = 3;
    /// <summary>メニュー状態.</summary>
    const int IS_MENU = 4;
    /// <summary>ロード中. 重複コール防止フラグ</summary>
    const int IS_LOADING = 5;
    /// <summary>マップ変更中.</summary>
    const int IS_MAP_LOADING = 6;
    /// <summary>マップ変更後.</summary>
    const int IS_MAP_CHANGE_AFTER = 7;
    /// <summary>アイテムリスト</summary>
    const int IS_ITEM_LIST = 8;
    /// <summary>ゼロパッドを上に設定.イベントのPlayer移動終了用</summary>
    const int IS_PAD_ZERO = 9;
    /// <summary>気にする画面.</summary>
    const int IS_BIG_MAP = 10;
    /// <summary>ガイドが生成済みか</summary>
    const int IS_GUIDE_CREATE = 11;
    /// <summary>マルチスレッド解析フラグ</summary>
    const int IS_ASTAR_RUN = 12;
    /// <summary>ガイドの生成予約</summary>
    const int IS_GUIDE = 13;
    /// <summary>マップ変更後にスタートイベントの存在確認をする</summary>
    const int IS_NOW_START_EV = 14;
    /// <summary>タイトル送りの予約</summary>
    const int IS_TITLE = 15;
    /// <summary>パッドの表示を遅らせる</summary>
    const int IS_PAD_WAIT = 16;
    /// <summary>レビュー</summary>
    const int IS_REVIEW = 17;
    /// <summary>先制フラグ</summary>
    const int IS_HRP_PROC_PREV = 18;
    /// <summary>スター.フラッシュ用</summary>
    const int IS_TIMER_FLASH = 19;
    #endregion

    /// <summary>
    /// Tile map whose MapData asset is replaced in LoadingMapData and HoldDataAllPrev; its
    /// MapTileWidth, MapTileHeight and CellSize drive the walk grid, the guide and the big-map icon
    /// placement.
    /// </summary>
    [SerializeField] AutoTileMap mapData;

    #region ----- CharacterParent -----
    /// <summary>
    /// Main player; its localPosition is turned into map cells by GetPlayerMapNumberX/Y and is
    /// parked in SceneChangeDataHold across scene changes.
    /// </summary>
    [SerializeField] Transform mainPlayer;
    /// <summary>
    /// Holds one SubPlayerController child per follower; AddParty takes the next PartyNumber from
    /// these children and SetPartySprite searches them by CharaNumber.
    /// </summary>
    [SerializeField] Transform subPlayerParent;
    [SerializeField] GameObject subPlayerPrefab;

    /// <summary>
    /// Parent for NPCs and also for treasure, field-item and gate clones, so LoadMapChange clears
    /// all of them at once and SetBigMap searches it for treasure and gate controllers.
    /// </summary>
    [Header("----- NPC -----")]
    [SerializeField] Transform npcParent;
    [SerializeField] GameObject npcPrefab;
    [SerializeField] GameObject treasurePrefab;
    [SerializeField] GameObject fieldItemPrefab;
    [SerializeField] GameObject gatePrefab;

    /// <summary>
    /// Parent for stand-alone eventers made by LoadingEventData; eventers attached to NPCs live
    /// under npcParent instead.
    /// </summary>
    [Header("----- Eventer -----")]
    [SerializeField] Transform eventerParent;
    [SerializeField] GameObject eventerPrefab;

    /// <summary>
    /// Holds EncountData children and one EncountTable; LoadImage finds the table here and
    /// HoldDataAllPrev reparents both kinds back from the hold.
    /// </summary>
    [Header("----- Encount -----")]
    [SerializeField] Transform encParent;
    [SerializeField] GameObject encountTabPre;
    [SerializeField] GameObject encountDataPre;
    /// <summary>
    /// Overlay used by EncountEffectFadeProc; the Enc* times below are in real seconds, so a paused
    /// timeScale does not stretch the effect.
    /// </summary>
    [SerializeField] Image EncEffectImage;
    [SerializeField] Color EncFlashColor = new Color(1f, 1f, 1f, 0.5f);
    [SerializeField] float EncFlashInTime = 0.05f;
    [SerializeField] float EncFlashOutTime = 0.05f;
    [SerializeField] float EncFlashWaitTime = 0.01f;
    [SerializeField] Color EncFadeColor = new Color(0f, 0f, 0f, 1f);
    [SerializeField] float EncFadeTime = 0.9f;

    /// <summary>
    /// Arrow sprites of the route guide are created under guideParent; DeleteGuide destroys every
    /// child here.
    /// </summary>
    [Header("----- Guide -----")]
    [SerializeField] Transform guideParent;
    [SerializeField] GameObject guidePregab;
    /// <summary>
    /// Length in seconds of one brightness cycle of the guide arrows; GuideEffectCurve maps the
    /// cycle's 0..1 progress to the gray level in ProcGuideEffect.
    /// </summary>
    [SerializeField] float GuideEffectTime = 1f;
    [SerializeField] AnimationCurve GuideEffectCurve = new AnimationCurve();
    /// <summary>
    /// Gray level of the pad-change button while the pad is not fixed; the fixed pad uses 0.5
    /// instead.
    /// </summary>
    [SerializeField] float NonFixedPadLight = 0.8f;

    [Header("----- Emotion -----")]
    [SerializeField] GameObject emotionPrefab;

    [Header("----- Pad ------")]
    [SerializeField][Tooltip("パッドを制御しているオブジェクトをアタッチしてください。\n※PadControllerクラスが設定されている必要があります。")] NGUIPadController padCtrl;
    /// <summary>
    /// Indexed by dt.dataSys[eSys.Pad] in ChangePad, so it needs one sprite per pad mode value.
    /// </summary>
    [SerializeField] Sprite[] PadChangeSprite = new Sprite[2];
    /// <summary>
    /// Shown on the item button while dt.UserSelectItem is -1.
    /// </summary>
    [SerializeField] Sprite ItemSpriteNonSelect;
    #endregion

    #region ----- other -----
    /// <summary>
    /// Backing fields for the lazy properties below; each is looked up on first use and then
    /// reused.
    /// </summary>
    private UIManager ___ui;
    private OriginalGameData ___dt;

    /// <summary>
    /// Walkability grid in row-major order (index x + y * width), rebuilt by CreateMapWalkData on
    /// each map load and handed to AStar.Create.
    /// </summary>
    private bool[] IsMapWalk;

    [Header("----- Big Map -----")]
    [SerializeField] float DefaultMaxSizeW = 1088.5f;
    [SerializeField] float DefaultMaxSizeH = 557.1f;

    [Header("----- Timer -----")]
    [SerializeField] Color TimerDefaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    [SerializeField] Color TimerFlashMaxColor = new Color(0.62f, 0.62f, 0.62f, 1f);
    [SerializeField] Color TimerDisableColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    /// <summary>
    /// Duration in seconds of each half (brighten, then darken) of the star timer flash.
    /// </summary>
    [SerializeField] float TimerFlashSpeed = 0.65f;

    [Header("----- Other ------")]
    [SerializeField] float mapChangeAfterWait = 0.5f;
    /// <summary>
    /// Padding added to both sides' total of the big-map frame around the scaled terrain image.
    /// </summary>
    [SerializeField] float MapWindowSize = 20f;
    /// <summary>
    /// MenuButtonFadeSpeed is the fade duration in seconds; MenuButtonFadeMin is the alpha reached
    /// while the button is disabled.
    /// </summary>
    [SerializeField] float MenuButtonFadeSpeed = 1f;
    [SerializeField] float MenuButtonFadeMin = 0.5f;

    // 道のりの切片
    // 開始地点の切片は含んでこない
    private List<SpriteRenderer> GuideList = new List<SpriteRenderer>();
    // GuideListの切片の座標を格納
    private List<AStar.sPoint> GuidePosList = new List<AStar.sPoint>();
    /// <summary>
    /// Path finder for the current guide; replaced on each CreateGuide call.
    /// </summary>
    private AStar AstarCtrl;

    /// <summary>
    /// Icon clones made by SetBigMap; each call destroys and clears them before rebuilding.
    /// </summary>
    private List<Transform> BigMapIconList = new List<Transform>();

    private WorldSpaceUI ___getItemText;

    private Text ___chapterTextMin;
    private Text ___chapterText;
    private RectTransform ___chapterRectMin;
    private RectTransform ___chapterRect;
    private ScrollText ___chapterScrollMin;
    private ScrollText ___chapterScroll;
    private CanvasGroup ___chapterGroupMin;

    private MinimapController ___minimapCtrl;
    private CanvasGroup ___minimapGroup;

    private Image ___starTimerImage;
    private Image ___starSecondImage;
    private Transform ___starSecondObj;
    private Button ___adsButton;
    private HardKeyManager ___hardKey;
    private Text ___starCountText;

    private Button ___menuButton;

    /// <summary>
    /// Scratch values for MenuButtonSetColor, which copies the ColorBlock struct, edits it and
    /// assigns it back.
    /// </summary>
    private ColorBlock MenuButtonBlock;

    private Color MenuButtonColor;
    #endregion

    #region ----- property -----
    public AutoTileMap MapData
    {
        get
        {
            return mapData;
        }
        private set
        {
            mapData = value;
        }
    }

    public Transform MainPlayer
    {
        get
        {
            return mainPlayer;
        }
        private set
        {
            mainPlayer = value;
        }
    }

    public Transform SubPlayerParent
    {
        get
        {
            return subPlayerParent;
        }
        private set
        {
            subPlayerParent = value;
        }
    }

    public GameObject SubPlayerPrefab
    {
        get
        {
            return subPlayerPrefab;
        }
        private set
        {
            subPlayerPrefab = value;
        }
    }

    public Transform NpcParent
    {
        get
        {
            return npcParent;
        }
        private set
        {
            npcParent = value;
        }
    }

    public GameObject NpcPrefab
    {
        get
        {
            return npcPrefab;
        }
        private set
        {
            npcPrefab = value;
        }
    }

    public GameObject TreasurePrefab
    {
        get
        {
            return treasurePrefab;
        }
        private set
        {
            treasurePrefab = value;
        }
    }

    public GameObject FieldItemPrefab
    {
        get
        {
            return fieldItemPrefab;
        }
        private set
        {
            fieldItemPrefab = value;
        }
    }

    public GameObject GatePrefab
    {
        get
        {
            return gatePrefab;
        }
        private set
        {
            gatePrefab = value;
        }
    }

    public Transform EventerParent
    {
        get
        {
            return eventerParent;
        }
        private set
        {
            eventerParent = value;
        }
    }

    public GameObject EventerPrefab
    {
        get
        {
            return eventerPrefab;
        }
        private set
        {
            eventerPrefab = value;
        }
    }

    public Transform EncParent
    {
        get
        {
            return encParent;
        }
        private set
        {
            encParent = value;
        }
    }

    public GameObject EncountTabPre
    {
        get
        {
            return encountTabPre;
        }
        private set
        {
            encountTabPre = value;
        }
    }

    public GameObject EncountDataPre
    {
        get
        {
            return encountDataPre;
        }
        private set
        {
            encountDataPre = value;
        }
    }

    public Transform GuideParent
    {
        get
        {
            return guideParent;
        }
        private set
        {
            guideParent = value;
        }
    }

    public GameObject GuidePregab
    {
        get
        {
            return guidePregab;
        }
        private set
        {
            guidePregab = value;
        }
    }

    public GameObject EmotionPrefab
    {
        get
        {
            return emotionPrefab;
        }
        private set
        {
            emotionPrefab = value;
        }
    }

    public NGUIPadController PadCtrl
    {
        get
        {
            return padCtrl;
        }
        private set
        {
            padCtrl = value;
        }
    }

    /// <summary>
    /// Public setter changes the hold time used by the next SetMapChangeAfter call only; a wait
    /// already running keeps its end time.
    /// </summary>
    public float MapChangeAfterWait
    {
        get
        {
            return mapChangeAfterWait;
        }
        set
        {
            mapChangeAfterWait = value;
        }
    }

    private UIManager ui
    {
        get
        {
            // Singleton is fetched on first access and cached; later reads reuse the cached
            // reference unless it becomes null.
            if(___ui == null)
            {
                ___ui = SingletonMonoBehaviour<UIManager>.Instance;
            }
            return ___ui;
        }
    }

    private OriginalGameData dt
    {
        get
        {
            if(___dt == null)
            {
                ___dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
            }
            return ___dt;
        }
    }

    public WorldSpaceUI GetItemText
    {
        get
        {
            if(___getItemText == null)
            {
                // Floating text on the world-space canvas, used by TimerProc to show a point gain
                // and hidden by SceneChangeAfterProc.
                ___getItemText = ui.GetUIChild<WorldSpaceUI>(UserUI.eUIKind.Canvas_WorldSpace, "GetItem");
            }
            return ___getItemText;
        }
    }

    private Text ChapterTextMin
    {
        get
        {
            if(___chapterTextMin == null)
            {
                // Chapter elements come in pairs: the Min ones sit on the field canvas, the plain
                // ones on the big-map canvas; SetChapter picks one set by its _isMin flag.
                ___chapterTextMin = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Field, "Chapter/Window/Up/Chapter");
            }
            return ___chapterTextMin;
        }
    }

    private Text ChapterText
    {
        get
        {
            if(___chapterText == null)
            {
                ___chapterText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_BigMap, "Window/Up/Chapter");
            }
            return ___chapterText;
        }
    }

    private RectTransform ChapterRectMin
    {
        get
        {
            if(___chapterRectMin == null)
            {
                ___chapterRectMin = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Field, "Chapter/Window/Up/GaugeBack/GaugeFront");
            }
            return ___chapterRectMin;
        }
    }

    private RectTransform ChapterRect
    {
        get
        {
            if(___chapterRect == null)
            {
                ___chapterRect = ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_BigMap, "Window/Up/GaugeBack/GaugeFront");
            }
            return ___chapterRect;
        }
    }

    private ScrollText ChapterScrollMin
    {
        get
        {
            if(___chapterScrollMin == null)
            {
                ___chapterScrollMin = ui.GetUIChild<ScrollText>(UserUI.eUIKind.Canvas_Field, "Chapter/Window/Down/ScrollText");
            }
            return ___chapterScrollMin;
        }
    }

    private ScrollText ChapterScroll
    {
        get
        {
            if(___chapterScroll == null)
            {
                ___chapterScroll = ui.GetUIChild<ScrollText>(UserUI.eUIKind.Canvas_BigMap, "Window/Down/ScrollText");
            }
            return ___chapterScroll;
        }
    }

    private CanvasGroup ChapterGroupMin
    {
        get
        {
            if(___chapterGroupMin == null)
            {
                ___chapterGroupMin = ui.GetUIChild<CanvasGroup>(UserUI.eUIKind.Canvas_Field, "Chapter");
            }
            return ___chapterGroupMin;
        }
    }

    public MinimapController MinimapCtrl
    {
        get
        {
            if(___minimapCtrl == null)
            {
                // Minimap controller on the field canvas; SetMiniMap feeds it the map's Minimap
                // sprite, the camera and the main player.
                ___minimapCtrl = ui.GetUIChild<MinimapController>(UserUI.eUIKind.Canvas_Field, "MiniMap/Frame/Mask/MiniMap");
            }
            return ___minimapCtrl;
        }
    }

    private CanvasGroup MinimapGroup
    {
        get
        {
            if(___minimapGroup == null)
            {
                ___minimapGroup = ui.GetUIChild<CanvasGroup>(UserUI.eUIKind.Canvas_Field, "MiniMap");
            }
            return ___minimapGroup;
        }
    }

    private Image StarTimerImage
    {
        get
        {
            if(___starTimerImage == null)
            {
                ___starTimerImage = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "TimerIcon");
            }
            return ___starTimerImage;
        }
    }

    private Image StarSecondImage
    {
        get
        {
            if(___starSecondImage == null)
            {
                ___starSecondImage = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "TimerIcon/SecondIcon");
            }
            return ___starSecondImage;
        }
    }

    private Transform StarSecondObj
    {
        get
        {
            if (___starSecondObj == null)
            {
                // Same UI path as StarSecondImage, read as a Transform so StarTimerSecondRotate
                // can set its rotation.
                ___starSecondObj = ui.GetUIChild<Transform>(UserUI.eUIKind.Canvas_Field, "TimerIcon/SecondIcon");
            }
            return ___starSecondObj;
        }
    }

    private Button AdsButton
    {
        get
        {
            if (___adsButton == null)
            {
                // Ads button shares the menu button's interactable, color and flash changes in the
                // MenuButton region.
                ___adsButton = ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Field, "AdsButton");
            }
            return ___adsButton;
        }
    }

    private HardKeyManager hardKey
    {
        get
        {
            if(___hardKey == null)
            {
                ___hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
            }
            return ___hardKey;
        }
    }

    private Text StarCountText
    {
        get
        {
            if(___starCountText == null)
            {
                ___starCountText = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Field, "StarCount/Text");
            }
            return ___starCountText;
        }
    }

    private Button MenuButton
    {
        get
        {
            if(___menuButton == null)
            {
                ___menuButton = ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Field, "ItemMenu");
            }
            return ___menuButton;
        }
    }
    #endregion

    #region ----- Init -----
    void Awake()
    {
        // sceneKind must be set before base.Init so the base scene registers as the field scene;
        // InitEx then allocates the extension arrays using the EX_* counts (int, float, string,
        // bool), and Init can only write them after that.
        sceneKind = UserScene.eSceneKind.Field;
        base.Init();
        InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
        Init();
    }

    /// <summary>
    /// Clears every extension slot, then sets the -1 sentinels: no map change queued, no scene kind
    /// chosen, chapter never shown (so IsCehckUpdateChapter reports a refresh is needed), no
    /// map-change wait and no menu-button fade running.
    /// </summary>
    private void Init()
    {
        int m_i = 0;
        for (m_i = 0; m_i < EX_INT_LEN; m_i++)
        {
            exData[m_i] = 0;
        }

        for (m_i = 0; m_i < EX_FLOAT_LEN; m_i++)
        {
            exDataf[m_i] = 0f;
        }

        for (m_i = 0; m_i < EX_IS_LEN; m_i++)
        {
            isEx[m_i] = false;
        }

        // The scene starts in the field turn, so the first dispatch in Update goes to TurnField.
        exData[I_TURN_STATE] = FSH.TURN_FIELD;
        exData[I_CHANGE_MAP_ID] = -1;
        exData[I_CHANGE_MAP_X] = -1;
        exData[I_CHANGE_MAP_Y] = -1;
        exData[I_CHANGE_MAP_DIR] = -1;
        exData[I_CHANGE_SCENE_KIND] = -1;
        exData[I_CHAPTER_B_ID] = -1;
        exData[I_CHAPTER_S_ID] = -1;

        exDataf[F_MAP_CHANGE_AFTER_WAIT] = -1f;
        exDataf[F_MENU_BUTTON_FAD] = -1f;
    }

    void Start()
    {
        // BaseScene's Start runs unchanged; all field setup happens in Awake and in the map and
        // scene loading paths.
        base.Start();
    }
    #endregion

    #region ----- Update -----
    // 共通
    private bool IsCheckUpdateProc(bool _isFixed)
    {
        // Shared gate for Update and FixedUpdate: nothing runs during a scene change, while a map
        // is loading or while the debug controller has control.
        if(IsSceneChange() ||
            isEx[IS_MAP_LOADING] ||
            SingletonMonoBehaviour<DebugController>.Instance.IsCheckDebugProc())
        {
            return false;
        }

        // Fixed
        if(_isFixed)
        {
            // Physics updates also stop while a shop, the big map or the item list is open, so
            // characters do not drift behind those screens.
            if(isEx[IS_SHOP] ||
                isEx[IS_BIG_MAP] ||
                isEx[IS_ITEM_LIST])
            {
                return false;
            }

            // Passing true here never clears IS_MAP_CHANGE_AFTER; only Update's call with false
            // ends the wait, so FixedUpdate stays blocked until Update has seen it finish.
            if(IsCheckMapChangeAfter(true) ||
                ui.GetUI<FadeController>(UserUI.eUIKind.Canvas_Fade).IsFadeRun)
            {
                return false;
            }

        } // Fixed


        // A pending capture is processed here and that frame's update is skipped for both Update
        // and FixedUpdate.
        if (SingletonMonoBehaviour<CaptureManager>.Instance.IsCheckCapture())
        {
            SingletonMonoBehaviour<CaptureManager>.Instance.ProcCapture();
            return false;
        }

        return true;
    }

    // Update
    void Update()
    {
        // Play time and the star timer advance every frame, even when the gate below stops the
        // rest of the update.
        dt.UpdatePlayTime();
        TimerProc(false);

        if (!IsCheckUpdateProc(false))
        {
            return;
        }

        CharacterManager m_chara = CharacterManager.Instance;

        // シーン遷移
        if(IsCheckSceneChange())
        {
            if(isEx[IS_ENCOUNT])
            {
                m_chara.AllHideEventIcon();
            }
            return;
        }

        SingletonMonoBehaviour<CaptureManager>.Instance.ProcCapture();

        // UpdateBefore runs only when no scene change is in progress, so it never sees a frame of
        // a transition.
        UpdateBefore();

        // マップ変更後の開始イベント
        if (isEx[IS_NOW_START_EV] && IsCheckStartEvent())
        {
            IsPlayAllEvent();
            return;
        }

        // イベント
        bool m_isEvNow = IsPlayAllEventNowPlaying();

        // イベントでPlayerが動きまわることを抑制
        // イベントプレイ中判断も兼ねる
        bool m_isPlayerStop = IsEventPlaying();
        // An event that stops the player also blocks encounters, skips the event-time autosave and
        // fades the menu button to disabled; these are set every frame so they follow the event's
        // state.
        if (m_isPlayerStop)
        {
            m_chara.IsNonEncount = true;
            dt.IsAutoSaveNowEventSkip = true;

            MenuButtonSetState(false);
        }
        else
        {
            m_chara.IsNonEncount = false;
            dt.IsAutoSaveNowEventSkip = false;

            MenuButtonSetState(true);
        }

        // マップ変更判断
        if (IsCheckMapChangeAfter(false) ||
            ui.GetUI<FadeController>(UserUI.eUIKind.Canvas_Fade).IsFadeRun)
        {
            return;
        }

        OnSceneChangeAfter();

        // While an event plays or a message window is open, the pad switches to event mode,
        // characters run their event update, and an active guide is removed because the route may
        // no longer be valid.
        if (m_isEvNow || SingletonMonoBehaviour<GMessage>.Instance.IsActive)
        {
            PadCtrl.EventSetting();
            m_chara.DoUpdateEventNow();

            // ガイド調査
            if (isEx[IS_GUIDE])
            {
                isEx[IS_GUIDE] = false;
                DeleteGuide();
            }

            return;
        }

        m_chara.DoUpdate();

        // While the hard-key manager waits for a button group to be set, field input is not read
        // this frame.
        if(hardKey.IsGroupSetWaiting())
        {
            return;
        }

        // Each turn method returning false would re-run the switch on the possibly changed turn
        // state in the same frame; every turn method here returns true, so one pass is made, and
        // an unknown state falls through to the final break.
        while (true)
        {
            switch (exData[I_TURN_STATE])
            {
                case FSH.TURN_FIELD:
                    {
                        if(!TurnField())
                        {
                            continue;
                        }
                        break;
                    }
                case FSH.TURN_ITEM:
                    {
                        if(!TurnItemList())
                        {
                            continue;
                        }
                        break;
                    }
                case FSH.TURN_SHOP:
                    {
                        if(!TurnShop())
                        {
                            continue;
                        }
                        break;
                    }
                case FSH.TURN_BIG_MAP:
                    {
                        if(!TurnBigMap())
                        {
                            continue;
                        }
                        break;
                    }
                case FSH.TURN_REVIEW:
                    {
                        if(!TurnReview())
                        {
                            continue;
                        }
                        break;
                    }
            }
            break;
        }

        // UpdateAfter runs only on frames that reached the turn dispatch.
        UpdateAfter();
    }

    // FixedUpdate
    void FixedUpdate()
    {
        if(!IsCheckUpdateProc(true))
        {
            return;
        }

        // Character physics step, reached only when the fixed-path gate allows it.
        CharacterManager.Instance.DoFixedUpdate();
    }
    #endregion

    #region ----- 1 Turn -----
    private bool TurnField()
    {
        // A touch taken by the capture feature uses up this frame's field input.
        if(SingletonMonoBehaviour<CaptureManager>.Instance.IsCaptureTouch())
        {
            return true;
        }

        // 入力判定
        UserUI.eButtonUniquType m_key = ui.GetButtonEventUnique();
        // Hard-key buttons override the UI button of the same frame: X opens items, Start the
        // menu, Y toggles the guide and L the big map; the else-if chain lets only one of them
        // win.
        if(hardKey.IsCheckEnable())
        {
            if(hardKey.GetInputKey(eHardKeyKind.X, eHardKeyInput.Down)){ m_key = UserUI.eButtonUniquType.Filed_Item; }
            else if (hardKey.GetInputKey(eHardKeyKind.Start, eHardKeyInput.Down)) { m_key = UserUI.eButtonUniquType.Filed_Menu; }
            else if (hardKey.GetInputKey(eHardKeyKind.Y, eHardKeyInput.Down)) { m_key = UserUI.eButtonUniquType.Field_Guide; }
            else if (hardKey.GetInputKey(eHardKeyKind.L, eHardKeyInput.Down)) { m_key = UserUI.eButtonUniquType.Filed_Minimap_Chapter; }
        }

        switch (m_key)
        {
            // アイテム陣の表示
            case UserUI.eButtonUniquType.Filed_Item:
                {
                    // The player stops first so it is not left walking behind the list;
                    // I_ITEM_LIST_ID is reset to -1 before OnItemList fills the list.
                    CharacterManager.Instance.CtrlMain.StopMove();
                    exData[I_ITEM_LIST_ID] = -1;
                    // If the list cannot open, the break leaves the switch and the frame continues
                    // with normal pad movement.
                    if(!OnItemList(I_ITEM_LIST_ID, false))
                    {
                        break;
                    }

                    exData[I_TURN_STATE] = FSH.TURN_ITEM;
                    isEx[IS_ITEM_LIST] = true;

                    // Field and pad canvases stay hidden until TurnItemList returns to the field
                    // turn.
                    ui.SetUIActive(UserUI.eUIKind.Canvas_Field, false);
                    ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, false);
                    return true;
                }

            case UserUI.eButtonUniquType.Filed_Menu:
                {
                    // Only the flag is set; the next Update's IsCheckSceneChange sees IS_MENU and
                    // starts the menu transition.
                    isEx[IS_MENU] = true;
                    return true;
                }

            case UserUI.eButtonUniquType.Filed_PadChange:
                {
                    // Toggles between fixed and floating pad and saves the system settings at
                    // once.
                    ChangePad(!dt.SysPadFixed);
                    dt.ProcAutoSaveSystem();
                    return true;
                }

            // 気にするマップ
            case UserUI.eButtonUniquType.Filed_Minimap_Chapter:
                {
                    // The big-map canvas opens with the big-map chapter header and a freshly built
                    // map; TurnBigMap closes it.
                    exData[I_TURN_STATE] = FSH.TURN_BIG_MAP;
                    isEx[IS_BIG_MAP] = true;

                    ui.SetUIActive(UserUI.eUIKind.Canvas_BigMap, true);

                    SetChapter(false);
                    SetBigMap();

                    return true;
                }

            case UserUI.eButtonUniquType.Field_Guide:
                {
                    CharacterManager.Instance.CtrlMain.StopMove();
                    // XOR flips the guide on or off; turning it on runs the route search with
                    // failure messages shown, turning it off removes every arrow.
                    isEx[IS_GUIDE] ^= true;
                    if (isEx[IS_GUIDE])
                    {
                        RunCreateGuide(true);
                    }
                    else
                    {
                        DeleteGuide();
                    }
                    return true;
                }

            // 広告観せる
            case UserUI.eButtonUniquType.Field_Ads:
                {
                    // Ads request is handed to the event layer; the numeric arguments are passed
                    // as they stand.
                    Evt.SetConsumeUI(false, 6, 0, 31);
                    return true;
                }
        }

        // マップ変更後のパッド一定待ち
        if (isEx[IS_PAD_WAIT])
        {
            PadCtrl.MapChangeWaitSetting();
            CharacterManager.Instance.CtrlMain.StopMove();
            CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);

            // With the fixed touch pad and no hard keys, a new touch releases the wait and input
            // continues this frame; a touch ending also releases it but still skips this frame, so
            // a finger held down through the map change must lift first. In every other pad setup
            // the wait ends at once but this frame is still skipped.
            if (PadCtrl.PadOption.IsFixed && !hardKey.IsCheckEnable())
            {
                if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Began))
                {
                    isEx[IS_PAD_WAIT] = false;
                }
                else
                {
                    if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Ended))
                    {
                        isEx[IS_PAD_WAIT] = false;
                    }
                    return true;
                }
            }
            else
            {
                isEx[IS_PAD_WAIT] = false;
                return true;
            }
        }

        // Pad入力
        PadCtrl.Run(this);

        // 上下左右移動
        Vector2 m_move = new Vector2();
        PadCtrl.GetActionMoveFlag(ref m_move);
        // SetPadZero forces zero movement so event-driven player moves are not fought by pad
        // input.
        if(isEx[IS_PAD_ZERO])
        {
            m_move = Vector2.zero;
        }

        // ハードキー
        if(hardKey.IsCheckEnable())
        {
            hardKey.CreateAxisVector();
            m_move = hardKey.GetAxisVector();

            if (Mathf.Abs(m_move.x) >= Mathf.Abs(m_move.y))
            {
                m_move.y = 0;
            }
            else
            {
                m_move.x = 0;
            }
            m_move.Normalize();
        }

        CharacterManager.Instance.SetMainPlayerMoveDirection(m_move);

        // 決定入力
        bool m_action = false;
        // The floating pad reports confirm itself; the fixed pad relies on the separate
        // front-check button, and the A key confirms in either mode.
        if (!PadCtrl.PadOption.IsFixed)
        {
            m_action = PadCtrl.GetActionConfirmFlag();
        }
        else if(m_key == UserUI.eButtonUniquType.Filed_FrontCheck)
        {
            m_action = true;
        }

        // ハードキー
        if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            m_action = true;
        }

        CharacterManager.Instance.SetMainPlayerActionConfirm(m_action);

        // The guide is updated after movement is set, so arrow removal follows the player's
        // current cell.
        if (isEx[IS_GUIDE])
        {
            ProcGuide();
        }

        return true;
    }

    // アイテムリスト
    private bool TurnItemList()
    {
        // SelectItemList returns true once an item is chosen; the choice is stored as the user's
        // selected item and the field's item button image is refreshed.
        bool m_turnEnd = false;

        // 選択
        if (SelectItemList(I_ITEM_LIST_ID, false))
        {
            m_turnEnd = true;
            OffItemList();
            dt.UserSelectItem = exData[I_ITEM_LIST_ID];
            SetItemButton();
        }

        // Either going back or choosing returns to the field turn and shows the canvases hidden
        // when the list opened.
        if (BackItemList() || m_turnEnd)
        {
            exData[I_TURN_STATE] = FSH.TURN_FIELD;
            isEx[IS_ITEM_LIST] = false;

            ui.SetUIActive(UserUI.eUIKind.Canvas_Field, true);
            ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, true);
        }

        return true;
    }

    // ショップ
    private bool TurnShop()
    {
        // The shop turn always returns true; ShopProc switches between list and confirm stages
        // internally.
        ShopProc();
        return true;
    }

    private bool TurnBigMap()
    {
        // B on a hard-key pad acts as the on-screen Back button; Back is the only input the big
        // map reacts to.
        UserUI.eButtonUniquType m_key = ui.GetButtonEventUnique();
        if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            m_key = UserUI.eButtonUniquType.Back;
        }

        switch (m_key)
        {
            case UserUI.eButtonUniquType.Back:
                {
                    exData[I_TURN_STATE] = FSH.TURN_FIELD;
                    isEx[IS_BIG_MAP] = false;

                    ui.SetUIActive(UserUI.eUIKind.Canvas_BigMap, false);

                    ReleaseBigMap();

                    return true;
                }
        }
        return true;
    }

    private bool TurnReview()
    {
        // ReviewProc returns at once unless IS_REVIEW is set.
        ReviewProc();
        return true;
    }


    #endregion

    #region ----- SceneChange -----
    // シーン遷移判断
    private bool IsCheckSceneChange()
    {
        // シーンを変えるなら戻って良し
        if (isEx[IS_LOADING])
        {
            return true;
        }

        // 次シーン
        bool m_isActive = false;

        // Order sets priority when several requests are set at once: encounter beats menu, which
        // beats title. The kind codes 0, 1 and 3 are shared with ChangeScene and
        // IsCheckSceneChangeEnd.
        if (isEx[IS_ENCOUNT])
        {
            m_isActive = true;
            exData[I_CHANGE_SCENE_KIND] = 0;
        }
        else if (isEx[IS_MENU])
        {
            m_isActive = true;
            exData[I_CHANGE_SCENE_KIND] = 1;
        }
        else if (isEx[IS_TITLE])
        {
            m_isActive = true;
            exData[I_CHANGE_SCENE_KIND] = 3;
        }

        if (!m_isActive)
        {
            return false;
        }

        float m_wait = -1f;
        bool m_isViewLoadBar = false;

        // Set before any loading begins, so later frames return at the top without starting a
        // second load.
        isEx[IS_LOADING] = true;

        SceneChangeDataHold m_hold = SingletonMonoBehaviour<SceneChangeDataHold>.Instance;
        // The field BGM name is kept so HoldDataAllPrev can resume it on return.
        m_hold.SaveFieldBgm = SingletonMonoBehaviour<AudioManager>.Instance.NowBgmName;

        // UIを触らせない
        ui.EventSystemDisable();

        switch (exData[I_CHANGE_SCENE_KIND])
        {
            // エンカウントシーンに行こう
            case 0:
                {
                    // Encounter: the BGM stops, the sound effect named by dt.TableSE plays, the
                    // map asset is kept for return and the screen effect starts; loading is
                    // delayed by 1 second.
                    SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName((eSeName)dt.TableSE));
                    m_hold.MapPrevData = MapData.MapData;
                    m_wait = 1f;
                    EncountEffectProc();
                    break;
                }

            // メニューシーンに行こう
            case 1:
                {
                    // Menu: the load bar is shown and the player's position is saved for the
                    // return.
                    m_isViewLoadBar = true;
                    m_hold.MapPrevData = MapData.MapData;
                    dt.MainPlayerPositionSave();
                    break;
                }

            // タイトル
            case 3:
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
                    break;
                }
        }

        // Only the encounter sets a wait. With the default effect times (0.05 + 0.05 + 0.01 + 0.9
        // = 1.01 s) the 1 second delay lets the fade nearly finish before LoadingManager takes
        // over.
        if (m_wait < 0f)
        {
            LoadingManager _load = SingletonMonoBehaviour<LoadingManager>.Instance;
            _load.InitAction(m_isViewLoadBar, false);
            _load.SetAction(ChangeScene, 1);
            _load.LoadStart();
        }
        else
        {
            StartCoroutine(Util.DelayMethodTime(m_wait, () =>
            {
                LoadingManager _load = SingletonMonoBehaviour<LoadingManager>.Instance;
                _load.InitAction(m_isViewLoadBar, false);
                _load.SetAction(ChangeScene, 1);
                _load.LoadStart();
            }));
        }

        return true;
    }

    /// <summary>
    /// Run by LoadingManager: parks the field objects, loads the target scene and prepares it,
    /// yielding progress values from the inner loader and -1f while waiting.
    /// </summary>
    private IEnumerator<float> ChangeScene()
    {
        hardKey.InitGroup();

        // シーンを変える
        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = true;
        // The kind is read once, so a flag set after this point cannot change the target scene.
        int m_kind = exData[I_CHANGE_SCENE_KIND];

		// Party portraits are captured from the live sprites before the characters are parked.
		SetPartySprite();

        dt.SetBattlePartyLength();

        dt.SetUserMapPosition(MainPlayer.localPosition);

        SceneChangeDataHold m_hold = SingletonMonoBehaviour<SceneChangeDataHold>.Instance;

        // Each parent's hierarchy is handed to SceneChangeDataHold; HoldDataAllPrev takes these
        // back in the same groups.
        m_hold.DataHold(MainPlayer);
        m_hold.DataHold(SubPlayerParent);
        m_hold.DataHold(NpcParent);
        m_hold.DataHold(EventerParent);
        m_hold.DataHold(EncParent);

        // BattleScene is also the fallback if the kind is not one of the three known codes.
        eSceneName m_sceneName = eSceneName.BattleScene;
        switch (m_kind)
        {
            case 0: {m_sceneName = eSceneName.BattleScene; break; }
            case 1: {m_sceneName = eSceneName.MenuScene; break; }
            case 3: {m_sceneName = eSceneName.TitleScene; break; }
        }

        // Each progress value of the async loader is passed through so the loading screen can
        // follow it.
        IEnumerator<float> m_scene = SingletonMonoBehaviour<SceneChangeManager>.Instance.ChangeSceneAsync_2(m_sceneName);
        while (m_scene.MoveNext())
        {
            yield return m_scene.Current;
        }

        // Reports one finished step to the loading screen.
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;

        // Waits frame by frame until the scene manager can return the new scene object.
        while (!IsCheckSceneChangeEnd(m_kind))
        {
            yield return -1f;
        }

        switch (m_kind)
        {
            // バトル
            case 0:
                {
                    // Battle: effects are cleared, resource image set 3 and the BGM named by
                    // dt.TableBGM are loaded, then the battle scene preloads its effects.
                    SingletonMonoBehaviour<EffectManager>.Instance.DataClear();
                    BattleScene battle = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
                    SingletonMonoBehaviour<OriginalTexture>.Instance.LoadResourceImageData(3);
                    SingletonMonoBehaviour<AudioManager>.Instance.LoadBgm(eBgmNameExtension.GetName((eBgmName)dt.TableBGM));
                    battle.EffectBeforeLoad();
                    break;
                }

            // メニュー
            case 1:
                {
                    // Menu: effects are paused (HoldDataAllPrev with kind 1 resumes them), and the
                    // menu receives the main and every sub player's animation so it can draw the
                    // party.
                    SingletonMonoBehaviour<EffectManager>.Instance.PauseOn();
                    MenuScene menu = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<MenuScene>(UserScene.eSceneKind.Menu);
                    menu.UIInitSetting();
                    menu.SetAnimationList(CharacterManager.Instance.CtrlMain.GetComponent<DirectionalAnimation>());
                    if (CharacterManager.Instance.CtrlSub != null)
                    {
                        for (int i = 0, max = CharacterManager.Instance.CtrlSub.Count; i < max; i++)
                        {
                            menu.SetAnimationList(CharacterManager.Instance.CtrlSub[i].GetComponent<DirectionalAnimation>());
                        }
                    }
        
                    SingletonMonoBehaviour<CaptureManager>.Instance.Init(false);
                    ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
                    break;
                }

            // タイトル
            case 3:
                {
                    // Title: all held data is dropped, since nothing returns to this field.
                    SingletonMonoBehaviour<EffectManager>.Instance.DataClear();
                    TitleScene title = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title);
                    SingletonMonoBehaviour<SceneChangeDataHold>.Instance.AllDataClear();
                    title.LoadAfterInitSetting(true);
                    SingletonMonoBehaviour<CaptureManager>.Instance.Init(false);
                    ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
                    break;
                }
        }

        // Character registrations are cleared last, after the target scene has taken what it
        // needs.
        CharacterManager.Instance.DataClear();
        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = false;
	}

    // シーン変わった判断
    private bool IsCheckSceneChangeEnd(int _kind)
    {
        // An unknown kind never reports done, so ChangeScene would keep waiting.
        switch (_kind)
        {
            case 0: { return (SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle) != null); }
            case 1: { return (SingletonMonoBehaviour<SceneManager>.Instance.GetScene<MenuScene>(UserScene.eSceneKind.Menu) != null); }
            case 3: { return (SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title) != null); }
        }

        return false;
    }

    // 味方リストポートレートを更新
    public void SetPartySprite()
    {
        // Slot 0 gets the main player's down-facing sprite; slots 1 to 3 are cleared, then filled
        // from the sub player whose CharaNumber equals dataParty at that slot. An empty party slot
        // (-1) or no matching sub leaves the slot null.
        OriginalTexture m_tex = SingletonMonoBehaviour<OriginalTexture>.Instance;

        m_tex.PartySprite[0] = MainPlayer.gameObject.GetComponent<DirectionalAnimation>().GetCurrentSprite(eAnimDir.Down, 1);

        for(int i = 1; i < 4; i++) { m_tex.PartySprite[i] = null; }

        for (int i = 1; i < 4; i++)
        {
            // 味方でないならパス
            if (SingletonMonoBehaviour<OriginalGameData>.Instance.dataParty[i] == -1) { m_tex.PartySprite[i] = null; continue; }

            // サブプレイヤーは移動しているから
            foreach (Transform _child in SubPlayerParent)
            {
                SubPlayerController m_ctrl = _child.gameObject.GetComponent<SubPlayerController>();
                if (SingletonMonoBehaviour<OriginalGameData>.Instance.dataParty[i] == m_ctrl.CharaNumber)
                {
                    m_tex.PartySprite[i] = _child.gameObject.GetComponent<DirectionalAnimation>().GetCurrentSprite(eAnimDir.Down, 1);
                    break;
                }
            }
        }
    }
    #endregion

    #region ----- LoadScene -----
    // 二つのシーンに保持しているデータコピー
    public void HoldDataAllPrev(int _scene)
    {
        // Inverse of ChangeScene's parking, called on return with the kind left from: 0 battle, 1
        // menu. Each held hierarchy is moved back and registered with CharacterManager before the
        // scene is refreshed.
        SceneChangeDataHold m_hold = SingletonMonoBehaviour<SceneChangeDataHold>.Instance;
        CharacterManager m_chara = CharacterManager.Instance;

        MapData.MapData = m_hold.MapPrevData;

        // main
        Transform m_heldMain = m_hold.GetChild(MainPlayer);
        // The held position is stored, turned into dt.UseMapX/Y, and the player is placed back at
        // that cell's center.
        dt.SetUserMapPosition(m_heldMain.localPosition);
        MainPlayer.localPosition = GetMapNumberPosition(dt.UseMapX, dt.UseMapY, m_heldMain.localPosition.z);
        DirectionalAnimation m_mainAnim = MainPlayer.gameObject.GetComponent<DirectionalAnimation>();
        DirectionalAnimation m_hdAnim = m_heldMain.gameObject.GetComponent<DirectionalAnimation>();
        // Direction, animation controller and index are copied from the held copy so the player
        // looks the same as when it left.
        m_mainAnim.AnimDirection = m_hdAnim.AnimDirection;
        m_mainAnim.DirectionalAnimController = m_hdAnim.DirectionalAnimController;
        m_mainAnim.AnimIndex = m_hdAnim.AnimIndex;
        MainPlayer.gameObject.GetComponent<BaseCharacterController>().ChangePositionAfter();
        m_chara.EntryMainPlayer(MainPlayer.gameObject.GetComponent<MainPlayerController>());
        // The camera is reset to the restored position.
        Camera.main.gameObject.GetComponent<MoveCamera>().ResetCamera(MainPlayer.localPosition);

        // sub
        m_hold.ChangeChildParent<SubPlayerController>(SubPlayerParent);
        foreach (Transform _child in SubPlayerParent.transform)
        {
            SubPlayerController m_scr = _child.gameObject.GetComponent<SubPlayerController>();
            if (m_scr == null) { continue; }
            m_scr.ChangePositionAfter();
            m_chara.EntrySubPlayer(m_scr);

            // Followers are snapped to their cell center: with cell size c, a position (2.3c,
            // -4.7c) gives cell (2, 4) and becomes (2c + 0.12, -(4c + 0.12)), the same formula as
            // GetMapNumberPosition.
            int m_x = (int)(_child.transform.localPosition.x / BaseCharacterController.CELL_SIZE);
            int m_y = (int)(_child.transform.localPosition.y * -1 / BaseCharacterController.CELL_SIZE);
            _child.transform.localPosition = new Vector3(m_x * BaseCharacterController.CELL_SIZE + 0.12f, (m_y * BaseCharacterController.CELL_SIZE + 0.12f) * -1 , _child.transform.localPosition.z);
        }

        // non
        m_hold.ChangeChildParent<NonPlayerController>(NpcParent);
        foreach (Transform _child in NpcParent.transform)
        {
            NonPlayerController m_scr = _child.gameObject.GetComponent<NonPlayerController>();
            if (m_scr == null) { continue; }
            m_chara.EntryNonPlayer(m_scr);

            // アイテムonEffect()
            if (_scene != 1)
            {
                if (m_scr.IsCheckCollisionItem())
                {
                    _child.gameObject.GetComponent<FieldItemController>().ShowEffect();
                }
            }

            // エベンター
            FiledEventer m_evt = _child.gameObject.GetComponent<FiledEventer>();
            if (m_evt == null) { continue; }
            m_chara.EntryEventer(m_evt);
        }

        // event
        m_hold.ChangeChildParent<FiledEventer>(EventerParent);
        foreach (Transform _child in eventerParent.transform)
        {
            FiledEventer m_scr = _child.gameObject.GetComponent<FiledEventer>();
            if(m_scr == null) { continue; }
            m_chara.EntryEventer(m_scr);
        }

        // 共通
        // エンカウント
        m_hold.ChangeChildParent<EncountData>(EncParent);
        foreach (Transform _child in EncParent.transform)
        {
            EncountData m_scr = _child.GetComponent<EncountData>();

            if (m_scr == null)
            {
                continue;
            }

            m_chara.EntryEncountData(m_scr);
        }

        // The encounter table is reparented after the data entries; it has no CharacterManager
        // registration.
        m_hold.ChangeChildParent<EncountTable>(EncParent);

        // The hold is emptied only after every group has been moved back.
        m_hold.AllDataClear();

        // シーン移行後の共通コンポーネントの設定
        SceneChangeAfterProc(false);

        // シーンのコンポーネントたちの設定

		switch (_scene)
        {
            // Returning from battle autosaves; returning from the menu resumes the effects paused
            // in ChangeScene.
            case 0: {dt.ProcAutoSave(1, 1, 11); break; }
			case 1: 
			{
				SingletonMonoBehaviour<EffectManager>.Instance.PauseOff();
				break;
			}
        }
        // The saved BGM resumes unless its name contains "jingle".
        if (m_hold.SaveFieldBgm.IndexOf("jingle") < 0)
        {
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBgm(m_hold.SaveFieldBgm);
		}
    }
    #endregion;

    /// <summary>
    /// Refreshes the field UI after a load; _isMap true stops after the chapter header, minimap,
    /// walk grid, item button and UI buttons, skipping pad, weather, capture, item text and timer.
    /// LoadingMapData passes _isInit ^ m_isFirstChapter, and since m_isFirstChapter stays true that
    /// is !_isInit: the first load gets the full refresh, later map changes the short one.
    /// </summary>
    private void SceneChangeAfterProc(bool _isMap)
    {
        SetChapter(true);
        SetMiniMap();
        CreateMapWalkData();
        SetItemButton();
        ui.InitButton();

        if(_isMap)
        {
            return;
        }

        InitPad();
        SetWeather();

        ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, true);
        SingletonMonoBehaviour<CaptureManager>.Instance.Init(false);

        GetItemText.gameObject.SetActive(false);
        
        TimerSet();
    }

    // タイトルに戻るなら
    public void SceneChangeTitle()
    {
        // Marks new game plus and game clear; on the first clear with SysFCM on, local messages
        // are deleted first. Several save slots are then written, and the review prompt opens;
        // declining it sets IS_TITLE.
        dt.NewGamePlus = true;
        if (!dt.SysGameClear && dt.SysFCM) { SingletonMonoBehaviour<FbMessag>.Instance.DeleteLocalMessage(); }
        dt.SysGameClear = true;
		dt.IsEventAutoSaveSkip = false;
        dt.SaveGameData(true, 1, 9);
        dt.SaveGameData(true, 1, 10);
        dt.SaveGameData(true, 0, 1);
        dt.SaveGameData(false, 1, 11);
        Evt.IsPlayerStopEvent = false;
        ReviewOn();
    }

    // エンカウントエフェクト
    private void EncountEffectProc()
    {
        StartCoroutine(EncountEffectFadeProc());
    }

    /// <summary>
    /// Encounter transition in two parts: a flash that fades in and out, then a fade-color bar
    /// whose height grows from zero to full. All timing uses realtimeSinceStartup.
    /// </summary>
    private IEnumerator EncountEffectFadeProc()
    {
        Util.CalcScreenAspect();

        float m_width = EncEffectImage.rectTransform.sizeDelta.x;
        // Full height is derived from the aspect values Util.CalcScreenAspect just computed.
        float m_height = 1334f / Util.AspectX * Util.AspectY;

        // 白フラッシュ
        Color m_flashColor = EncFlashColor;
        m_flashColor.a = 0;
        EncEffectImage.color = m_flashColor;

        EncEffectImage.rectTransform.sizeDelta = new Vector2(m_width, m_height);
        EncEffectImage.gameObject.SetActive(true);

        float m_setTime = EncFlashInTime;
        float m_endTime = Time.realtimeSinceStartup + m_setTime;
        float m_rate;

        // in
        while (m_endTime > Time.realtimeSinceStartup)
        {
            // Fade-in progress: with EncFlashInTime 0.05 and 0.02 s left, rate is 0.6 and alpha is
            // 0.5 × 0.6 = 0.3.
            m_rate = 1f - (m_endTime - Time.realtimeSinceStartup) / m_setTime;
            m_flashColor.a = EncFlashColor.a * m_rate;
            EncEffectImage.color = m_flashColor;
            yield return null;
        }

        EncEffectImage.color = EncFlashColor;

        m_setTime = EncFlashOutTime;
        m_endTime = Time.realtimeSinceStartup + m_setTime;

        // out
        while (m_endTime > Time.realtimeSinceStartup)
        {
            // Fade-out runs the same rate in reverse, from full flash alpha back to 0.
            m_rate = (m_endTime - Time.realtimeSinceStartup) / m_setTime;
            m_flashColor.a = EncFlashColor.a * m_rate;
            EncEffectImage.color = m_flashColor;
            yield return null;
        }

        // 黒フェード
        EncEffectImage.rectTransform.sizeDelta = new Vector2(m_width, 0f);
        EncEffectImage.color = EncFadeColor;

        m_setTime = EncFlashWaitTime;
        m_endTime = Time.realtimeSinceStartup + m_setTime;

        // Wait
        while (m_endTime > Time.realtimeSinceStartup)
        {
            yield return null;
        }

        m_setTime = EncFadeTime;
        m_endTime = Time.realtimeSinceStartup + m_setTime;

        // fade
        while (m_endTime > Time.realtimeSinceStartup)
        {
            // Height grows with elapsed share of EncFadeTime: halfway through 0.9 s, the bar is
            // half the full height.
            m_rate = 1f - (m_endTime - Time.realtimeSinceStartup) / EncFadeTime;
            EncEffectImage.rectTransform.sizeDelta = new Vector2(m_width, m_height * m_rate);
            yield return null;
        }

		// Sets the exact final size, since the loop can end a little before rate reaches 1.
		EncEffectImage.rectTransform.sizeDelta = new Vector2(m_width, m_height);
    }
    #region ----- Map -----
    // マップ変更判断
    public void SetMapChange(int _mapID, int _x, int _y, int _dir)
    {
        // Stores the target map, cell and direction for LoadingMapData, tells CharacterManager a
        // map change is starting, then starts the loading screen.
        exData[I_CHANGE_MAP_ID] = _mapID;
        exData[I_CHANGE_MAP_X] = _x;
        exData[I_CHANGE_MAP_Y] = _y;
        exData[I_CHANGE_MAP_DIR] = _dir;

        CharacterManager.Instance.MapChange();

        StartMapChange();
    }

    // ロード画面を挟んでマップ変更
    public void StartMapChange()
    {
        // The load bar is visible and LoadMapChange runs as the loading action.
        LoadingManager _load = SingletonMonoBehaviour<LoadingManager>.Instance;
        _load.InitAction(true, false);
        _load.SetAction(LoadMapChange, 3);
        _load.LoadStart();
    }

    // マップ変更後の開始イベント
    public bool IsCheckStartEvent()
    {
		// True while the "ev_map_s" eventer for the map's start event is still playing; once it
		// stops, IS_NOW_START_EV is cleared so Update stops checking.
		if(!Evt.IsPlayingEventer("ev_map_s", dt.mapStr[dt.UserMapID, DLDH.MAP_STR_START_EVENT]))
		{
			isEx[IS_NOW_START_EV] = false;
			return false;
		}
		return true;	
    }

    // マップ変更判断
    public void SetMapChangeAfter()
    {
        // Last step of LoadingMapData: a start event other than empty or "-1" is queued and
        // started, the pad waits for a fresh touch, map loading ends and the post-change wait
        // begins.
        string _after = dt.mapStr[dt.UserMapID, DLDH.MAP_STR_START_EVENT];
        isEx[IS_NOW_START_EV] = false;
        if (!string.IsNullOrEmpty(_after) && !_after.Equals("-1"))
        {
            isEx[IS_NOW_START_EV] = true;
            SetEventer("ev_map_s", _after);
            IsPlayAllEvent();
        }

        isEx[IS_PAD_WAIT] = true;
        PadCtrl.EventSetting();

        isEx[IS_MAP_LOADING] = false;
        isEx[IS_MAP_CHANGE_AFTER] = true;
        // The hold ends at an absolute time: at 100.0 s with the default 0.5 s wait, input resumes
        // after 100.5 s.
        exDataf[F_MAP_CHANGE_AFTER_WAIT] = Time.realtimeSinceStartup + MapChangeAfterWait;
    }

    /// <summary>
    /// True while the post-change wait runs, and also on the first Update call after it ends, which
    /// clears the flag; so one more frame is held. Only calls from Update put the pad in event mode
    /// or clear the flag.
    /// </summary>
    public bool IsCheckMapChangeAfter(bool _isFixed)
    {
        if (!isEx[IS_MAP_CHANGE_AFTER])
        {
            return false;
        }

        if (!_isFixed)
        {
            PadCtrl.EventSetting();
        }

        if (exDataf[F_MAP_CHANGE_AFTER_WAIT] > Time.realtimeSinceStartup)
        {
            return true;
        }

        if (!_isFixed)
        {
            isEx[IS_MAP_CHANGE_AFTER] = false;
        }

        return true;
    }


    /// <summary>
    /// Clears the old map's NPCs, eventers and encounters, then loads the new map. Destroy takes
    /// effect at the end of the frame, so each step yields -1f until its parent's childCount
    /// reaches 0 before moving on and reporting progress.
    /// </summary>
    public IEnumerator<float> LoadMapChange()
    {
        isEx[IS_MAP_LOADING] = true;

        #region ----- Delete -----
        // NPCの削除
        int m_count = NpcParent.childCount;
        if (m_count > 0)
        {
            foreach (Transform m_child in NpcParent.transform)
            {
                Destroy(m_child.gameObject);
            }

            while (true)
            {
                if (NpcParent.childCount > 0)
                {
                    yield return -1f;
                }
                else
                {
                    break;
                }
            }
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;

        // Eventの削除
        m_count = EventerParent.childCount;
        if (m_count > 0)
        {
            foreach (Transform m_child in EventerParent.transform)
            {
                Destroy(m_child.gameObject);
            }

            while (true)
            {
                if (EventerParent.childCount > 0)
                {
                    yield return -1f;
                }
                else
                {
                    break;
                }
            }
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;

        // エンカウントの削除
        m_count = EncParent.childCount;
        if (m_count > 0)
        {
            foreach (Transform m_child in EncParent.transform)
            {
                Destroy(m_child.gameObject);
            }

            while (true)
            {
                if (EncParent.childCount > 0)
                {
                    yield return -1f;
                }
                else
                {
                    break;
                }
            }
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
        #endregion

        // マップ変更
        IEnumerator<float> m_loadMap = LoadingMapData(exData[I_CHANGE_MAP_ID], false);
        while (m_loadMap.MoveNext())
        {
            yield return m_loadMap.Current;
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;

    }

    // マップのみの更新
    public IEnumerator<float> LoadingMapData(int _mapID, bool _isInit)
    {
        // チャプター１か
        bool m_isFirstChapter = true;

        // 全部削除
        AllDeleteEventer();

        SingletonMonoBehaviour<EffectManager>.Instance.DataClear();

        float m_val = -1f;

        #region ---------init----------
        // マップ
		if (_mapID == -1)
		{
			_mapID = 1;
		}
        dt.UserMapID = _mapID;
        isEx[IS_MAP_LOADING] = true;

            SingletonMonoBehaviour<SceneChangeDataHold>.Instance.MapID = _mapID;
            
            // Map data asset is loaded from Resources under "MapData/" plus the map's data name.
            MapData.MapData = Resources.Load<AutoTileMapData>("MapData/" + dt.mapStr[_mapID, DLDH.MAP_STR_DATA]);

		yield return m_val;
		
        // 座標、向き
        int m_x;
        int m_y;
        int m_dir;

        // チェンジマップDataが-1なら戻す
        if (_isInit)
        {
            // A saved coordinate of -1 falls back to the map's default player cell; the direction
            // always comes from the map table. The main player's animation is set from character
            // 0's entry.
            m_x = dt.UseMapX;
            if (m_x == -1) { m_x = dt.mapData[_mapID, DLDH.MAP_PLAYER_X]; }
            m_y = dt.UseMapY;
            if (m_y == -1) { m_y = dt.mapData[_mapID, DLDH.MAP_PLAYER_Y]; }
            m_dir = dt.mapData[_mapID, DLDH.MAP_PLAYER_DIR];

            // main
            DirectionalAnimation m_mainAnim = MainPlayer.gameObject.GetComponent<DirectionalAnimation>();
            m_mainAnim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[0, DLDH.CH_STR_ANIM]);
            m_mainAnim.AnimIndex = dt.charData[0, DLDH.CH_ANIM_ID];
        }
        else
        {
            m_x = exData[I_CHANGE_MAP_X];
            m_y = exData[I_CHANGE_MAP_Y];
            m_dir = exData[I_CHANGE_MAP_DIR];
        }
		
        // The chosen cell becomes the user's map position, which autosave and HoldDataAllPrev
        // read.
        dt.UseMapX = m_x;
        dt.UseMapY = m_y;

        // main
        MainPlayer.localPosition = GetMapNumberPosition(m_x, m_y, MainPlayer.localPosition.z);
        MainPlayer.gameObject.GetComponent<BaseCharacterController>().ChangePositionAfter();
        MainPlayer.gameObject.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(m_dir);
        Camera.main.gameObject.GetComponent<MoveCamera>().ResetCamera(MainPlayer.localPosition);

        // 子
        // 初期化込み
        if (_isInit)
        {
            // Negative party entries are skipped and m_index counts only created followers: with
            // dataParty {a, 5, -1, 7}, character 5 gets PartyNumber 0 and character 7 gets
            // PartyNumber 1. Index 0 is the main player and is not created here.
            int m_max = dt.dataParty.Length;
            int m_index = 0;

            for (int i = 1; i < m_max; i++)
            {
                int m_chara = dt.dataParty[i];
                if (m_chara < 0) { continue; }

                // 生成
                GameObject m_sub = Instantiate(SubPlayerPrefab);
                m_sub.transform.SetParent(SubPlayerParent, false);
                SubPlayerController m_subCtrl = m_sub.GetComponent<SubPlayerController>();
                m_subCtrl.PartyNumber = m_index;
                m_subCtrl.CharaNumber = m_chara;
                DirectionalAnimation m_subAnim = m_sub.GetComponent<DirectionalAnimation>();
                m_subAnim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[m_chara, DLDH.CH_STR_ANIM]);
                m_subAnim.AnimIndex = dt.charData[m_chara, DLDH.CH_ANIM_ID];
                m_subCtrl.CharaDataListID = m_chara;
                m_index++;
            }
        }

        // Every follower is stacked on the main player, hidden and turned the same way, so
        // followers start together after each load.
        foreach (Transform m_child in SubPlayerParent.transform)
        {
            m_child.localPosition = MainPlayer.localPosition;
            SubPlayerController m_sub = m_child.gameObject.GetComponent<SubPlayerController>();
            m_sub.ChangePositionAfter();
            m_sub.OnHide();
            m_child.gameObject.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(m_dir);
        }

        #endregion

        #region ----- Event -----
        // Character script runs before the event script, since LoadingEventData attaches character
        // events to NPCs that must already exist. Either script is skipped when its name is empty
        // or "-1".
        if (!string.IsNullOrEmpty(dt.mapStr[_mapID, DLDH.MAP_STR_CHAR]) && !dt.mapStr[_mapID, DLDH.MAP_STR_CHAR].Equals("-1"))
        {
            SetEventer("ev_map_c", dt.mapStr[_mapID, DLDH.MAP_STR_CHAR]);
            IsPlayAllEvent();
            yield return m_val;
        }
        if (!string.IsNullOrEmpty(dt.mapStr[_mapID, DLDH.MAP_STR_EVENT]) && !dt.mapStr[_mapID, DLDH.MAP_STR_EVENT].Equals("-1"))
        {
            SetEventer("ev_map_e", dt.mapStr[_mapID, DLDH.MAP_STR_EVENT]);
            IsPlayAllEvent();
            yield return m_val;
        }
        #endregion

        #region ----- EncountData -----
        // Encounter list and table scripts run on every load.
        SetEventer("ev_data", "ENCOUNT_LIST_DATA");
        IsPlayAllEvent();
        yield return -1f;

        // Table
        SetEventer("ev_data", "ENCOUNT_TABLE_DATA");
        IsPlayAllEvent();
        yield return -1f;
        #endregion

        #region ----- Treasure -----
        // Treasure, field-item and gate scripts run with fixed names on every map; their loaders
        // keep only records for dt.UserMapID.
        SetEventer("ev_map_t", "SET_TREASURE_00");
        IsPlayAllEvent();
        yield return -1f;
        #endregion

        #region ----- FieldItem -----
        SetEventer("ev_map_i", "SET_FIELD_ITEM_00");
        IsPlayAllEvent();
        yield return -1f;
        #endregion

        #region ----- Gate -----
        SetEventer("ev_map_g", "SET_GATE_00");
        IsPlayAllEvent();
        yield return -1f;
        #endregion;


        // 画像の読み込み
        LoadImage();

        SceneChangeAfterProc(_isInit ^ m_isFirstChapter);

        // マップ変更終了
        SetMapChangeAfter();

        // Only map changes autosave here; the first load does not.
        if (!_isInit)
        {
            dt.ProcAutoSave(0, 1, 11);
        }
    }

    /// <summary>
    /// Reads NPC records from the event stream until an id of -1. Each value is a 16-bit field cast
    /// to short so it keeps its sign; the read order must match the writer exactly, or every later
    /// field shifts.
    /// </summary>
    public void LoadingCharaData(GEvent _evt)
    {
        int m_length = (short)_evt.ReadEvent(EventWriteLength.I_16);

        while (true)
        {
            int m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
            if (m_id == -1)
            {
                break;
            }

            int _mapID = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_x = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_y = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_iX = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_iY = (short)_evt.ReadEvent(EventWriteLength.I_16);
            bool m_isColl = _evt.GetReadEventBool();
            int m_collW = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_collH = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_collX = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_collY = (short)_evt.ReadEvent(EventWriteLength.I_16);
            bool m_isIdleAnim = _evt.GetReadEventBool();
            int m_initDir = (short)_evt.ReadEvent(EventWriteLength.I_16);
            bool m_isMove = _evt.GetReadEventBool();
            int m_speed = (short)_evt.ReadEvent(EventWriteLength.I_16);
            string m_animFile = _evt.ReadEventString();
            int m_idx = (short)_evt.ReadEvent(EventWriteLength.I_16);
            bool m_isShadow = _evt.GetReadEventBool();
            bool m_isZ = _evt.GetReadEventBool();

            // 生成
            GameObject m_clone = Instantiate(NpcPrefab);
            m_clone.transform.SetParent(NpcParent);
            m_clone.transform.localPosition = GetMapNumberPosition(m_x, m_y, 0f);
            NonPlayerController m_scr = m_clone.GetComponent<NonPlayerController>();
            m_scr.ChangePositionAfter();
            m_scr.CharaNumber = m_id;
            m_scr.IsColl = m_isColl;
            m_scr.CollRect = new ExRect(m_collX, m_collY, m_collW, m_collH);

            // Without a shadow, the shadow child is destroyed and the reference cleared.
            if (!m_isShadow)
            {
                m_scr.ShadowSprite = null;
                Destroy(m_clone.transform.Find("Sprite/Shadow").gameObject);
            }

            // アニメーション
            DirectionalAnimation m_anim = m_clone.GetComponent<DirectionalAnimation>();
            m_anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + m_animFile);
            m_anim.AnimIndex = m_idx;
            m_anim.AnimDirection = ConverteAnimDir(m_initDir);
            // The first frame is set now so a non-idle NPC, whose animation stops below, still
            // shows the right facing.
            m_anim.TargetSpriteRenderer.sprite = m_anim.GetCurrentSprite(m_anim.AnimDirection);
            m_scr.IsIdleAnimation = m_isIdleAnim;
            if (!m_isIdleAnim)
            {
                m_anim.IsPlaying = false;
            }

            // ムーブ
            if (m_isMove)
            {
                // Speed is stored in hundredths: 150 becomes 1.5.
                BaseCharacterMove m_move = m_clone.AddComponent<BaseCharacterMove>();
                m_move.IsMove = m_isMove;
                m_move.Speed = m_speed / 100f;
            }

            // 残念なキャラ
            if (m_iX != 0 || m_iY != 0)
            {
                Transform m_sprTra = m_clone.transform.Find("Sprite");
                m_sprTra.localPosition = new Vector3(m_sprTra.localPosition.x + m_iX / 100f, m_sprTra.localPosition.y + m_iY / 100f, m_sprTra.localPosition.z);
            }

            if (m_isZ)
            {
                // Raised sort offset for NPCs flagged m_isZ.
                m_clone.GetComponent<IsoSpriteController>().AddZ = 0.8f;
            }
        }
    }

    /// <summary>
    /// Reads eventer records until an id of -1. Optional blocks (rect trigger, flags, game data)
    /// follow only when their bool is set; their variables live outside the loop but are applied
    /// only when the same record's bool is true.
    /// </summary>
    public void LoadingEventData(GEvent _evt)
    {
        int m_length = (short)_evt.ReadEvent(EventWriteLength.I_16);

		int m_id;
		int m_deleteCount;
		int m_x;
		int m_y;
		bool m_isChara;
		int m_chara;
		int m_wait;
		bool m_isMulti;
		int m_afterWait;
		bool m_isPlayerStop;
		int m_icon;                 // 吹き出し

		bool m_isRect;
		bool m_isFlag;
		bool m_isGameData;

		// 常駐イベント
		int m_rectMode = -1;		// 主体判定
		int m_rectTri = -1;			// 対象判定
		int m_rectTriIDX = -1;	    // 判定対象のUniqID
		int m_rectType = -1;	    // 判定時のヒットチェック
		int m_rectKind = -1;	    // 判定絞り込み判定方法
		int m_rectValue = -1;	    // 絞り込み規定値

		int m_collX = -1;		    // 判定座標
		int m_collY = -1;		    // 判定座標
		int m_collW = -1;		    // 判定幅
		int m_collH = -1;		    // 判定高さ

		// フラグ
		int m_flagMode = -1;
		List<int> m_flagParam = new List<int>();

		// ゲームデータﾁｪｯｸ
		int m_dataA = -1;           // 判定するデータ種別
		int m_targetA = -1;    // 判定するデータ対象番号
		int m_numA = -1;   // 判定するデータ内容番号
		int m_check = -1;           // 比較判定番号
		int m_yes;
		int m_no;
		int m_num = -1;
		int m_dataC = -1;
		
		while(true)
		{
			m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
			if (m_id == -1)
			{
				break;
			}
			string m_map = _evt.ReadEventString();
			string m_func = _evt.ReadEventString();
			m_x = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_y = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_isChara = _evt.GetReadEventBool();
			m_chara = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_deleteCount = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_wait = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_isMulti = _evt.GetReadEventBool();
			m_afterWait = (short)_evt.ReadEvent(EventWriteLength.I_16);
			m_isPlayerStop = _evt.GetReadEventBool();
			m_icon = (short)_evt.ReadEvent(EventWriteLength.I_16);

			// 常駐イベント
			m_isRect = _evt.GetReadEventBool();
			if(m_isRect)
			{
				m_rectMode = (short)_evt.ReadEvent(EventWriteLength.I_16);     
				m_rectTri = (short)_evt.ReadEvent(EventWriteLength.I_16);      
				m_rectTriIDX = (short)_evt.ReadEvent(EventWriteLength.I_16);   
				m_rectType = (short)_evt.ReadEvent(EventWriteLength.I_16);     
				m_rectKind = (short)_evt.ReadEvent(EventWriteLength.I_16);     
				m_rectValue = (short)_evt.ReadEvent(EventWriteLength.I_16);    

				m_collW = (short)_evt.ReadEvent(EventWriteLength.I_16);        
				m_collH = (short)_evt.ReadEvent(EventWriteLength.I_16);        
				m_collX = (short)_evt.ReadEvent(EventWriteLength.I_16);        
				m_collY = (short)_evt.ReadEvent(EventWriteLength.I_16);        
			}

			// フラグ
			m_isFlag = _evt.GetReadEventBool();
			if(m_isFlag)
			{
				// Flag parameters end at a 0 value, so 0 cannot itself be a parameter; the list is
				// cleared for each record.
				m_flagMode = (short)_evt.ReadEvent(EventWriteLength.I_16);       
				m_flagParam.Clear();    
				while (true)
				{
					int m_param = (short)_evt.ReadEvent(EventWriteLength.I_16);
					if(m_param == 0)
					{
						break;
					}
					m_flagParam.Add(m_param);
				}	
			}

			// ゲームデータ
			m_isGameData = _evt.GetReadEventBool();
			if(m_isGameData)
			{
				// Target is read before data type. When the compare type is 3 the "no" value
				// becomes DataB, otherwise the "yes" value: compare 3, yes 5, no 8 gives DataB 8.
				m_targetA = (short)_evt.ReadEvent(EventWriteLength.I_16);  
				m_dataA = (short)_evt.ReadEvent(EventWriteLength.I_16);         
				m_numA = (short)_evt.ReadEvent(EventWriteLength.I_16); 
				m_check = (short)_evt.ReadEvent(EventWriteLength.I_16);         
				m_yes = (short)_evt.ReadEvent(EventWriteLength.I_16);           
				m_no = (short)_evt.ReadEvent(EventWriteLength.I_16);            
				if (m_check == 3)
				{
					m_num = m_no;
				}
				else
				{
					m_num = m_yes;
				}
				m_dataC = (short)_evt.ReadEvent(EventWriteLength.I_16);
			}

			// 生成
			FiledEventer m_evt;
			if (m_isChara)
			{
				// A character event attaches to the NPC registered under m_chara, which the
				// character script must have created first.
				m_evt = CharacterManager.Instance.GetCharCtrlClass(2, m_chara).gameObject.AddComponent<FiledEventer>();
			}
			else
			{
                GameObject m_clone = Instantiate(EventerPrefab);
                m_clone.transform.SetParent(EventerParent);
                m_clone.transform.localPosition = GetMapNumberPosition(m_x, m_y, 0f);
                m_evt = m_clone.GetComponent<FiledEventer>();
            }

            // 共通
            EventerData m_data = m_evt.EvData;
			// Wait times are stored in hundredths of a second: 50 becomes 0.5 s.
			m_data.SceneKind = SceneKind;
            m_data.EventFileName = m_map;
            m_data.PlayEventName = m_func;
			m_data.DeleteCount = m_deleteCount;
			m_data.PlayWaitTime = m_wait / 100f;
            m_data.IsMutilEventPlay = m_isMulti;
			m_data.PlayAfterWaitTime = m_afterWait / 100f;
			m_data.IsSuccessPlayetStop = m_isPlayerStop;

			// 常駐イベント
			m_data.IsRect = m_isRect;
			if(m_isRect)
			{
				m_data.RectSetting.SelfTrigger = (EventerData.eEventerRect)m_rectMode;
				m_data.RectSetting.TargetTrigger = (EventerData.eEventerRect)m_rectTri;
				m_data.RectSetting.TargetTriggerIndex = m_rectTriIDX;
				m_data.RectSetting.CollisionType = (EventerData.eRectRequirement)m_rectType;
				m_data.RectSetting.OptionKind = (EventerData.eRectRequirementOption)m_rectKind;
				// Option value is also stored in hundredths.
				m_data.RectSetting.OptionValue = m_rectValue / 100f;
				m_data.RectSetting.SetNewCreateRect(m_collX, m_collY, m_collW, m_collH);
                m_evt.SetRectAtion();
			}

			// フラグ
            m_data.IsFlag = m_isFlag;
			if(m_isFlag)
			{
				m_data.SetFlagClass(m_flagMode, m_flagParam);
			}

			// ゲームデータ
            m_data.IsGameData = m_isGameData;
			if(m_isGameData)
			{
				m_data.GameDataSetting.DataA = m_dataA;
				m_data.GameDataSetting.TargetA = m_targetA;
				m_data.GameDataSetting.NumA = m_numA;
				m_data.GameDataSetting.TypeB = m_check;
				m_data.GameDataSetting.DataB = m_num;
				m_data.GameDataSetting.DataC = m_dataC;
			}
			
			m_data.PlayerNearIcon = m_icon;
            // A nonzero icon adds an emotion bubble as a child of the eventer.
            if (m_data.PlayerNearIcon != 0)
            {
                GameObject _emotion = Instantiate(EmotionPrefab, m_evt.transform);
                _emotion.GetComponent<EmotionController>().InitSetting(m_isChara, m_icon);
            }
		}
    }

    public void LoadTreasureData(GEvent _evt)
    {
        // Cleared first and set again only if a treasure exists on this map; SetBigMap skips the
        // treasure search when it stays false.
        CharacterManager.Instance.IsTreasureAlive = false;

        int m_length = (short)_evt.ReadEvent(EventWriteLength.I_16);

        while (true)
        {
            int m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
            if (m_id == -1)
            {
                break;
            }

            int m_map = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_x = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_y = (short)_evt.ReadEvent(EventWriteLength.I_16);

            // Records for the current map are passed to CreateTreasure, which reads the rest of
            // the record.
            if (dt.UserMapID == m_map)
            {
                CharacterManager.Instance.IsTreasureAlive = true;

                // 生成
                GameObject m_clone = Instantiate(TreasurePrefab);
                m_clone.transform.SetParent(NpcParent);
                m_clone.transform.localPosition = GetMapNumberPosition(m_x, m_y, 0f);
                m_clone.GetComponent<BaseCharacterController>().ChangePositionAfter();
                m_clone.GetComponent<TreasureController>().CreateTreasure(m_id, _evt); 
            }
            // if文対策のダミー読み込み
            else
            {
                // A record for another map still has to be consumed: values are skipped up to the
                // -999 end mark, then its two strings, so the next record's id is read from the
                // right place.
                while (true)
                {
                    m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
                    if (m_id == -999)
                    {
                        break;
                    }
                }

                string m_flag = _evt.ReadEventString();
                string m_useFlag = _evt.ReadEventString();
            }
        }
    }

    public void LoadFieldItemData(GEvent _evt)
    {
        CharacterManager.Instance.IsFieldItemAlive = false;

        int m_length = (short)_evt.ReadEvent(EventWriteLength.I_16);

        while (true)
        {
            int m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
            if (m_id == -1)
            {
                break;
            }

            // フィールドアイテムのマップID
            int m_map = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_x = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_y = (short)_evt.ReadEvent(EventWriteLength.I_16);
            
            // An item already taken, as reported by dt.GetFieldItem, is not placed again.
            if (dt.UserMapID == m_map && !dt.GetFieldItem(m_id))
            {
                CharacterManager.Instance.IsFieldItemAlive = true;

                // 生成
                GameObject m_clone = Instantiate(FieldItemPrefab);
                m_clone.transform.SetParent(NpcParent);
                m_clone.transform.localPosition = GetMapNumberPosition(m_x, m_y, 0f);
                m_clone.GetComponent<BaseCharacterController>().ChangePositionAfter();
                m_clone.GetComponent<FieldItemController>().CreateFieldItem(m_id, _evt);
            }
            // if文対策のダミー読み込み
            else
            {
                // Skipped item records end at -999 with no trailing strings, unlike treasure and
                // gate records.
                while (true)
                {
                    m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
                    if (m_id == -999)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 再配置の移動先の再生成
    /// </summary>
    public void LoadGateData(GEvent _evt)
    {
        // Same pattern as LoadTreasureData; IsGateAlive gates the gate search in SetBigMap.
        CharacterManager.Instance.IsGateAlive = false;

        int m_length = (short)_evt.ReadEvent(EventWriteLength.I_16);

        while (true)
        {
            int m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
            if (m_id == -1)
            {
                break;
            }

            int m_map = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_x = (short)_evt.ReadEvent(EventWriteLength.I_16);
            int m_y = (short)_evt.ReadEvent(EventWriteLength.I_16);

            if (dt.UserMapID == m_map)
            {
                CharacterManager.Instance.IsGateAlive = true;

                // 生成
                GameObject m_clone = Instantiate(GatePrefab);
                m_clone.transform.SetParent(NpcParent);
                m_clone.transform.localPosition = GetMapNumberPosition(m_x, m_y, 0f);
                m_clone.GetComponent<BaseCharacterController>().ChangePositionAfter();
                m_clone.GetComponent<GateController>().CreateGate(m_id, _evt);
            }
            // if文対策のダミー読み込み
            else
            {
                // A skipped gate record is consumed up to -999, then one bool and two strings.
                while (true)
                {
                    m_id = (short)_evt.ReadEvent(EventWriteLength.I_16);
                    if (m_id == -999)
                    {
                        break;
                    }
                }

                _evt.GetReadEventBool();

                string m_startFlag = _evt.ReadEventString();
                string m_originFlag = _evt.ReadEventString();
            }
        }
    }

    #endregion

    private void LoadImage()
    {
        EncountTable m_table = EncParent.GetComponentInChildren<EncountTable>();
        // Only the first EncountTable under the encounter parent loads its images; a map without
        // one does nothing.
        if (m_table != null)
        {
            m_table.LoadImage();
        }
    }

    private void SetWeather()
    {
        // Weather comes from the saved user weather value.
        ui.GetUI<WeatherController>(UserUI.eUIKind.Canvas_Weather).SetWeather(dt.UserWeather);
    }

    #region ----- Shop -----
    /// <summary>
    /// _data[0] is the count and the following entries are 1-based kinds packed as bits;
    /// subtraction binds tighter than the shift, so each sets bit kind - 1. {2, 1, 3} gives bits 0
    /// and 2, so 5.
    /// </summary>
    public void SetShopKind(int[] _data)
    {
        int m_length = _data[0];
        exData[I_SHOP_KIND] = 0;
        for (int i = 0; i < m_length; i++)
        {
            exData[I_SHOP_KIND] |= 1 << _data[1 + i] - 1;
        }
    }

    public void OnShop(int _buy)
    {
        // _buy 0 opens buy mode, any other value sell mode. The confirm panel starts hidden.
        exData[I_TURN_STATE] = FSH.TURN_SHOP;

        isEx[IS_SHOP] = true;
        isEx[IS_SHOP_BUY] = (_buy == 0) ? true : false;
        isEx[IS_SHOP_CHECK] = false;

        ui.SetUIActive(UserUI.eUIKind.Canvas_Shop, true);
        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", false);
        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", false);

        ScrollShopList m_list = ui.GetUIChild<ScrollShopList>(UserUI.eUIKind.Canvas_Shop, "ScrollView/Content");

        m_list.ShopKind = exData[I_SHOP_KIND];
        m_list.CreateList(_buy);

        SetShopListText(-1, false);
        SetShopUserGold();

        exData[I_ITEM_LIST_ID] = -1;
        // The first selection is made one frame later through Util.DelayMethodFrame;
        // I_ITEM_LIST_ID stays -1 until then, and is set only if a starting item was found.
        StartCoroutine(Util.DelayMethodFrame(1, () =>
            {
                exData[I_ITEM_LIST_ID] = SetInitListStartSelect(m_list, null);
                if (exData[I_ITEM_LIST_ID] != -1)
                {
                    ShopListSelect(exData[I_ITEM_LIST_ID], -1);
                }
            }));

        // Hard keys switch to the shop list button group.
        hardKey.SetGroup(eHardKeyButtonKind.Shop_List, 0, false, true);
        hardKey.SetMissNextLimit();
    }

    private void OffShop()
    {
        // Returns to the field turn, clears the list and restores the default hard-key buttons.
        exData[I_TURN_STATE] = FSH.TURN_FIELD;
        isEx[IS_SHOP] = false;

        ui.GetUIChild<ScrollShopList>(UserUI.eUIKind.Canvas_Shop, "ScrollView/Content").RemoveList();

        ui.SetUIActive(UserUI.eUIKind.Canvas_Shop, false);

        hardKey.InitGroupButton();
    }

    private void ShopProc()
    {
        // Two stages: picking from the list, then the count and yes/no confirm.
        if (!isEx[IS_SHOP_CHECK])
        {
            ShopProcSelect();
        }
        else
        {
            ShopProcCheck();
        }
    }

    /// <summary>
    /// Updates the description panel and moves the list highlight from the old entry to the new
    /// one.
    /// </summary>
    private void ShopListSelect(int _newID, int _oldID)
    {
        exData[I_ITEM_LIST_ID] = _newID;
        SetShopListText(exData[I_ITEM_LIST_ID], false);

        // リストの選択画像をつけたり消したり
        SetListSelectImageData(ui.GetUIChild<ScrollShopList>(UserUI.eUIKind.Canvas_Shop, "ScrollView/Content"), exData[I_ITEM_LIST_ID], _oldID);
    }

    /// <summary>
    /// First press on an item selects it and shows its details; pressing the already-selected item
    /// again opens the confirm stage.
    /// </summary>
    private void ShopProcSelect()
    {
        UserUI.eButtonUniquType m_key = ui.GetButtonEventUnique();
        int m_sel = ui.GetButtonEventSelect();

        if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            m_key = UserUI.eButtonUniquType.Back;
        }

        switch (m_key)
        {
            case UserUI.eButtonUniquType.Back:
                {
                    OffShop();
                    break;
                }
        }

        // ハードキー
        if(hardKey.IsCheckEnable())
        {
            // With hard keys, moving the cursor to another button selects it, staying on the same
            // one gives -1 (no action), and A confirms the current item.
            m_sel = hardKey.GetGroupButtonSelNumber();
            if (exData[I_ITEM_LIST_ID] == m_sel){ m_sel = -1; }

            if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                m_sel = exData[I_ITEM_LIST_ID];
            }
        }

        if (m_sel < 0)
        {
            return;
        }

        // 結果
        if (exData[I_ITEM_LIST_ID] != m_sel)
        {
            ShopListSelect(m_sel, exData[I_ITEM_LIST_ID]);
        }
        else
        {
            // 買値
            if (isEx[IS_SHOP_BUY])
            {
                // アイテムの最大所持数判定
                if (dt.GetItem(m_sel, true) >= dt.itemData[m_sel, DLDH.IT_USE_LEN])
                {
                    Evt.SetSystemMessage(false, "これ以上は持てません");
                    return;
                }

                // 金の所持料判定
                else if (dt.UserGold < dt.itemData[m_sel, DLDH.IT_BUY_PRICE])
                {
                    Evt.SetSystemMessage(false, "所持金が足りません");
                    return;
                }
            }
            else
            {
                // ０個売るとき
                if (dt.GetItem(m_sel, false) <= 0) { Evt.SetSystemMessage(false, "これ以上は売れません"); return; }
            }

            // 確認画面に遷移
            isEx[IS_SHOP_CHECK] = true;
            // Confirm starts at one item with its total price; the minimum count is 1.
            exData[I_SHOP_CH_ID] = m_sel;
            SetShopCheckCount(1);
            CalcShopGold();
            exData[I_SHOP_CH_MIN] = 1;

            // 最大値は調整
            // 購入
            if (isEx[IS_SHOP_BUY])
            {
                // The most that can be bought is the holding cap minus what is held, lowered to
                // what the gold covers: cap 99, held 90, price 30, gold 200 gives 9, which costs
                // 270, so it drops to 200 / 30 = 6 by integer division.
                exData[I_SHOP_CH_MAX] = dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_USE_LEN] - dt.GetItem(exData[I_SHOP_CH_ID], true);
                if(dt.UserGold < exData[I_SHOP_CH_MAX] * dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_BUY_PRICE])
                {
                    exData[I_SHOP_CH_MAX] = dt.UserGold / dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_BUY_PRICE];
                }
            }
            // 売却
            else
            {
                // Selling allows up to the number held.
                exData[I_SHOP_CH_MAX] = dt.GetItem(exData[I_SHOP_CH_ID], false);
            }

            // 表示変更
            ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", true);
            ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", true);
            ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "ScrollView", false);

            SetShopListText(exData[I_SHOP_CH_ID], true);
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Check/Item/Name").text = dt.itemStr[exData[I_SHOP_CH_ID], DLDH.IT_STR_NAME];
            // The item image comes from the sprite table indexed by the item's image kind and
            // number.
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Shop, "Check/Item/Image").sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.ItemSprite[dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_IMG_KIND]][dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_IMG_NUM]];

            // List cursor is saved in slot 0 before the confirm group replaces it;
            // ChangeShopCheckToSelect restores it.
            hardKey.SetGroupSave(0);
            hardKey.InitGroupButton();
            hardKey.SetGroup(eHardKeyButtonKind.Shop_Check_Sel);
        }
    }

    /// <summary>
    /// Changes the count and takes the yes/no answer. On hard keys there are two levels: with no
    /// area entered, up and down pick the count or yes/no area and A enters it; inside, B leaves,
    /// area 0 changes the count and area 1 moves between yes and no, A answers and B cancels.
    /// </summary>
    private void ShopProcCheck()
    {
        UserUI.eButtonUniquType m_key = ui.GetButtonEventUnique();

        bool m_isYes = false;
        bool m_isFin = false;
        int m_cur = exData[I_SHOP_CH_COUNT];

        // ハードキー
        if (hardKey.IsCheckEnable())
        {
            if (!hardKey.GetGroupImageSelect())
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    m_key = UserUI.eButtonUniquType.Back;
                }

                if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(true);

                    switch (hardKey.GetGroupImageNumber())
                    {
                        // Entering area 1 switches to the confirm button group; leaving it
                        // restores the default buttons.
                        case 1: { hardKey.SetGroup(eHardKeyButtonKind.Shop_Confirm); break; }
                    }
                }
                else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                {
                    hardKey.MoveGroup(-1, 1);
                }
                else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                {
                    hardKey.MoveGroup(1, 1);
                }
            }
            else
            {
                if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                {
                    hardKey.SetGroupImageSelect(false);

                    switch (hardKey.GetGroupImageNumber())
                    {
                        case 1: { hardKey.InitGroupButton(); break; }
                    }
                }
                else
                {
                    switch(hardKey.GetGroupImageNumber())
                    {
                        case 0:
                            {
                                if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                                {
                                    m_key = UserUI.eButtonUniquType.Shop_Up;
                                    // Axis delay is set after each count step so one held press
                                    // does not change the count every frame.
                                    hardKey.SetInputAxisDelay();
                                }
                                else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                                {
                                    m_key = UserUI.eButtonUniquType.Shop_Down;
                                    hardKey.SetInputAxisDelay();
                                }
                                break;
                            }
                        case 1:
                            {
                                if (hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
                                {
                                    hardKey.MoveGroup(-1);
                                }
                                else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
                                {
                                    hardKey.MoveGroup(1);
                                }
                                else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
                                {
                                    m_isFin = hardKey.GetGroupButtonYesNo(ref m_isYes);                                
                                }
                                else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
                                {
                                    m_isFin = true;
                                    m_isYes = false;
                                }
                                break;
                            }
                    }


                }
            }
        }

        switch (m_key)
        {
            case UserUI.eButtonUniquType.Back:
                {
                    ChangeShopCheckToSelect();
                    break;
                }

            case UserUI.eButtonUniquType.Shop_Up:
                {
                    m_cur++;
                    break;
                }

            case UserUI.eButtonUniquType.Shop_Down:
                {
                    m_cur--;
                    break;
                }
        }

        // Count wraps at both ends: with min 1 and max 6, Down from 1 goes to 6 and Up from 6 goes
        // to 1.
        if (m_cur < exData[I_SHOP_CH_MIN])
        {
            m_cur = exData[I_SHOP_CH_MAX];
        }
        else if (m_cur > exData[I_SHOP_CH_MAX])
        {
            m_cur = exData[I_SHOP_CH_MIN];
        }

        // Count text, total price and message are refreshed only when the count changed.
        if (exData[I_SHOP_CH_COUNT] != m_cur)
        {
            // 個数
            SetShopCheckCount(m_cur);
            // 最後の金
            CalcShopGold();
            SetShopListText(exData[I_SHOP_CH_ID], true);
        }

        if (m_isFin || ui.IsButtonEventYesNo(ref m_isYes))
        {
            if (m_isYes)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.ShopSe));

                // 購入
                if (isEx[IS_SHOP_BUY])
                {
                    // Buying adds the items and subtracts the total; selling removes them and adds
                    // the total.
                    dt.AddItem(exData[I_SHOP_CH_ID], exData[I_SHOP_CH_COUNT]);
                    dt.UserGold -= exData[I_SHOP_CH_GOLD];
                }
                // 売却
                else
                {
                    dt.AddItem(exData[I_SHOP_CH_ID], -exData[I_SHOP_CH_COUNT]);
                    dt.UserGold += exData[I_SHOP_CH_GOLD];
                }

                SetShopUserGold();
                // After a trade the shop returns to the list, and the traded item's row is rebuilt
                // so its held count is current.
                ChangeShopCheckToSelect();

                // テキスト変更
                ScrollShopList m_list = ui.GetUIChild<ScrollShopList>(UserUI.eUIKind.Canvas_Shop, "ScrollView/Content");
                ButtonController[] m_data = m_list.gameObject.GetComponentsInChildren<ButtonController>();
                for(int i = 0, max = m_data.Length; i < max; i++)
                {
                    // The row is found by its SelectNumber, which equals the item ID.
                    if (m_data[i].SelectNumber == exData[I_SHOP_CH_ID])
                    {
                        m_list.SetNode(m_data[i].gameObject, exData[I_SHOP_CH_ID]);
                        break;
                    }
                }
            }
            else
            {
                ChangeShopCheckToSelect();
            }
        }
    }

    // ショップ.ユーザーの金
	private void SetShopUserGold()
    {
        // Gold is shown as the amount followed by " G".
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Frame/Gold").text = dt.UserGold + " G";
    }

    private void ChangeShopCheckToSelect()
    {
        // Hides the confirm panel, shows the list again, resets the description text and restores
        // the saved list cursor.
        isEx[IS_SHOP_CHECK] = false;

        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", false);
        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", false);
        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "ScrollView", true);

        SetShopListText(exData[I_SHOP_CH_ID], false);

        hardKey.ResotreGroupSave(0);
    }

    private void CalcShopGold()
    {
        // 購入
        if (isEx[IS_SHOP_BUY])
        {
            // Total is count times unit price, buy or sell price by mode: 3 items at 40 gives 120.
            exData[I_SHOP_CH_GOLD] = exData[I_SHOP_CH_COUNT] * dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_BUY_PRICE];
        }

        // 売却
        else
        {
            exData[I_SHOP_CH_GOLD] = exData[I_SHOP_CH_COUNT] * dt.itemData[exData[I_SHOP_CH_ID], DLDH.IT_SELL_PRICE];
        }
    }

    private void SetShopCheckCount(int _count)
    {
        exData[I_SHOP_CH_COUNT] = _count;
        ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Check/Count/Number").text = _count.ToString();
    }

    private void SetShopListText(int _id, bool _isCheck)
    {
        // -1 clears the name and counts and shows the prompt for the current mode.
        if (_id == -1)
        {
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Name").text = string.Empty;
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Have").text = string.Empty;
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text = string.Empty;
            if (isEx[IS_SHOP_BUY])
            {
                ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = "購入したいアイテムを選んでください";
            }
            else
            {
                ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = "売却したいアイテムを選んでください";
            }
            return;
        }

        // List mode shows the name, description and the number held; buy and sell ask GetItem with
        // different second arguments.
        if (!_isCheck)
        {
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Name").text = GetCreateItemListNameText(_id);
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = GetCreateItemListSelectText(_id);
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Have").text = "もっているかず";
            if (isEx[IS_SHOP_BUY])
            {
                ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text = dt.GetItem(_id, true).ToString();
            }
            else
            {
                ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text = dt.GetItem(_id, false).ToString();
            }
        }
        else
        {
            // Confirm mode fills the count and total into the mode's question text.
            string m_outStr = string.Empty;

            if (isEx[IS_SHOP_BUY])
            {
                m_outStr = "【数】 コ を 【金額】 G で購入しますか？";
            }
            else
            {
                m_outStr = "【数】 コ を 【金額】 G で売却しますか？";
            }

            m_outStr = m_outStr.Replace("【数】", exData[I_SHOP_CH_COUNT].ToString());
            m_outStr = m_outStr.Replace("【金額】", exData[I_SHOP_CH_GOLD].ToString());
            ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = m_outStr;
        }
    }
    #endregion

    #region ----- BigMap -----
    public void ChapterUpdate(bool _isAutoSave = true)
    {
        // The chapter held is cleared once its complete flag is on: the clear goes out under its number.
        if (Evt.CheckFlag(dt.chBData[dt.UserChapter - 1, DLDH.CH_B_CMP_FLG]))
        {
            // The chapter index uses dt.UserChapter - 1, which SetChapter keeps as the 0-based
            // index plus 1.
            SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSendChapterClear(dt.SysPadFixed, dt.SysDirTime != 0);
        }
        // Refreshes the field chapter header, rebuilds the big map when it is open, and rebuilds
        // an active guide so it points at the new target; autosave runs unless _isAutoSave is
        // false.
        SetChapter(true);

        if(isEx[IS_BIG_MAP])
        {
            SetChapter(false);
            SetBigMap();
        }

        if(isEx[IS_GUIDE])
        {
            DeleteGuide();
            RunCreateGuide(false);
        }

        if(_isAutoSave)
        {
            dt.ProcAutoSave(3, 1, 11);
        }
    }

    private void SetChapter(bool _isMin)
    {
        // The current chapter index is stored and written back 1-based: index 0 shows "CHAPTER 1".
        exData[I_CHAPTER_B_ID] = dt.GetNowChapter();
		dt.UserChapter = exData[I_CHAPTER_B_ID] + 1;
		if (_isMin)
        {
			ChapterTextMin.text = "CHAPTER " + (exData[I_CHAPTER_B_ID] + 1);
		}
        else
        {
			ChapterText.text = "CHAPTER " + (exData[I_CHAPTER_B_ID] + 1);
		}

        int _rate = dt.GetChapterProgress(exData[I_CHAPTER_B_ID]);

        // ゲージ
        RectTransform m_rect = null;

        if (_isMin)
        {
            m_rect = ChapterRectMin;
        }
        else
        {
            m_rect = ChapterRect;
        }
        // Gauge width is the parent bar's width times progress percent: a 400-wide bar at 35
        // becomes 140 wide.
        float m_ori = m_rect.transform.parent.GetComponent<RectTransform>().sizeDelta.x;

        m_rect.sizeDelta = new Vector2(m_ori * (_rate / 100f), m_rect.sizeDelta.y);

        // 説明文
        exData[I_CHAPTER_S_ID] = dt.GetChapterNowChild(exData[I_CHAPTER_B_ID]);
		dt.UserChapterSmall = exData[I_CHAPTER_S_ID];
		string m_scrollText = string.Empty;
        if (exData[I_CHAPTER_S_ID] != -1) {
			m_scrollText = dt.chSStr[exData[I_CHAPTER_S_ID], DLDH.CH_S_STR_TEXT];
			m_scrollText = Util.StringReplace(m_scrollText, "%r", string.Empty);
		}
        
        if (_isMin)
        {
            ChapterScrollMin.SetText(m_scrollText);
        }
        else
        {
            ChapterScroll.SetText(m_scrollText);
        }

        // ローカルカラー
        if (_isMin)
        {
            // Only the field header follows the map opacity setting.
            ChapterGroupMin.alpha = dt.SysMapAlpha;
        }
    }

    // 情報の更新が必要か
    private bool IsCehckUpdateChapter()
    {
        // A refresh is needed when nothing has been shown yet (both -1) or when the chapter or
        // sub-chapter has changed since the last SetChapter.
        if(exData[I_CHAPTER_B_ID] == - 1 && exData[I_CHAPTER_S_ID] == -1)
        {
            return true;
        }

        // 大きいマップ情報
        if(exData[I_CHAPTER_B_ID] != dt.GetNowChapter())
        {
            return true;
        }

        if(exData[I_CHAPTER_S_ID] != dt.GetChapterNowChild(exData[I_CHAPTER_B_ID]))
        {
            return true;
        }

        return false;
    }

    public void SetMiniMap()
    {
        // The minimap uses the map prefab's Minimap child sprite and follows the camera and the
        // main player.
        MinimapCtrl.Set(MapData.transform.Find("Minimap").GetComponent<SpriteRenderer>().sprite, Camera.main.transform, MainPlayer);
        MinimapGroup.alpha = dt.SysMapAlpha;
    }

    private void SetBigMap()
    {
        OriginalTexture _ot = SingletonMonoBehaviour<OriginalTexture>.Instance;

        // 地形マップ
        Image m_terrainMap = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap");
        m_terrainMap.sprite = MapData.transform.Find("Minimap").GetComponent<SpriteRenderer>().sprite;
        // Terrain image starts at its sprite's native size before scaling.
        m_terrainMap.SetNativeSize();

        // ウィンドウとか調整
        RectTransform m_maskRect = m_terrainMap.transform.parent.GetComponent<RectTransform>();
        RectTransform m_mapRect = m_terrainMap.GetComponent<RectTransform>();

        // The smaller of the two ratios is used, so the whole map fits the box: a 200 x 100 sprite
        // gives 5.4425 and 5.571, so 5.4425 is used and the map becomes 1088.5 x 544.25.
        float m_scaleX = DefaultMaxSizeW / m_mapRect.sizeDelta.x;
        float m_scaleY = DefaultMaxSizeH / m_mapRect.sizeDelta.y;
        float m_value = m_scaleX;
        if (m_scaleX > m_scaleY) { m_value = m_scaleY; }

        m_mapRect.sizeDelta = new Vector2(m_mapRect.sizeDelta.x * m_value, m_mapRect.sizeDelta.y * m_value);
        m_maskRect.sizeDelta = m_mapRect.sizeDelta;

        // Frame and top frame are the scaled map plus MapWindowSize in each direction.
        m_maskRect.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_mapRect.sizeDelta.x + MapWindowSize, m_mapRect.sizeDelta.y + MapWindowSize);
        ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_BigMap, "TopFrame").sizeDelta = new Vector2(m_mapRect.sizeDelta.x + MapWindowSize, m_mapRect.sizeDelta.y + MapWindowSize);
        

        // プレイヤー位置
        Image m_playerIcon = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap/Player");
        // Map size in world units; every icon is placed at its world position divided by this
        // size, times the scaled image size.
        float m_mW = MapData.MapTileWidth * MapData.CellSize.x;
        float m_mH = MapData.MapTileHeight * MapData.CellSize.y;

        m_playerIcon.rectTransform.anchoredPosition = new Vector2((MainPlayer.localPosition.x / m_mW) * m_mapRect.sizeDelta.x, (MainPlayer.localPosition.y / m_mH) * m_mapRect.sizeDelta.y);

        // マップアイコン
        foreach (Transform _child in BigMapIconList) { Destroy(_child.gameObject); }
        BigMapIconList.Clear();

        // ガイド
        if (IsCheckUseGuide())
        {
            GameObject m_guide = Instantiate(m_playerIcon.gameObject, m_playerIcon.transform.parent);
            BigMapIconList.Add(m_guide.transform);
            Vector3 m_guidePos = GetMapNumberPosition(dt.chSData[exData[I_CHAPTER_S_ID], DLDH.CH_S_X], dt.chSData[exData[I_CHAPTER_S_ID], DLDH.CH_S_Y], 0);
            ((RectTransform)m_guide.transform).anchoredPosition = new Vector2((m_guidePos.x / m_mW) * m_mapRect.sizeDelta.x, (m_guidePos.y / m_mH) * m_mapRect.sizeDelta.y);
            m_guide.GetComponent<Image>().sprite = _ot.MapIconSprite[(int)eIconKind.Guide];
        }


        // 宝箱とか
        for (int j = 0; j < 2; j++)
        {
            switch (j)
            {
                case 0:
                    {
                        if (!CharacterManager.Instance.IsTreasureAlive) { continue; }
                        break;
                    }
                case 1:
                    {
                        if(!CharacterManager.Instance.IsGateAlive) { continue; }
                        break;
                    }
            }

            NonPlayerController[] m_array = null;

            switch (j)
            {
                case 0:
                    {
                        m_array = NpcParent.GetComponentsInChildren<TreasureController>();
                        break;
                    }
                case 1:
                    {
                        m_array = NpcParent.GetComponentsInChildren<GateController>();
                        break;
                    }
            }

            if(m_array == null) { continue; }

            for(int i = 0, max = m_array.Length; i < max; i++)
            {
                switch (j)
                {
                    case 0:
                        {
                            if (m_array[i].IsCheckOpenTreasure()) { continue; }
                            break;
                        }
                    case 1:
                        {
                            if (m_array[i].IsCheckOpenGate()) { continue; }
                            break;
                        }
                }

                GameObject m_clone = Instantiate(m_playerIcon.gameObject, m_playerIcon.transform.parent);
                BigMapIconList.Add(m_clone.transform);
                ((RectTransform)m_clone.transform).anchoredPosition = new Vector2((m_array[i].transform.localPosition.x / m_mW) * m_mapRect.sizeDelta.x, (m_array[i].transform.localPosition.y / m_mH) * m_mapRect.sizeDelta.y);

                switch (j)
                {
                    case 0:
                        {
                            // Treasures flagged by IsCheckTreasureHero use the collection icon
                            // instead of the treasure icon.
                            if (m_array[i].IsCheckTreasureHero())
                            {
                                m_clone.GetComponent<Image>().sprite = _ot.MapIconSprite[(int)eIconKind.Collection];
                            }
                            else
                            {
                                m_clone.GetComponent<Image>().sprite = _ot.MapIconSprite[(int)eIconKind.Treasure];
                            }
                            break;
                        }
                    case 1:
                        {
                            m_clone.GetComponent<Image>().sprite = _ot.MapIconSprite[(int)eIconKind.Gate];
                            break;
                        }
                }
            }
        }

        // 他
        for (int i = 0, max = dt.mapIconData[dt.UserMapID].Length; i < max; i++)
        {
            if (!Evt.CheckFlag(dt.mapIconData[dt.UserMapID][i][DLDH.MAP_ICON_FLG])) { continue; }

            GameObject m_clone = Instantiate(m_playerIcon.gameObject, m_playerIcon.transform.parent);
            BigMapIconList.Add(m_clone.transform);
            Vector3 m_iconPos = GetMapNumberPosition(dt.mapIconData[dt.UserMapID][i][DLDH.MAP_ICON_X], dt.mapIconData[dt.UserMapID][i][DLDH.MAP_ICON_Y], 0);
            ((RectTransform)m_clone.transform).anchoredPosition = new Vector2((m_iconPos.x / m_mW) * m_mapRect.sizeDelta.x, (m_iconPos.y / m_mH) * m_mapRect.sizeDelta.y);
            m_clone.GetComponent<Image>().sprite = _ot.MapIconSprite[1 + dt.mapIconData[dt.UserMapID][i][DLDH.MAP_ICON_ID]];
        }
    }

    private void ReleaseBigMap()
    {
        // Only the terrain sprite is released; the icons stay until the next SetBigMap.
        ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap").sprite = null;
    }
    #endregion

    #region ----- Guide -----
    /// <summary>
    /// マップデータから、進行チェック用Boolデータを生成する
    /// 再生成しやすいように、マップ変更時にも呼んでおく
    /// </summary>
    private void CreateMapWalkData()
    {
        // Samples the tile collision at each cell's center, starting at (0.12, -0.12) and stepping
        // one cell size right, then one row down; passable and overlay tiles count as walkable.
        int x = 0;
        int y = 0;

        int m_mapW = MapData.MapTileWidth;
        int m_mapH = MapData.MapTileHeight;

        IsMapWalk = null;

        IsMapWalk = new bool[m_mapW * m_mapH];

        float m_size = BaseCharacterController.CELL_SIZE;

        // セルの大きさから0.5セル
        float m_outSetAdd = 0.12f;

        // 左上から設定
        Vector2 m_pos = new Vector2(m_outSetAdd, -m_outSetAdd);

        for (y = 0; y < m_mapH; y++)
        {
            for (x = 0; x < m_mapW; x++)
            {

                // 歩けるかボッコ
                switch (MapData.GetAutotileCollisionAtPosition(m_pos))
                {
                    case eTileCollisionType.PASSABLE:
                    case eTileCollisionType.OVERLAY:
                        {
                            IsMapWalk[x + (y * m_mapW)] = true;
                        break;
                    }
                default:
                    {
                        IsMapWalk[x + (y * m_mapW)] = false;
                        break;
                    }
                }

                m_pos.x += m_size;
            }
            m_pos.x = m_outSetAdd;
            m_pos.y -= m_size;
        }

        // ガイド削除
		DeleteGuide();
    }

    /// <summary>True when the cell can be walked on (IsMapWalk); a cell off the map can't.</summary>
    public bool IsCheckMapWalk(int _x, int _y)
    {
        if (_x < 0 || _y < 0 || _x >= MapData.MapTileWidth || _y >= MapData.MapTileHeight) { return false; }
        // The grid is read in the row-major layout CreateMapWalkData writes.
        return IsMapWalk[_x + (_y * MapData.MapTileWidth)];
    }

    // ガイド消す
    private void DeleteGuide()
    {
        // Clears both route lists, destroys all arrows and resets the created and running flags.
        GuideList.Clear();
        GuidePosList.Clear();
        foreach (Transform _child in guideParent)
        {
            Destroy(_child.gameObject);
        }
        isEx[IS_GUIDE_CREATE] = false;
        isEx[IS_ASTAR_RUN] = false;
    }

    private bool IsCheckUseGuide()
    {
        // マップ変更先のマップIDとガイドマップが一致してないといけない
        if (exData[I_CHAPTER_S_ID] == -1 || dt.UserMapID != dt.chSData[exData[I_CHAPTER_S_ID], DLDH.CH_S_MAP_ID])
        {
            return false;
        }
        return true;
    }

    private void ShowGuideNotUse(bool _isSysMes)
    {
        // IS_GUIDE is turned off; the message and cancel sound appear only for a button press.
        isEx[IS_GUIDE] = false;
        if (_isSysMes)
        {
            Evt.SetSystemMessage(false, "目的地がここから見えない\n画面左上のヒントを参考に\n少し進んだ後また試そう", true, 0.3f, 0, 36);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe));
        }
    }

    private void ShowGuideNotCreate()
    {
        isEx[IS_GUIDE] = false;
        Evt.SetSystemMessage(false, "現在の目的地はGuideを生成できない場所にあります", true, 0.3f, 0, 36);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe));
    }

    private void RunCreateGuide(bool _isSysMes)
    {
        // ボタン制御用
        if (isEx[IS_GUIDE_CREATE])
        {
            return;
        }

        if (isEx[IS_ASTAR_RUN])
        {
            return;
        }

        if (!IsCheckUseGuide())
        {
            ShowGuideNotUse(_isSysMes);

            // Success and failure are sent to analytics only for a button press, not for rebuilds
            // from ChapterUpdate.
            if (_isSysMes) { SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_GUIDE_FAI, -1, true); }
            return;
        }

        if (_isSysMes) { SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_GUIDE_SUC, -1, true); }

        // 計算開始
        StartCoroutine(CreateGuide());
    }

    /// <summary>
    /// Guideを生成
    /// 生成された順にリストへ加えていっておく
    /// </summary>
    private IEnumerator CreateGuide()
    {
        // AStar.Create runs before the first yield, so the route is computed in the same frame; it
        // fills GuidePosList and returns false when no route exists.
        AstarCtrl = null;
        AstarCtrl = new AStar();
        isEx[IS_ASTAR_RUN] = true;
        bool m_isResult = AstarCtrl.Create(IsMapWalk, GetPlayerMapNumberX(), GetPlayerMapNumberY(), dt.chSData[exData[I_CHAPTER_S_ID], DLDH.CH_S_X], dt.chSData[exData[I_CHAPTER_S_ID], DLDH.CH_S_Y], MapData.MapTileWidth, MapData.MapTileHeight, GuidePosList);

        if(!m_isResult)
        {
            isEx[IS_ASTAR_RUN] = false;
            ShowGuideNotCreate();
        }
        else
        {
            // m_count is the last index; with only two cells the target is adjacent and the guide
            // is removed.
            int m_count = GuidePosList.Count - 1;

            // 隣のマスだった場合
            if (m_count == 1)
            {
                isEx[IS_GUIDE] = false;
                DeleteGuide();
                yield break;
            }

            // プレイヤーと同じ場所に置くオブジェクト
            GuideList.Add(null);

            // 目的地と同じ座標があれば終了
            int m_endIndex = m_count;

            // 1節分を作り中で
            for (int i = 1; i < m_count; i++)
            {
                // Arrows are placed for entries 1 up to the last but one; reaching the player's
                // own cell stops early and marks where the route is cut.
                if(GuidePosList[i].x == GetPlayerMapNumberX())
                {
                    if (GuidePosList[i].y == GetPlayerMapNumberY())
                    {
                        m_endIndex = i;
                        break;
                    }
                }

                GameObject m_clone = Instantiate(guidePregab, guideParent);

                // Each arrow sits at its cell's center.
                m_clone.transform.localPosition = GetMapNumberPosition(GuidePosList[i].x, GuidePosList[i].y, 0f);
                // The guide prefab points up. The path is stored target first, so the next cell
                // toward the target is [i - 1]. Map Y grows downward, so a next cell with a larger
                // y is a step down, which is rotated 180 degrees.
                if (GuidePosList[i].x != GuidePosList[i - 1].x)
                {
                    // 右移動
                    if (GuidePosList[i - 1].x > GuidePosList[i].x)
                    {
                        m_clone.transform.Rotate(new Vector3(0, 0, -90));
                    }
                    // 左移動
                    else
                    {
                        m_clone.transform.Rotate(new Vector3(0, 0, 90));
                    }
                }
                // 下移動
                else if(GuidePosList[i-1].y > GuidePosList[i].y)
                {
                    m_clone.transform.Rotate(new Vector3(0, 0, 180));
                }
                GuideList.Add(m_clone.GetComponent<SpriteRenderer>());
            }

			// 宛先と同じマスから先を削除
			for (int i = m_count; i >= m_endIndex; i--) {
				GuidePosList.RemoveAt(i);
			}

            // 実行終了
            isEx[IS_ASTAR_RUN] = false;

            // 実行終了報告
            isEx[IS_GUIDE_CREATE] = true;
            // 生成時のプレイヤーの座標をコピー
            exData[I_PREV_GUIDE_X] = GetPlayerMapNumberX();
            // The player's cell at build time lets ProcGuidePosition detect later movement.
            exData[I_PREV_GUIDE_Y] = GetPlayerMapNumberY();
            // エフェクト用
            exDataf[F_GUIDE_EFF_TIME] = Time.realtimeSinceStartup + GuideEffectTime;
            // Brightness cycle starts now so new arrows are shaded on this frame.
            ProcGuideEffect();

            yield return null;
        }
    }

    // ガイドの更新
    private void ProcGuide()
    {
        // ガイド生成が行われてないならする事はない
        if (!isEx[IS_GUIDE_CREATE])
        {
            return;
        }

        // プレイヤーの場所変わってたら、一個削除
        ProcGuidePosition();

        // エフェクト
        ProcGuideEffect();
    }

    private void ProcGuidePosition()
    {
        int m_cur_x = GetPlayerMapNumberX();
        int m_cur_y = GetPlayerMapNumberY();

        // 座標が変わってなかったら削除する必要ない
        if (exData[I_PREV_GUIDE_X] == m_cur_x && exData[I_PREV_GUIDE_Y] == m_cur_y)
        {
            return;
        }

        // 座標を短縮
        exData[I_PREV_GUIDE_X] = m_cur_x;
        exData[I_PREV_GUIDE_Y] = m_cur_y;

        // データには、呼ばれたときの場所と同じIDがある
        int m_hitID = -1;
        int m_max = GuidePosList.Count - 1;
        // Search runs from the end toward entry 1 for the player's current cell; a cell off the
        // route leaves every arrow in place.
        for (int i = m_max; i >= 1; i--)
        {
            if (m_cur_x == GuidePosList[i].x && m_cur_y == GuidePosList[i].y)
            {
                m_hitID = i;
                break;
            }
        }

        if(m_hitID == -1)
        {
            return;
        }

        // 削除開始
        for(int i = m_max; i >= m_hitID; i--)
        {
            GuidePosList.RemoveAt(i);
            Destroy(GuideList[i].gameObject);
            GuideList.RemoveAt(i);
        }

        // 削除後の判定
        if(m_hitID == 1)
        {
            isEx[IS_GUIDE] = false;
            DeleteGuide();
        }
    }

    // エフェクト
    private void ProcGuideEffect()
    {
        // At each cycle end the next end time keeps the overshoot: period 1 s, end 10.0 and now
        // 10.3 gives 11.0, so cycles stay aligned.
        if(exDataf[F_GUIDE_EFF_TIME] <= Time.realtimeSinceStartup)
        {
            exDataf[F_GUIDE_EFF_TIME] = Time.realtimeSinceStartup + GuideEffectTime - (Time.realtimeSinceStartup - exDataf[F_GUIDE_EFF_TIME]);
        }
        // Rate runs from 0 to 1 across the cycle; the curve value becomes an opaque gray applied
        // to every arrow, skipping the null entry 0.
        float m_rate = 1f - ((exDataf[F_GUIDE_EFF_TIME] - Time.realtimeSinceStartup) / GuideEffectTime);
        float m_value = GuideEffectCurve.Evaluate(m_rate);
        Color m_col = new Color(m_value, m_value, m_value, 1f);
        for(int i = 0, max = GuideList.Count; i < max; i++)
        {
            if(GuideList[i] == null) { continue; }
            GuideList[i].color = m_col;
        }
    }
    // プレイヤー座標を、マップ数値番号へ
    private int GetPlayerMapNumberX()
    {
        // Truncates to the cell index; Y is negated because map rows grow downward while world Y
        // is negative.
        return (int)(mainPlayer.localPosition.x / BaseCharacterController.CELL_SIZE);
    }

    private int GetPlayerMapNumberY()
    {
        return (int)(mainPlayer.localPosition.y / BaseCharacterController.CELL_SIZE) * -1;
    }

    public void SetItemButton()
    {
        int m_id = dt.UserSelectItem;
        // -1 shows the no-item sprite; otherwise the item's sprite is taken from its image kind
        // and number.
        if (m_id == -1)
        {
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "ItemButton/Item").sprite = ItemSpriteNonSelect;
        }
        else
        {
            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "ItemButton/Item").sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.ItemSprite[dt.itemData[m_id, DLDH.IT_IMG_KIND]][dt.itemData[m_id, DLDH.IT_IMG_NUM]];
        }
    }
    #endregion

    #region ----- Pad -----
    private void InitPad()
    {
        // The pad is initialised, then set up from the saved fixed-pad setting.
        PadCtrl.Init();

        ChangePad(dt.SysPadFixed);
    }

    private void ChangePad(bool _isFixed)
    {
        // Stores the mode and reapplies pad size, fixed flag, visibility, alpha and the
        // front-check button, which only the fixed pad shows.
        dt.SysPadFixed = _isFixed;
        PadCtrl.PadSize = dt.GetSysPadSize();
        PadCtrl.ChangePadSize();
        PadCtrl.PadOption.IsFixed = dt.SysPadFixed;
        PadCtrl.PadOption.IsNonInvisible = dt.SysPadFixed;
        ui.SetUIChildActive(UserUI.eUIKind.Canvas_Field, "FrontCheckButton", dt.SysPadFixed);
        PadCtrl.SetPadImageAlpha(dt.SysPadAlpha);
        PadCtrl.DoEnable(false, false);

        Image m_padChagneImage = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "PadChangeButton");
        // The button sprite follows the saved pad setting, and its gray level shows the mode.
        m_padChagneImage.sprite = PadChangeSprite[dt.dataSys[eSys.Pad]];

        if (dt.SysPadFixed)
        {
            m_padChagneImage.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            m_padChagneImage.color = new Color(NonFixedPadLight, NonFixedPadLight, NonFixedPadLight, 1);
        }

        // The fixed pad also gets its input setting and alpha, and the front-check button uses the
        // same alpha.
        if (dt.SysPadFixed)
        {
            PadCtrl.InitInputSetting(false, true);
            padCtrl.SetPadAlpha(dt.SysPadAlpha);

            ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "FrontCheckButton").color = new Color(1f, 1f, 1f, dt.SysPadAlpha);
        }
    }
    #endregion

    #region ----- Review -----

    private void ReviewOn()
    {
        // Opens the review prompt as its own turn and sets the review button group for hard keys.
        isEx[IS_REVIEW] = true;

        ui.SetUIActive(UserUI.eUIKind.Canvas_Review, true);

        exData[I_TURN_STATE] = FSH.TURN_REVIEW;
        
        hardKey.SetGroup(eHardKeyButtonKind.Field_Review, 0, false, true);
    }

    private void ReviewOff()
    {
        isEx[IS_REVIEW] = false;

        ui.SetUIActive(UserUI.eUIKind.Canvas_Review, false);

        // Closing the prompt requests the title; IsCheckSceneChange then starts the title
        // transition (kind 3).
        isEx[IS_TITLE] = true;
    }

    private void ReviewProc()
    {
        if (!isEx[IS_REVIEW])
        {
            return;
        }

        bool m_isYes = false;
        bool m_isFin = false;

        if (hardKey.IsCheckEnable())
        {
            // Right moves the button group by -1 and left by +1; A takes the yes/no answer from
            // the group.
            if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(-1);
            }
            else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(1);
            }
            else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                m_isFin = hardKey.GetGroupButtonYesNo(ref m_isYes);
            }
        }

        if (m_isFin || ui.IsButtonEventYesNo(ref m_isYes))
        {
            // Yes opens the store page and leaves the prompt open; No closes it and leads to the
            // title.
            if (m_isYes)
            {
                // Google
                Application.OpenURL("market://details?id=com.example.fieldgame");
            }
            else
            {
                ReviewOff();
            }
        }
    }

    #endregion

    #region ----- Timer -----
    public void TimerSet()
    {
        // The star timer is shown only for premium users and the ads button only for others; the
        // timer is drawn once in init mode.
        StarTimerImage.gameObject.SetActive(dt.IsPremium());
        TimerProc(true);
        AdsButton.gameObject.SetActive(!dt.IsPremium());
        SetStartCountText();
    }

    public void SetStartCountText()
    {
        // Shows the current hero point count.
        StarCountText.text = dt.HeroPoint.ToString();
    }

    private void TimerProc(bool _isInit)
    {
        // 先制点が使用可能
        if (!dt.IsPremium())
        {
            return;
        }

        bool m_isPlus = false;
        // PremiumHRPRecProc reports whether recovery is running and, through m_isPlus, whether a
        // point was gained.
        bool m_isRecovery = dt.PremiumHRPRecProc(ref m_isPlus);

        // 回復できる状態ではない
        if (!m_isRecovery)
        {
            // 無効カラーへ
            if (_isInit || isEx[IS_HRP_PROC_PREV])
            {
                StarTimerSecondRotate(0f);
                StarTimerChangeColor(TimerDisableColor);
            }
        }
        // 回復できる状態
        else
        {
            if (isEx[IS_TIMER_FLASH])
            {
                // Flash brightens then darkens over TimerFlashSpeed each: from 0.5 toward 0.62,
                // halfway through brightening the color is 0.5 + 0.12 × 0.5 = 0.56. Sign 1
                // brightens and switches to darkening; darkening ends the flash at the default
                // color.
                Color m_diff = TimerFlashMaxColor - TimerDefaultColor;
                float m_rate = 1f - (exDataf[F_TIMER_FLASH_TIME] - Time.realtimeSinceStartup) / TimerFlashSpeed;

                // 白くする
                if (exData[I_TIMER_FLASH_SIGN] == 1)
                {
                    m_diff = TimerDefaultColor + (m_diff * m_rate);
                    if (m_rate >= 1f)
                    {
                        exData[I_TIMER_FLASH_SIGN] = -1;
                        exDataf[F_TIMER_FLASH_TIME] = Time.realtimeSinceStartup + TimerFlashSpeed;
                    }
                }
                // 暗くする
                else
                {
                    m_diff = TimerFlashMaxColor - (m_diff * m_rate);
                    if (m_rate >= 1f)
                    {
                        isEx[IS_TIMER_FLASH] = false;
                        m_diff = TimerDefaultColor;
                    }
                }

                StarTimerChangeColor(m_diff);

            } // Flash

            // 値を反映させるだけ
            StarTimerSecondRotate(-360f * (dt.HRPRecCount / 60f));

            // 無効カラーから変更なら色を戻す
            if (!isEx[IS_HRP_PROC_PREV])
            {
                StarTimerChangeColor(TimerDefaultColor);
            }

            // A gained point shows "+1" and plays a sound only while the timer is visible, then
            // starts a flash.
            if (m_isPlus)
            {
                if (StarTimerImage.gameObject.activeInHierarchy)
                {
                    GetItemText.SetText("★ + " + 1);
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.GetSe));
                }

                // 光らせる
                exData[I_TIMER_FLASH_SIGN] = 1;
                exDataf[F_TIMER_FLASH_TIME] = Time.realtimeSinceStartup + TimerFlashSpeed;
                isEx[IS_TIMER_FLASH] = true;
            }
        } // !Recovery

        // Kept so the next call can spot switches between recovering and not recovering.
        isEx[IS_HRP_PROC_PREV] = m_isRecovery;

    }

    private void StarTimerSecondRotate(float _rot)
    {
        StarSecondObj.rotation = Quaternion.Euler(0, 0, _rot);
    }

    private void StarTimerChangeColor(Color _color)
    {
        StarTimerImage.color = _color;
        StarSecondImage.color = _color;
    }
    #endregion

    #region ----- other -----

    // パッドを一時的にゼロにする
    // 演出カットなどのとき、イベントが止まる
    public void SetPadZero(bool _isActive)
    {
        // Set by events to force zero movement in TurnField until cleared.
        isEx[IS_PAD_ZERO] = _isActive;
    }

    // マップ座標問題解決
    public Vector3 GetMapNumberPosition(int _x, int _y, float _z)
    {
        // Cell center in world units with Y negated: with cell size c, cell (3, 2) becomes (3c +
        // 0.12, -(2c + 0.12), _z).
        return new Vector3((_x * BaseCharacterController.CELL_SIZE) + 0.12f, ((_y * BaseCharacterController.CELL_SIZE) + 0.12f) * -1, _z);
    }

    /// <summary>
    /// マップ用の向き番号を、アニメーション用に変更
    /// </summary>
    /// <param name="_dir"></param>
    private eAnimDir ConverteAnimDir(int _dir)
    {
        // Map direction codes 0 to 3 are up, down, right, left; any other value faces down.
        switch (_dir)
        {
            case 0: {return eAnimDir.Up;}
            case 1: {return eAnimDir.Down;}
            case 2: {return eAnimDir.Right;}
            case 3: {return eAnimDir.Left;}
            default: {return eAnimDir.Down;}
        }
    }

    public void AddParty(int _id)
    {
        // 一桁目決定
        int m_add = 0;
        int m_cur = -1;
        foreach (Transform _child in SubPlayerParent)
        {
            m_cur = _child.gameObject.GetComponent<SubPlayerController>().PartyNumber;
            if (m_add <= m_cur)
            {
                m_add = m_cur + 1;
            }
        }

        // 生成
        GameObject m_clone = Instantiate(SubPlayerPrefab);
        m_clone.transform.SetParent(SubPlayerParent, false);
        SubPlayerController m_ctrl = m_clone.GetComponent<SubPlayerController>();
        m_ctrl.PartyNumber = m_add;
        m_ctrl.CharaNumber = _id;
        DirectionalAnimation m_subAnim = m_clone.GetComponent<DirectionalAnimation>();
        m_subAnim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[_id, DLDH.CH_STR_ANIM]);
        m_subAnim.AnimIndex = dt.charData[_id, DLDH.CH_ANIM_ID];
        // The follower appears on the main player, facing down.
        m_clone.transform.localPosition = MainPlayer.localPosition;
        m_clone.GetComponent<BaseCharacterController>().ChangePositionAfter();
        m_clone.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(1);
        m_clone.GetComponent<SubPlayerController>().CharaDataListID = _id;
    }

    //バトルシーンへの遷移フラグをセットする
    public void SetEncount(bool _isEncount, bool _isEvent = false)
    {
        // The flag is read by the next Update's IsCheckSceneChange; for event battles the
        // fade-in-after-battle setting follows the same value.
        isEx[IS_ENCOUNT] = _isEncount; 
		if (_isEvent)
		{
			SingletonMonoBehaviour<SceneChangeDataHold>.Instance.IsBattleAfterFadeIn = _isEncount;
		}
	}
    #endregion

    #region ----- MenuButton ------
    // メニューボタンは使えるかどうか
    private void MenuButtonSetState(bool _isActive)
    {
        // できる
        if (_isActive)
        {
            // 開始色が選別できた
            if (MenuButton.IsInteractable())
            {
                // With no fade running there is nothing to update.
                if (exDataf[F_MENU_BUTTON_FAD] < 0)
                {
                    return;
                }

                // 終わって無い
                if (exDataf[F_MENU_BUTTON_FAD] < Time.realtimeSinceStartup)
                {
                    exDataf[F_MENU_BUTTON_FAD] = -1f;
                    MenuButtonSetColor(1f);
                    MenuButtonSetFlash(true);
                }
                else
                {
                    // Rate is the remaining share of the fade; alpha = 1 - rate + rate × min: with
                    // min 0.5 and a quarter left, alpha is 0.875.
                    float _rate = (exDataf[F_MENU_BUTTON_FAD] - Time.realtimeSinceStartup) / MenuButtonFadeSpeed;
                    MenuButtonSetColor(1f - _rate + _rate * MenuButtonFadeMin);
                }
            }
            else
            {
                MenuButtonSetInteractable(true);
                MenuButtonSetColor(MenuButtonFadeMin);
                exDataf[F_MENU_BUTTON_FAD] = Time.realtimeSinceStartup + MenuButtonFadeSpeed;
            }
        }

        // できない
        else
        {
            // 開始色が選別できた
            if (!MenuButton.IsInteractable())
            {
                if (exDataf[F_MENU_BUTTON_FAD] < 0)
                {
                    return;
                }

                // 終わっていない
                if (exDataf[F_MENU_BUTTON_FAD] < Time.realtimeSinceStartup)
                {
                    exDataf[F_MENU_BUTTON_FAD] = -1f;
                    MenuButtonSetColor(MenuButtonFadeMin);
                }
                else
                {
                    // Mirror of the enabling fade, from full alpha down to the minimum: with a
                    // quarter left, alpha is 0.25 + 0.75 × 0.5 = 0.625.
                    float _rate = (exDataf[F_MENU_BUTTON_FAD] - Time.realtimeSinceStartup) / MenuButtonFadeSpeed;
                    MenuButtonSetColor(_rate + (1f - _rate) * MenuButtonFadeMin);
                }
            }
            else
            {
                MenuButtonSetFlash(false);
                MenuButtonSetInteractable(false);
                MenuButtonSetColor(1f);
                exDataf[F_MENU_BUTTON_FAD] = Time.realtimeSinceStartup + MenuButtonFadeSpeed;
            }
        }
    }

    /// <summary>
    /// Menu and ads buttons are always switched together.
    /// </summary>
    private void MenuButtonSetInteractable(bool _isActive)
    {
        MenuButton.interactable = _isActive;
        AdsButton.interactable = _isActive;
    }

    private void MenuButtonSetFlash(bool _isActive)
    {
        SingletonMonoBehaviour<ButtonFlashManager>.Instance.SetFlashEnable(MenuButton, _isActive);
        // The ads button flashes only while it is active in the hierarchy.
        if(AdsButton.gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<ButtonFlashManager>.Instance.SetFlashEnable(AdsButton, _isActive);
        }
    }

    private void MenuButtonSetColor(float _alpha)
    {
        // ColorBlock is a struct, so it is copied, its disabled color alpha changed, and assigned
        // back to each button.
        MenuButtonBlock = MenuButton.colors;
        MenuButtonColor = MenuButtonBlock.disabledColor;
        MenuButtonColor.a = _alpha;
        MenuButtonBlock.disabledColor = MenuButtonColor;
        MenuButton.colors = MenuButtonBlock;

        MenuButtonBlock = AdsButton.colors;
        MenuButtonColor = MenuButtonBlock.disabledColor;
        MenuButtonColor.a = _alpha;
        MenuButtonBlock.disabledColor = MenuButtonColor;
        AdsButton.colors = MenuButtonBlock;
        Debug.Log(_alpha);
    }
    #endregion
}
