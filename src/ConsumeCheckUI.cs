/*
 * Runs a modal "spend this resource?" check on the Canvas_HeroPoint UI, covering gold or hero
 * points, plus a show-only variant that offers a video ad. Set fills the state, picks the window,
 * writes the text, saves the hard-key focus and starts a short input lock. Proc must then be
 * called repeatedly with the calling GEvent until it finishes. It reads touch or hard-key choices,
 * runs YesAction or NoAction, deducts the cost and closes through EndProc. BuyDelAds can cut in
 * from outside while a check is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UserLibrary;

public class ConsumeCheckUI : MonoBehaviour
{
    #region 定数

    /// <summary>
    /// Action kinds passed to Set; each of 0 to 5 selects one question line in GetActionText.
    /// SHOW_ONLY switches to the ad window and has no question line.
    /// </summary>
    public const int CONSUME_AC_KIND_TREASURE = 0;
    public const int CONSUME_AC_KIND_GATE = 1;
    public const int CONSUME_AC_KIND_REC = 2;
    public const int CONSUME_AC_KIND_BT = 3;
    public const int CONSUME_AC_KIND_REVIVAL = 4;
    public const int CONSUME_AC_KIND_EXP = 5;
    public const int CONSUME_AC_KIND_SHOW_ONLY = 6;

    /// <summary>
    /// ValueKind codes that GetValueNow, GetValueName and the deduction in Proc match against; any
    /// other code reads as 0 owned with an empty name.
    /// </summary>
    private const int VAL_KIND_USER_GOLD    = 29;
    private const int VAL_KIND_HERO_POINT   = 31;
    /// <summary>
    /// Hero-point cap: the charge and ad buttons are enabled only while HeroPoint is below this.
    /// </summary>
    private const int HERO_POINT_MAX        = 30;
    private const int SHOP_NO_HERO_POINT    = 0;
    private const int SHOP_NO_CHECK         = 1;
    private const int HARD_KEY_SAVE_NO      = 0;
    /// <summary>
    /// Selection number used as "No", both for the B key and when BuyDelAds closes the dialog; 0 is
    /// "Yes".
    /// </summary>
    private const int DEF_SEL_NO            = 1;

    /// <summary>
    /// Placeholder tokens that SetDefText and SetShowOnlyText replace inside the templates below.
    /// </summary>
    private const string CONSUME_TEXT_RE_TYPE   = "【種類】";
    private const string CONSUME_TEXT_RE_VALUE  = "【消費】";
    private const string CONSUME_TEXT_RE_ACTION = "【実行】";
    private const string CONSUME_TEXT_RE_NOW    = "【所持】";

    private const string CONSUME_TEXT = "【種類】 を 【消費】 消費して\n【実行】\n所持【種類】：【所持】";

    private const string CONSUME_VAL_TEXT_GOLD  = "GOLD";
    private const string CONSUME_VAL_TEXT_HRP   = "<color=#FFFF00> ★</color>";

    private const string CONSUME_AC_TEXT_TREASURE = "宝箱を開けますか？";
    private const string CONSUME_AC_TEXT_GATE     = "扉を開けますか？";
    private const string CONSUME_AC_TEXT_REC      = "HPを全回復しますか？";
    private const string CONSUME_AC_TEXT_BT       = "次の攻撃をクリティカルにしますか？";
    private const string CONSUME_AC_TEXT_REVIVAL  = "復活しますか？\n使用したアイテムなどは全て引き継がれます";
    private const string CONSUME_AC_TEXT_EXP      = "もう１度 EXP と GOLD を入手しますか？";

    private const string SHOW_ONLY_TEXT = "動画広告を見て<color=#FFFF00> ★ </color>をゲットしますか？\n（<color=#FFFF00>★ </color>の所持数が30未満のとき実行可能）\n所持<color=#FFFF00> ★</color>：【所持】";

    // パス
    private const string DEF_WINDOW_PATH    = "Window";
    private const string DEF_TEXT_PATH      = "Window/Text";
    private const string DEF_YES_PATH       = "Window/Yes";
    private const string DEF_NO_PATH        = "Window/No";
    private const string SHOW_ONLY_WINDOW_PATH  = "ShowOnly";
    private const string SHOW_ONLY_TEXT_PATH    = "ShowOnly/Text";
    private const string SHOW_ONLY_YES_PATH     = "ShowOnly/Yes";
    private const string SHOP_PATH          = "Shop";
    private const string CHARGE_PATH        = "Shop/Charge";
    private const string SHOP_DIALOG_PATH   = "ShopDialog";

    #endregion

    #region ユーザー変数

    /// <summary>
    /// Seconds after Set during which Proc ignores every choice, measured in real time so time
    /// scale does not stretch it.
    /// </summary>
    [SerializeField] private float SelectWaitTime = 3.0f;
    /// <summary>
    /// Padding added to the text's preferred size when SetDefText resizes the default window.
    /// </summary>
    [SerializeField] private float WindowCorrectWidth = 100.0f;
    [SerializeField] private float WindowCorrectHeight = 50.0f;

    #endregion

    #region 一時確保

    /// <summary>
    /// True from Set until EndProc; Proc returns false and BuyDelAds does nothing while it is
    /// false.
    /// </summary>
    [NonSerialized] public bool IsProc;
    /// <summary>
    /// When true, EndProc reports the choice to the GEvent as a jump number and EventCheck rewinds
    /// it.
    /// </summary>
    [NonSerialized] public bool IsEvent;
    /// <summary>
    /// True while the premium-shop confirmation is open; Proc then handles only that dialog's
    /// Yes/No.
    /// </summary>
    private bool IsShopGoDialog;
    private bool IsShowOnly;
    private int Value;
    private int ValueKind;
    private int ActionKind;
    private float WaitTime;
    private System.Action YesAction;
    private System.Action NoAction;

    private RectTransform ___shopCtrl;
    private Button ___chargeButton;
    private RectTransform ___shopDialog;

    private RectTransform ___defWindow;
    private Text ___defText;
    private Button ___defYes;
    private RectTransform ___showOnlyWindow;
    private Text ___showOnlyText;
    private Button ___showOnlyYes;

    #endregion

    #region プロパティ

    /// <summary>
    /// Each UI reference below is looked up by path under Canvas_HeroPoint on first use and cached.
    /// A destroyed Unity object compares equal to null, so it is fetched again.
    /// </summary>
    private RectTransform ShopCtrl
    {
        get
        {
            if( ___shopCtrl == null )
            {
                ___shopCtrl = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_HeroPoint, SHOP_PATH );
            }
            return ___shopCtrl;
        }
    }

    private Button ChargeButton
    {
        get
        {
            if( ___chargeButton == null )
            {
                ___chargeButton = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>( UserUI.eUIKind.Canvas_HeroPoint, CHARGE_PATH );
            }
            return ___chargeButton;
        }
    }

    private RectTransform ShopDialog
    {
        get
        {
            if( ___shopDialog == null )
            {
                ___shopDialog = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_HeroPoint, SHOP_DIALOG_PATH );
            }
            return ___shopDialog;
        }
    }

    private RectTransform DefWindow
    {
        get
        {
            if( ___defWindow == null )
            {
                ___defWindow = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_HeroPoint, DEF_WINDOW_PATH );
            }
            return ___defWindow;
        }
    }

    private Text DefText
    {
        get
        {
            if( ___defText == null )
            {
                ___defText = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_HeroPoint, DEF_TEXT_PATH );
            }
            return ___defText;
        }
    }

    private Button DefYes
    {
        get
        {
            if( ___defYes == null )
            {
                ___defYes = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>( UserUI.eUIKind.Canvas_HeroPoint, DEF_YES_PATH );
            }
            return ___defYes;
        }
    }

    private RectTransform ShowOnlyWindow
    {
        get
        {
            if( ___showOnlyWindow == null )
            {
                ___showOnlyWindow = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_WINDOW_PATH );
            }
            return ___showOnlyWindow;
        }
    }

    private Text ShowOnlyText
    {
        get
        {
            if( ___showOnlyText == null )
            {
                ___showOnlyText = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_TEXT_PATH );
            }
            return ___showOnlyText;
        }
    }

    private Button ShowOnlyYes
    {
        get
        {
            if( ___showOnlyYes == null )
            {
                ___showOnlyYes = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>( UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_YES_PATH );
            }
            return ___showOnlyYes;
        }
    }

    #endregion

    #region 初期化

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // ValueKind and ActionKind are set to -1 so they match no case until Set runs.
        IsProc          = false;
        IsEvent         = false;
        IsShopGoDialog  = false;
        IsShowOnly      = false;
        Value           = 0;
        ValueKind       = -1;
        ActionKind      = -1;
        WaitTime        = 0.0f;
        YesAction       = null;
        NoAction        = null;
    }

    /// <summary>
    /// ポイント消費チェック.
    /// </summary>
    public void Set( bool _isEvent, int _actionKind, int _value, int _valueKind, System.Action _yes = null, System.Action _no = null )
    {
        // Passed as both trailing flags of SetGroup below.
        bool isNext = true;
        IsProc          = true;
        IsEvent         = _isEvent;
        IsShopGoDialog  = false;
        // The show-only mode is chosen by action kind alone, so _value and _valueKind still
        // control the owned count shown in its text.
        IsShowOnly      = ( _actionKind == CONSUME_AC_KIND_SHOW_ONLY );
        
        Value           = _value;
        ValueKind       = _valueKind;
        ActionKind      = _actionKind;
        YesAction       = _yes;
        NoAction        = _no;
        
        UIManager uiMng = SingletonMonoBehaviour<UIManager>.Instance;
        OriginalGameData gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
        // The canvas must be active before the child windows below are toggled and sized; EndProc
        // deactivates it again.
        uiMng.SetUIActive( UserUI.eUIKind.Canvas_HeroPoint, true );
        
        // ダイアログはオフにしておく
        ShopDialog.gameObject.SetActive( false );

        // 表示用のObjを設定する
        bool isSelect = ( ValueKind == VAL_KIND_HERO_POINT ) && ( gameData.IsPremium() == false );
        // Shop controls appear only for hero-point costs and non-premium users; the charge button
        // is hidden in the show-only window, which has its own ad button.
        ShopCtrl.gameObject.SetActive( isSelect );
        DefWindow.gameObject.SetActive( !IsShowOnly );
        ShowOnlyWindow.gameObject.SetActive( IsShowOnly );

        if( isSelect )
        {
            ChargeButton.gameObject.SetActive( !IsShowOnly );
        }

        SetText();

        // ハードキー処理
        HardKeyManager hardMng = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if( hardMng.IsCheckEnable() )
        {
            // Saves the current hard-key group in slot 0 before moving focus to this window;
            // EndProc restores it from the same slot.
            hardMng.SetGroupSave( HARD_KEY_SAVE_NO );
            if( IsShowOnly == true )
            {
                hardMng.SetGroup( eHardKeyButtonKind.Comon_Consume_ShowOnly, 0, false, isNext, isNext );
            }
            else
            {
                hardMng.SetGroup( eHardKeyButtonKind.Comon_Consume_Top, 0, false, isNext, isNext );
            }
        }

        // Absolute real-time deadline; Proc compares against it each call.
        WaitTime = Time.realtimeSinceStartup + SelectWaitTime;
    }

    #endregion

    #region テキスト関連

    /// <summary>
    /// テキストセット.
    /// </summary>
    private void SetText()
    {
        if( IsShowOnly == false )
        {
            SetDefText();
        }
        else
        {
            SetShowOnlyText();
        }
    }

    private void SetDefText()
    {
        string strText = CONSUME_TEXT;
        strText = strText.Replace( CONSUME_TEXT_RE_TYPE, GetValueName() );
        strText = strText.Replace( CONSUME_TEXT_RE_VALUE, Value.ToString() );
        strText = strText.Replace( CONSUME_TEXT_RE_ACTION, GetActionText() );
        strText = strText.Replace( CONSUME_TEXT_RE_TYPE, GetValueName() );
        strText = strText.Replace( CONSUME_TEXT_RE_NOW, GetValueNow().ToString() );
        DefText.text = strText;

        // Yes is disabled when the cost exceeds what is owned. An unknown ValueKind reads as 0
        // owned, so any positive cost stays disabled.
        DefYes.interactable = ( Value <= GetValueNow() );

        // Resizes the window to fit the substituted text, so the text must be assigned first.
        DefWindow.sizeDelta = new Vector2( DefText.preferredWidth + WindowCorrectWidth, DefText.preferredHeight + WindowCorrectHeight ); 

        // Runs for every default window, even when ShopCtrl is hidden.
        ChargeButton.interactable = SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint < HERO_POINT_MAX;
    }

    /// <summary>
    /// 消費する種類の所持数を取得する.
    /// </summary>
    /// <returns></returns>
    private int GetValueNow()
    {
        switch( ValueKind )
        {
            case VAL_KIND_USER_GOLD:
                return SingletonMonoBehaviour<OriginalGameData>.Instance.UserGold;
            case VAL_KIND_HERO_POINT:
                return SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// 消費する種類名を取得する.
    /// </summary>
    /// <returns></returns>
    private string GetValueName()
    {
        switch( ValueKind )
        {
            case VAL_KIND_USER_GOLD:
                return CONSUME_VAL_TEXT_GOLD;
            case VAL_KIND_HERO_POINT:
                return CONSUME_VAL_TEXT_HRP;
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// アクションに合わせたテキストを取得する.
    /// </summary>
    /// <returns></returns>
    private string GetActionText()
    {
        switch( ActionKind )
        {
            case CONSUME_AC_KIND_TREASURE:
                return CONSUME_AC_TEXT_TREASURE;
            case CONSUME_AC_KIND_GATE:
                return CONSUME_AC_TEXT_GATE;
            case CONSUME_AC_KIND_REC:
                return CONSUME_AC_TEXT_REC;
            case CONSUME_AC_KIND_BT:
                return CONSUME_AC_TEXT_BT;
            case CONSUME_AC_KIND_REVIVAL:
                return CONSUME_AC_TEXT_REVIVAL;
            case CONSUME_AC_KIND_EXP:
                return CONSUME_AC_TEXT_EXP;
            default:
                break;
        }
        return string.Empty;
    }

    private void SetShowOnlyText()
    {
        string strText = SHOW_ONLY_TEXT;
        // Only the owned-count token is replaced; the template already names the hero-point icon.
        strText = strText.Replace( CONSUME_TEXT_RE_NOW, GetValueNow().ToString() );
        ShowOnlyText.text = strText;

        // The ad button is available only below HERO_POINT_MAX, matching the condition stated in
        // the text.
        ShowOnlyYes.interactable = ( SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint < HERO_POINT_MAX );
    }

    #endregion

    #region 処理

    /// <summary>
    /// 消費チェック処理.
    /// </summary>
    /// <param name="_evt"> 呼び出し元のイベント </param>
    /// <returns></returns>
    public bool Proc( GEvent _evt )
    {
        // 開始していないとき
        if( ( IsProc == false ) )
        {
            // Returning false tells the caller that no check is running.
            return false;
        }

        // 決定待ち時間中
        if( WaitTime > Time.realtimeSinceStartup )
        {
            // イベントチェック
            EventCheck( _evt );
            // While locked, input is ignored but the event is still held in place, so the check
            // keeps being polled.
            return true;
        }

        UIManager uiMng = SingletonMonoBehaviour<UIManager>.Instance;
        // A negative value means no button was chosen this call. Hard keys below may overwrite it.
        int select = uiMng.GetButtonEventSelect();

        // ハードキー処理
        HardKeyManager hardMng = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if( hardMng.IsCheckEnable() )
        {
            // 左右キーの処理
            if( hardMng.GetInputAxis( eHardKeyKind.L_AxisR ) )
            {
                // Left and right move focus within the hard-key group; the move does not pick a
                // choice.
                hardMng.MoveGroup( 1, 0, false, true );
            }
            else if( hardMng.GetInputAxis( eHardKeyKind.L_AxisL ) )
            {
                hardMng.MoveGroup( -1, 0, false, true );
            }

            // Aキーで決定
            if( hardMng.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down ) )
            {
                // A takes whichever button has hard-key focus; 0 means Yes.
                select = hardMng.GetGroupButtonSelNumber();
            }
            else if( hardMng.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down ) )
            {
                select = DEF_SEL_NO;
            }
        }

        // プレミアムショップをクリック中
        if( IsShopGoDialog )
        {
            bool isYes = false;
            // Returns true only once a Yes/No press happened; otherwise the dialog simply stays
            // open.
            if( uiMng.IsButtonEventYesNo( ref isYes ) )
            {
                if( isYes )
                {
                    // Yesならショップへ
                    SingletonMonoBehaviour<Billing>.Instance.ShopStartUp( SHOP_NO_HERO_POINT );
                }
                else
                {
                    // Closing the dialog goes back to normal handling on the next call.
                    IsShopGoDialog = false;
                    ShopDialog.gameObject.SetActive( false );
                    // Focus returns to the group of the consume window that is shown.
                    hardMng.SetGroup( IsShowOnly ? eHardKeyButtonKind.Comon_Consume_ShowOnly : eHardKeyButtonKind.Comon_Consume_Top, 0, false, true, true );
                }
            }

            // イベントチェック
            EventCheck( _evt );
            return true;
        }

        // 通常処理
        if( ValueKind == VAL_KIND_HERO_POINT )
        {
            // These shop buttons do not end the check; select normally stays negative, so the
            // check remains open below.
            switch( uiMng.GetButtonEventUnique() )
            {
                case UserUI.eButtonUniquType.HeroPointCharge:
                    // ★を動画広告で充電
                    SingletonMonoBehaviour<UnityAds>.Instance.ShowAds( SetText );
                    break;
                case UserUI.eButtonUniquType.Billing_Shop:
                    // プレミアムショップ
                    IsShopGoDialog = true;
                    ShopDialog.gameObject.SetActive( true );
                    hardMng.SetGroup( eHardKeyButtonKind.Comon_Consume_ShopDialog, 0, false, true, true );
                    break;
                case UserUI.eButtonUniquType.Billing_Check:
                    // ショップの商品一覧画面
                    SingletonMonoBehaviour<Billing>.Instance.ShopStartUp( SHOP_NO_CHECK );
                    break;
            }
        }

        // No choice yet: keep the event held and wait for the next call.
        if( select < 0 )
        {
            // イベントチェック
            EventCheck( _evt );
            return true;
        }

        // The callback runs before EndProc and before the cost is deducted, so it still sees the
        // old balance.
        if( select == 0 )
        {
            if( YesAction != null )
            {
                YesAction();
            }
        }
        else
        {
            if( NoAction != null )
            {
                NoAction();
            }
        }

        if( IsShowOnly == false )
        {
            // 終了
            EndProc( _evt, select );

            // 減算
            if( select == 0 )
            {
                switch( ValueKind )
                {
                    case VAL_KIND_USER_GOLD:
                        // Example: with 100 gold and a cost of 30, a Yes leaves 70. SetDefText
                        // only enables Yes when the cost fits, so the balance should not go
                        // negative through touch input.
                        SingletonMonoBehaviour<OriginalGameData>.Instance.UserGold -= Value;
                        break;
                    case VAL_KIND_HERO_POINT:
                        SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint -= Value;
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // 広告を見る
            if( select == 0 )
            {
                // A Yes in show-only mode plays an ad and keeps the window open; only a No closes
                // it.
                SingletonMonoBehaviour<UnityAds>.Instance.ShowAds( SetText );

                // イベントチェック
                EventCheck( _evt );
                return true;
            }
            EndProc( _evt, select );
        }

        // Callbacks are cleared after every completed choice so that a later Set starts without
        // stale actions.
        YesAction = null;
        NoAction = null;
        return true;
    }

    /// <summary>
    /// 処理の終了を行う.
    /// </summary>
    private void EndProc( GEvent _evt, int _sel )
    {
        // イベント処理の場合
        if( IsEvent )
        {
            // The selection becomes the event's jump number, so an event script can branch on 0
            // for Yes and anything else for No.
            _evt.SetJumpNumber( _sel );
        }
        IsProc = false;

        // UIを元に戻す
        SingletonMonoBehaviour<UIManager>.Instance.SetUIActive( UserUI.eUIKind.Canvas_HeroPoint, false );

        // ハードキーの設定を戻す
        HardKeyManager hardMng = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if( hardMng.IsCheckEnable() )
        {
            // Restores the focus group saved by Set, but only when hard keys are enabled, as in
            // Set.
            hardMng.ResotreGroupSave( HARD_KEY_SAVE_NO );
        }
    }

    /// <summary>
    /// イベントでの処理で行う処理.
    /// </summary>
    /// <param name="_evt"></param>
    private void EventCheck( GEvent _evt )
    {
        if( IsEvent )
        {
            // Called on each Proc path that leaves the check open, but never after EndProc. It has
            // no effect on checks that were not started as events.
            _evt.ReverseNowEvent(2);
        }
    }

    #endregion

    #region 外部呼び出し処理

    /// <summary>
    /// プレミアム機能で広告削除が購入された時の処理.
    /// </summary>
    public void BuyDelAds()
    {
        // 開始中じゃなければ即おん返し
        if( IsProc == false )
        {
            // With no open check, a purchase here needs no UI change.
            return;
        }

        if( IsShowOnly == false )
        {
            // Once ads are removed, the shop and charge controls are hidden while the cost
            // question stays open.
            ShopCtrl.gameObject.SetActive( false );
        }
        else
        {
            // 終了
            EndProc( SingletonMonoBehaviour<GEvent>.Instance, DEF_SEL_NO );

            YesAction = null;
            NoAction = null;
        }
    }

    #endregion
}
