using UnityEngine;

/// <summary>
/// The screen's touch for this frame: a touch that began, ended, or a tap (Clicked: released
/// near where it began, not a drag).
/// </summary>
public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
    public enum eTouchState
    {
        Began,
        Clicked,
        Ended,
    }

    /// <summary>How far a touch may move and still be a tap.</summary>
    [SerializeField]
    private float ClickDistance = 20f;
    private Vector2 beganPosition;

    void Awake()
    {
        CheckInstance();
    }

    void Update()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) { beganPosition = Input.GetTouch(0).position; }
    }

    public bool GetTouch(eTouchState _state)
    {
        if (Input.touchCount == 0) { return false; }
        Touch m_touch = Input.GetTouch(0);
        switch (_state)
        {
        case eTouchState.Began: return m_touch.phase == TouchPhase.Began;
        case eTouchState.Clicked: return m_touch.phase == TouchPhase.Ended && (m_touch.position - beganPosition).magnitude < ClickDistance;
        default: return m_touch.phase == TouchPhase.Ended;
        }
    }

    /// <summary>The finger's position on the screen.</summary>
    public Vector2 GetPositon(int _finger)
    {
        return Input.touchCount > _finger ? Input.GetTouch(_finger).position : Vector2.zero;
    }

    /// <summary>The touch of that state inside the screen rect.</summary>
    public bool GetTouch(eTouchState _state, Rect _rect)
    {
        return GetTouch(_state) && _rect.Contains(Input.GetTouch(0).position);
    }
}
