/*
 * Holds the per-building form of plot data: a scene ID, building records and a list of blocked
 * tiles. GetBuilding looks a record up by its ID. Each Building derives its bounding box from its
 * Area tiles through the Min and Max properties. GetFloorPlanTexture then uses those bounds to
 * size and fill a one-pixel-per-tile image of floor and walls.
 */
namespace GalroLio.EditorUtil
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A class to store serialized data in.
    /// </summary>
    [Serializable]
    public class PlotSerializableData
    {
        #region Variables - Public
        /// <summary>
        /// The scene to which this data belongs.
        /// </summary>
        public String Scene;

        /// <summary>
        /// The container for all Building data.
        /// </summary>
        public Building[] Buildings;

        /// <summary>
        /// The collection of blocked tiles.
        /// </summary>
        public Coordinate2[] BlockingTiles;
        #endregion

        #region Methods - Public
        /// <summary>
        /// Gets a building based on its index.
        /// </summary>
        public Building GetBuilding(byte index)
        {
            // Linear scan returning the first building whose Index equals the given byte, or null
            // when none does.
            for (int i = 0; i < Buildings.Length; i++)
            {
                if (Buildings[i].Index == index)
                {
                    return Buildings[i];
                }
            }

            return null;
        }
        #endregion
    }

    /// <summary>
    /// A data container for building information.
    /// </summary>
    [Serializable]
    public class Building
    {
        #region Variables - Public
        /// <summary>
        /// The ID of the building.
        /// </summary>
        public byte Index;

        /// <summary>
        /// The nav point for pedestrians to enter this building.
        /// </summary>
        public Coordinate2 EntrancePosition;

        /// <summary>
        /// The location for sale signs in the building.
        /// </summary>
        public PositionAndOrientation ForSalePoint;

        /// <summary>
        /// The cost of the building.
        /// </summary>
        public int Price;

        /// <summary>
        /// The amount of blocks that makes up the building.
        /// </summary>
        public int Size;
        /// <summary>
        /// The area blocked by the building. Lists all tiles occupied.
        /// </summary>
        public List<Coordinate2> BlockingTiles = new List<Coordinate2>();

        /// <summary>
        /// List of all blocks in the building.
        /// </summary>
        public List<Coordinate2> Area = new List<Coordinate2>();

        /// <summary>
        /// The area of tiles that will be opened up when unlocked.
        /// </summary>
        public List<Coordinate2> UnblockTilesWhenUnlocked = new List<Coordinate2>();

        /// <summary>
        /// The different trade points in the building.
        /// </summary>
        public List<PositionAndOrientation> BuyAreas = new List<PositionAndOrientation>();

        /// <summary>
        /// The different trade points in the building.
        /// </summary>
        public List<PositionAndOrientation> SellAreas = new List<PositionAndOrientation>();
        #endregion

        #region Variables - Private
        /// <summary>
        /// The color used for the walls when creating the floor plan texture.
        /// </summary>
        private readonly Color   _wallColor = new Color(0.23f, 0.2f, 0.15f, 0.8f);

        /// <summary>
        /// The color used for the floor when creating the floor plan texture.
        /// </summary>
        private readonly Color   _floorColor = new Color(1f, 1f, 1f, 0.5f);
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor function - only takes the index.
        /// </summary>
        /// <param name="index">The index.</param>
        public Building(byte index)
        {
            // Only the index is set here; the list fields start empty from their initializers and
            // the remaining fields keep their default values.
            Index = index;
        }
        #endregion

        #region Properties - Public
        /// <summary>
        /// Gets the minimum x value in the Area collection.
        /// </summary>
        public int MinX
        {
            // On an empty Area the loop never runs, so Int32.MaxValue is returned.
            get
            {
                int min = Int32.MaxValue;
                for (int i = 0; i < this.Area.Count; i++)
                {
                    min = Mathf.Min(min, this.Area[i].X);
                }
                return min;
            }
        }

        /// <summary>
        /// Gets the maximum x value in the Area collection.
        /// </summary>
        public int MaxX
        {
            // On an empty Area this returns Int32.MinValue.
            get
            {
                int max = Int32.MinValue;
                for (int i = 0; i < this.Area.Count; i++)
                {
                    max = Mathf.Max(max, this.Area[i].X);
                }
                return max;
            }
        }

        /// <summary>
        /// Gets the minimum y value in the Area collection.
        /// </summary>
        public int MinY
        {
            // On an empty Area this returns Int32.MaxValue.
            get
            {
                int min = Int32.MaxValue;
                for (int i = 0; i < this.Area.Count; i++)
                {
                    min = Mathf.Min(min, this.Area[i].Y);
                }
                return min;
            }
        }

        /// <summary>
        /// Gets the maximum y value in the Area collection.
        /// </summary>
        public int MaxY
        {
            // On an empty Area this returns Int32.MinValue.
            get
            {
                int max = Int32.MinValue;
                for (int i = 0; i < this.Area.Count; i++)
                {
                    max = Mathf.Max(max, this.Area[i].Y);
                }
                return max;
            }
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Gets a texture which shows the floor plan of the building.
        /// </summary>
        public Texture2D GetFloorPlanTexture()
        {
            // The bounds are read once into locals, since each property rescans the whole Area.
            int xMin = this.MinX;
            int xMax = this.MaxX;
            int yMin = this.MinY;
            int yMax = this.MaxY;

            // One pixel per tile with inclusive bounds: tiles spanning x from -2 to 3 give a width
            // of 6.
            Texture2D blueprint = new Texture2D(xMax - xMin + 1, yMax - yMin + 1);
            // Point filtering keeps each tile a hard-edged square when scaled, and clamping stops
            // edge pixels from wrapping to the opposite side.
            blueprint.filterMode = FilterMode.Point;
            blueprint.wrapMode = TextureWrapMode.Clamp;

            for (int x = 0; x < blueprint.width; x++)
            {
                for (int y = 0; y < blueprint.height; y++)
                {
                    // Every pixel starts transparent, so cells with no tile stay empty in the
                    // result.
                    blueprint.SetPixel(x, y, Color.clear);
                }
            }

            for (int i = 0; i < this.Area.Count; i++)
            {
                // Coordinates are shifted by the minimum so the lowest tile lands on pixel 0.
                blueprint.SetPixel(this.Area[i].X - xMin, this.Area[i].Y - yMin, _floorColor);
            }

            for (int i = 0; i < this.BlockingTiles.Count; i++)
            {
                // Walls are drawn after the floor, so a tile present in both lists shows the wall
                // colour. Blocking tiles are offset by the Area bounds, not by bounds of their
                // own.
                blueprint.SetPixel(this.BlockingTiles[i].X - xMin, this.BlockingTiles[i].Y - yMin, _wallColor);
            }

            // Apply uploads the SetPixel changes; without it the texture would not show them.
            blueprint.Apply();

            return blueprint;
        }
        #endregion
    }
}
