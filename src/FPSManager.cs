/*
 * Applies vsync, target frame rate and time scale from inspector fields at Awake, and counts
 * frames over one-second real-time windows to show FPS in a UI Text. Update adds Time.deltaTime to
 * Duration on every frame, even when counting is off. ChangeTargetFrameRate and ChangeTimeScale
 * change the settings at run time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class FPSManager : SingletonMonoBehaviour<FPSManager> {
    #region 定義
    /// <summary>
    /// UpdateFrameRateSyncCount casts this to an int for QualitySettings.vSyncCount, so the member
    /// order gives 0, 1 and 2 and must stay.
    /// </summary>
    public enum eSyncType
    {
        NonSync,
        Sync,
        HalfSync,
    }
    #endregion

    [SerializeField]
    public bool IsFpsShow;
    [SerializeField]
    private Text FpsText;

    [SerializeField]
    [Tooltip("FPSの計測を行うかどうかの判定です。")]
    private bool isEnable = true;
    public bool IsEnable
    {
        get { return isEnable; }
        set { isEnable = value; }
    }

    [SerializeField]
    [ContextMenuItem("Update", "UpdateFrameRateSyncCount")]
    [Tooltip("FrameRateの同期設定を選択してください。\nNonSync：設定したFPS値を使用\nSync：ディスプレイの更新に合わせる（60FPS？）\nHalfSync：ディスプレイの更新の半分の値を使用（30FPS？）\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
    private eSyncType frameRateSyncType = eSyncType.Sync;
    public eSyncType FrameRateSyncType
    {
        get { return frameRateSyncType; }
        set { frameRateSyncType = value; }
    }

    /// <summary>
    /// 同期設定の適用
    /// </summary>
    public void UpdateFrameRateSyncCount()
    {
        QualitySettings.vSyncCount = (int)FrameRateSyncType;
    }

    [SerializeField]
    [Range(1, 240)]
    [ContextMenuItem("Update", "UpdateTargetFrameRate")]
    [Tooltip("FPSの目標値を設定してください。\nFrameRateSyncType が NonSync 以外の時は使用されません。\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
    private int targetFrameRate = 30;
    public int TargetFrameRate
    {
        get { return targetFrameRate; }
        private set { targetFrameRate = value; }
    }

    /// <summary>
    /// FPSの目標の適用
    /// </summary>
    private void UpdateTargetFrameRate()
    {
        // Unity uses targetFrameRate only while vSyncCount is 0, so other sync types skip this.
        if (FrameRateSyncType != eSyncType.NonSync) { return; }

        Application.targetFrameRate = TargetFrameRate;
    }

    [SerializeField]
    [Range(0.0f, 1.0f)]
    [ContextMenuItem("Update", "UpdateTimeScale")]
    [Tooltip("ゲームスピードを設定してください。\n1.0が等速で、値を下げるとゲームがスローになっていきます。\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
    private float gameSpeed = 1.0f;
    public float GameSpeed
    {
        get { return gameSpeed; }
        private set { gameSpeed = value; }
    }

    /// <summary>
    /// ゲームスピードの適用
    /// </summary>
    private void UpdateTimeScale()
    {
        Time.timeScale = GameSpeed;
    }

    #region 内部変数
    private int FrameCount { get; set; }
    private float NextTime { get; set; }
    public float Duration { get; set; }
    #endregion

    void Awake()
    {
        CheckInstance();
        UpdateFrameRateSyncCount();
        UpdateTargetFrameRate();
        UpdateTimeScale();
        FrameCount = 0;
        // realtimeSinceStartup ignores Time.timeScale, so a window stays one real second when
        // GameSpeed is below 1.
        NextTime = Time.realtimeSinceStartup + 1.0f;
        Duration = 0.0f;
    }

    void Update()
    {
        // デルタタイムの蓄積
        Duration += Time.deltaTime;

        // Duration grows before this check, so it keeps adding scaled time while FPS counting is
        // off.
        if (!IsEnable)
        {
            return;
        }

        FrameCount++;
        if (Time.realtimeSinceStartup >= NextTime)
        {
            if (IsFpsShow)
            {
                // FrameCount holds the frames in the window that just ended; for example, 30
                // frames shows "FPS : 30". FpsText must be set while IsEnable is true.
                FpsText.text = "FPS : " + FrameCount;
            }
            else
            {
                FpsText.text = string.Empty;
            }
            FrameCount = 0;
            // The next window starts now, so after a stall the count is not reset on every frame.
            NextTime = Time.realtimeSinceStartup + 1.0f;
        }
    }

    /// <summary>
    /// ゲーム内の戦闘スピード切替用関数
    /// </summary>
    public void ChangeTargetFrameRate(int _value)
    {
        // The value is stored even under Sync or HalfSync, but it is applied only under NonSync;
        // the Range attribute limits the inspector, not this argument.
        TargetFrameRate = _value;
        UpdateTargetFrameRate();
    }

    /// <summary>
    /// ゲーム内で戦闘スピード切替用関数
    /// </summary>
    public void ChangeTimeScale(float _value)
    {
        // Applied at once to Time.timeScale; the 0 to 1 Range limits only the inspector, not this
        // argument.
        GameSpeed = _value;
        UpdateTimeScale();
    }

}
