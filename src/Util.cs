using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers the game's scripts share.
/// </summary>
public static class Util
{
    /// <summary>The colours event files name by number: 0 pink, 1 white, 2 black, 3 pink, 4 red (errors), 5 blue.</summary>
    public static readonly Color[] colorList =
    {
        new Color(1f, 0.6f, 0.8f), Color.white, Color.black, new Color(1f, 0.6f, 0.8f), Color.red, Color.blue,
    };

    /// <summary>The screen's aspect as a reduced ratio (1334 x 750 gives 667 : 375), set by CalcScreenAspect.</summary>
    public static int AspectX { get; private set; }
    public static int AspectY { get; private set; }

    /// <summary>The design resolution the canvases are laid out for.</summary>
    private static readonly Vector2 BASE_SCREEN = new Vector2(1334f, 750f);

    /// <summary>
    /// Every component of type T on the object; none for a missing object.
    /// </summary>
    public static T[] GetSafeComponents<T>(GameObject _obj)
    {
        if (_obj == null) return new T[0];
        return _obj.GetComponents<T>();
    }

    /// <summary>Clears the editor's console; the game has none.</summary>
    public static void ClearConsole()
    {
    }

    public static bool IsEnumDefined<T>(int _value)
    {
        return Enum.IsDefined(typeof(T), _value);
    }

    /// <summary>Runs the action after _frame frames.</summary>
    public static IEnumerator DelayMethodFrame(int _frame, Action _action)
    {
        for (int i = 0; i < _frame; i++) { yield return null; }
        _action();
    }

    /// <summary>Runs the action after _time seconds.</summary>
    public static IEnumerator DelayMethodTime(float _time, Action _action)
    {
        yield return new WaitForSeconds(_time);
        _action();
    }

    /// <summary>The screen's size against the design resolution, per axis.</summary>
    public static Vector2 GetRealScreenRate()
    {
        return new Vector2(Screen.width / BASE_SCREEN.x, Screen.height / BASE_SCREEN.y);
    }

    public static void CalcScreenAspect()
    {
        int a = Screen.width, b = Screen.height;
        while (b != 0) { int t = a % b; a = b; b = t; }
        AspectX = Screen.width / a;
        AspectY = Screen.height / a;
    }

    /// <summary>Shakes several things together for _time seconds by up to _width, each from its own origin, then puts them back.</summary>
    public static IEnumerator MultiShakeProc(int _width, float _time, Vector2[] _origins, Action<float, float>[] _setters)
    {
        for (float t = 0f; t < _time; t += Time.deltaTime)
        {
            float m_x = UnityEngine.Random.Range(-_width, _width + 1);
            float m_y = UnityEngine.Random.Range(-_width, _width + 1);
            for (int i = 0; i < _setters.Length; i++) { _setters[i](_origins[i].x + m_x, _origins[i].y + m_y); }
            yield return null;
        }
        for (int i = 0; i < _setters.Length; i++) { _setters[i](_origins[i].x, _origins[i].y); }
    }

    public static string StringReplace(string _text, string _old, string _new)
    {
        return _text.Replace(_old, _new);
    }

    /// <summary>True when the network can be reached.</summary>
    public static bool IsCheckAccess()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
