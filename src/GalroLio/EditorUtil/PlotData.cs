/*
 * Stores the editable layout of one plot: a 100 by 100 byte grid where each tile byte packs a lock
 * state in its top two bits and a building ID in its low six, plus lists of building entrances and
 * buy and sell points. Each editing entry point first runs CheckAndPrepareDatafields so the lists
 * and grid exist. WriteData walks a rectangle and hands each tile to SetData. SetData turns a
 * signed coordinate into an array index with GetDataIndexFromCoord and applies the edit, and
 * clearing a tile also drops markers placed on it.
 */
namespace GalroLio.EditorUtil
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using GalroLio;

    public class PlotData : MonoBehaviour
    {
        #region Variables - Public
        public String                   Scene;                                          // The sceneID of the combined scene it belongs to
        #endregion

        #region Variables - Other
        public const int                PLOT_GRID_SIZE = 100;                           // This is the full grid size (100 x 100)
        public const int                HALF_PLOT_SIZE = 50;                            // This is the half grid size (50 positive, and 50 negative)

        /// <summary>
        /// Lock state lives in bits 7 and 6: Block leaves them as 01, Unlock as 11 and Clear as 00.
        /// The low six bits hold a building ID from 0 to 63.
        /// </summary>
        public const int                BLOCKED_TILE_MASK = 0x40;                       // 01000000
        public const int                UNLOCKED_TILE_MASK = 0xC0;                      // 11000000
        public const int                BUILDING_TILE_MASK = 0x3F;                      // 00111111
        #endregion

        #region Variables - Serialized
        /// <summary>
        /// Hidden from the inspector but still serialized, so these are saved with the scene
        /// without appearing as editable fields.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public List<Entrance>           Entrances;

        /// <summary>
        /// One byte per tile, PLOT_GRID_SIZE squared entries laid out with y as the row; see
        /// GetDataIndexFromCoord for the mapping.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public byte[]                   Data;                                           // Serialized data

        [HideInInspector]
        [SerializeField]
        public List<CommerceArea>       BuyAreas;

        [HideInInspector]
        [SerializeField]
        public List<CommerceArea>       SellAreas;

        [SerializeField]
        public BuildingInfo[]           Buildings;
        #endregion

        #region Methods
        /// <summary>
        /// Checks if all DataFields are created.
        /// </summary>
        public void CheckAndPrepareDatafields()
        {
            // Lists..
            if (Entrances == null)
            {
                Entrances = new List<Entrance>();
            }
            if (BuyAreas == null)
            {
                BuyAreas = new List<CommerceArea>();
            }
            if (SellAreas == null)
            {
                SellAreas = new List<CommerceArea>();
            }

            // Array..
            if (Data == null || Data.Length <= 0)
            {
                // 10000 is PLOT_GRID_SIZE squared; an empty array is replaced as well as a missing
                // one, so the grid is never zero length after this call.
                Data = new byte[10000];
            }
        }

        /// <summary>
        /// Sets the entrance.
        /// </summary>
        public void SetEntrance(int buildingID, Coordinate2 coord)
        {
            CheckAndPrepareDatafields();

            // An existing entry with the same building ID is overwritten in place, otherwise the
            // new one is appended, so repeated calls for one building keep a single entry.
            Entrance newEntrance = new Entrance() { BuildingID = (byte)buildingID, Pos = coord };
            
            // Replace?
            for (int i = 0; i < Entrances.Count; i++)
            {
                if (Entrances[i].BuildingID == buildingID)
                {
                    // Replace..
                    Entrances[i] = newEntrance;
                    return;
                }
            }

            Entrances.Add(newEntrance);
        }

        /// <summary>
        /// Performs a data edit over a square grid of data
        /// </summary>
        public void WriteData(Vector2 start, Vector2 end, EditType editType, int buildID)
        {
            // Make sure its up-to-date..
            CheckAndPrepareDatafields();

            // Corners may come in any order, since min and max sort them. Upper bounds are
            // exclusive, so start (0,0) and end (3,2) edit x 0 to 2 and y 0 to 1, six tiles. Equal
            // corners on an axis edit nothing, and values are truncated toward zero after sorting.
            int xStart = (int)Mathf.Min(start.x, end.x);
            int xMax = (int)Mathf.Max(start.x, end.x);
            int yStart = (int)Mathf.Min(start.y, end.y);
            int yMax = (int)Mathf.Max(start.y, end.y);

            for (int x = xStart; x < xMax; x++)
            {
                for (int y = yStart; y < yMax; y++)
                {
                   // Tiles outside the plot are skipped by SetData, with one logged error each.
                   SetData(x, y, editType, buildID);
                }
            }
        }

        /// <summary>
        /// Adds a buy or sell area for a building.
        /// </summary>
        public void AddCommerceArea(Vector2 position, byte rotation, EditType editType, int buildID)
        {
            CheckAndPrepareDatafields();

            // Buy and Sell are the highest EditType values, so Clear, Block, Unlock and Build add
            // nothing here.
            if (editType < EditType.Buy)
            {
                return;
            }

            CommerceArea newArea = new CommerceArea() { BuildingID = (byte)buildID, Orientation = rotation, Pos = (Coordinate2)position };

            if (editType == EditType.Buy)
            {
                BuyAreas.Add(newArea);
            }
            else if (editType == EditType.Sell)
            {
                SellAreas.Add(newArea);
            }
        }

        /// <summary>
        /// Applies an edit to a single tile.
        /// </summary>
        private void SetData(int x, int y, EditType editType, int buildID)
        {
            // A result of -1 means the coordinate lies outside -50 to 49 on some axis, and the
            // tile is left untouched.
            int index = GetDataIndexFromCoord(x, y);
            if (index < 0)
            {
                return;
            }

            switch (editType)
            {
                case EditType.Block:
                    // Clears both lock bits, then sets 0x40, keeping the building ID: a tile
                    // holding 0xC5 becomes 0x45.
                    Data[index] = (byte)((Data[index] & ~UNLOCKED_TILE_MASK) | BLOCKED_TILE_MASK);
                    break;
                case EditType.Unlock:
                    // Sets both lock bits without touching the ID, so Unlock also overrides an
                    // earlier Block: 0x45 becomes 0xC5.
                    Data[index] |= UNLOCKED_TILE_MASK;
                    break;
                case EditType.Build:
                    // Keeps the lock bits and replaces the low six bits; the ID is masked, so
                    // buildID 70 is stored as 6.
                    Data[index] = (byte)((Data[index] & UNLOCKED_TILE_MASK) | (buildID & BUILDING_TILE_MASK));
                    break;
                case EditType.Clear:
                    // Zeroes lock state and building ID together. In each list below only the
                    // first marker on this tile is removed, because each loop stops at its first
                    // hit.
                    Data[index] = 0;

                    // Remove anything placed on this tile..
                    for (int i = 0; i < Entrances.Count; i++)
                    {
                        if (Entrances[i].Pos.X == x && Entrances[i].Pos.Y == y)
                        {
                            Entrances.RemoveAt(i);
                            break;
                        }
                    }
                    for (int i = 0; i < SellAreas.Count; i++)
                    {
                        if (SellAreas[i].Pos.X == x && SellAreas[i].Pos.Y == y)
                        {
                            SellAreas.RemoveAt(i);
                            break;
                        }
                    }
                    for (int i = 0; i < BuyAreas.Count; i++)
                    {
                        if (BuyAreas[i].Pos.X == x && BuyAreas[i].Pos.Y == y)
                        {
                            BuyAreas.RemoveAt(i);
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A container class to store data in
        /// </summary>
        [Serializable]
        public struct BuildingInfo
        {
            public int Price;
            public Coordinate2 ForSalePosition;
            public byte Orientation;
        }

        [Serializable]
        public struct CommerceArea
        {
            public byte BuildingID;
            public Coordinate2 Pos;
            public byte Orientation;

            /// <summary>
            /// Vertices come in pairs. The first eight give the four edges of a 2.8-unit square
            /// from Pos - 0.9 to Pos + 1.9 on the XZ plane at height 0. Orientation then adds two
            /// 1.75-unit strokes from a corner of the tile to mark the facing. Values other than 0
            /// to 3 draw only the square.
            /// </summary>
            public void Render()
            {
                GL.Vertex3(Pos.X - 0.9f, 0, Pos.Y - 0.9f);
                GL.Vertex3((Pos.X - 0.9f), 0, (Pos.Y + 1.9f));
                GL.Vertex3((Pos.X - 0.9f), 0, (Pos.Y + 1.9f));
                GL.Vertex3((Pos.X + 1.9f), 0, (Pos.Y + 1.9f));
                GL.Vertex3((Pos.X + 1.9f), 0, (Pos.Y + 1.9f));
                GL.Vertex3((Pos.X + 1.9f), 0, (Pos.Y - 0.9f));
                GL.Vertex3((Pos.X + 1.9f), 0, (Pos.Y - 0.9f));
                GL.Vertex3((Pos.X - 0.9f), 0, (Pos.Y - 0.9f));

                switch (Orientation)
                {
                    case 0: //Left
                        GL.Vertex3(Pos.X, 0, Pos.Y);
                        GL.Vertex3(Pos.X + 1.75f, 0, Pos.Y);
                        GL.Vertex3(Pos.X, 0, Pos.Y);
                        GL.Vertex3(Pos.X, 0, Pos.Y + 1.75f);
                        break;
                    case 1: //Top
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y);
                        GL.Vertex3(Pos.X - 0.75f, 0, Pos.Y);
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y);
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y + 1.75f);
                        break;
                    case 2: //Right
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X - 0.75f, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X + 1, 0, Pos.Y - 0.75f);
                        break;
                    case 3: //Bottom
                        GL.Vertex3(Pos.X, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X + 1.75f, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X, 0, Pos.Y + 1);
                        GL.Vertex3(Pos.X, 0, Pos.Y - 0.75f);
                        break;
                }
            }
        }

        /// <summary>
        /// The struct for the builds entrance locations for navmesh agents.
        /// </summary>
        [Serializable]
        public struct Entrance
        {
            public byte BuildingID;
            public Coordinate2 Pos;
        }

        /// <summary>
        /// AddCommerceArea relies on Buy and Sell being the highest values; 4 is unused.
        /// </summary>
        public enum EditType
        {
            Clear = 0
            , Block = 1
            , Unlock = 2
            , Build = 3
            , Buy = 5
            , Sell = 6
        }

        /// <summary>
        /// Clears the data
        /// </summary>
        public void Clear()
        {
            // Resets the grid to an all-zero 10000-byte array and empties Entrances; buy and sell
            // areas are left in place.
            Data = new byte[10000];
            Entrances.Clear();
        }
        #endregion

        #region Methods - Helper
        /// <summary>
        /// Gets the data array index based on the parameters from another space than the player plot index.
        /// </summary>
        public static int GetDataIndexFromCoord(int x, int y)
        {
            // The valid range on each axis is -HALF_PLOT_SIZE to HALF_PLOT_SIZE - 1, that is -50
            // to 49.
            if (x < -HALF_PLOT_SIZE || y < -HALF_PLOT_SIZE || x >= HALF_PLOT_SIZE || y >= HALF_PLOT_SIZE)
            {
                Debug.LogError(string.Format("PlotData.SetData: ({0}, {1}) out of bounds!", x, y));
                return -1;
            }

            // Row-major with y as the row: (3, -2) gives 48 * 100 + 53 = 4853, (-50, -50) gives 0
            // and (49, 49) gives 9999.
            return ((y + HALF_PLOT_SIZE) * PLOT_GRID_SIZE) + x + HALF_PLOT_SIZE;
        }

        /// <summary>
        /// Gets the data array index from float coordinates.
        /// </summary>
        public static int GetDataIndexFromCoord(float x, float y)
        {
            // The int cast truncates toward zero, so -0.5 lands on tile 0 rather than -1.
            return GetDataIndexFromCoord((int)x, (int)y);
        }

        /// <summary>
        /// Gets the coordinate from index.
        /// </summary>
        public static Coordinate2 GetCoordinateFromIndex(int index)
        {
            // Inverse of GetDataIndexFromCoord: 4853 gives x = 53 - 50 = 3 and y = floor(48.53) -
            // 50 = -2. There is no range check, so an index outside 0 to 9999 yields a coordinate
            // off the plot.
            return new Coordinate2((index % PLOT_GRID_SIZE) - HALF_PLOT_SIZE, Mathf.FloorToInt(index / 100f) - HALF_PLOT_SIZE);
        }
        #endregion
    }
}
