/*
 * Extends the base speed logic so that, while a character keeps moving, its speed follows an
 * AnimationCurve over time and is held between SpeedMin and SpeedMax. SpeedCurveTime marks when
 * the current run of movement began: RunMoveSpeed sets it on the first moving call and resets it
 * to -1 on a stop, so each new run starts again from Speed.
 */
using UnityEngine;

/// <summary>
/// キャラクターの移動に関する管理クラスです。
/// テクスチャを辿る場合にRpgCharacterMotion を外す、BaseCharacterController に記述します。
/// </summary>
[System.Serializable]
public class CharacterMoveCustom : BaseCharacterMove
{
    [SerializeField, Range(0.0f, 10.0f), Tooltip("移動速度の最大値です。")]
    private float speedMax = 0.8f;
    [SerializeField, Range(0.0f, 10.0f), Tooltip("移動速度の最小値です。")]
    private float speedMin = 0.8f;

    [SerializeField, Tooltip("移動速度の加速・減速管理カーブです。")]
    private AnimationCurve speedCurve = new AnimationCurve();
    [SerializeField, Range(0.0f, 10.0f), Tooltip("SpeedCurveの長さです（s）。")]
    private float speedCurveLength = 1.0f;

    /// <summary>
    /// -1 means no run is in progress; any other value is the Time.time at which the current run
    /// began.
    /// </summary>
    private float SpeedCurveTime { get; set; } = -1;

    /// <summary>
    /// 移動速度の最大値のプロパティです。
    /// </summary>
    public float SpeedMax
    {
        get { return speedMax; }
        set { speedMax = value; }
    }
    /// <summary>
    /// 移動速度の最小値のプロパティです。
    /// </summary>
    public float SpeedMin
    {
        get { return speedMin; }
        set { speedMin = value; }
    }

    /// <summary>
    /// 移動速度の加速・減速管理カーブのプロパティです。
    /// </summary>
    public AnimationCurve SpeedCurve
    {
        get { return speedCurve; }
        set { speedCurve = value; }
    }
    /// <summary>
    /// 移動速度の加速・減速管理カーブの画面の長さ（s）のプロパティです。
    /// </summary>
    public float SpeedCurveLength
    {
        get { return speedCurveLength; }
        set { speedCurveLength = value; }
    }

    /// <summary>
    /// 移動速度の演算です。
    /// </summary>
    /// <param name="_isMove">今のキャラクターが移動しているかどうか</param>
    public override void RunMoveSpeed(bool _isMove)
    {
        if (_isMove)
        {
            if (SpeedCurveTime < 0)
            {
                NowSpeed = Speed;
                SpeedCurveTime = Time.time;
            }

            // The curve is sampled at elapsed time over SpeedCurveLength, so a 1 s length spans
            // the curve's 0..1 range in the first second. The result multiplies the speed already
            // stored, so a curve value of 1.2 on three calls in a row takes 0.5 to 0.6, 0.72 and
            // 0.864, each then clamped.
            NowSpeed *= SpeedCurve.Evaluate((Time.time - SpeedCurveTime) / SpeedCurveLength);
            NowSpeed = Mathf.Clamp(NowSpeed, SpeedMin, SpeedMax);
        }
        else
        {
            NowSpeed = 0;
            SpeedCurveTime = -1;
        }
    }

    /// <summary>
    /// 最新の移動速度を取得します。
    /// </summary>
    public override float GetMoveSpeedNotInit()
    {
        if (!IsMove)
        {
            return 0.0f;
        }

        if (NowSpeed > 0.0f)
        {
            return NowSpeed;
        }

        // With no current speed, this reports SpeedMin rather than the base Speed.
        return SpeedMin;
    }

}
