using UnityEngine;

/// <summary>
/// The library's graphics helpers.
/// </summary>
public static class HpLib_GSystem
{
    /// <summary>The texture format for captured images.</summary>
    public static TextureFormat GetTextureFormat_2()
    {
        return TextureFormat.RGBA32;
    }

    /// <summary>True when the image did not load: the texture is left as the 8 by 8 stand-in image.</summary>
    public static bool IsTexBogus(this Texture2D _tex)
    {
        return _tex.width == 8 && _tex.height == 8;
    }
}
