/*
 * Turns a buy-place flatbuffer and a market flatbuffer into a BuyPlaceStateModel for the GUI. The
 * first overload counts how many order entries name each material. It then walks the market price
 * list, keeps the materials found in the game database, and attaches each one's stack price and
 * counted quantity. It sorts the entries by name and multiplies the arrive interval by the day
 * length in seconds. The second overload builds the same sorted list with every quantity 0. Both
 * overloads reuse two static collections that each call clears first, and each model gets its own
 * array copy.
 */
using System.Collections.Generic;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    public static class BuyPlaceStateModelBuilder
    {
        /// <summary>
        /// Count of order entries per material ID, rebuilt by the first overload; it is static so
        /// the dictionary is reused rather than allocated on each call.
        /// </summary>
        private static Dictionary<ushort, ushort> _orderedMaterialHelper = new Dictionary<ushort, ushort>();
        private static List<BuyPlaceStateModel.BuyPlaceEntry> _materialsOnMarket = new List<BuyPlaceStateModel.BuyPlaceEntry>();

        public static BuyPlaceStateModel CreateBuyPlaceStateModel(engineflats.BuyPlaceState buyPlaceState, engineflats.MarketState marketState, GameDB gameDB, GameTimeManager gameTime)
        {
            _orderedMaterialHelper.Clear();
            // Each order entry adds one to its material's count: orders naming material 5 twice
            // and material 7 once leave {5: 2, 7: 1}.
            for (int i = 0; i < buyPlaceState.OrderedMaterialsLength; i++)
            {
                engineflats.BuyOrderEntry? orderedMaterial = buyPlaceState.OrderedMaterials(i);
                if (!_orderedMaterialHelper.ContainsKey(orderedMaterial.Value.Material))
                {
                    _orderedMaterialHelper[orderedMaterial.Value.Material] = 1;
                }
                else
                {
                    _orderedMaterialHelper[orderedMaterial.Value.Material] += 1;
                }
            }

            _materialsOnMarket.Clear();
            for (int i = 0; i < marketState.MaterialPricesLength; i++)
            {
                engineflats.MaterialPrice? marketMaterial = marketState.MaterialPrices(i);
                CraftingMaterial material = gameDB.Materials.Find(marketMaterial.Value.MaterialID);
                // Market prices whose material ID is not in the game database are dropped, so the
                // model can hold fewer entries than the market list.
                if (material != null)
                {
                    var entry = new BuyPlaceStateModel.BuyPlaceEntry();
                    entry.Material = material;
                    entry.StackPrice = marketMaterial.Value.StackBuyPrice;

                    if (_orderedMaterialHelper.ContainsKey(material.ID))
                    {
                        entry.Quantity = _orderedMaterialHelper[material.ID];
                    }
                    else
                    {
                        entry.Quantity = 0;
                    }
                    _materialsOnMarket.Add(entry);
                }
            }
            _materialsOnMarket.Sort((lhs, rhs) => lhs.Material.Name.CompareTo(rhs.Material.Name));
            // ToArray copies the list, so the next call's Clear does not empty this model. An
            // arrive interval of 2 with 60-second days gives 120.
            return new BuyPlaceStateModel(buyPlaceState.OrderStartTime, buyPlaceState.OrderArriveInterval * gameTime.DayDurationSeconds, _materialsOnMarket.ToArray());
        }

        public static BuyPlaceStateModel CreateBuyPlaceStateModel(engineflats.MarketState marketState, GameDB gameDB)
        {
            _materialsOnMarket.Clear();
            for (int i = 0; i < marketState.MaterialPricesLength; i++)
            {
                engineflats.MaterialPrice? marketMaterial = marketState.MaterialPrices(i);
                CraftingMaterial material = gameDB.Materials.Find(marketMaterial.Value.MaterialID);
                if (material != null)
                {
                    var entry = new BuyPlaceStateModel.BuyPlaceEntry();
                    entry.Material = material;
                    entry.StackPrice = marketMaterial.Value.StackBuyPrice;
                    entry.Quantity = 0;

                    _materialsOnMarket.Add(entry);
                }
            }
            _materialsOnMarket.Sort((lhs, rhs) => lhs.Material.Name.CompareTo(rhs.Material.Name));
            // With no buy-place state, start time 0 and interval 1 are passed.
            return new BuyPlaceStateModel(0, 1,_materialsOnMarket.ToArray());
        }
    }
}
