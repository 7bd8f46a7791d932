/*
 * Paints a plot's tiles with block, build and unlock strokes, checks the bits each stroke leaves
 * in Data, then checks that ToSerializableData sorts the same tiles into the plot's blocking tiles
 * and one building's area, blocked tiles and unlock tiles.
 */
using System.Linq;
using GalroLio.EditorUtil;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The level designer's plot tools: tiles painted with PlotData.WriteData, as ToSerializableData writes them into
    /// a plot file.
    /// </summary>
    [Collection("Engine")]
    public class PlotDataTests
    {
        [Fact]
        public void PaintedTilesKeepTheirBitsAndBecomeThePlotsAndTheBuildingsTiles()
        {
            PlotData plot = new GameObject("Plot").AddComponent<PlotData>();
            plot.Buildings = new PlotData.BuildingInfo[] { default, new PlotData.BuildingInfo { Price = 900 } };
            // The second corner is exclusive: this stroke covers x -3 and -2 at y -3 only, the two
            // tiles BlockingTiles lists below.
            plot.WriteData(new Vector2(-3, -3), new Vector2(-1, -2), PlotData.EditType.Block, 0);
            plot.WriteData(new Vector2(0, 0), new Vector2(2, 2), PlotData.EditType.Build, 2);
            // Blocking inside the building keeps its id, so (1,1) becomes 0x42 and leaves the area
            // for the building's blocking tiles.
            plot.WriteData(new Vector2(1, 1), new Vector2(2, 2), PlotData.EditType.Block, 0);
            plot.WriteData(new Vector2(0, 2), new Vector2(2, 3), PlotData.EditType.Unlock, 0);
            // Unlock first, then Build over the same tiles: (0,2) ends as 0xC2.
            plot.WriteData(new Vector2(0, 2), new Vector2(2, 3), PlotData.EditType.Build, 2);

            // Blocked 0x40, the building's id in the low six bits, unlockable 0x80 (with 0x40).
            Assert.Equal(new byte[] { 0x40, 0x02, 0x42, 0xC2 },
                new[] { (-3, -3), (0, 0), (1, 1), (0, 2) }.Select(tile => plot.Data[PlotData.GetDataIndexFromCoord(tile.Item1, tile.Item2)]));

            PlotSerializableData data = new PlotDataSerializer(plot).ToSerializableData();
            Assert.Equal(new[] { new Coordinate2(-3, -3), new Coordinate2(-2, -3) }, data.BlockingTiles);
            Building building = data.Buildings.Single();
            Assert.Equal((2, 900, 3), (building.Index, building.Price, building.Size));
            Assert.Equal(new[] { new Coordinate2(0, 0), new Coordinate2(1, 0), new Coordinate2(0, 1) }, building.Area);
            Assert.Equal(new[] { new Coordinate2(1, 1) }, building.BlockingTiles);
            Assert.Equal(new[] { new Coordinate2(0, 2), new Coordinate2(1, 2) }, building.UnblockTilesWhenUnlocked);
        }
    }
}
