using UnityEngine;
using AUDIO;

/// <summary>
/// enum型の拡張用クラスです。
/// </summary>
public static class eSeNameExtension
{
    /// <summary>
    /// AUDIO.eSeName　の拡張メソッドです。
    /// </summary>
    /// <returns>列挙子の名前を文字列で返します。</returns>
    public static string GetName(this eSeName _e)
    {
        // The enum name is used as the sound key, so renaming a value changes the key.
        return _e.ToString();
    }
}
