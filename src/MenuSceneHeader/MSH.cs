// ==========================================
// メニューヘッダークラス
// ==========================================

// 定数クラス
namespace MenuSceneHeader
{
    /// <summary>
    /// Holds only compile-time constants for the menu: turn numbers, button indices,
    /// slash-separated path strings and display strings.
    /// </summary>
    public class MSH
    {

        //=====================================================
        // 管理用

        // 回復アイテムID
        public const int REC_ITEM_ID = 0;

        //トップ画面ステート
        public const int TURN_TOP = 0;
        /// <summary>
        /// Menu turns 0 to 8, each a distinct value, so they can all serve as case labels in one
        /// switch.
        /// </summary>
        public const int TURN_CONFIG = 1;
        public const int TURN_RECOVARY = 2;
        public const int TURN_STATUS = 3;
        public const int TURN_EQUIP = 4;
        public const int TURN_SKILL = 5;
        public const int TURN_HELP_SELECT = 6;   // ヘルプ選択画面
        public const int TURN_HELP_PAGE   = 7;   // ヘルプページ画面
        public const int TURN_DEEP_CONFIG = 8;   // ディープ設定

        // トップ画面のボタン
        public const int HK_TOP_SEL_RIGHT   = 0; // 右送り
        /// <summary>
        /// Two groups share values: the arrows use 0 and 1 and the three top buttons use 0 to 2, so
        /// HK_TOP_SEL_RIGHT and HK_TOP_BUTTON_REC are both 0 and only mean something within their
        /// own group.
        /// </summary>
        public const int HK_TOP_SEL_LEFT    = 1; // 左送り
        public const int HK_TOP_BUTTON_REC  = 0; // 回復画面
        public const int HK_TOP_BUTTON_STA  = 1; // ステータス画面
        public const int HK_TOP_BUTTON_CON  = 2; // オプション画面

        // Config
        public const int HK_CONFIG_BGM      = 0; // BGMスライダー
        public const int HK_CONFIG_SE       = 1; // SEスライダー
        public const int HK_CONFIG_BUTTON   = 2; // ボタン
        public const int HK_CONFIG_HELP     = 3; // ヘルプ
        public const int HK_CONFIG_DEEP     = 4; // ディープ設定
        /// <summary>
        /// The values jump from 4 to 6; no config constant here takes 5.
        /// </summary>
        public const int HK_CONFIG_TITLE_BACK= 6; // タイトルへ戻る

        // DeepConfig
        public const int HK_D_MAP_ALPHA     = 0; // マップア透明度
        public const int HK_D_PAD_ALPHA     = 1; // パッドア透明度
        /// <summary>
        /// HK_D_CONFIG_BUTTON and HK_D_PAD_SIZE are both 2, so one switch can't use both as case
        /// labels.
        /// </summary>
        public const int HK_D_CONFIG_BUTTON = 2; // パッド以外
        public const int HK_D_PAD_SIZE      = 2; // パッドサイズ
        public const int HK_D_FPS_MODE      = 3; // FPSモード
        public const int HK_D_CHANGE_DIR    = 4; // 向き変更
        public const int HK_D_BATTLE_TALK   = 5; // バトル会話
        public const int HK_D_FCM           = 6; // FCM
        public const int HK_D_HK            = 7; // ハードキー

        //=====================================================
        // 表示用
        public const string PLAYER_SPACE_PATH = "PlayerSpace";
        /// <summary>
        /// Concatenated at compile time; this one expands to "PlayerSpace/PlayerImage/Player".
        /// </summary>
        public const string PLAYER_IMAGE_PATH = PLAYER_SPACE_PATH + "/PlayerImage/Player";
        /// <summary>
        /// Starts with a slash and has no prefix, so it only forms a path when appended after a
        /// parent path.
        /// </summary>
        public const string PLAYER_LEVEL_PATH = "/Level";
        public const string PLYAER_STATUS_PATH         = PLAYER_SPACE_PATH + "/PlayerImage/StatusSpace";
        public const string PLAYER_HIT_POINT_PATH      = PLAYER_SPACE_PATH + "/PlayerImage/StatusSpace/HitPoint";
        /// <summary>
        /// Expands to "PlayerSpace/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask/HpFront"; the HP,
        /// gauge, gold and star paths write the status prefix out literally instead of building on
        /// PLYAER_STATUS_PATH, so renaming that node means editing each of them.
        /// </summary>
        public const string PLAYER_HP_GAUGE_FRONT_PATH = PLAYER_SPACE_PATH + "/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask/HpFront";
        public const string PLAYER_GOLD_PATH      = PLAYER_SPACE_PATH + "/PlayerImage/StatusSpace/UseGold";
        public const string PLAYER_STAR_PATH      = PLAYER_SPACE_PATH + "/PlayerImage/StatusSpace/UseStar";

        public const string CHAPTER_SPACE_PATH       = "ChapterSpace";
        public const string CHAPTER_TEXT_SPACE_PATH  = CHAPTER_SPACE_PATH + "/TextSpace";
        public const string CHAPTER_SCROLL_SPACE_PATH= CHAPTER_SPACE_PATH + "/ScrollSpace";

