/// <summary>
/// How a key is read: pressed this frame, held, or released this frame.
/// </summary>
public enum eHardKeyInput
{
    Down,
    Press,
    Up,
}
