/*
 * Maps integer event kinds to Firebase Analytics event names and logs them with
 * FirebaseAnalytics.LogEvent. AnalyticsSend is the single sending path. It looks up the name,
 * drops unknown kinds, optionally prefixes "chapter" plus the current UserChapter, and sends.
 * IsProc is fixed once in Awake from the IsEnable Inspector flag and gates every send.
 * AnalyticsSendChapterClear bundles the events sent when a chapter is cleared.
 */
using UnityEngine;
using System.Diagnostics;
using Firebase.Analytics;

using Debug = UnityEngine.Debug;

public class FbAnalytics : SingletonMonoBehaviour<FbAnalytics>
{
    /// <summary>
    /// Event kinds passed to AnalyticsSend. GetAnalyticsEvent turns each one into an event name.
    /// </summary>
    public const int ANALYTICS_CLEAR = 0;
    public const int ANALYTICS_ADS_STAR = 1;
    public const int ANALYTICS_DEL_ADS = 2;
    public const int ANALYTICS_STAR_BT = 3;
    public const int ANALYTICS_STAR_EXP = 4;
    public const int ANALYTICS_STAR_REC = 5;
    public const int ANALYTICS_STAR_RIVIVAL = 6;
    public const int ANALYTICS_GUIDE_SUC = 7;
    public const int ANALYTICS_GUIDE_FAI = 8;
    public const int ANALYTICS_DEAD = 9;
    public const int ANALYTICS_PAD_FIX = 10;
    public const int ANALYTICS_PAD_FLO = 11;
    public const int ANALYTICS_TURN_ON = 12;
    public const int ANALYTICS_TURN_OFF = 13;
    public const int ANALYTICS_CAPTURE = 14;

    private string GetAnalyticsEvent( int _kind )
    {
        switch( _kind )
        {
            case ANALYTICS_CLEAR     : return "_clear";
            case ANALYTICS_ADS_STAR  : return "_getAdStar";
            // Unlike the other names, this one has no leading underscore. With the default chapter
            // prefix it is joined on directly, as in chapter2all_getAdEliminator.
            case ANALYTICS_DEL_ADS   : return "all_getAdEliminator";
            case ANALYTICS_STAR_BT   : return "_useCritAmprifier";
            case ANALYTICS_STAR_EXP  : return "_useExpAmprifier";
            case ANALYTICS_STAR_REC  : return "_useHealStar";
            case ANALYTICS_STAR_RIVIVAL: return "_useResurrection";
            case ANALYTICS_GUIDE_SUC : return "_seeGuideSuccess";
            case ANALYTICS_GUIDE_FAI : return "_seeGuideFailure";
            case ANALYTICS_DEAD      : return "_die";
            case ANALYTICS_PAD_FIX   : return "_dpadFixed";
            case ANALYTICS_PAD_FLO   : return "_dpadFloat";
            case ANALYTICS_TURN_ON   : return "_autoTurnOn";
            case ANALYTICS_TURN_OFF  : return "_autoTurnOff";
            case ANALYTICS_CAPTURE   : return "_takePhoto";
        }

        // Unknown kinds map to an empty name, and AnalyticsSend treats that as nothing to send.
        return string.Empty;
    }

	// 初期化
	void Awake() 
    {
		//========================================================================================
		// インスタンスチェック
		//========================================================================================
        CheckInstance();
		Initialize();
	}

	/// <summary>
	/// Set once in Awake from IsEnable. Changing IsEnable afterwards does not affect sending.
	/// </summary>
	private bool IsProc = false;

    // Inspectorから変更できるようにしておく
    [SerializeField] private bool IsEnable = true;

	private void Initialize()
    {
        // DefaultProcのチェック
        CheckAnalyticsProc();

        // もし初期化状態なら(適正条件未満なら)抜ける
        if( !IsCheckAnalyticsProc() ) {
            return;
        }
	}


    private void CheckAnalyticsProc()
    {
        IsProc = false;

        if( !IsEnable ) {
            return;
        }

        IsProc = true;
    }

    private bool IsCheckAnalyticsProc()
    {
        return IsProc;
    }

    //=========================================================================================================
    // アナリティクス
    //=========================================================================================================
    // 汎用的なアナリティクス
    // すべてここから送信する
    public void AnalyticsSend( int _kind, int _value = -1, bool _isChapter = true )
    {
        // すでに消されているなら
        if( !IsCheckAnalyticsProc() ) return;

        string m_sendEvent = GetAnalyticsEvent( _kind );
        if( string.IsNullOrEmpty( m_sendEvent ) ) return;

        // まずはチャプター
        if( _isChapter ) {
            // Example: ANALYTICS_DEAD with UserChapter 3 sends chapter3_die.
            m_sendEvent = "chapter" + SingletonMonoBehaviour<OriginalGameData>.Instance.UserChapter + m_sendEvent;
        }

        // Only the default _value of -1 leads to LogEvent. Any other value returns without sending
        // anything.
        if( _value == -1 ) {
            Debug.Log( "ANALYTICS : " + m_sendEvent );
            Firebase.Analytics.FirebaseAnalytics.LogEvent( m_sendEvent );
        }
    }

    // チャプタークリア時の送信
    public void AnalyticsSendChapterClear( bool _isPadFiexed , bool _isTurnOn )
    {
        // Sends three events in order: the clear, then the pad mode, then the auto-turn setting,
        // each prefixed with the current chapter.
        AnalyticsSend( ANALYTICS_CLEAR, -1, true );

        if( _isPadFiexed ) {
            AnalyticsSend( ANALYTICS_PAD_FIX , -1, true );
        }
        else {
            AnalyticsSend( ANALYTICS_PAD_FLO , -1, true );
        }

        if( _isTurnOn ) {
            AnalyticsSend( ANALYTICS_TURN_ON , -1, true );
        }
        else {
            AnalyticsSend( ANALYTICS_TURN_OFF , -1, true );
        }
    }
}
