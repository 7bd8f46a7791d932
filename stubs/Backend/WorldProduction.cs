// Stand-in for the game's native backend (DLLInterface): what the world's time brings, the end of its processes (crafting,
// assembly, research, sampling) and the sale of products at selling pallets, and the building each player stands in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using FlatBuffers;
using engineflats;

namespace BackendStandIn
{
    /// <summary>
    /// As the time passes: a process whose duration is up goes back to idle and gives its output then (a crafter's
    /// modules into its own last slot, or the player's inventory for a crafter without one; an assembly's products, one
    /// a free slot, into the player's inventory; a sampling's data into the company's storage; a research's data to the
    /// current project). A selling pallet sells every day: on its next sell day the products it holds go for the market's
    /// expected price of their type times their blueprint's price factor, their blueprint's market data keeps them, and
    /// the count of the company's products sold goes to its success tokens counted in products and to a level's
    /// products goal. A player is part of the plot's building on whose area it stands.
    /// </summary>
    public partial class World
    {
        const string ProductsUnit = "products";

        /// <summary>
        /// The tiles of each building of the plot, by its index.
        /// </summary>
        Dictionary<byte, List<(int X, int Y)>> _buildingAreas = new Dictionary<byte, List<(int X, int Y)>>();

        /// <summary>
        /// The building areas of the plot's file (PlotsFolder).
        /// </summary>
        void ReadBuildingAreas(string modsFolder)
        {
            string plot = Path.Combine(modsFolder, Mod.Split('/')[0], PlotsFolder, PlotScene + ".json");
            if (File.Exists(plot))
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(plot)))
                {
                    foreach (JsonElement building in document.RootElement.GetProperty("Buildings").EnumerateArray())
                    {
                        _buildingAreas[building.GetProperty("Index").GetByte()] = building.GetProperty("Area").EnumerateArray()
                            .Select(tile => (tile.GetProperty("X").GetInt32(), tile.GetProperty("Y").GetInt32())).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// The number of the current day.
        /// </summary>
        uint Day
        {
            get { return (uint)(Time / Data.SecondsPerDay); }
        }

        /// <summary>
        /// The company's player, or 0.
        /// </summary>
        uint PlayerOf(uint company)
        {
            return _players.Values.FirstOrDefault(player => CompanyOf(player) == company);
        }

        /// <summary>
        /// How many times a process of the given length each went into the whole duration (at least once).
        /// </summary>
        static int Times(float duration, float each)
        {
            return each > 0f ? Math.Max(1, (int)Math.Round(duration / each)) : 1;
        }

        /// <summary>
        /// What the time has brought: the processes that are over end, the selling pallets whose sell day has come sell,
        /// and each player is in the building it stands in.
        /// </summary>
        void Tick()
        {
            float now = Time;
            foreach (uint entity in _entities.Keys.ToList())
            {
                EndCrafting(entity, now);
                EndAssembly(entity, now);
                EndResearch(entity, now);
                EndSampling(entity, now);
                ByteBuffer sellTime = State(entity, StateType.SellTimeStateType);
                if (sellTime != null && Day >= SellTimeState.GetRootAsSellTimeState(sellTime).NextSellDay)
                {
                    Sell(entity);
                }
            }
            foreach (uint player in _players.Values)
            {
                EnterBuilding(player);
            }
        }

        /// <summary>
        /// A crafting that is over gives the selected module's output of as many batches as its duration held; then the
        /// crafter is idle.
        /// </summary>
        void EndCrafting(uint crafter, float now)
        {
            ByteBuffer buffer = State(crafter, StateType.Crafter);
            var state = buffer == null ? default(CrafterState) : CrafterState.GetRootAsCrafterState(buffer);
            if (buffer == null || state.CurrentMode != CrafterMode.Crafting || state.StartTime + state.Duration > now)
            {
                return;
            }
            float each = 0f;
            for (int i = 0; i < state.PossibleModulesLength; i++)
            {
                each = state.PossibleModules(i).Value.ModuleID == state.SelectedModule ? state.PossibleModules(i).Value.Duration : each;
            }
            uint owner = Slots(crafter) != null ? crafter : PlayerOf(CompanyOf(crafter));
            List<Slot> slots = Slots(owner);
            JsonElement manifest;
            if (slots != null && Data.TryGet("Modules", state.SelectedModule, out manifest))
            {
                Put(owner == crafter ? slots.Skip(slots.Count - 1).ToList() : slots, manifest.GetProperty("MaterialID").GetUInt16(),
                    manifest.GetProperty("OutputAmount").GetInt32() * Times(state.Duration, each));
                SetSlots(owner, slots);
                Publish(owner, StateType.Inventory);
                SetCraftingCapabilities(PlayerOf(CompanyOf(crafter)));
            }
            StopCrafting(crafter);
        }

        /// <summary>
        /// An assembly that is over gives as many products of the blueprint as its duration held, each a new entity in a
        /// free slot of the player's inventory; then the station is idle.
        /// </summary>
        void EndAssembly(uint station, float now)
        {
            ByteBuffer buffer = State(station, StateType.Assembly);
            var state = buffer == null ? default(AssemblyState) : AssemblyState.GetRootAsAssemblyState(buffer);
            if (buffer == null || state.CurrentMode != AssemblyMode.Assembling || state.StartTime + state.Duration > now)
            {
                return;
            }
            uint company = CompanyOf(station);
            uint player = PlayerOf(company);
            List<Slot> inventory = Slots(player);
            BlueprintDefinitionState definition;
            if (inventory != null && TryGetBlueprint(state.CurrentBlueprint, out definition))
            {
                for (int i = Times(state.Duration, AssemblyTime(state.CurrentBlueprint)); i > 0; i--)
                {
                    Slot free = inventory.Find(slot => slot.Type == InventorySlotContentType.Empty && (slot.Flags & CanPut) != 0 && (slot.Flags & HasToBeMaterial) == 0);
                    if (free == null)
                    {
                        break;
                    }
                    uint product = NewEntity();
                    var builder = new FlatBufferBuilder(16);
                    SetState(product, StateType.Product, Frames.Finished(builder, ProductState.CreateProductState(builder, state.CurrentBlueprint).Value));
                    SetState(product, StateType.Name, NameState(definition.Name ?? string.Empty));
                    SetState(product, StateType.PartOfCompanyState, PartOfCompany(company));
                    Publish(product);
                    (free.Type, free.Entity) = (InventorySlotContentType.Entity, product);
                }
                SetSlots(player, inventory);
                Publish(player, StateType.Inventory);
            }
            CancelAssembly(station);
        }

        /// <summary>
        /// One product's assembly time: the sum of its case's and its grid's modules' (0 for no blueprint).
        /// </summary>
        float AssemblyTime(uint blueprint)
        {
            BlueprintDefinitionState definition;
            return !TryGetBlueprint(blueprint, out definition) ? 0f : Enumerable.Range(0, definition.GridModulesLength).Select(i => definition.GridModules(i).Value.ModuleID)
                .Prepend(definition.CaseModule).Sum(module => Data.TryGet("Modules", module, out JsonElement manifest) ? manifest.GetProperty("AssemblyTime").GetSingle() : 0f);
        }

        /// <summary>
        /// A research that is over gives the data its duration held to the current project; then the station is idle.
        /// </summary>
        void EndResearch(uint station, float now)
        {
            ByteBuffer buffer = State(station, StateType.ResearchStationStateType);
            var state = buffer == null ? default(ResearchStationState) : ResearchStationState.GetRootAsResearchStationState(buffer);
            JsonElement properties;
            if (buffer != null && state.CurrentMode == ResearchStationMode.Researching && state.StartTime + state.Duration <= now
                && Data.TryGet("ResearchStationProperties", BuildableOf(station), out properties))
            {
                Research(CompanyOf(station), state.CurrentSamplingData, (uint)Times(state.Duration, properties.GetProperty("Duration").GetSingle()));
                StopResearch(station);
            }
        }

        /// <summary>
        /// A sampling that is over gives the data of as many samples as its duration held; then the station is idle.
        /// </summary>
        void EndSampling(uint station, float now)
        {
            ByteBuffer buffer = State(station, StateType.SamplingStationStateType);
            var state = buffer == null ? default(SamplingStationState) : SamplingStationState.GetRootAsSamplingStationState(buffer);
            JsonElement properties;
            if (buffer != null && state.CurrentMode == SamplingStationMode.Sampling && state.StartTime + state.Duration <= now
                && Data.TryGet("SamplingStationProperties", BuildableOf(station), out properties))
            {
                Sample(CompanyOf(station), state.Module, Times(state.Duration, properties.GetProperty("Duration").GetSingle()));
                StopSampling(station);
            }
        }

        /// <summary>
        /// The blueprint's price factor becomes 1 + discount / 100.
        /// </summary>
        void SetDiscount(uint blueprint, int discount)
        {
            ByteBuffer state = State(blueprint, StateType.ProductMarketPriceStateType);
            if (state != null)
            {
                var builder = new FlatBufferBuilder(16);
                SetState(blueprint, StateType.ProductMarketPriceStateType, Frames.Finished(builder, ProductMarketPriceState.CreateProductMarketPriceState(builder,
                    1f + discount / 100f, ProductMarketPriceState.GetRootAsProductMarketPriceState(state).MarketRating).Value));
                Publish(blueprint, StateType.ProductMarketPriceStateType);
            }
        }

        /// <summary>
        /// A product's price: its type's expected price on the market times its blueprint's price factor, as the market
        /// window shows it.
        /// </summary>
        long Price(uint product)
        {
            BlueprintDefinitionState definition;
            JsonElement market;
            uint blueprint = ProductState.GetRootAsProductState(State(product, StateType.Product)).BlueprintID;
            return TryGetBlueprint(blueprint, out definition) && Data.TryGet("ProductMarketProperties", definition.ProductType, out market)
                ? (ushort)(ProductMarketPriceState.GetRootAsProductMarketPriceState(State(blueprint, StateType.ProductMarketPriceStateType)).PriceFactor
                    * market.GetProperty("ExpectedPrice").GetUInt16()) : 0;
        }

        /// <summary>
        /// The pallet gets its sell days: the last today, the next tomorrow.
        /// </summary>
        void SetSellDays(uint pallet)
        {
            var builder = new FlatBufferBuilder(16);
            SetState(pallet, StateType.SellTimeStateType, Frames.Finished(builder, SellTimeState.CreateSellTimeState(builder, Day, Day + 1).Value));
            Publish(pallet, StateType.SellTimeStateType);
        }

        /// <summary>
        /// The pallet's products are sold and go; the account of its company is credited, the day's figures and each
        /// product's blueprint keep the sale.
        /// </summary>
        void Sell(uint pallet)
        {
            SetSellDays(pallet);
            List<Slot> slots = Slots(pallet);
            uint company = CompanyOf(pallet);
            long revenue = 0;
            int sold = 0;
            foreach (Slot slot in (slots ?? new List<Slot>()).Where(slot => slot.Type == InventorySlotContentType.Entity && State(slot.Entity, StateType.Product) != null))
            {
                long price = Price(slot.Entity);
                AddSale(ProductState.GetRootAsProductState(State(slot.Entity, StateType.Product)).BlueprintID, price);
                revenue += price;
                sold++;
                Delete(slot.Entity);
                (slot.Type, slot.Entity) = (InventorySlotContentType.Empty, 0);
            }
            if (sold == 0)
            {
                return;
            }
            SetSlots(pallet, slots);
            Publish(pallet, StateType.Inventory);
            Today(company).Sold += sold;
            CountSoldProducts(company);
            Pay(company, -revenue, ProductSales);
        }

        /// <summary>
        /// A product of the blueprint sold for the price: its market data gets the unit and the revenue, and its week's
        /// units sold the unit; each blueprint of its product type gets its part of the type's units sold as its share
        /// (in percent).
        /// </summary>
        void AddSale(uint blueprint, long price)
        {
            if (!_weeks.TryGetValue(blueprint, out Dictionary<int, int> weeks))
            {
                _weeks[blueprint] = weeks = new Dictionary<int, int>();
            }
            int week = (int)Day / DaysPerWeek;
            weeks[week] = weeks.GetValueOrDefault(week) + 1;
            BlueprintDefinitionState definition;
            TryGetBlueprint(blueprint, out definition);
            (int units, long revenue, float release) = MarketData(blueprint);
            SetMarketData(blueprint, units + 1, revenue + price, release, 0);
            List<uint> ofType = _entities.Keys.Where(entity => State(entity, StateType.ProductMarketDataStateType) != null
                && TryGetBlueprint(entity, out var other) && other.ProductType == definition.ProductType).ToList();
            int total = ofType.Sum(entity => MarketData(entity).Units);
            foreach (uint entity in ofType)
            {
                (units, revenue, release) = MarketData(entity);
                SetMarketData(entity, units, revenue, release, (byte)(units * 100 / total));
            }
        }

        /// <summary>
        /// The blueprint's units sold, revenue and release time (none before it went to production).
        /// </summary>
        (int Units, long Revenue, float Release) MarketData(uint blueprint)
        {
            ByteBuffer state = State(blueprint, StateType.ProductMarketDataStateType);
            if (state == null)
            {
                return (0, 0, 0f);
            }
            ProductMarketState data = ProductMarketState.GetRootAsProductMarketState(state);
            return (data.TotalUnitsSold, data.TotalRevenue, data.ReleaseTime);
        }

        void SetMarketData(uint blueprint, int units, long revenue, float release, byte share)
        {
            var builder = new FlatBufferBuilder(32);
            SetState(blueprint, StateType.ProductMarketDataStateType, Frames.Finished(builder,
                ProductMarketState.CreateProductMarketState(builder, (ushort)units, (uint)revenue, release, share).Value));
            Publish(blueprint, StateType.ProductMarketDataStateType);
        }

        /// <summary>
        /// The company's success tokens counted in products: their progress is the products it has sold, and a part whose
        /// metric that reaches is awarded.
        /// </summary>
        void CountSoldProducts(uint company)
        {
            float sold = Count(company, Products);
            foreach (SuccessTokenDataManifest.SuccessTokenManifest token in _successTokens.Where(token => token.MetricUnit == ProductsUnit))
            {
                for (int part = 0; part < token.Points.Length; part++)
                {
                    string identifier = token.Points.Length > 1 ? token.Identifier + "_" + part : token.Identifier;
                    foreach (uint entity in _entities.Keys.Where(entity => CompanyOf(entity) == company && State(entity, StateType.SuccessTokenStateType) != null
                        && SuccessTokenState.GetRootAsSuccessTokenState(State(entity, StateType.SuccessTokenStateType)).Identifier == identifier).ToList())
                    {
                        var builder = new FlatBufferBuilder(64);
                        SetState(entity, StateType.SuccessTokenProgressStateType, Frames.Finished(builder, SuccessTokenProgressState.CreateSuccessTokenProgressState(builder, sold).Value));
                        if (sold >= token.Metrics[part] && SuccessTokenState.GetRootAsSuccessTokenState(State(entity, StateType.SuccessTokenStateType)).AwardTime == 0f)
                        {
                            builder.Clear();
                            SetState(entity, StateType.SuccessTokenStateType, Frames.Finished(builder,
                                SuccessTokenState.CreateSuccessTokenState(builder, builder.CreateString(identifier), (byte)token.Points[part], Time).Value));
                        }
                        Publish(entity);
                    }
                }
            }
        }

        /// <summary>
        /// The player is part of the building on whose area it stands (0: none) when that changes.
        /// </summary>
        void EnterBuilding(uint player)
        {
            (float X, float Y) position = PositionAt(player, Time);
            (int, int) tile = ((int)Math.Floor(position.X), (int)Math.Floor(position.Y));
            List<(int X, int Y)> area;
            uint building = _entities.Keys.FirstOrDefault(entity => State(entity, StateType.BuildingStateType) != null
                && _buildingAreas.TryGetValue(BuildingState.GetRootAsBuildingState(State(entity, StateType.BuildingStateType)).BuildingIndex, out area) && area.Contains(tile));
            ByteBuffer state = State(player, StateType.PartOfBuildingStateType);
            if ((state == null ? 0u : PartOfBuildingState.GetRootAsPartOfBuildingState(state).BuildingID) != building)
            {
                var builder = new FlatBufferBuilder(16);
                SetState(player, StateType.PartOfBuildingStateType, Frames.Finished(builder, PartOfBuildingState.CreatePartOfBuildingState(builder, building).Value));
                Publish(player, StateType.PartOfBuildingStateType);
            }
        }
    }
}
