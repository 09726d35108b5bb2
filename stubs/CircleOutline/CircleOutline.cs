// Stand-in for CircleOutline, the outline effect drawn around a UI Text (MenuScene.cs sets the
// outline colour of the equipment comparison texts through m_EffectColor). Nothing is drawn here:
// it is a Shadow, as UnityEngine.UI's own Outline is, and keeps the colour as the Shadow's effectColor.
using UnityEngine;
using UnityEngine.UI;

public class CircleOutline : Shadow
{
    /// <summary>The outline's colour: the same value as effectColor.</summary>
    public Color m_EffectColor
    {
        get { return effectColor; }
        set { effectColor = value; }
    }
}
