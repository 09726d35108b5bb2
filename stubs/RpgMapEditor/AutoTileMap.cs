// Stand-in for the RPG Map Editor asset's AutoTileMap (CreativeSpore.RpgMapEditor): the scene
// component that shows an AutoTileMapData. FieldScene swaps its MapData on a map change, reads the
// size in cells and the cell size, and asks the collision kind at a world position. A cell is
// 0.24 units; the map's top-left corner is at the object's position, so cell (x, y) has its centre
// at (x*0.24+0.12, -(y*0.24+0.12)) from there. Setting MapData also remakes the child "Minimap"'s
// sprite (FieldScene shows it): a blank one of one pixel a cell.
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
    public class AutoTileMap : MonoBehaviour
    {
        [SerializeField] private AutoTileMapData mapData;

        /// <summary>The map shown; null until one is set.</summary>
        public AutoTileMapData MapData
        {
            get { return mapData; }
            set
            {
                mapData = value;
                if (value == null) return;
                var tex = new Texture2D(value.TileMapWidth, value.TileMapHeight) { name = "Minimap_" + value.name };
                transform.Find("Minimap").GetComponent<SpriteRenderer>().sprite =
                    Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 1));
            }
        }

        /// <summary>The map's width in cells (0 without a map).</summary>
        public int MapTileWidth { get { return mapData == null ? 0 : mapData.TileMapWidth; } }
        /// <summary>The map's height in cells (0 without a map).</summary>
        public int MapTileHeight { get { return mapData == null ? 0 : mapData.TileMapHeight; } }

        /// <summary>One cell's size in world units.</summary>
        public Vector2 CellSize { get { return new Vector2(0.24f, 0.24f); } }

        /// <summary>The collision kind of the cell under a world position: BLOCK outside the map or without one.</summary>
        public eTileCollisionType GetAutotileCollisionAtPosition(Vector3 position)
        {
            if (mapData == null) return eTileCollisionType.BLOCK;
            var local = position - transform.position;
            int x = Mathf.FloorToInt(local.x / CellSize.x);
            int y = Mathf.FloorToInt(-local.y / CellSize.y);
            return mapData.GetCollisionType(x, y);
        }
    }
}
