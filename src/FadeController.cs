/*
 * Drives a fade value between 0 and 1 over real time with coroutines and writes it to the
 * BaseFadeSetting component on the same GameObject. FadeOut moves the value from 1 to 0, FadeIn
 * from 0 to 1, and each can run an Action when it completes. Only one fade coroutine is tracked,
 * in UseStopCoroutine, so starting a fade in the other direction stops the running one. The IsFade
 * flags let callers see which direction ran last and whether a fade is still running.
 */
using UnityEngine;
using System;
using System.Collections;

public class FadeController : MonoBehaviour {

    // フェード設定の種類
    public enum eFadeSetting
    {
        Default,
        UI,
    }

    [SerializeField]
    [Tooltip("FadeSettingクラスの種類を設定してください。\nUIFadeSetting なら UI です。\n")]
    private eFadeSetting fadeSettingKind;
    private BaseFadeSetting fade;

    [SerializeField]
    [Range(-1f, 100f)]
    [Tooltip("Fade用のCanvasが複数存在する場合に、\nこの値が判別用に使用されます。")]
    private int fadeCanvasKind = -1;
    public int FadeCanvasKind
    {
        get
        {
            return fadeCanvasKind;
        }
        set
        {
            fadeCanvasKind = value;
        }
    }

    public eFadeSetting FadeSettingKind
    {
        get
        {
            return fadeSettingKind;
        }
    }

    public BaseFadeSetting Fade
    {
        get
        {
            // Looks up the BaseFadeSetting on this GameObject once and caches it. One must be
            // attached, or every Range write below fails on null.
            if(fade == null)
            {
                fade = GetComponent<BaseFadeSetting>();
            }
            return fade;
        }
    }

    public float FadeRane { get; set; }
    public bool IsFadeRun { get; set; }
    public bool IsFadeInRun { get; set; }
    public bool IsFadeOutRun { get; set; }

    void Awake()
    {
        FadeRane = 0.0f;
    }

    // Use this for initialization
    void Start()
    {
        // Pushes the starting value 0, set in Awake, to the fade component before any fade runs.
        Fade.Range = FadeRane;
    }

    IEnumerator FadeOutCoroutine( float _time, Action _action ) {
        IsFadeRun = true;
        IsFadeOutRun = true;
        IsFadeInRun = false;

        // realtimeSinceStartup keeps fades running at wall-clock speed even when Time.timeScale is
        // 0.
        float m_endTime = Time.realtimeSinceStartup + _time;
        WaitForEndOfFrame m_endFrame = new WaitForEndOfFrame();

        while( Time.realtimeSinceStartup < m_endTime )
        {
            // Example: with _time 2 and 0.5 s elapsed, 1.5 / 2 gives 0.75, falling toward 0. A
            // _time of 0 or less skips the loop and jumps straight to the end value.
            FadeRane = ( m_endTime - Time.realtimeSinceStartup ) / _time;
            Fade.Range = FadeRane;
            yield return m_endFrame;
        }

        // Snaps to exactly 0, because the last value written inside the loop is still above 0.
        FadeRane = 0;
        Fade.Range = FadeRane;

        if( _action != null)
        {
            _action();
        }

        // IsFadeOutRun stays true after completion, so another FadeOut returns null until a FadeIn
        // clears the flag.
        IsFadeRun = false;
        UseStopCoroutine = null;
    }

    IEnumerator FadeInCoroutine( float _time, Action _action )
    {
        IsFadeRun = true;
        IsFadeOutRun = false;
        IsFadeInRun = true;

        float m_endTime = Time.realtimeSinceStartup + _time;
        WaitForEndOfFrame m_endFrame = new WaitForEndOfFrame();

        while( Time.realtimeSinceStartup < m_endTime )
        {
            // Example: with _time 2 and 0.5 s elapsed, 1 - 0.75 gives 0.25.
            FadeRane = 1 - (( m_endTime - Time.realtimeSinceStartup ) / _time);
            Fade.Range = FadeRane;
            yield return m_endFrame;
        }

        FadeRane = 1;
        Fade.Range = FadeRane;

        if( _action != null)
        {
            _action();
        }

        IsFadeRun = false;
        UseStopCoroutine = null;
    }

    private Coroutine UseStopCoroutine;

    public Coroutine FadeOut( float _time )
    {
        return FadeOut( _time, null );
    }
    public Coroutine FadeOut( float _time, Action _action )
    {
        //do not need run
        if( IsFadeOutRun ) return null;

        // A request in the same direction as the last fade returns null. Switching direction stops
        // the running coroutine, and the new fade starts from its own start value (1 for FadeOut),
        // not from the current Range.
        if( UseStopCoroutine != null )
        {
            //other alpha run
            //So alpha stop
            StopCoroutine( UseStopCoroutine );
        }

        // StartCoroutine runs the coroutine up to its first yield at once, so the flags are
        // already set when this returns.
        UseStopCoroutine = StartCoroutine( FadeOutCoroutine( _time, _action ) );
        return UseStopCoroutine;
    }
    public Coroutine FadeIn( float _time )
    {
        return FadeIn( _time, null );
    }
    public Coroutine FadeIn( float _time, Action _action )
    {
        //do not need run
        if( IsFadeInRun ) return null;

        if( UseStopCoroutine != null )
        {
            //other alpha run
            //So alpha stop
            StopCoroutine( UseStopCoroutine );
        }

        UseStopCoroutine = StartCoroutine( FadeInCoroutine( _time, _action ) );
        return UseStopCoroutine;
    }

    public void SetMaterialAlpha( bool _isAlpha )
    {

    }

    public void SetFadeColor( Color _color )
    {
        Fade.SetFadeColor( _color );
    }
}
