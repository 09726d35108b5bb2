/// <summary>
/// The system settings kept as numbers in OriginalGameData.dataSys.
/// </summary>
public enum eSys
{
    /// <summary>The pad: 0 floating, 1 fixed.</summary>
    Pad,
}
