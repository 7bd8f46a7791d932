// Example: the level designer's part of the plot tools, which the Unity editor plays in the game's project. It paints a
// plot with PlotData's editing calls and prints it as a plot file (PlotDataSerializer.ToJSON), like game/Mods/base/plots.
// Usage: dotnet run --project examples/PlotEditor [-- x1,y1,x2,y2]   (the blocked rectangle in tiles, end excluded)
using System;
using System.Globalization;
using GalroLio.EditorUtil;
using UnityEngine;

namespace PlotEditorExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            float[] blocked = Array.ConvertAll((args.Length > 0 ? args[0] : "-10,-10,-7,-8").Split(','), value => float.Parse(value, CultureInfo.InvariantCulture));
            PlotData plot = new GameObject("Plot").AddComponent<PlotData>();
            plot.Scene = "ExamplePlot";
            plot.Buildings = new[] { new PlotData.BuildingInfo { Price = 25000, ForSalePosition = new Coordinate2(3, -1), Orientation = 1 } };

            plot.WriteData(new Vector2(blocked[0], blocked[1]), new Vector2(blocked[2], blocked[3]), PlotData.EditType.Block, 0);
            // Building 1: a hall of 4 x 3 tiles, whose back row is blocked until the building is bought.
            plot.WriteData(new Vector2(2, 0), new Vector2(6, 3), PlotData.EditType.Build, 1);
            plot.WriteData(new Vector2(2, 2), new Vector2(6, 3), PlotData.EditType.Unlock, 1);
            plot.AddCommerceArea(new Vector2(2, 0), 0, PlotData.EditType.Buy, 1);
            plot.AddCommerceArea(new Vector2(5, 0), 2, PlotData.EditType.Sell, 1);
            plot.SetEntrance(1, new Coordinate2(4, -1));

            Console.WriteLine(new PlotDataSerializer(plot).ToJSON());
        }
    }
}
