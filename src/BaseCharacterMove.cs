/*
 * Holds a character's walk speed settings and turns a moving-or-not flag into a current speed that
 * callers read back. RunMoveSpeed writes NowSpeed each time it is called, and GetMoveSpeedNotInit
 * reports that value, falling back to Speed while NowSpeed is zero, so what it reports depends on
 * whether RunMoveSpeed has run.
 */
using UnityEngine;

/// <summary>
/// キャラクターの移動に関する管理クラスです。
/// テクスチャを辿る場合にRpgCharacterMotion を外す、BaseCharacterController に記述します。
/// </summary>
[System.Serializable]
public class BaseCharacterMove : MonoBehaviour
{
    /// <summary>
    /// Stays zero until RunMoveSpeed reports movement, and goes back to zero when it reports a
    /// stop.
    /// </summary>
    protected float nowSpeed;

    [SerializeField, Tooltip("移動するかどうかの判定です。\nチェックをはずすと移動しません。")]
    protected bool isMove = true;
    [SerializeField, Range(0.0f, 10.0f), Tooltip("移動速度です。")]
    protected float speed = 0.8f;

    /// <summary>
    /// 移動するかどうかのプロパティです。
    /// </summary>
    public bool IsMove
    {
        get { return isMove; }
        set { isMove = value; }
    }
    /// <summary>
    /// 移動速度のプロパティです。
    /// </summary>
    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }
    /// <summary>
    /// 今の移動速度のプロパティです。
    /// </summary>
    public float NowSpeed
    {
        get { return nowSpeed; }
        set { nowSpeed = value; }
    }

    /// <summary>
    /// 移動速度の演算です。
    /// </summary>
    /// <param name="_isMove">今のキャラクターが移動しているかどうか</param>
    public virtual void RunMoveSpeed(bool _isMove)
    {
        if (_isMove)
        {
            NowSpeed = Speed;
        }
        else
        {
            NowSpeed = 0;
        }
    }

    /// <summary>
    /// 最新の移動速度を取得します。
    /// </summary>
    public virtual float GetMoveSpeedNotInit()
    {
        // When movement is switched off this reports zero, even if NowSpeed still holds a value
        // from an earlier RunMoveSpeed call.
        if (!IsMove)
        {
            return 0.0f;
        }

        if (NowSpeed > 0.0f)
        {
            return NowSpeed;
        }

        return Speed;
    }

}
