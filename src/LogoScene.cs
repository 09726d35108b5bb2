/*
 * Plays a logo sequence, then loads InitScene. Update runs a state machine on TurnState, where
 * CalcTime holds a deadline in the wait states and a start time in the fade states, all in
 * Time.realtimeSinceStartup. The order is: wait, fade the first logo by LogoAlphaMotion, pause,
 * fade the second logo, fade out the back image, then hand ChangeScene to LoadingManager. With
 * IsSkip set, Start jumps straight to the back fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ロゴシーン.
/// </summary>
public class LogoScene : MonoBehaviour {

    [SerializeField]
    private bool IsSkip; // ロゴをスキップ

    // 定義定数
    private const int TURN_INIT        = 0;	 // ステート初期
    /// <summary>
    /// States run in the order 0, 1, 2, 6, 3, 4, 5; TURN_INTERVAL sits between the two logos
    /// despite its value.
    /// </summary>
    private const int TURN_INIT_WAIT   = 1;	 // ステート初期化待ち
    private const int TURN_PRIRITEC_VIEW  = 2;	 // 一つ目のロゴ表示
    private const int TURN_HP_VIEW     = 3;	 // 二つ目のロゴ表示
    private const int TURN_BACK_HIDE   = 4;	 // 背景非表示
    private const int TURN_SCENE_CHANGE= 5;	 // シーン切り替え
    private const int TURN_INTERVAL    = 6;   // 間隔

    private const string SCENE_FILE_NAME = "Scenes/"; // ファイル名

    // 各回面に表示するイメージ
    [SerializeField]
    private Image Back;
    [SerializeField]
    private Image PriritecLogo;
    [SerializeField]
    private Image HitpointLogo;

    // 途中キャンセルに対応
    private int TurnState;
    /// <summary>
    /// Deadline in TURN_INIT_WAIT, TURN_INTERVAL and TURN_BACK_HIDE; start time of the current fade
    /// in the two view states.
    /// </summary>
    private float CalcTime;


    // 表示時間
    [SerializeField]
    private float LogoDrawWaitTime = 0.5f;
    [SerializeField]
    private float LogoViewTime     = 1.0f;
    /// <summary>
    /// Sampled at elapsed / LogoViewTime, so its 0 to 1 range spans the whole view time; with the
    /// defaults, 0.5 s into a 1.0 s view gives full alpha, and the logo fades back to 0 at the end.
    /// </summary>
    [SerializeField]
    private AnimationCurve LogoAlphaMotion = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

    [SerializeField]
    private float BackEndTime      = 0.15f;
    [SerializeField]
    private float IntervalTime = 0.25f;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start() {
        TurnState    = TURN_INIT;
        CalcTime     = 0.0f;

        if (IsSkip) {
            TurnState = TURN_BACK_HIDE; // 途中表示
            // A deadline BackEndTime away gives the back fade its full length, the same as after
            // the second logo; neither logo is activated on this path.
            CalcTime = Time.realtimeSinceStartup + BackEndTime; // ちょっとだけ後
        }
    }

    // 通常処理
    void Update () {
        switch( TurnState ) {
            case TURN_INIT:
                // The first frame only sets the deadline, so the first logo appears
                // LogoDrawWaitTime seconds later.
                CalcTime  = Time.realtimeSinceStartup + LogoDrawWaitTime;
                TurnState = TURN_INIT_WAIT;
                break;

            case TURN_INIT_WAIT:
                if( CalcTime <= Time.realtimeSinceStartup ) {
                    // 表示開始
                    TurnState = TURN_PRIRITEC_VIEW;
                    PriritecLogo.gameObject.SetActive( true );
                    // Alpha starts at 0, matching the curve's first key.
                    PriritecLogo.color = new Color( 1, 1, 1, 0 );
                    CalcTime = Time.realtimeSinceStartup;
                }
                break;

            case TURN_PRIRITEC_VIEW:
                PriritecLogo.color = new Color( 1, 1, 1, LogoAlphaMotion.Evaluate(( Time.realtimeSinceStartup - CalcTime ) / LogoViewTime)); // 透明度で制御

                // The logo is hidden once elapsed time passes LogoViewTime, which is past the
                // curve's last key.
                if( Time.realtimeSinceStartup - CalcTime > LogoViewTime ) {
                    PriritecLogo.gameObject.SetActive( false );

                    TurnState  = TURN_INTERVAL;
                    CalcTime = Time.realtimeSinceStartup + IntervalTime;
                }
                break;
            case TURN_INTERVAL:
                if (CalcTime < Time.realtimeSinceStartup) {
                    // 表示開始
                    TurnState = TURN_HP_VIEW;
                    HitpointLogo.gameObject.SetActive(true);
                    HitpointLogo.color = new Color(1, 1, 1, 0);
                    CalcTime = Time.realtimeSinceStartup;
                }
                break;
            case TURN_HP_VIEW:
                HitpointLogo.color = new Color( 1, 1, 1, LogoAlphaMotion.Evaluate(( Time.realtimeSinceStartup - CalcTime ) / LogoViewTime)); // 透明度で制御

                if( Time.realtimeSinceStartup - CalcTime > LogoViewTime ) {
                    HitpointLogo.gameObject.SetActive( false );

                    TurnState  = TURN_BACK_HIDE;
                    CalcTime = Time.realtimeSinceStartup + BackEndTime;
                }
                break;

            // バックのアルファを変更
            case TURN_BACK_HIDE:
                // The expression reduces to remaining / BackEndTime: with 0.15 s in total and 0.05
                // s left the alpha is about 0.33, falling to 0 at the deadline.
                Back.color = new Color(1, 1, 1, 1.0f - (1.0f - (CalcTime - Time.realtimeSinceStartup) / BackEndTime ));
                if (CalcTime < Time.realtimeSinceStartup) {
                    Back.gameObject.SetActive(false);
                    TurnState = TURN_SCENE_CHANGE;

                    var m_load = LoadingManager.Instance;

                    // Reached only once, because this branch moves the state to TURN_SCENE_CHANGE,
                    // and that state does nothing.
                    m_load.InitAction( false, true );
                    m_load.SetAction( ChangeScene, 1); // 次シーンへ移動
                    m_load.LoadStart(-1, -1);
                }
                break;

            // シーン切り替え用
            case TURN_SCENE_CHANGE:
                break;

            default:
                break;
        }
    }

    // 次シーンへ移行
    public IEnumerator<float> ChangeScene()
    {
        AsyncOperation m_sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( SCENE_FILE_NAME + "InitScene" );
        // While activation is held back, Unity stops progress at 0.9 when loading is done, so the
        // loop below ends exactly when the scene is ready to switch.
        m_sync.allowSceneActivation = false; // シーン移行を許可しない

        while( m_sync.progress < 0.9f )
        {
            // Each yield hands the current progress, from 0 up to 0.9, to the caller.
            yield return m_sync.progress;
        }

        m_sync.allowSceneActivation = true; // ここでシーン移行を許可　この時に|progress|が0.9から1.0になります

    }


}
