/// <summary>
/// The ways a chosen button or image flashes.
/// </summary>
public enum eFlashKind
{
    Normal,
    Strong,
}
