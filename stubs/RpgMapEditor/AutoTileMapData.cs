// Stand-in for the RPG Map Editor asset's AutoTileMapData (CreativeSpore.RpgMapEditor): one map's
// data, loaded by FieldScene with Resources.Load<AutoTileMapData>("MapData/<name>"). Only the
// collision layer is kept (no art is shipped), read from the text grid Resources/MapData/<name>.txt
// (shared/DESIGN.md, "Other stand-ins"):
//
//     16 12              first line: the width and the height in cells
//     ################   then one line a row, top row first (y = 0), one letter a cell, left to right
//     #..............#
//     ...
//
// The letters:
//     '.'  PASSABLE  open ground
//     '#'  BLOCK     wall, rock, house: not walkable
//     'o'  OVERLAY   walkable, drawn over the character (a bridge, a tree top)
// Blank lines and trailing spaces are ignored. Any other letter, a row of the wrong length or a
// wrong number of rows is an error that names the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
    public class AutoTileMapData : UnityEngine.Object
    {
        private eTileCollisionType[] cells = new eTileCollisionType[0];

        /// <summary>The map's width in cells.</summary>
        public int TileMapWidth { get; private set; }
        /// <summary>The map's height in cells.</summary>
        public int TileMapHeight { get; private set; }

        /// <summary>The collision kind of cell (x, y), y counted down from the top row; outside the map BLOCK.</summary>
        public eTileCollisionType GetCollisionType(int x, int y)
        {
            if (x < 0 || y < 0 || x >= TileMapWidth || y >= TileMapHeight) return eTileCollisionType.BLOCK;
            return cells[x + y * TileMapWidth];
        }

        /// <summary>Resources.Load's loader (see Player.FindLoader): reads the text grid above.</summary>
        public static AutoTileMapData FromResource(string path, byte[] data)
        {
            var text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
            var lines = new List<string>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.TrimEnd('\r', ' ', '\t');
                if (line.Length > 0) lines.Add(line);
            }
            if (lines.Count == 0) throw new InvalidDataException(path + ": empty map");
            var size = lines[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (size.Length != 2 || !int.TryParse(size[0], out int w) || !int.TryParse(size[1], out int h) || w <= 0 || h <= 0)
                throw new InvalidDataException(path + ": the first line must be the width and the height, got \"" + lines[0] + "\"");
            if (lines.Count - 1 != h)
                throw new InvalidDataException(path + ": " + h + " rows expected, " + (lines.Count - 1) + " found");
            var map = new AutoTileMapData { TileMapWidth = w, TileMapHeight = h, cells = new eTileCollisionType[w * h] };
            map.name = path.Substring(path.LastIndexOf('/') + 1);
            for (int y = 0; y < h; y++)
            {
                var row = lines[y + 1];
                if (row.Length != w)
                    throw new InvalidDataException(path + ": row " + y + " has " + row.Length + " cells, " + w + " expected");
                for (int x = 0; x < w; x++)
                    map.cells[x + y * w] = Letter(path, row[x], x, y);
            }
            return map;
        }

        private static eTileCollisionType Letter(string path, char c, int x, int y)
        {
            switch (c)
            {
                case '.': return eTileCollisionType.PASSABLE;
                case '#': return eTileCollisionType.BLOCK;
                case 'o': return eTileCollisionType.OVERLAY;
                default: throw new InvalidDataException(path + ": unknown letter '" + c + "' at cell (" + x + ", " + y + ")");
            }
        }
    }
}
