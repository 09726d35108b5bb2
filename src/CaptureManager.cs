/*
 * Runs an in-game screenshot feature as a state machine that ProcCapture advances once per call. A
 * long press on the capture bar starts a drag: game time is slowed and audio lowered while the
 * finger is held. Dragging the icon past CaptureSlideLength starts the ProcScreenShot coroutine,
 * which hides UI, asks Unity to write a PNG, polls for the file and loads it into a sprite.
 * ProcCapture then fades in a check screen and handles OK, SNS share, Back and yes/no. OK runs
 * WriteStorage, which on Android copies the file into the public Pictures/Screenshots folder and
 * has the media scanner index it. Flags such as IsCapture, IsCaptureWait, IsAfterIconMove and
 * IsCaptureSave are shared by the frame method and the coroutines and pick the branch that runs;
 * Init(false) resets them and the UI after each round.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UserLibrary;

/// <summary>
/// スクリーンショットを管理するクラス. <br />
/// Android端末にのみ保存されます
/// </summary>
public class CaptureManager : SingletonMonoBehaviour<CaptureManager>
{
    private const string CLASS_PATH = "priritec.melretor.uri_lib.UriUtil";
    private const string URI_GET_FILE_PATH = "GetFileDirectionPath";
    private const string URI_CONVERT_CONTENT = "ConvertUriFileToContent";

    /// <summary>撮影スライドUI</summary>
    private const string AREA_PATH = "CameraArea";
    /// <summary>
    /// These paths, like every other UI path here, are resolved under the Canvas_Capture UI through
    /// UIManager.GetUIChild.
    /// </summary>
    private const string ICON_PATH = "CameraArea/Icon";
    private const string SHOT_PATH = "CameraArea/Shot";

    /// <summary>チェックUI</summary>
    private const string CHECK_PATH = "CaptureSpace";
    /// <summary>
    /// ProcCapture takes this image's parent as the frame RectTransform, so CaptureImage must stay
    /// a direct child of CaptureFrame.
    /// </summary>
    private const string CHECK_SS_PATH = "CaptureSpace/CaptureFrame/CaptureImage";
    private const string CHECK_SNS_BUTTTON_PATH = "CaptureSpace/Window/ButtonSpace/SNS";
    private const string CHECK_TEXT_PATH = "CaptureSpace/Window/Text";

    /// <summary>削除チェックUI</summary>
    private const string DELETE_CHECK_PATH = "CaptureSpace/DeleteCheck";

    /// <summary>撮影中ロゴ</summary>
    private const string LOGO_PATH = "CaptureLogo";

    /// <summary>スクリーンショット名のデフォルト値</summary>
    private const string SS_DEFAULT_NAME = "shishi";

    /// <summary>チェック画面のテキスト 成功</summary>
    private const string CECHK_TEXT_SUCCESS = "スクリーンショットを保存しました";
    /// <summary>チェック画面のテキスト 失敗</summary>
    private const string CECHK_TEXT_ERROR = "スクリーンショットの撮影に失敗しました";

    /// <summary>ログ</summary>
    private const string LOG_TAG = "CAPTURE_LOG : ";


    /// <summary>
    /// When true, ProcScreenShot fades the screen to white and back right after the shot starts.
    /// </summary>
    [Header("----- Debug -----")]
    [SerializeField]
    private bool IS_FLASH = true;                       // フラッシュ有効フラグ

    /// <summary>
    /// The anchored x the icon must reach to take a shot. The icon is clamped to IconEndPosition,
    /// so this must not exceed it; with the defaults 0..91 the shot fires at 75.
    /// </summary>
    [Header("----- Capture -----")]
    [SerializeField]
    private float CaptureSlideLength = 75;              // 撮影を行うスライド幅

    /// <summary>
    /// When false, the polling loop in ProcScreenShot waits for the file with no timeout.
    /// </summary>
    [SerializeField]
    private bool IsCaptureLate = true;                  // 撮影の遅延チェックを行うか
    /// <summary>
    /// Seconds, summed from Time.deltaTime, which Unity scales by Time.timeScale.
    /// </summary>
    [SerializeField]
    private float CaptureLateTime = 2;                  // 撮影の遅延チェック時間

    /// <summary>
    /// superSize factor passed to Application.CaptureScreenshot when the screen-near mode is off.
    /// </summary>
    [Header("----- Capture Image Rate-----")]
    [SerializeField]
    private int CaptureImageRate = 0;                   // スクショの倍率
    /// <summary>
    /// When true, the factor is instead round(CaptureImageRateScreenNearSize / longer screen side).
    /// </summary>
    [SerializeField]
    private bool IsCaptureImageRateScreenNear = false;  // スクショの倍率を画面に近づける機能を使うか
    /// <summary>
    /// Example: a 1920 px wide screen gives 2048/1920 ≈ 1.07, rounded to 1; a 1024 px screen gives
    /// 2.
    /// </summary>
    [SerializeField]
    private int CaptureImageRateScreenNearSize = 2048;  // スクショの倍率を画面サイズ倍率近づける機能を使う際のサイズ
    /// <summary>
    /// Upper bound for the capture logo's alpha while the finger is held and after the shot.
    /// </summary>
    [SerializeField]
    private float LogoAlphaMax = 0.5f;                  // ロゴの最大濃度
    /// <summary>
    /// The reload loop counts from this value down to 0 inclusive, so 2 gives up to three reads of
    /// the file.
    /// </summary>
    [SerializeField]
    private int TextureBogusContinue = 2;                  // テクスチャ破損時のリトライ回数

    /// <summary>
    /// Set when ProcScreenShot starts and cleared only by Init, so it stays true through the check
    /// screen and blocks a new hold.
    /// </summary>
    private bool IsCapture = false;                     // スクリーンショットをとっているか
    /// <summary>
    /// True while ProcScreenShot polls for the file; ProcCapture does not open the check screen
    /// until it is false.
    /// </summary>
    private bool IsCaptureWait = false;                 // スクリーンショットを待っているか
    private bool IsCaptureError = false;                // スクリーンショットをとった際エラーが起こったか
    /// <summary>
    /// Marks that the check screen has been set up, so the set-up block runs on one frame only.
    /// </summary>
    private bool IsCaptureCheck = false;                // スクリーンショットの確認画面まで動いたか
    /// <summary>
    /// While true, ProcCapture returns at once; WriteStorage sets it and Init clears it.
    /// </summary>
    private bool IsCaptureSave = false;                 // スクリーンショットを保存しているか

    /// <summary>
    /// Saved when a hold starts and written back when the hold ends, either by release or by a
    /// completed slide.
    /// </summary>
    private float BgmVolPrev;                           // 保存時のBGMのボリューム
    private float SeVolPrev;                            // 保存時のSeのボリューム

    /// <summary>
    /// Owns a texture created in ProcScreenShot; Init destroys both.
    /// </summary>
    private Sprite CaptureSprite = null;                // チェック画面で使うスプライト
    /// <summary>
    /// Full path under persistentDataPath on Android and iOS, a bare relative name elsewhere; it is
    /// the path that is polled, shared and deleted.
    /// </summary>
    private string CaptureImagePath = string.Empty;     // スクリーンショットのパス
    /// <summary>
    /// The name handed to CaptureScreenshot, and the base name WriteStorage uses for the copy.
    /// </summary>
    private string CaptureImageName = string.Empty;     // スクリーンショットの名前

    /// <summary>
    /// Guards CaptureUIHideOn and CaptureUIHideOff so each takes effect once per pair.
    /// </summary>
    private bool IsUIHide = false;                      // UIを撮影時のみ表示させるか
    /// <summary>
    /// Visibility saved by CaptureUIHideOn so CaptureUIHideOff re-shows only what was visible.
    /// </summary>
    private bool IsPadPrevActive;                       // ゲームパッドの直前の表示状態
    private bool IsFrontButtonPrevActive;               // やり直し攻撃ボタンの直前の表示状態

    /// <summary>
    /// The icon's x is the horizontal distance from this start point to TouchEndPos.
    /// </summary>
    private Vector2 TouchInitPos = Vector2.zero;        // タッチを開始した位置
    private Vector2 TouchEndPos = Vector2.zero;         // 現在タッチをしている位置

    /// <summary>
    /// Caches filled on first access by the properties below.
    /// </summary>
    private ButtonAnimation ___touchArea = null;        // タッチ可能エリアButtonAnimationキャッシュ
    private RectTransform ___touchRect = null;          // タッチ可能エリアRectTransformキャッシュ

    // タッチ可能エリア
    private ButtonAnimation TouchArea
    {
        // Looked up on first use and then reused; Unity's overloaded == treats a destroyed object
        // as null, which makes the lookup run again.
        get
        {
            if (___touchArea == null)
            {
                ___touchArea = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<ButtonAnimation>(UserUI.eUIKind.Canvas_Capture, AREA_PATH);
            }
            return ___touchArea;
        }
    }

    // タッチ可能エリアRectTransform
    private RectTransform TouchRect
    {
        get
        {
            if (___touchRect == null)
            {
                ___touchRect = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Capture, AREA_PATH);
            }
            return ___touchRect;
        }
    }

    //--------

    [Header("----- Touch Area -----")]
    [SerializeField]
    private float TouchAreaExpandWidthMin = 91;     // タッチエリアの初期の幅
    /// <summary>
    /// The area is widened to this while a hold is active, so a finger sliding right stays inside
    /// it. It returns to TouchAreaExpandWidthMin when the hold ends.
    /// </summary>
    [SerializeField]
    private float TouchAreaExpandWidthMax = 182;    // タッチエリアの最大の幅

    /// <summary>
    /// True from the start of a hold until release or completion; other classes read it through
    /// IsCaptureTouch.
    /// </summary>
    private bool IsTouchOn = false;                 // インスタンスのタッチ判定のフラグ

    private RectTransform ___iconRect = null;       // アイコンキャッシュ

    // アイコンの画像
    private RectTransform IconRect
    {
        get
        {
            if (___iconRect == null)
            {
                ___iconRect = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Capture, ICON_PATH);
            }
            return ___iconRect;
        }
    }

    /// <summary>
    /// Left end of the icon's travel; it starts at 0 unless set in the inspector.
    /// </summary>
    [Header("----- Icon Image -----")]
    [SerializeField]
    private float IconInitPosition;             // アイコン画像の初期位置
    /// <summary>
    /// Right end of the icon's travel; the drag distance is clamped to this.
    /// </summary>
    [SerializeField]
    private float IconEndPosition  = 91;           // アイコン画像の終了位置

    /// <summary>
    /// Real seconds taken by the icon's return animation after a shot.
    /// </summary>
    [SerializeField]
    private float AfterIconMoveTime = 0.5f;     // アイコン画像を初期位置へ戻す時間
    /// <summary>
    /// Time.realtimeSinceStartup at which the return animation ends, so the game slowdown does not
    /// stretch it.
    /// </summary>
    private float AfterIconMoveEndTime = 0;   // アイコン画像を初期位置へ戻す終了時間
    private bool IsAfterIconMove = false;       // スクリーンショットアイコンを移動しているか

    //---------

    [Header("----- Shot Image -----")]
    [SerializeField]
    private float ShotImageMoveTime = 0.2f;     // スクリーンショットイメージ画像を動かす時間
    /// <summary>
    /// Time.realtimeSinceStartup at which the shot image's widening ends.
    /// </summary>
    private float ShotImageMoveEndTime = 0;     // スクリーンショットイメージ画像を動かす時間
    private bool IsShotImageMove = false;       // スクリーンショットイメージ画像を動かすかフラグ

    private Image ___shotImage = null;          // 撮る前に表示する画像キャッシュ

    // 撮る前に表示する画像
    private Image ShotImage
    {
        get
        {
            if (___shotImage == null)
            {
                ___shotImage = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Image>(UserUI.eUIKind.Canvas_Capture, SHOT_PATH);
            }
            return ___shotImage;
        }
    }

    //---------

    [Header("----- Game Speed -----")]
    [SerializeField]
    private float GameSpeedSlowSpeedMin = 0.5f;     // ゲーム速度を落とすとき最低速度
    /// <summary>
    /// Each held frame requests GameSpeed × SlowSpeedRate. If GameSpeed follows ChangeTimeScale, 1
    /// goes to 0.9, 0.81, …; the seventh step (0.478) is at or below 0.5, so it is clamped and the
    /// slowdown stops.
    /// </summary>
    [SerializeField]
    private float SlowSpeedRate = 0.9f;             // ゲーム速度を落とす割合
    /// <summary>
    /// Cleared once the minimum speed is reached, so the speed is not reduced any further during
    /// that hold.
    /// </summary>
    private bool IsSlowStart = false;               // スローを開始しているか

    //---------

    [Header("----- Check -----")]
    [SerializeField]
    private float CheckAlphaTime = 0.3f;            // チェック画面のフェードイン時間
    /// <summary>
    /// Box the preview is fitted into, keeping the shot's aspect ratio.
    /// </summary>
    [SerializeField]
    private Vector2 SSCheckSize = new Vector2(600, 300);    // SSの本来のサイズ
    /// <summary>
    /// Time.realtimeSinceStartup at which the check screen's fade-in reaches full alpha.
    /// </summary>
    private float CheckAlphaEndTime = 0;            // チェック画面のフェードイン終了時間

    private CanvasGroup ___checkCanvas = null;      // チェックUIのキャッシュ

    // チェックUI
    private CanvasGroup CheckCanvas
    {
        get
        {
            if (___checkCanvas == null)
            {
                ___checkCanvas = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<CanvasGroup>(UserUI.eUIKind.Canvas_Capture, CHECK_PATH);
            }
            return ___checkCanvas;
        }
        // Init sets this to null after hiding the check screen, which forces a fresh lookup on the
        // next use.
        set { ___checkCanvas = value; }
    }

    // 削除チェック
    private RectTransform ___deleteCheck = null;
    /// <summary>
    /// Yes/no dialog shown over the check screen when Back is pressed.
    /// </summary>
    private RectTransform DeleteCheck
    {
        get
        {
            if (___deleteCheck == null)
            {
                ___deleteCheck = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Capture, DELETE_CHECK_PATH);
            }
            return ___deleteCheck;
        }
    }

    // 撮影エリアのCanvasGroup
    private CanvasGroup ___areaGroup = null;
    /// <summary>
    /// Its alpha hides the capture bar during the shot without deactivating it.
    /// </summary>
    private CanvasGroup AreaGroup
    {
        get
        {
            if (___areaGroup == null)
            {
                ___areaGroup = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<CanvasGroup>(UserUI.eUIKind.Canvas_Capture, AREA_PATH);
            }
            return ___areaGroup;
        }
    }

    // 撮影中ロゴ
    private Image ___captureLogo;
    /// <summary>
    /// Logo shown during a hold and the shot; its alpha grows each held frame.
    /// </summary>
    private Image CaptureLogo
    {
        get
        {
            if (___captureLogo == null)
            {
                ___captureLogo = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Image>(UserUI.eUIKind.Canvas_Capture, LOGO_PATH);
            }
            return ___captureLogo;
        }
    }

    //--------

    // Use this for initialization
    void Awake()
    {
        // インスタンスのチェック
        CheckInstance();

        // With true, Init resets the fields and returns before touching any UI.
        Init(true);

    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="_isAwake">初回起動時に渡す値</param>
    public void Init(bool _isAwake)
    {
        // Resets per-round state. CaptureImageName is left as is; ProcScreenShot overwrites it on
        // the next shot.
        IsCapture = false;            
        IsCaptureWait= false;         
        IsCaptureError = false;      
        IsCaptureCheck = false;       
        // The shot shown on the check screen is released with it.
        if (CaptureSprite != null)
        {
            // Destroying a sprite does not free its texture, so the texture is destroyed
            // explicitly.
            Destroy(CaptureSprite.texture);
            Destroy(CaptureSprite);
        }
        CaptureSprite = null;         
        CaptureImagePath = string.Empty;       
        IsCaptureSave = false;       

        IsUIHide = false;       
        IsPadPrevActive = false;       
        IsFrontButtonPrevActive = false;       

        TouchInitPos = Vector2.zero;            
        TouchEndPos = Vector2.zero;            

        IsTouchOn= false;       
        IsAfterIconMove = false;       
        AfterIconMoveEndTime = 0;       
        IsShotImageMove = false;       
        ShotImageMoveEndTime = 0;       
        IsSlowStart = false;       
        CheckAlphaEndTime = 0;

        // 初回起動時は初期化しない
        if (_isAwake)
        {
            return;
        }

        // Rounds after the first also restore the bar and image widths and hide the check screen
        // and logo.
        ChangeTouchAreaSize(TouchAreaExpandWidthMin);
        ChangeShotImageSize(TouchAreaExpandWidthMin);

        // 初回起動時以外は非表示情報をリセットする
        CheckCanvas.gameObject.SetActive(false);
        // Dropped after hiding, so the next use looks the check UI up again.
        CheckCanvas = null;
        CaptureLogo.gameObject.SetActive(false);
    }

    /// <summary>
    /// 外部クラス使用用
    /// スクリーンショットをとっているかを判別
    /// </summary>
    public bool IsCheckCapture()
    {
        // Stays true from the start of the shot until Init, including while the check screen is
        // open.
        return IsCapture;
    }

    /// <summary>
    /// 外部クラス使用用
    /// スクリーンショットをとるためのタッチかを判別
    /// </summary>
    public bool IsCaptureTouch()
    {
        // True only while a capture hold is in progress.
        return IsTouchOn;
    }

    /// <summary>
    /// タッチ可能エリアのサイズを変更する
    /// </summary>
    private void ChangeTouchAreaSize(float _width)
    {
        // Only the width changes; the current height is kept.
        TouchRect.sizeDelta = new Vector2(_width, TouchRect.sizeDelta.y);
    }

    private void ChangeShotImageSize(float _width)
    {
        ShotImage.rectTransform.sizeDelta = new Vector2(_width, ShotImage.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// スクリーンショット用UIを動かす処理
    /// </summary>
    public void ProcCapture()
    {
        // スクリーンショットを保存中なら動かない
        if (IsCaptureSave)
        {
            // While WriteStorage is copying, no input or animation is processed.
            return;
        }

        // The check screen opens only once the coroutine has finished (IsCaptureWait false) and
        // the icon's return animation has ended.
        if(IsCapture && !IsCaptureWait && !IsAfterIconMove)
        {
            UIManager m_ui = SingletonMonoBehaviour<UIManager>.Instance;

            // チェック画面まで初めていないなら最初の処理を行う
            if (!IsCaptureCheck)
            {
                // Set-up frame: hides the delete dialog, shows the check UI at alpha 0 and sets
                // the fade end time.
                IsCaptureCheck = true;
                DeleteCheck.gameObject.SetActive(false);
                CheckCanvas.gameObject.SetActive(true);
                CheckCanvas.alpha = 0;
                CheckAlphaEndTime = Time.realtimeSinceStartup + CheckAlphaTime;
                Debug.Log("CAPTURE_LOG : TIME_SET_" + CheckAlphaEndTime + "_" + Time.realtimeSinceStartup + "_" + CheckAlphaTime);

                Image m_downCaptureImage = m_ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Capture, CHECK_SS_PATH);
                RectTransform m_frameRect = (RectTransform)m_downCaptureImage.transform.parent;
                Button m_snsButton = m_ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Capture, CHECK_SNS_BUTTTON_PATH);
                Text m_checkText = m_ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Capture, CHECK_TEXT_PATH);

                // 成功していればスクリーンショットのチェック画面を表示する
                if (!IsCaptureError)
                {
                    Debug.Log("CAPTURE_LOG : CHECK_SUCCESS");
                    m_frameRect.gameObject.SetActive(true);
                    m_snsButton.interactable = true;
                    m_checkText.text = CECHK_TEXT_SUCCESS;
                    m_downCaptureImage.sprite = CaptureSprite;

                    Debug.Log("CAPTURE_LOG : CHECK_SUCCESS" + CaptureSprite);

                    // Fit example: a 1920×1080 shot in 600×300 gives rates 0.3125 and 0.2778. The
                    // smaller one is used, so the image is 533×300 and the frame 543×310 with a 10
                    // px border.
                    float m_rateWidth = SSCheckSize.x / CaptureSprite.rect.width;
                    float m_rateHeight = SSCheckSize.y / CaptureSprite.rect.height;
                    float m_rateSize = Mathf.Min(m_rateWidth, m_rateHeight);
                    m_downCaptureImage.rectTransform.sizeDelta = new Vector2(CaptureSprite.rect.width * m_rateSize, CaptureSprite.rect.height *m_rateSize);
                    m_frameRect.sizeDelta = new Vector2(m_downCaptureImage.rectTransform.sizeDelta.x + CaptureImageFrameSize, m_downCaptureImage.rectTransform.sizeDelta.y + CaptureImageFrameSize);
                }
                else
                {
                    Debug.Log("CAPTURE_LOG : CHECK_FAILED");
                    // On failure the preview frame is hidden and sharing is disabled; only the
                    // error text and the other buttons stay usable.
                    m_frameRect.gameObject.SetActive(false);
                    m_snsButton.interactable = false;
                    m_checkText.text = CECHK_TEXT_ERROR;
                }
            }

            // フェードインしているまでは操作を受け付けない
            else if (CheckCanvas.alpha < 0.999f)
            {
                Debug.Log("CAPTURE_LOG : CANVAS_FADE_" + CheckCanvas.alpha);
                // Alpha = 1 − remaining/CheckAlphaTime in real time; with 0.15 s left of 0.3 s the
                // alpha is 0.5.
                CheckCanvas.alpha = 1 - (CheckAlphaEndTime - Time.realtimeSinceStartup) / CheckAlphaTime;
            }

            // それ以外の場合はボタンが押されているかをチェックする
            else
            {
                // One button event is read per frame and is tested against OK, SNS, Back and
                // yes/no in that order.
                UserUI.eButtonUniquType m_event = m_ui.GetButtonEventUnique();
                Debug.Log("CAPTURE_LOG : INPUT_" + m_event);

                // OKが押された場合
                if (m_event == UserUI.eButtonUniquType.Capture_OK)
                {
                    Debug.Log("CAPTURE_LOG : INPUT_RESULT_OK");

                    // UI hidden for the shot is restored before the save starts; the return skips
                    // the remaining checks this frame.
                    CaptureUIHideOff();
                    StartCoroutine(WriteStorage());
                    return;
                }

                // プラットフォームが指定される場合はSNSへの共有を行う
                else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // SNSボタンが押された場合
                    if (m_event == UserUI.eButtonUniquType.SNS)
                    {
                        Debug.Log("CAPTURE_LOG : INPUT_RESULT_SNS");

                        // Twitterでテキスト埋め込み
                        string shareMessage = "#短編RPG #獅子王の伝説";
                        string shareURL = string.Empty;
                        // On mobile this is the full path under persistentDataPath where the shot
                        // was written.
                        string sharePath = CaptureImagePath;

                        shareURL = " http://game.example/share";

                        // Passes the hashtag text, the share URL and the local image path to
                        // SocialConnector.Share.
                        SocialConnector.SocialConnector.Share(shareMessage, shareURL, sharePath);
                    }
                }

                // 戻るが押された場合は削除するか聞く
                // 削除するかの画面がでているならYesNo処理をする
                if (m_event == UserUI.eButtonUniquType.Back)
                {
                    // Back only opens the delete dialog; the yes/no answer is handled on a later
                    // frame.
                    Debug.Log("CAPTURE_LOG : INPUT_RESULT_BACK");
                    DeleteCheck.gameObject.SetActive(true);
                }
                else
                {
                    bool m_result = false;
                    // Yes deletes the shot, restores the hidden UI and resets for a new round. No
                    // closes the dialog and keeps the check screen.
                    if (m_ui.IsButtonEventYesNo(ref m_result))
                    {
                        if (m_result)
                        {
                            // 削除してやり直しを行う
                            StartCoroutine(DeleteImage(CaptureImagePath));

                            CaptureUIHideOff();
                            // Init(false) clears IsCapture, so later frames go back to waiting for
                            // a new hold.
                            Init(false);
                        }
                        else
                        {
                            DeleteCheck.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        // そうでないならスクリーンショットが撮れないかチェックを行う
        else if(!IsTouchOn)
        {
            // 最初にもどしている最中なら値を戻していく
            if (IsAfterIconMove)
            {
                // Progress in real time: with 0.25 s left of 0.5 s the rate is 0.5, which puts the
                // icon at 91 − 45.5 = 45.5.
                float nowRate = 1 - (AfterIconMoveEndTime - Time.realtimeSinceStartup) / (AfterIconMoveTime);
                if (nowRate > 0.9999f)
                {
                    // Snapped to 1 once past the end, so the final frame lands exactly on
                    // IconInitPosition.
                    nowRate = 1;
                    IsAfterIconMove = false;
                }

                float m_amountPos = (IconEndPosition - IconInitPosition);
                float m_nowPos = m_amountPos * nowRate;
                IconRect.anchoredPosition = new Vector2(IconEndPosition - m_nowPos, IconRect.anchoredPosition.y);

                // The shot image narrows from its sprite width by up to TouchAreaExpandWidthMin;
                // the end state is set exactly below.
                m_nowPos = TouchAreaExpandWidthMin * nowRate;
                ChangeShotImageSize(ShotImage.sprite.rect.width - m_nowPos);

                // 移動と伸縮を終了していたら初期化値で初期化する
                if (!IsAfterIconMove)
                {
                    // Normal speed returns only after the icon is back, so the game stays slowed
                    // through the capture.
                    SingletonMonoBehaviour<FPSManager>.Instance.ChangeTimeScale(1);
                    IconRect.anchoredPosition = new Vector2(IconInitPosition, IconRect.anchoredPosition.y);

                    ChangeShotImageSize(TouchAreaExpandWidthMin);
                }
            }

            else if (!IsCapture && TouchArea.IsCheckHolding())
            {
                // 長押しされたらタッチを始める
                IsTouchOn = true;

                IsSlowStart = true;
                IsShotImageMove = true;
                ShotImageMoveEndTime = Time.realtimeSinceStartup + ShotImageMoveTime;

                // The drag is measured from touch index 0.
                TouchInitPos = SingletonMonoBehaviour<TouchManager>.Instance.GetPositon(0);
                TouchEndPos = TouchInitPos;

                ChangeTouchAreaSize(TouchAreaExpandWidthMax);

                // 撮影中ロゴ表示
                CaptureLogo.gameObject.SetActive(true);
                // The logo starts at 0.01 rather than 0 because its alpha is multiplied by 1.2
                // each frame. From 0.01 it reaches 0.5 after about 22 frames.
                CaptureLogo.color = new Color(1, 1, 1, 0.01f);

                // スクリーンショットのボリューム調整
                AudioManager m_audio = SingletonMonoBehaviour<AudioManager>.Instance;

                BgmVolPrev = m_audio.BgmVolume;
                SeVolPrev = m_audio.SeVolume;

                // Halved for the hold; the saved values are written back when it ends.
                m_audio.BgmVolume /= 2;
                m_audio.SeVolume /= 2;
                m_audio.UpdateVolume();
            }
        }

        // そうでないならスクリーンショットのチェック値状態ならタッチし続けているかを調べる
        else
        {
            // The hold ends on release (error) or when the slide reaches its end (max); both
            // restore volume and bar width.
            bool m_isStopInputError = false;
            bool m_isStopInputMax = false;

            // 指定のエリアを押しているなら値を進める
            if (TouchArea.IsCheckHolding())
            {
                TouchEndPos = SingletonMonoBehaviour<TouchManager>.Instance.GetPositon(0);

                // Drag distance, clamped. For example, a start x of 100 and a current x of 180
                // give 80, which is at least 75 and so triggers the shot. Dragging left clamps to
                // IconInitPosition.
                IconRect.anchoredPosition = new Vector2(Mathf.Clamp(TouchEndPos.x - TouchInitPos.x, IconInitPosition, IconEndPosition), IconRect.anchoredPosition.y);

                if (IconRect.anchoredPosition.x >= CaptureSlideLength)
                {
                    m_isStopInputMax = true;
                }

                if (IsSlowStart)
                {
                    float m_nowgameSpeed = SingletonMonoBehaviour<FPSManager>.Instance.GameSpeed * SlowSpeedRate;
                    if (m_nowgameSpeed <= GameSpeedSlowSpeedMin)
                    {
                        IsSlowStart = false;
                        m_nowgameSpeed = GameSpeedSlowSpeedMin;
                    }

                    SingletonMonoBehaviour<FPSManager>.Instance.ChangeTimeScale(m_nowgameSpeed);
                }

                Color m_bcol = CaptureLogo.color;
                // Grows by 20% per held frame up to LogoAlphaMax.
                m_bcol.a = Mathf.Clamp(m_bcol.a * 1.2f, 0, LogoAlphaMax);
                CaptureLogo.color = m_bcol;
            }
            // 指定のエリアから手を放したら座標を初期化する
            else
            {
                m_isStopInputError = true;
            }

            // 指のタッチを外している、もしくは上限に運んでSSをとるなら=座標を初期化する
            if (m_isStopInputError || m_isStopInputMax)
            {
                // Volume is restored before the shutter sound is played, so the sound plays at the
                // full saved volume.
                AudioManager m_audio = SingletonMonoBehaviour<AudioManager>.Instance;
                m_audio.BgmVolume = BgmVolPrev;
                m_audio.SeVolume = SeVolPrev;
                m_audio.UpdateVolume();

                if (m_isStopInputMax)
                {
                    // カメラロゴのアルファ値をセット
                    CaptureLogo.color = new Color(1, 1, 1, LogoAlphaMax);

                    // 撮影音を鳴らす
                    m_audio.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CameraSe));

                    // 最初の位置まで戻らせる
                    IsAfterIconMove = true;
                    // The icon's return is animated by the IsAfterIconMove branch while the
                    // coroutine runs.
                    AfterIconMoveEndTime = Time.realtimeSinceStartup + AfterIconMoveTime;

                    // Started with the default name and no callback.
                    StartCoroutine(ProcScreenShot());
                }
                else
                {
                    // スライドバーをもとに戻す
                    IconRect.anchoredPosition = new Vector2(IconInitPosition, IconRect.anchoredPosition.y);
                    ChangeShotImageSize(TouchAreaExpandWidthMin);

                    SingletonMonoBehaviour<FPSManager>.Instance.ChangeTimeScale(1);
                    // ロゴの非表示
                    CaptureLogo.gameObject.SetActive(false);
                }

                // Runs for both endings; clearing IsShotImageMove here skips the widening step
                // below on this frame.
                ChangeTouchAreaSize(TouchAreaExpandWidthMin);
                IsTouchOn = false;
                IsSlowStart = false;
                IsShotImageMove = false;
            }

            if (IsShotImageMove)
            {
                // Progress is real time divided by GameSpeed. At GameSpeed 0.5 the image reaches
                // full width at rate 0.5, which is 0.1 s of the default 0.2 s.
                float nowRate = 1 - (ShotImageMoveEndTime - Time.realtimeSinceStartup) / (ShotImageMoveTime);
                float maxWidth = ShotImage.sprite.rect.width;
                float nowPos = maxWidth * nowRate * (1f / SingletonMonoBehaviour<FPSManager>.Instance.GameSpeed);
                if (nowPos >= maxWidth)
                {
                    nowPos = maxWidth;
                    IsShotImageMove = false;
                }

                ChangeShotImageSize(nowPos);
            }
        }
    }

    //--------

    [SerializeField]
    private float CaptureImageFrameSize = 10;

    /// <summary>
    /// 日時文字列の取得
    /// </summary>
    private string GetDataString()
    {
        // 日時文字列の取得
        string m_now = System.DateTime.Now.ToString("G");

        // DateTime.ToString("G") depends on the current culture. Colons, AM/PM, slashes and spaces
        // are removed; other separators some cultures use, such as "." or "-", stay in the string.
        m_now = Util.StringReplace(m_now, ":", string.Empty);

        //12時間制
        m_now = Util.StringReplace(m_now, "PM", string.Empty);
        m_now = Util.StringReplace(m_now, "AM", string.Empty);

        m_now = Util.StringReplace(m_now, "/", string.Empty);
        m_now = Util.StringReplace(m_now, " ", string.Empty);

        // The underscore separates the time string from the base name it is appended to.
        return "_" + m_now;
    }

    /// <summary>
    /// 画像の拡張子の取得
    /// </summary>
    private string GetImageExtention()
    {
        return ".png";
    }

    /// <summary>
    /// スクリーンショットの生成処理
    /// </summary>
    private IEnumerator ProcScreenShot(string _imageName = SS_DEFAULT_NAME, Action _action = null)
    {
        Debug.Log("CAPTURE_LOG : START");
        // Analytics failures are caught and logged, so they never stop the capture.
        try
        {
            SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_CAPTURE, -1, true);
            Debug.Log("CAPTURE_LOG : ANALYTICS_SUCCESS");
        }
        catch
        {
            Debug.Log("CAPTURE_LOG : ANALYTICS_FAILED");
        }

        // IsCaptureWait stays true until the end of this coroutine, which holds ProcCapture out of
        // the check screen.
        IsCapture = true;
        IsCaptureWait = true;
        IsCaptureError = false;
        IsCaptureCheck = false;
        CaptureSprite = null;
        CaptureImagePath = string.Empty;

        // フラッシュする
        if(IS_FLASH)
        {
            GEvent m_evt = SingletonMonoBehaviour<GEvent>.Instance;
            m_evt.SetFadeColor(Color.white);

            // 撮った時のフラッシュ
            m_evt.FadeIn(0.1f);
            // Fades to white over 0.1 s, then fades back out after a 0.12 s delay.
            StartCoroutine(Util.DelayMethodTime(0.12f, () => { m_evt.FadeOut(0.1f); }));
        }


        CaptureImagePath = _imageName;

        // Android
        if (Application.platform == RuntimePlatform.Android)
        {
            // androidは拡張子を踏まないといけない
            CaptureImagePath += GetImageExtention();
            CaptureImageName = CaptureImagePath;
            // On Android and iOS Unity writes a bare screenshot name under persistentDataPath, so
            // the bare name goes to CaptureScreenshot and the full path is kept for polling.
            CaptureImagePath = Path.Combine(Application.persistentDataPath, CaptureImagePath);
        }
        // iPadの場合もandroidと同じ形式らしい
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            CaptureImagePath += GetImageExtention();
            CaptureImageName = CaptureImagePath;
            CaptureImagePath = Path.Combine(Application.persistentDataPath, CaptureImagePath);
        }
        // それ以外は現在の日時を踏まないといけない
        else
        {
            // On other platforms the time string keeps names unique, and the name and path are the
            // same relative string.
            CaptureImagePath += GetDataString() + GetImageExtention();
            CaptureImageName = CaptureImagePath;
        }

        // SS前に同じファイルを殺しておく
        File.Delete(CaptureImagePath);
        Debug.Log(LOG_TAG + "DELETE");

        // screenShotからpushVBOをしないよう、スクリーンショットに写り込む要素を減らす
        CaptureUIHideOn();

        // スクリーンショット生成
        if (!IsCaptureImageRateScreenNear)
        {
            Application.CaptureScreenshot(CaptureImageName, CaptureImageRate);
        }
        else
        {
            float m_maxSize = Mathf.Max(Screen.width, Screen.height);
            // For example, a 2560 px wide screen gives 2048/2560 = 0.8, which rounds to 1.
            int m_imageRate = Mathf.RoundToInt( CaptureImageRateScreenNearSize / m_maxSize);
            Application.CaptureScreenshot(CaptureImageName,  m_imageRate);
        }
        Debug.Log("CAPTURE_LOG : CAPTURE");

        float m_latency = 0;

        // スクリーンショットが撮影できているかのチェック
        while (true)
        {
            // Timeout check: after CaptureLateTime scaled seconds, the shot is marked as failed.
            if(IsCaptureLate && m_latency > CaptureLateTime)
            {
                IsCaptureError = true;
                break;
            }

            // The file may appear before it has been fully written; the reload loop below re-reads
            // it when IsTexBogus returns true.
            if (File.Exists(CaptureImagePath))
            {
                break;
            }

            m_latency += Time.deltaTime;

            yield return null;
        }
        // The logo is hidden when polling ends, whether the shot succeeded or timed out.
        CaptureLogo.gameObject.SetActive(false);

        if (IsCaptureError)
        {
            Debug.Log("CAPTURE_LOG : ERROR");
        }

        if(_action != null)
        {
            // The callback runs before the texture is loaded, and also on failure.
            _action.Invoke();
        }

        // エラーが起こっていない場合
        if (!IsCaptureError)
        {
            // 2048サイズが破損することがあるらしい
            Texture2D m_tex = new Texture2D(0, 0, HpLib_GSystem.GetTextureFormat_2(), false);

            // If every attempt is flagged, the last loaded data is still used for the sprite.
            for (int i = TextureBogusContinue; i >= 0; i--)
            {
                byte[] bytes = File.ReadAllBytes(CaptureImagePath);

                m_tex.LoadImage(bytes);

                if (m_tex.IsTexBogus() == false)
                {
                    break;
                }
            }

            // チェック画面に表示するスプライトを生成しなおす
            CaptureSprite = Sprite.Create(m_tex, new Rect(0f, 0f, m_tex.width, m_tex.height), Vector2.zero);

            // 2048サイズ対応
            m_tex.Apply(true, true);
        }

        // Clearing this lets ProcCapture open the check screen on a later frame, once the icon's
        // return has ended.
        IsCaptureWait = false;
        Debug.Log("CAPTURE_LOG : END");
    }

    /// <summary>
    /// スクリーンショットを削除
    /// </summary>
    private IEnumerator DeleteImage(string _path)
    {
        // The file is deleted on the coroutine's first step; the yield only makes this an
        // iterator.
        File.Delete(_path);
        yield return null;
    }

    /// <summary>
    /// スクリーンショットの保存
    /// </summary>
    private IEnumerator WriteStorage()
    {
        // Blocks ProcCapture until Init clears the flag at the end of the save.
        IsCaptureSave = true;

        // Androidの場合のみ、アプリのディレクトリ直下から、端末の写真フォルダに保存する
        string path = CaptureImagePath;
        string name = CaptureImageName;

        // iOSの場合は、スクリーンショットが取得できていてすぐ使えるので何もしない
        if (Application.platform != RuntimePlatform.Android)
        {
            yield return null;
            Init(false);
            yield break;
        }

        //androidは拡張子を消さないといけない
        name = name.Replace(GetImageExtention(), string.Empty);
        // Gets the device's public Pictures directory through JNI calls to android.os.Environment.
        using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
        using (AndroidJavaObject joPublicDir = jcEnvironment.CallStatic<AndroidJavaObject>
                                           ("getExternalStoragePublicDirectory", jcEnvironment.GetStatic<string>("DIRECTORY_PICTURES")))
        {
            string outputPath = joPublicDir.Call<string>("toString");

            Debug.Log("MediaDir:" + outputPath);

            //ファイルを作成するディレクトリがなかったら作る
            outputPath += "/Screenshots";
            // The directory is created if missing, and the coroutine waits frame by frame until it
            // exists.
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);

                while (!Directory.Exists(outputPath))
                {
                    yield return null;
                }

            }

            outputPath += "/" + name + GetDataString() + GetImageExtention();

            //マルチメディアコンテンツディレクトリにメディアファイルをコピー
            try
            {
                // The PNG is copied by reading all of its bytes and writing them to the public
                // path.
                byte[] pngBytes = File.ReadAllBytes(path);
                File.WriteAllBytes(outputPath, pngBytes);
            }
            catch (Exception e)
            {
                Debug.Log("StorageWriteError");
                Debug.Log(e.Message);

                // On a read or write failure the temporary capture is still deleted and state is reset, so
                // the shot is lost rather than left half-saved.
                StartCoroutine(DeleteImage(path));
                Init(false);
                yield break;
            }

            // Waits until the copy is visible before deleting the source.
            while (!File.Exists(outputPath))
            {
                Debug.Log("NoFile:" + outputPath);
                yield return null;
            }

            // The private capture is removed only after the public copy exists.
            StartCoroutine(DeleteImage(path));

            Debug.Log("MediaDirWriteFileOK:" + outputPath);


            // Passing null as the MIME type leaves the media scanner to infer it from the file
            // extension.
            ScanFile(outputPath, null);
        }

        // スクリーンショットの保存完了
        Init(false);
    }
    /// <summary>
    /// Asks Android's MediaScannerConnection to index a file so it appears in gallery apps; it does
    /// nothing on other platforms.
    /// </summary>
    private static void ScanFile(string _path, string _mimeType)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Each JNI object is disposed when the using chain ends.
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject joContext = joCurrentActivity.Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaClass jcMediaScanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
        using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
        using (AndroidJavaObject joMediaDir = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            Debug.Log("scanFile" + _path);
            string[] mimeType = (_mimeType != null) ? new string[] { _mimeType } : null;
            // Calls scanFile(context, paths, mimeTypes, callback) with no callback.
            jcMediaScanner.CallStatic("scanFile", joContext, new string[] { _path }, mimeType, null);
        }
    }

    /// <summary>
    /// スクリーンショットを生成する際にUIを消す処理
    /// </summary>
    private void CaptureUIHideOn()
    {
        // Hides UI that would otherwise appear in the shot and records what was visible so
        // CaptureUIHideOff can restore it.
        if (IsUIHide)
        {
            return;
        }
        IsUIHide = true;

        UIManager m_ui = SingletonMonoBehaviour<UIManager>.Instance;
        // The capture bar is hidden in every scene.
        AreaGroup.alpha = 0;


        // The pad and front button are handled only when the field scene is present; in other
        // scenes only the bar is hidden.
        FieldScene m_scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        if (m_scene == null)
        {
            // フィールドシーン以外は行わない　バトルシーンを崩壊させる
            return;
        }

        // Only UI that was visible is hidden and later restored.
        IsPadPrevActive = m_ui.IsUIActive(UserUI.eUIKind.Canvas_Pad);
        if (IsPadPrevActive)
        {
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, false);
        }

        // やり直し攻撃ボタンは生のゲームオブジェクトからを取得
        GameObject frontButton = m_ui.GetUIChild<Transform>(UserUI.eUIKind.Canvas_Field, "FrontCheckButton").gameObject;
        // activeInHierarchy also counts inactive parents, so a button hidden by its parent is not
        // re-shown later.
        IsFrontButtonPrevActive = frontButton.activeInHierarchy;
        if (IsFrontButtonPrevActive)
        {
            frontButton.SetActive(false);
        }
    }

    /// <summary>
    /// スクリーンショットを生成する際にUIを消した処理のリセット
    /// </summary>
    private void CaptureUIHideOff()
    {
        // Does nothing unless CaptureUIHideOn took effect since the last restore.
        if (!IsUIHide)
        {
            return;
        }
        IsUIHide = false;

        UIManager m_ui = SingletonMonoBehaviour<UIManager>.Instance;
        // The bar always comes back; the pad and front button come back only if they were visible
        // when hidden.
        AreaGroup.alpha = 1;

        if (IsPadPrevActive)
        {
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, true);
        }

        // やり直し攻撃ボタンは生のゲームオブジェクトから
        if (IsFrontButtonPrevActive)
        {
            // Re-activated by path through UIManager rather than through the GameObject found when
            // hiding.
            m_ui.SetUIChildActive(UserUI.eUIKind.Canvas_Field, "FrontCheckButton", true);
        }
    }
}
