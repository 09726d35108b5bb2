using UnityEngine;

/// <summary>
/// What FadeController drives: the fade amount and its colour.
/// </summary>
public interface BaseFadeSetting
{
    float Range { get; set; }
    void SetFadeColor(Color _color);
}
