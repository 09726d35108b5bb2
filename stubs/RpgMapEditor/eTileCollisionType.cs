// Stand-in for the RPG Map Editor asset's eTileCollisionType (CreativeSpore.RpgMapEditor): the
// collision kind of one map cell. Only the kinds the game tells apart: FieldScene walks PASSABLE and
// OVERLAY cells and treats every other kind as blocked. The letters that spell them in a map grid
// are listed in AutoTileMapData.cs.
namespace CreativeSpore.RpgMapEditor
{
    public enum eTileCollisionType
    {
        /// <summary>Open ground: characters walk on it.</summary>
        PASSABLE,
        /// <summary>A wall, a rock, a house: characters can't enter it. Also what lies outside the map.</summary>
        BLOCK,
        /// <summary>Walkable, with a top layer drawn over the character (a bridge, a tree top).</summary>
        OVERLAY,
    }
}
