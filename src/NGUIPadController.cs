using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The virtual pad: a touch held and moved from where it began walks the player that way (the
/// larger axis wins); a short tap that does not move confirms, unless the pad is fixed (then the
/// front-check button confirms).
/// </summary>
public class NGUIPadController : MonoBehaviour
{
    [System.Serializable]
    public class PadOptionClass
    {
        /// <summary>The pad stays in one place, with its own confirm button.</summary>
        public bool IsFixed;
        /// <summary>The pad is shown even while not touched.</summary>
        public bool IsNonInvisible;
    }

    public PadOptionClass PadOption = new PadOptionClass();
    /// <summary>The pad's size setting, 0 to 2.</summary>
    public int PadSize { get; set; }
    [SerializeField]
    private float DeadZone = 20f;
    [SerializeField]
    private float[] PadSizeList = { 160f, 200f, 240f };
    [SerializeField]
    private Image PadImage;

    private Vector2 touchStart;
    private bool isTouch;
    private bool isMoved;
    private Vector2 moveFlag;
    private bool confirmFlag;

    public void Init()
    {
        EventSetting();
    }

    public void ChangePadSize()
    {
        float m_size = PadSizeList[Mathf.Clamp(PadSize, 0, PadSizeList.Length - 1)];
        PadImage.rectTransform.sizeDelta = new Vector2(m_size, m_size);
    }

    public void DoEnable(bool _isEnable, bool _isShow)
    {
        PadImage.gameObject.SetActive(_isShow || PadOption.IsNonInvisible);
    }

    public void InitInputSetting(bool _isTouch, bool _isShow)
    {
        EventSetting();
        PadImage.gameObject.SetActive(_isShow);
    }

    public void SetPadImageAlpha(float _alpha)
    {
        PadImage.color = new Color(1f, 1f, 1f, _alpha);
    }

    public void SetPadAlpha(float _alpha)
    {
        SetPadImageAlpha(_alpha);
    }

    /// <summary>While an event plays, the pad lets go.</summary>
    public void EventSetting()
    {
        isTouch = false;
        isMoved = false;
        moveFlag = Vector2.zero;
        confirmFlag = false;
    }

    /// <summary>After a map change the pad waits for a new touch.</summary>
    public void MapChangeWaitSetting()
    {
        EventSetting();
    }

    /// <summary>Reads this frame's touch.</summary>
    public void Run(FieldScene _scene)
    {
        moveFlag = Vector2.zero;
        confirmFlag = false;
        TouchManager m_touch = TouchManager.Instance;
        if (m_touch.GetTouch(TouchManager.eTouchState.Began))
        {
            touchStart = Input.GetTouch(0).position;
            isTouch = true;
            isMoved = false;
        }
        if (!isTouch) { return; }
        if (m_touch.GetTouch(TouchManager.eTouchState.Ended))
        {
            // A tap that never moved confirms on a floating pad.
            confirmFlag = !isMoved;
            isTouch = false;
            return;
        }
        Vector2 d = Input.GetTouch(0).position - touchStart;
        if (d.magnitude < DeadZone) { return; }
        isMoved = true;
        moveFlag = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? new Vector2(Mathf.Sign(d.x), 0f) : new Vector2(0f, Mathf.Sign(d.y));
    }

    public void GetActionMoveFlag(ref Vector2 _move)
    {
        _move = moveFlag;
    }

    public bool GetActionConfirmFlag()
    {
        return confirmFlag;
    }
}
