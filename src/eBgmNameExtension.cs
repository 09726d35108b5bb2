using UnityEngine;
using AUDIO;

/// <summary>
/// enum型の拡張用クラスです。
/// </summary>
public static class eBgmNameExtension
{
    /// <summary>
    /// AUDIO.eBgmName　の拡張メソッドです。
    /// </summary>
    /// <returns>列挙子の名前を文字列で返します。</returns>
    public static string GetName(this eBgmName _e)
    {
        // The enum name is used as the audio key, so renaming a value changes the key.
        return _e.ToString();
    }
}
