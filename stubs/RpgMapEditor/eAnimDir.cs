// Stand-in for the RPG Map Editor asset's eAnimDir (CreativeSpore.RpgMapEditor): the four ways a
// character sprite faces. FieldScene maps its own direction numbers onto these (0 Up, 1 Down,
// 2 Right, 3 Left); a DirectionalAnimationController keeps frames for each.
namespace CreativeSpore.RpgMapEditor
{
    public enum eAnimDir
    {
        Down,
        Left,
        Right,
        Up,
    }
}
