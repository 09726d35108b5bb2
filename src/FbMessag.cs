/*
 * Sets up Firebase Cloud Messaging when IsEnable is on and hands notifications to a native Android
 * notification class through Unity's Java bridge. Awake registers the token and message handlers.
 * A received message with a notification part has its body passed, with the current activity, to
 * the native localNotificationSet call. FCMOn and FCMOff subscribe to and unsubscribe from a
 * topic. SetLocalMessage and DeleteLocalMessage schedule and cancel native alarms. IsProc gates
 * every public call and is cleared if handler registration throws.
 */
using UnityEngine;
using Firebase.Messaging;

public class FbMessag : SingletonMonoBehaviour<FbMessag> 
{
    private bool IsProc = false;
    // Inspectorから変更できるようにしておく
    [SerializeField] private bool IsEnable = true;

	void Awake() 
    {
		//========================================================================================
		// インスタンスチェック
		//========================================================================================
        CheckInstance();
		Initialize();
	}

    private void CheckFCMProc()
    {
        IsProc = false;

        // そもそも、プロセスが通ってない
        if( !IsEnable ) {
            return;
        }

        IsProc = true;
    }

    // CheckProcのIsProcを返却
    private bool IsCheckFCMProc() { return IsProc; }

    /// <summary>
    /// Public, so it can run again. Each extra call adds both handlers once more, and every token
    /// or message is then handled that many times.
    /// </summary>
    public void Initialize() 
    {
        CheckFCMProc();
        if( !IsCheckFCMProc() ) {
            return;
        }

        // -----------------------------------------------------------
        // FireBase関連
        // -----------------------------------------------------------
        try {
            FirebaseMessaging.TokenReceived += OnTokenReceivd;
            FirebaseMessaging.MessageReceived += OnMessageRecevied;
        }
        catch( System.Exception exception  ) {
            // After a failure here, every later public call in this class returns at its IsProc
            // check.
            IsProc = false;
            Debug.Log( "FbMessage_IniialieException : " + exception );
        }
    }

    public void OnTokenReceivd( object _sender, TokenReceivedEventArgs _token )
    {
        Debug.Log("FCM Token:" + _token.Token);
    }

    public void OnMessageRecevied( object _sender, MessageReceivedEventArgs _e )
    {
        // A data-only message has no notification part, so there is nothing to show.
        Debug.Log("FCM Message:" + _e.Message.Notification );
        if( _e.Message.Notification == null ) {
            return;
        }
        Debug.Log("FCM Message:" + _e.Message.Notification.Body );
        Debug.Log("FCM Message:" + _e.Message.Notification.Title );

        // The current activity is read from UnityPlayer and passed to the native class along with
        // the body. The using blocks release the Java references when done.
        using( AndroidJavaClass m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
        {
            Debug.Log("FCM UnityPlayer");
            using( AndroidJavaObject m_activity = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") )
            {
                Debug.Log("FCM localNotificationSet");
                //レシーバ呼び出し全てはネイティブ側でやる
                using AndroidJavaClass m_lNotificationClass = new AndroidJavaClass("priritec.support.lib.localNotification");
                m_lNotificationClass.CallStatic("localNotificationSet", m_activity ,  _e.Message.Notification.Body.ToString() );
            }
        }
    }

    public void FCMOn()
    {
        if( !IsCheckFCMProc() ) {
            return;
        }

        Debug.Log( "FCM ON" );

        // Subscribes this device to the topic named Android. FCMOff removes that subscription.
        FirebaseMessaging.Subscribe("Android");
    }

    public void FCMOff()
    {
        if( !IsCheckFCMProc() ) {
            return;
        }

        Debug.Log( "FCM OFF" );

        FirebaseMessaging.Unsubscribe("Android");
    }

    public void SetLocalMessage( string _title , string _message , long _delay )
    {
        if( !IsCheckFCMProc() ) {
            return;
        }

        // Wraps the single message in one-element arrays. With one entry the delay is only
        // multiplied by 1000.
        SetLocalMessage( new string[]{ _title } , new string[]{ _message }, new long[]{ _delay } );
    }

    public void SetLocalMessage( string[] _title , string[] _message, long[] _delay )
    {
        if( !IsCheckFCMProc() ) {
            return;
        }

        Debug.Log( "SetLocalMessage" );

        // The three arrays must have equal length. A mismatch is logged and nothing is scheduled.
        if( _title.Length != _message.Length ) {
            Debug.Log( "LocalMessageArraySizeNotEquales" );
            return;
        }
        if( _title.Length != _delay.Length ) {
            Debug.Log( "LocalMessageArraySizeNotEquales" );
            return;
        }

        int m_length = _delay.Length;

        // 配列の減算をしてあげる
        for( int i=m_length-1; i>0; i-- ) {
            // Runs from the end so each step still reads the unchanged previous value, turning
            // cumulative delays into gaps: {60, 180, 300} becomes {60, 120, 120}. The caller's
            // array is changed in place.
            _delay[i] -= _delay[i-1];
        }
        // ミリ秒に
        for( int i=0; i<m_length; i++ ) {
            // Continuing the example, {60, 120, 120} becomes {60000, 120000, 120000}.
            _delay[i] *= 1000;
        }

        using( AndroidJavaClass m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
            using( AndroidJavaObject m_activity = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") ) {
                using AndroidJavaClass m_lNotificationClass = new AndroidJavaClass( "priritec.support.lib.localNotification" );
                m_lNotificationClass.CallStatic( "almOn" , m_activity, _title, _message , _delay );
            }
        }
    }

    public void DeleteLocalMessage()
    {
        if( !IsCheckFCMProc() ) {
            return;
        }

        Debug.Log( "DeleteLocalMessage" );

        using( AndroidJavaClass m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
            using( AndroidJavaObject m_activity = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") ) {
                using AndroidJavaClass m_lNotificationClass = new AndroidJavaClass( "priritec.support.lib.localNotification" );
                // Only the activity is passed, so this call names no particular message.
                m_lNotificationClass.CallStatic( "almOff" , m_activity );
            }
        }
    }
}
