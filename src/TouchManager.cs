using UnityEngine;

/// <summary>
/// The screen's touch for this frame: a touch that began, a tap released (Clicked), or ended.
/// </summary>
public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
    public enum eTouchState
    {
        Began,
        Clicked,
        Ended,
    }

    void Awake()
    {
        CheckInstance();
    }

    public bool GetTouch(eTouchState _state)
    {
        if (Input.touchCount == 0) { return false; }
        TouchPhase m_phase = Input.GetTouch(0).phase;
        return _state == eTouchState.Began ? m_phase == TouchPhase.Began : m_phase == TouchPhase.Ended;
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