        /// <summary>
        /// Rooted at "BackWindow", not under CHAPTER_SPACE_PATH.
        /// </summary>
        public const string CHAPTER_GAME_TITLE_PATH = "BackWindow/TitleFrame/GameTitle";
        /// <summary>
        /// Expands to "ChapterSpace/TextSpace/NowChapter/Count".
        /// </summary>
        public const string CHAPTER_COUNT_PATH      = CHAPTER_TEXT_SPACE_PATH + "/NowChapter/Count";
        public const string CHAPTER_SUB_GOAL_PATH   = CHAPTER_TEXT_SPACE_PATH + "/ChapterGoal";
        public const string CHAPTER_GAUGE_FRONT_PATH= CHAPTER_TEXT_SPACE_PATH + "/GaugeBack/GaugeFront";
        public const string CHAPTER_GAUGE_VALUE_PATH= CHAPTER_TEXT_SPACE_PATH + "/GaugeBack/GaugeValue";

        /// <summary>
        /// Expands to "ChapterSpace/ScrollSpace/ScrollView/Viewport/Content"; the three names after
        /// it are bare, with no slash or prefix.
        /// </summary>
        public const string CHAPTER_SCROLL_CONTENT_PATH= CHAPTER_SCROLL_SPACE_PATH + "/ScrollView/Viewport/Content";
        public const string CHAPTER_SCROLL_NUMBER_0_PATH= "Number_0";
        public const string CHAPTER_SCROLL_NUMBER_1_PATH= "Number_1";
        public const string CHAPTER_SCROLL_TEXT_PATH   = "Text";


        public const string BUTTON_SPACE_PATH = "ButtonSpace";
        /// <summary>
        /// The count and icon paths spell out "ButtonSpace/RecovaryButton" again instead of using
        /// TOP_BUTTON_RECOVARY_PATH, though both give the same prefix.
        /// </summary>
        public const string BUTTON_REC_COUNT_PATH = BUTTON_SPACE_PATH + "/RecovaryButton/Count";
        public const string BUTTON_REC_ICON_PATH = BUTTON_SPACE_PATH + "/RecovaryButton/Icon";
        /// <summary>
        /// A bare "BackButton", outside ButtonSpace.
        /// </summary>
        public const string TOP_BUTTON_BACK_PATH = "BackButton";
        public const string TOP_BUTTON_RECOVARY_PATH = BUTTON_SPACE_PATH + "/RecovaryButton";
        public const string TOP_BUTTON_STATE_PATH = BUTTON_SPACE_PATH + "/StatusButton";
        public const string TOP_BUTTON_CONFIG_PATH = BUTTON_SPACE_PATH + "/ConfigButton";

        /// <summary>
        /// The arrow buttons sit under "ChapterSpace/TextSpace/NowChapter", beside
        /// CHAPTER_COUNT_PATH.
        /// </summary>
        public const string TOP_BUTTON_LEFT_PATH = CHAPTER_TEXT_SPACE_PATH + "/NowChapter/Left";
        public const string TOP_BUTTON_RIGHT_PATH = CHAPTER_TEXT_SPACE_PATH + "/NowChapter/Right";

        /// <summary>
        /// Every REC_ path hangs off "Window"; the single-button count, for example, expands to
        /// "Window/SingleButton/Count".
        /// </summary>
        public const string REC_WINDOW_PATH = "Window";
        public const string REC_PLAYER_PATH = REC_WINDOW_PATH + "/PlayerImage/Player";
        public const string REC_HIT_POINT_PATH = REC_WINDOW_PATH + "/HpFrame/HitPoint";
        public const string REC_HP_GAUGE_FRONT_PATH = REC_WINDOW_PATH + "/HpFrame/HpBack/HpMask/HpFront";
        public const string REC_COUNT_PATH = REC_WINDOW_PATH + "/Count";
        public const string REC_STAR_COUNT_PATH = REC_WINDOW_PATH + "/StarCount";
        public const string REC_ICON_PATH = REC_WINDOW_PATH + "/Icon";
        public const string REC_SINGLE_BUTTON = REC_WINDOW_PATH + "/SingleButton";
        public const string REC_SINGLE_COUNT_PATH = REC_SINGLE_BUTTON + "/Count";
        public const string REC_SINGLE_ICON_PATH = REC_SINGLE_BUTTON + "/Icon";

