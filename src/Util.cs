using UnityEngine;

/// <summary>
/// Small helpers the game's scripts share.
/// </summary>
public static class Util
{
    /// <summary>
    /// Every component of type T on the object; none for a missing object.
    /// </summary>
    public static T[] GetSafeComponents<T>(GameObject _obj)
    {
        if (_obj == null) return new T[0];
        return _obj.GetComponents<T>();
    }
}
