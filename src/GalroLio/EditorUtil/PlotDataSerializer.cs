/*
 * Turns an editor plot (a scene name plus one packed byte per tile) into a PlotSerializableData,
 * and from that into indented JSON through Newtonsoft. ToSerializableData fills a dictionary of
 * buildings keyed by building ID in a set order: entrances first, then tiles sorted by their flag
 * bits, then buy and sell areas, and last the price and for-sale point copied from the plot's
 * building list. The private helpers all create a Building the first time an ID appears, so the
 * entrance and tile passes can introduce buildings.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace GalroLio.EditorUtil
{
    public class PlotDataSerializer
    {
        private PlotData _data;


        public PlotDataSerializer(PlotData data)
        {
            _data = data;
        }

        public string ToJSON()
        {
            // The snapshot is rebuilt on every call, so changes made to the same PlotData between
            // calls appear in the output.
            return (JsonConvert.SerializeObject(ToSerializableData(), Formatting.Indented));
        }

        public PlotSerializableData ToSerializableData()
        {
            Dictionary<byte, Building> buildings = new Dictionary<byte, Building>();
            List<Coordinate2> noPropertyBlockingTiles = new List<Coordinate2>();

            PlotSerializableData data = new PlotSerializableData();

            data.Scene = _data.Scene;

            //entrances
            foreach (var e in _data.Entrances)
            {
                SetBuildingEntrance(e.BuildingID, e.Pos, buildings);
            }

            //building and unassigned land
            for (int i = 0; i < _data.Data.Length; i++)
            {
                // A zero byte has no flag and no building, so the tile is left out of every list.
                if (_data.Data[i] == 0)
                { continue; }

                var coord = PlotData.GetCoordinateFromIndex(i);
                // The low six bits hold the building ID (0 to 63) and the top two bits are flags,
                // so 0b1000_0101 gives ID 5 marked unlockable.
                byte buildingIndex = (byte)(_data.Data[i] & 0b0011_1111);

                //unlockable blocking tile
                if ((_data.Data[i] & 0b1000_0000) > 0)
                {
                    // An unlockable tile with ID 0 has no building to unlock it and is dropped.
                    if (buildingIndex > 0)
                    {
                        AddUnlockableTileToBuilding(buildingIndex, coord, buildings);
                    }
                }
                //blocking tile
                else if ((_data.Data[i] & 0b0100_0000) > 0)
                {
                    if (buildingIndex > 0)
                    {
                        AddBlockedTileToBuilding(buildingIndex, coord, buildings);
                    }
                    else
                    {
                        // A blocking tile with no owner, such as the byte 0b0100_0000, goes to the
                        // plot-level BlockingTiles array instead of a building.
                        noPropertyBlockingTiles.Add(coord);
                    }
                }
                //area tile
                else
                {
                    // Here the byte is nonzero and both flag bits are clear, so the ID is at least
                    // 1.
                    AddAreaTileToBuilding(buildingIndex, coord, buildings);
                }
            }

            //BuyAreas
            foreach (var a in _data.BuyAreas)
            {
                // Buy areas only attach to buildings already created by an entrance or a tile, and
                // any other ID is skipped, which is why this pass runs after those.
                if (!buildings.ContainsKey(a.BuildingID)) { continue; }

                buildings[a.BuildingID].BuyAreas.Add(new PositionAndOrientation()
                {
                    Position = a.Pos,
                    Orientation = a.Orientation,
                });
            }

            //SellAreas
            foreach (var a in _data.SellAreas)
            {
                if (!buildings.ContainsKey(a.BuildingID)) { continue; }

                buildings[a.BuildingID].SellAreas.Add(new PositionAndOrientation()
                {
                    Position = a.Pos,
                    Orientation = a.Orientation,
                });
            }

            //post-process
            foreach (var b in buildings)
            {
                // Size counts only usable floor, the area tiles: blocked ones are kept apart in
                // BlockingTiles, so 20 area tiles and 4 blocked tiles give 20.
                b.Value.Size = b.Value.Area.Count;

                // Building IDs are 1-based against the plot's building list, so ID 1 reads
                // Buildings[0].
                b.Value.Price = _data.Buildings[b.Key - 1].Price;

                b.Value.ForSalePoint = new PositionAndOrientation()
                {
                    Position = _data.Buildings[b.Key - 1].ForSalePosition,
                    Orientation = _data.Buildings[b.Key - 1].Orientation
                };
            }

            // The array follows whatever order the dictionary yields its values.
            data.Buildings = new Building[buildings.Values.Count];
            buildings.Values.CopyTo(data.Buildings, 0);

            data.BlockingTiles = noPropertyBlockingTiles.ToArray();

            return data;
        }

        private void SetBuildingEntrance(byte id, Coordinate2 coord, Dictionary<byte, Building> buildings)
        {
            if (!buildings.ContainsKey(id))
            {
                buildings.Add(id, new Building(id));
            }
            // A later entrance with the same ID overwrites the earlier position.
            buildings[id].EntrancePosition = coord;
        }
        private void AddAreaTileToBuilding(byte id, Coordinate2 coord, Dictionary<byte, Building> buildings)
        {
            if (!buildings.ContainsKey(id))
            {
                buildings.Add(id, new Building(id));
            }
            buildings[id].Area.Add(coord);
        }

        private void AddBlockedTileToBuilding(byte id, Coordinate2 coord, Dictionary<byte, Building> buildings)
        {
            if (!buildings.ContainsKey(id))
            {
                buildings.Add(id, new Building(id));
            }
            buildings[id].BlockingTiles.Add(coord);
        }

        private void AddUnlockableTileToBuilding(byte id, Coordinate2 coord, Dictionary<byte, Building> buildings)
        {
            if (!buildings.ContainsKey(id))
            {
                buildings.Add(id, new Building(id));
            }
            buildings[id].UnblockTilesWhenUnlocked.Add(coord);
        }
    }
}
