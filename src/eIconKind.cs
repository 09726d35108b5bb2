/// <summary>
/// The map icons' places in OriginalTexture.MapIconSprite; the data's flag icons are 1 to 9.
/// </summary>
public enum eIconKind
{
    Guide = 0,
    Treasure = 10,
    Gate = 11,
    Collection = 12,
}
