/*
 * Holds fixed values for the field scene: integer codes for turn states and shop steps, shop
 * purchase counts, slash-separated child paths for UI and map objects, and the Japanese shop,
 * chapter and guide messages. Nothing here is computed, and the class is only read.
 */
using UnityEngine;

namespace FieldSceneHeader
{
	public class FSH {
	#region マップシーン関連
	// マップ
	public const int MAP_ID_INIT = 1;            // シーン初期時のマップID
	/// <summary>
	/// The TURN_ codes are the distinct integers 0 to 4, so a new state needs an unused value if
	/// these are compared with each other.
	/// </summary>
	public const int TURN_FIELD = 0;
	public const int TURN_ITEM = 1;
	public const int TURN_SHOP = 2;
	public const int TURN_BIG_MAP = 3;
	public const int TURN_REVIEW = 4;
	
	/// <summary>
	/// HK_SHOP_ codes are a separate pair, 0 and 1, and share values with the TURN_ codes.
	/// </summary>
	public const int HK_SHOP_COUNT = 0;
	public const int HK_SHOP_CONFIRM = 1;
	
	/// <summary>
	/// Initial and minimum counts are both 1.
	/// </summary>
	public const int SHOP_INIT_COUNT = 1;        // 初期購入数
	public const int SHOP_MIN_COUNT = 1;         // 入荷最小個数
	public const string FIELD_CHAPTER_PATH = "Chapter";
	public const string FIELD_MINIMAP_PATH = "MiniMap";

	public const string SHOP_CHECK_PATH = "Check";
	/// <summary>
	/// These Check paths all nest under SHOP_CHECK_PATH, so renaming "Check" means updating all
	/// four together.
	/// </summary>
	public const string SHOP_CHECK_ITEM_NAME_PATH = "Check/Item/Name";
	public const string SHOP_CHECK_ITEM_IMAGE_PATH = "Check/Item/Image";
	public const string SHOP_CHECK_COUNT_PATH = "Check/Count/Number";
	public const string SHOP_BUTTON_PATH = "Button";
	public const string SHOP_SCROLL_PATH = "ScrollView";
	/// <summary>
	/// Extends SHOP_SCROLL_PATH by one level.
	/// </summary>
	public const string SHOP_SCROLL_CONTENT_PATH = "ScrollView/Content";
	public const string SHOP_HAVE_GOLD_PATH = "Frame/Gold";
	public const string SHOP_WINDOW_PATH = "Window";
	public const string SHOP_WINDOW_NAME_PATH = "Window/Name";
	public const string SHOP_WINDOW_TEXT_PATH = "Window/Text";
	public const string SHOP_WINDOW_HAVE_PATH = "Window/Have";
	public const string SHOP_WINDOW_COUNT_PATH = "Window/Count";

	public const string FRONT_CHECK_BUTTON_PATH = "FrontCheckButton";
	public const string PAD_CHANGE_BUTTON_PATH = "PadChangeButton";
	public const string GUIDE_BUTTON_PATH = "GuideButton";
	public const string ITEM_BUTOTN_PATH = "ItemButton/Item";
	public const string MENU_BUTTON_PATH = "ItemMenu";

	public const string CHAPTER_SCROLL_TEXT_PATH = "Window/Down/ScrollText";
	public const string CHAPTER_TEXT_PATH = "Window/Up/Chapter";
	public const string CHAPTER_GAUGE_PATH = "Window/Up/GaugeBack/GaugeFront";

	public const string MINIMAP_SPRITE_PATH = "Minimap";
	public const string MINIMAP_PATH = "Frame/Mask/MiniMap";
	/// <summary>
	/// Extends MINIMAP_PATH by one level.
	/// </summary>
	public const string MINIMAP_PLAYER_PATH = "Frame/Mask/MiniMap/Player";
	public const string MINIMAP_TOP_FRAME_PATH = "TopFrame";

	public const string WORLD_GET_ITEM_PATH = "GetItem";
	public const string STAR_TIMER_PATH = "TimerIcon";
	public const string STAR_SECOND_PATH = "TimerIcon/SecondIcon";
	public const string STAR_COUNT_PATH = "StarCount/Text";
	public const string ADS_BUTTON_PATH = "AdsButton";
	/// <summary>
	/// Unlike the other paths it ends in a slash, so a name appends directly, e.g. "MapData/" + "1"
	/// gives "MapData/1".
	/// </summary>
	public const string MAP_DATA_PATH = "MapData/";

	public const string SHADOW_PATH = "Sprite/Shadow";

	// テキスト
	public const string SHOP_BUY_INIT_TEXT = "購入したいアイテムを選んでください";
	public const string SHOP_SELL_INIT_TEXT = "売却したいアイテムを選んでください";
	public const string SHOP_HAVE_TEXT = "もっているかず";
	public const string SHOP_CHECK_COUNT_RE_TEXT = "【数】";
	public const string SHOP_CHECK_GOLD_RE_TEXT = "【金額】";
	/// <summary>
	/// The markers here must match SHOP_CHECK_COUNT_RE_TEXT and SHOP_CHECK_GOLD_RE_TEXT exactly;
	/// substituting 3 and 300 would give "3 コ を 300 G で購入しますか？".
	/// </summary>
	public const string SHOP_BUY_CHECK_TEXT = "【数】 コ を 【金額】 G で購入しますか？";
	public const string SHOP_SELL_CHECK_TEXT = "【数】 コ を 【金額】 G で売却しますか？";
	public const string SHOP_BUY_LIMIT_HAVE_TEXT = "これ以上は持てません";
	public const string SHOP_BUY_NOT_GOLD_TEXT = "所持金が足りません";
	public const string SHOP_SELL_NOT_TEXT = "これ以上は売れません";
	/// <summary>
	/// The trailing space lets a number follow, e.g. "CHAPTER " + 2 gives "CHAPTER 2".
	/// </summary>
	public const string CHAPTER_TEXT = "CHAPTER ";
	#endregion

	#region ゲーム全体
	// ゲーム全体
	public const int GUIDE_MES_FONT_SIZE = 36;
	/// <summary>
	/// The two \n escapes split the message into three lines.
	/// </summary>
	public const string NON_USE_GUIDE_TARGET_TEXT = "目的地がここから見えない\n画面左上のヒントを参考に\n少し進んだ後また試そう";
	public const string NON_CREATE_GUIDE_TARGET_TEXT = "現在の目的地はGuideを生成できない場所にあります";
	/// <summary>
	/// The trailing space separates the count appended after it.
	/// </summary>
	public const string STAR_TIMER_GET_TEXT = "★ + ";

	#endregion
	};
}