        // ステータス画面専用
        public const string ST_VALUE_SPACE_PATH = "ValueSpace";
        public const string ST_HP_VALUE_PATH = ST_VALUE_SPACE_PATH + "/HP";
        public const string ST_AT_VALUE_PATH = ST_VALUE_SPACE_PATH + "/AT";
        public const string ST_DF_VALUE_PATH = ST_VALUE_SPACE_PATH + "/DF";
        public const string ST_PLAYER_SPACE_PATH = "PlayerSpace/Player";
        /// <summary>
        /// These ST_PLAYER_ suffixes start with a slash, so they join a parent path with no added
        /// separator; this one is just "/".
        /// </summary>
        public const string ST_PLAYER_BACK_PATH = "/";
        public const string ST_PLAYER_NAME_PATH = "/Name";
        public const string ST_PLAYER_LV_PATH = "/Level";
        public const string ST_PLAYER_HP_PATH = "/HP";
        public const string ST_PLAYER_AT_PATH = "/AT";
        public const string ST_PLAYER_DF_PATH = "/DF";
        public const string ST_PLAYER_PATH = "/Player";
        public const string ST_PLAYER_AT_TEXT_PATH = "/ButtonSpace/ATButton/Text";
        public const string ST_PLAYER_DF_TEXT_PATH = "/ButtonSpace/DFButton/Text";

        public const string ST_PLAYER_AT_ICON_PATH = "/ButtonSpace/ATButton/Icon";
        public const string ST_PLAYER_DF_ICON_PATH = "/ButtonSpace/DFButton/Icon";

        public const string ST_PLAYER_HP_CHANGE_PATH = "/HPChange";
        public const string ST_PLAYER_AT_CHANGE_PATH = "/ATChange";
        public const string ST_PLAYER_DF_CHANGE_PATH = "/DFChange";
        public const string ST_ARROW_PATH = "/Arrow";

        /// <summary>
        /// These two end in a slash, so the bare ST_PLATER_ names below join them directly: PRE_EQU
        /// plus EQ_NAME gives "PlayerSpace/Player1/PreEquip/Name".
        /// </summary>
        public const string ST_PLAYER_PRE_EQU_PATH = "PlayerSpace/Player1/PreEquip/";
        public const string ST_PLAYER_NEX_EQU_PATH = "PlayerSpace/Player1/NexEquip/";
        
        public const string ST_PLATER_EQ_NAME_PATH = "Name";
        public const string ST_PLATER_ICON_PATH = "Icon";
        public const string ST_PLATER_AT_ICON_PATH = "ATIcon";
        public const string ST_PLATER_DF_ICON_PATH = "DFIcon";
        public const string ST_PLATER_EQ_VALUE_PATH = "Value";
        public const string ST_PLATER_EQ_EFF_PATH = "Effect";
        public const string ST_BACK_CHECK_PATH = "BackCheck";

        /// <summary>
        /// The content path below is this path plus "/Content", written out in full rather than
        /// built from it.
        /// </summary>
        public const string ST_PLAYER_SCROLL_VIEW_PATH = "PlayerSpace/Scroll/ScrollView";
        public const string ST_PLAYER_SCROLL_CONTENT_PATH = "PlayerSpace/Scroll/ScrollView/Content";



        /// <summary>
        /// Help page paths start at "Window", as do VERSION_PATH and the config sliders below;
        /// CHECK_TITLE_PATH is bare.
        /// </summary>
        public const string HELP_PAGE_TITLE_PATH = "Window/Title";
        public const string HELP_PAGE_PATH = "Window/ScrollView/Viewport";
        public const string HELP_PAGE_SCROLL_PATH = "Window/ScrollView";

        public const string VERSION_PATH = "Window/Version/Text";
        public const string CHECK_TITLE_PATH = "CheckTitleBack";

        // 設定画面専用
        public const string CONFIG_BGM_SLIDER_PATH = "Window/SliderSpace/BgmVol/Slider";
        public const string CONFIG_SE_SLIDER_PATH = "Window/SliderSpace/SeVol/Slider";

        // 詳細設定画面専用
        public const string DEEP_CONFIG_PATH = "Window/ScrollView/Viewport/Content";
        /// <summary>
        /// Expands to "Window/ScrollView/Viewport/Content/MapAlpha/Slider"; DC_CONTENT_PATH below
        /// holds the same text as DEEP_CONFIG_PATH.
        /// </summary>
        public const string DC_MAP_ALPHA = DEEP_CONFIG_PATH + "/MapAlpha/Slider";
        public const string DC_PAD_ALPHA = DEEP_CONFIG_PATH + "/PadAlpha/Slider";
        public const string DC_SCROLL_VIEW_PATH = "Window/ScrollView";
        public const string DC_CONTENT_PATH = "Window/ScrollView/Viewport/Content";

        // 文字列
        public const string LEVEL_TEXT = "Lv.";

        public const string WEAPON_LIST_NON_USE = "変更できる装備がありません";

        /// <summary>
        /// Ends with a space, so whatever text is appended after it stays separated.
        /// </summary>
        public const string VERSION_TEXT = "Ver ";

        // 詳細設定
        public const int DC_KIND_PAD_SIZE   = 0;
        /// <summary>
        /// Each DC_KIND value is the HK_D value of the same setting minus 2: pad size goes from 2
        /// to 0, FPS mode from 3 to 1, and so on through hard key from 7 to 5.
        /// </summary>
        public const int DC_KIND_FPS_MODE   = 1;
        public const int DC_KIND_CHANGE_DIR = 2;
        public const int DC_KIND_BT_TALK    = 3;
        public const int DC_KIND_FCM        = 4;
        public const int DC_KIND_HK         = 5;



    }
}
