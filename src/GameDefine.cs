/// <summary>
/// Values the game's parts share.
/// </summary>
public class GameDefine
{
    /// <summary>The reward and cost kinds that are not items: gold and ★.</summary>
    public enum eItemData
    {
        GOLD = 29,
        HEROPOINT = 31,
    }
}
