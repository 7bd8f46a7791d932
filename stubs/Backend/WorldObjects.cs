// Stand-in for the game's native backend (DLLInterface): the objects of the world, made from the game data of what is
// built, and the messages and requests that change them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using FlatBuffers;
using GalroLio.Backend;
using engineflats;

namespace BackendStandIn
{
    /// <summary>
    /// A built object gets the states its buildable's entries in the game data imply: the client's sections
    /// (StaticDimension-, Icon-, Inventory-, Crafter-, Conveyor-, LogisticsWorkplaceProperties) and the server's own
    /// (Assembly-, ResearchStation-, SamplingStation-, TrashCan-, Pallet-, BlueprintDesignerProperties). Each message
    /// is applied at once and the changed states go to every session: a process (crafting, assembly, research,
    /// sampling) takes its inputs when it starts and gives its outputs when its time is up (WorldProduction.cs), unless
    /// it is stopped first, and a material order is delivered when it is placed.
    /// </summary>
    public partial class World
    {
        /// <summary>
        /// Where the plot's buildings are kept for the server: Mods/base/plots/(scene).json, in the layout the
        /// editor's PlotDataSerializer writes.
        /// </summary>
        const string PlotsFolder = "plots";

        /// <summary>
        /// The model of a building's sale sign.
        /// </summary>
        const string SaleSignModel = "bld_forsale_sign";

        /// <summary>
        /// The conveyors' buildable: the first with ConveyorProperties.IsConveyor.
        /// </summary>
        ushort ConveyorBuildable
        {
            get
            {
                JsonElement conveyors;
                if (Data.Root.TryGetProperty("ConveyorProperties", out conveyors))
                {
                    foreach (JsonProperty conveyor in conveyors.EnumerateObject())
                    {
                        if (conveyor.Value.GetProperty("IsConveyor").GetBoolean())
                        {
                            return ushort.Parse(conveyor.Name);
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// The world's own objects at its start: the market's material prices (the game data's stack prices) on the
        /// global object, and the plot's buildings with a sale sign each.
        /// </summary>
        void SetWorldObjects(string modsFolder)
        {
            var prices = new List<(ushort, ushort)>();
            foreach (JsonProperty material in Data.Root.GetProperty("Materials").EnumerateObject())
            {
                ushort price = material.Value.GetProperty("StackBuyPrice").GetUInt16();
                if (price > 0)
                {
                    prices.Add((ushort.Parse(material.Name), price));
                }
            }
            var builder = new FlatBufferBuilder(64);
            MarketState.StartMaterialPricesVector(builder, prices.Count);
            for (int i = prices.Count - 1; i >= 0; i--)
            {
                MaterialPrice.CreateMaterialPrice(builder, prices[i].Item1, prices[i].Item2);
            }
            SetState(GlobalObject, StateType.Market, Frames.Finished(builder, MarketState.CreateMarketState(builder, builder.EndVector()).Value));
            foreach (JsonProperty product in Data.Root.GetProperty("ProductTypes").EnumerateObject())
            {
                SetProductMarket(ushort.Parse(product.Name), product.Value);
            }

            string plot = Path.Combine(modsFolder, Mod.Split('/')[0], PlotsFolder, PlotScene + ".json");
            if (!File.Exists(plot))
            {
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(plot)))
            {
                foreach (JsonElement building in document.RootElement.GetProperty("Buildings").EnumerateArray())
                {
                    uint entity = NewEntity();
                    SetState(entity, StateType.BuildingStateType, Building(building.GetProperty("Index").GetByte(), false, building.GetProperty("Price").GetUInt32()));
                    JsonElement point = building.GetProperty("ForSalePoint");
                    JsonElement position = point.GetProperty("Position");
                    uint sign = NewEntity();
                    SetState(sign, StateType.TileTransform, TileTransform(position.GetProperty("X").GetInt16(), position.GetProperty("Y").GetInt16(), point.GetProperty("Orientation").GetByte()));
                    SetState(sign, StateType.InteractableTiles, InteractableTiles(new[] { (0, 0) }));
                    builder.Clear();
                    SetState(sign, StateType.ObjectLook, Frames.Finished(builder, ObjectLookState.CreateObjectLookState(builder, builder.CreateString(SaleSignModel), true).Value));
                    SetState(sign, StateType.BuildingForSalePointStateType, EmptyTable());
                    builder.Clear();
                    SetState(sign, StateType.PartOfBuildingStateType, Frames.Finished(builder, PartOfBuildingState.CreatePartOfBuildingState(builder, entity).Value));
                }
            }
        }

        /// <summary>
        /// The product type's market, an entity of its own: its size and demand and what it expects (the price from the
        /// server's ProductMarketProperties, the features and drawbacks of the product type), as they stay.
        /// </summary>
        void SetProductMarket(ushort productType, JsonElement manifest)
        {
            JsonElement properties;
            bool given = Data.TryGet("ProductMarketProperties", productType, out properties);
            Func<string, uint> value = name => given ? properties.GetProperty(name).GetUInt32() : 0u;
            uint market = NewEntity();
            var builder = new FlatBufferBuilder(64);
            SetState(market, StateType.MarketSegmentStateType, Frames.Finished(builder, MarketSegmentState.CreateMarketSegmentState(builder, MarketSegmentType.BasicProduct,
                productType, (ushort)value("Demand"), value("MarketSize")).Value));
            builder.Clear();
            Func<string, VectorOffset> features = name =>
            {
                JsonElement[] entries = manifest.GetProperty(name).EnumerateArray().ToArray();
                builder.StartVector(4, entries.Length, 2);
                for (int i = entries.Length - 1; i >= 0; i--)
                {
                    engineflats.FeatureValue.CreateFeatureValue(builder, entries[i].GetProperty("FeatureID").GetUInt16(), entries[i].GetProperty("Value").GetSByte());
                }
                return builder.EndVector();
            };
            VectorOffset expected = features("PositiveFeatures");
            VectorOffset drawbacks = features("NegativeFeatures");
            SetState(market, StateType.MarketSegmentExpectationsStateType, Frames.Finished(builder,
                MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(builder, (ushort)value("ExpectedPrice"), expected, drawbacks).Value));
        }

        /// <summary>
        /// Whether the builder's inventory holds the materials the buildable needs.
        /// </summary>
        public bool HasBuildMaterials(uint builder, ushort buildableID)
        {
            lock (this)
            {
                List<Slot> inventory = Slots(builder) ?? new List<Slot>();
                return BuildMaterials(buildableID).All(material => Count(inventory, material.Material) >= material.Amount);
            }
        }

        /// <summary>
        /// Takes the materials the buildable needs from the builder's inventory: false, and nothing taken, when it
        /// does not hold them.
        /// </summary>
        public bool TakeBuildMaterials(uint builder, ushort buildableID)
        {
            lock (this)
            {
                if (!HasBuildMaterials(builder, buildableID))
                {
                    return false;
                }
                List<Slot> inventory = Slots(builder);
                List<(ushort Material, int Amount)> needed = BuildMaterials(buildableID);
                if (needed.Count > 0)
                {
                    needed.ForEach(material => Take(inventory, material.Material, material.Amount));
                    SetSlots(builder, inventory);
                    Publish(builder, StateType.Inventory);
                    SetCraftingCapabilities(builder);
                }
                return true;
            }
        }

        List<(ushort Material, int Amount)> BuildMaterials(ushort buildableID)
        {
            JsonElement properties;
            return !Data.TryGet("BuildableProperties", buildableID, out properties) ? new List<(ushort, int)>() : properties.GetProperty("NeededMaterials").EnumerateArray()
                .Select(material => (material.GetProperty("MaterialID").GetUInt16(), material.GetProperty("Amount").GetInt32())).ToList();
        }

        /// <summary>
        /// The client's BuildableRequestResult for the build: 1 (TileIsBlocked) when a built object takes one of its
        /// tiles, 8 (NotEnoughMoney) when the builder's company's balance does not cover its price, 3 (MaterialsMissing)
        /// when the builder's inventory lacks its materials, else 0.
        /// </summary>
        public byte CanBuild(uint builder, short x, short y, byte rotation, ushort buildableID)
        {
            lock (this)
            {
                ByteBuffer account = State(CompanyOf(builder), StateType.Account);
                return (byte)(!TilesFree(0, Tiles(buildableID, x, y, rotation)) ? 1
                    : account != null && AccountState.GetRootAsAccountState(account).Balance < Data.Price(buildableID) ? 8
                    : HasBuildMaterials(builder, buildableID) ? 0 : 3);
            }
        }

        /// <summary>
        /// 0 when the built object can be moved there, 1 (TileIsBlocked) when another one takes one of its tiles.
        /// </summary>
        public byte CanMove(uint entity, short x, short y, byte rotation)
        {
            lock (this)
            {
                return (byte)(TilesFree(entity, Tiles(BuildableOf(entity), x, y, rotation)) ? 0 : 1);
            }
        }

        /// <summary>
        /// The tiles the buildable covers at the position: its static dimensions' blocked tiles (one tile without them),
        /// rotated.
        /// </summary>
        List<(int X, int Y)> Tiles(ushort buildableID, int x, int y, byte rotation)
        {
            JsonElement entry;
            return Data.TryGet("StaticDimensionProperties", buildableID, out entry) ? Turned(entry.GetProperty("BlockedTiles"), x, y, rotation) : new List<(int, int)> { (x, y) };
        }

        /// <summary>
        /// The cells ({X, Y} entries) turned a quarter turn counter-clockwise per rotation step, as the client turns a
        /// model or a grid shape, and moved to the position.
        /// </summary>
        static List<(int X, int Y)> Turned(JsonElement cells, int x, int y, int rotation)
        {
            return cells.EnumerateArray().Select(cell =>
            {
                (int X, int Y) turned = (cell.GetProperty("X").GetInt32(), cell.GetProperty("Y").GetInt32());
                for (int i = 0; i < rotation; i++)
                {
                    turned = (-turned.Y, turned.X);
                }
                return (x + turned.X, y + turned.Y);
            }).ToList();
        }

        /// <summary>
        /// Whether no built object or conveyor but the one left out covers one of the tiles.
        /// </summary>
        bool TilesFree(uint except, IList<(int X, int Y)> tiles)
        {
            foreach (uint entity in _entities.Keys.Where(entity => entity != except && (State(entity, StateType.ConstructState) != null || State(entity, StateType.ConveyorPathStateType) != null)))
            {
                var transform = TileTransformState.GetRootAsTileTransformState(State(entity, StateType.TileTransform));
                List<(int X, int Y)> path = ConveyorPoints(entity);
                if ((path != null ? PathTiles(path, transform.Position.Value.X, transform.Position.Value.Y)
                    : Tiles(BuildableOf(entity), transform.Position.Value.X, transform.Position.Value.Y, transform.Rotation)).Intersect(tiles).Any())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The tiles along a conveyor's path (its corners, from its start), moved to its start.
        /// </summary>
        static IEnumerable<(int X, int Y)> PathTiles(List<(int X, int Y)> corners, int x, int y)
        {
            var tiles = new List<(int X, int Y)> { corners[0] };
            foreach ((int X, int Y) corner in corners)
            {
                while (tiles[tiles.Count - 1] != corner)
                {
                    (int X, int Y) last = tiles[tiles.Count - 1];
                    tiles.Add((last.X + Math.Sign(corner.X - last.X), last.Y + Math.Sign(corner.Y - last.Y)));
                }
            }
            return tiles.Select(tile => (x + tile.X, y + tile.Y));
        }

        /// <summary>
        /// The states of a newly built object, from its buildable's game data.
        /// </summary>
        void SetBuiltStates(uint entity, ushort buildableID)
        {
            var builder = new FlatBufferBuilder(64);
            SetState(entity, StateType.ConstructState, Frames.Finished(builder, ConstructState.CreateConstructState(builder, buildableID).Value));
            var blocked = new List<(int X, int Y)> { (0, 0) };
            JsonElement entry;
            if (Data.TryGet("StaticDimensionProperties", buildableID, out entry))
            {
                blocked = entry.GetProperty("BlockedTiles").EnumerateArray().Select(tile => (tile.GetProperty("X").GetInt32(), tile.GetProperty("Y").GetInt32())).ToList();
            }
            SetState(entity, StateType.InteractableTiles, InteractableTiles(blocked));
            if (Data.TryGet("IconProperties", buildableID, out entry))
            {
                builder.Clear();
                SetState(entity, StateType.Icon, Frames.Finished(builder, IconState.CreateIconState(builder, builder.CreateString(entry.GetProperty("IconAssetID").GetString())).Value));
            }
            if (Data.TryGet("InventoryProperties", buildableID, out entry))
            {
                var slots = new List<Slot>();
                for (int i = 0; i < entry.GetProperty("NumberOfSlots").GetInt32(); i++)
                {
                    slots.Add(new Slot { Flags = EmptySlotRestrictions });
                }
                SetSlots(entity, slots);
                if (entry.GetProperty("IsLogistic").GetBoolean())
                {
                    SetLogistics(entity, new Logistics { Restrictions = Enumerable.Repeat(-1, slots.Count).ToArray() });
                }
            }
            if (Data.TryGet("CrafterProperties", buildableID, out entry))
            {
                SetState(entity, StateType.Crafter, Crafter(entity, 0, 0f, 0f, CrafterMode.Idle, buildableID));
                List<Slot> own = Slots(entity);
                if (own != null && own.Count > 0)
                {
                    // A crafter's own last slot is its output: taken from, not put into.
                    own[own.Count - 1].Flags = CanTake;
                    SetSlots(entity, own);
                }
            }
            if (Data.TryGet("AssemblyProperties", buildableID, out entry))
            {
                builder.Clear();
                SetState(entity, StateType.Assembly, Frames.Finished(builder, AssemblyState.CreateAssemblyState(builder).Value));
            }
            if (Data.TryGet("ResearchStationProperties", buildableID, out entry))
            {
                builder.Clear();
                SetState(entity, StateType.ResearchStationStateType, Frames.Finished(builder, ResearchStationState.CreateResearchStationState(builder).Value));
            }
            if (Data.TryGet("SamplingStationProperties", buildableID, out entry))
            {
                SetState(entity, StateType.SamplingStationStateType, SamplingStation(0f, 0f, SamplingStationMode.Idle, new uint[0], 0));
            }
            if (Data.TryGet("TrashCanProperties", buildableID, out entry))
            {
                SetState(entity, StateType.TrashCan, EmptyTable());
            }
            if (Data.TryGet("PalletProperties", buildableID, out entry))
            {
                SetState(entity, StateType.PalletStateType, EmptyTable());
                SetState(entity, StateType.BuyPlaceStateType, BuyPlace(new ushort[0], Time, entry.GetProperty("OrderArriveInterval").GetSingle()));
            }
            if (Data.TryGet("BlueprintDesignerProperties", buildableID, out entry))
            {
                SetState(entity, StateType.BlueprintDesigner, EmptyTable());
                uint company = CompanyOf(entity);
                if (_entities.ContainsKey(company) && State(company, StateType.ProductionPossibilitiesStateType) == null)
                {
                    SetProductionPossibilities(company);
                }
            }
            if (Data.TryGet("LogisticsWorkplaceProperties", buildableID, out entry))
            {
                builder.Clear();
                VectorOffset employees = LogisticsWorkplace.CreateEmployeesVector(builder, new uint[0]);
                SetState(entity, StateType.LogisticsWorkplace, Frames.Finished(builder, LogisticsWorkplace.CreateLogisticsWorkplace(builder, employees).Value));
                builder.Clear();
                SetState(entity, StateType.EntitiesInReachStateType, Frames.Finished(builder, EntitiesInReach.CreateEntitiesInReach(builder, entry.GetProperty("Reach").GetInt32()).Value));
            }
        }

        /// <summary>
        /// The message types the world's objects take; false for the others.
        /// </summary>
        public bool Apply(uint player, MessageType type, ByteBuffer message)
        {
            lock (this)
            {
                switch (type)
                {
                    case MessageType.MoveEntityMessage:
                        {
                            var move = EntityTransformFlat.GetRootAsEntityTransformFlat(message);
                            engineflats.Coordinate2 position = move.Position.Value;
                            if (CanMove(move.EntityID, position.X, position.Y, move.Rotation) == 0)
                            {
                                MoveEntity(move.EntityID, position.X, position.Y, move.Rotation);
                            }
                        }
                        return true;
                    case MessageType.StartDeconstructionMessage:
                        {
                            uint construct = StartDeconstructionMessage.GetRootAsStartDeconstructionMessage(message).ConstructID;
                            if (State(construct, StateType.ConstructState) != null)
                            {
                                uint company = CompanyOf(construct);
                                Delete(construct);
                                SetNetWorth(company);
                                Publish(company, StateType.NetWorthStateType);
                                UpdateLevel(company);
                            }
                        }
                        return true;
                    case MessageType.SwitchSelectedModuleMessage:
                        {
                            var select = UIntAndUShortMessage.GetRootAsUIntAndUShortMessage(message);
                            SelectCraftingModule(player, select.UintData, select.UshortData);
                        }
                        return true;
                    case MessageType.StartCraftingMessage:
                        {
                            var start = UIntAndByteMessage.GetRootAsUIntAndByteMessage(message);
                            StartCrafting(player, start.UintData, start.ByteData);
                        }
                        return true;
                    case MessageType.StopCraftingMessage:
                        StopCrafting(message.GetUint(message.Position));
                        return true;
                    case MessageType.StartAssemblyMessage:
                        {
                            var start = UIntAndByteMessage.GetRootAsUIntAndByteMessage(message);
                            StartAssembly(player, start.UintData, start.ByteData);
                        }
                        return true;
                    case MessageType.CancelAssemblyMessage:
                        CancelAssembly(message.GetUint(message.Position));
                        return true;
                    case MessageType.StartResearchMessage:
                        {
                            var start = StartResearchMessage.GetRootAsStartResearchMessage(message);
                            StartResearch(start.StationID, start.DataTypeID, start.Amount);
                        }
                        return true;
                    case MessageType.StopResearchMessage:
                        StopResearch(message.GetUint(message.Position));
                        return true;
                    case MessageType.SwitchCurrentResearchProjectMessage:
                        SwitchResearchProject(CompanyOf(player), message.GetUshort(message.Position));
                        return true;
                    case MessageType.StartSamplingMessage:
                        {
                            var start = StartSamplingMessage.GetRootAsStartSamplingMessage(message);
                            StartSampling(player, start.StationID, start.ModuleID, start.Amount);
                        }
                        return true;
                    case MessageType.StopSamplingMessage:
                        StopSampling(message.GetUint(message.Position));
                        return true;
                    case MessageType.AllowModuleForSamplingMessage:
                    case MessageType.DisallowModuleForSamplingMessage:
                        {
                            var allow = UIntAndUShortMessage.GetRootAsUIntAndUShortMessage(message);
                            AllowSampling(allow.UintData, allow.UshortData, type == MessageType.AllowModuleForSamplingMessage);
                        }
                        return true;
                    case MessageType.RemoveTrashMessage:
                        RemoveTrash(message.GetUint(message.Position));
                        return true;
                    case MessageType.IncreaseMaterialOrderMessage:
                    case MessageType.DecreaseMaterialOrderMessage:
                        {
                            var order = SetMaterialOrderMessage.GetRootAsSetMaterialOrderMessage(message);
                            ChangeMaterialOrder(order.ObjectID, order.MaterialID, type == MessageType.IncreaseMaterialOrderMessage);
                        }
                        return true;
                    case MessageType.UnlockBuildingMessage:
                        UnlockBuilding(player, message.GetUint(message.Position));
                        return true;
                    case MessageType.AddConveyorBeltSegmentsMessage:
                        {
                            var segments = ConveyorSegments.GetRootAsConveyorSegments(message);
                            AddConveyorSegments(segments.ConveyorID, segments.Direction, segments.Distance);
                        }
                        return true;
                    case MessageType.CreateWorkplaceMessage:
                        {
                            var workplace = CreateWorkplaceMessage.GetRootAsCreateWorkplaceMessage(message);
                            engineflats.Coordinate2 position = workplace.Position.Value;
                            CreateWorkplace(player, workplace.Name, position.X, position.Y, workplace.WorkType);
                        }
                        return true;
                    case MessageType.RemoveBlueprintMessage:
                        if (State(message.GetUint(message.Position), StateType.BlueprintDefinition) != null)
                        {
                            Delete(message.GetUint(message.Position));
                        }
                        return true;
                    case MessageType.DuplicateBlueprintMessage:
                        DuplicateBlueprint(message.GetUint(message.Position));
                        return true;
                    case MessageType.SetBlueprintSettingsMessage:
                        {
                            var settings = SetBlueprintSettings.GetRootAsSetBlueprintSettings(message);
                            ChangeBlueprint(settings.BlueprintID, settings.Name, settings.CaseModuleID, null);
                        }
                        return true;
                    case MessageType.MoveBlueprintGridModule:
                        {
                            var move = GridModuleAndBlueprint.GetRootAsGridModuleAndBlueprint(message);
                            BlueprintGridModule module = move.GridModule.Value;
                            ChangeBlueprint(move.BlueprintID, null, null, modules =>
                            {
                                if (module.ModuleID < modules.Count)
                                {
                                    modules[module.ModuleID] = (modules[module.ModuleID].Module, module.PosX, module.PosY, module.Rotation);
                                }
                            });
                        }
                        return true;
                    case MessageType.RemoveBlueprintGridModule:
                        {
                            var remove = UIntAndByteMessage.GetRootAsUIntAndByteMessage(message);
                            ChangeBlueprint(remove.UintData, null, null, modules =>
                            {
                                if (remove.ByteData < modules.Count)
                                {
                                    modules.RemoveAt(remove.ByteData);
                                }
                            });
                        }
                        return true;
                    case MessageType.SetProductDiscountMessage:
                        {
                            var discount = UIntAndIntMessage.GetRootAsUIntAndIntMessage(message);
                            SetDiscount(discount.UintData, discount.IntData);
                        }
                        return true;
                    case MessageType.ChangeBlueprintLook:
                        {
                            var look = ChangeBlueprintLookMessage.GetRootAsChangeBlueprintLookMessage(message);
                            ChangeBlueprintLook(look.BlueprintID, look.Look.Value.FormFactor, look.Look.Value.Color);
                        }
                        return true;
                    case MessageType.NotificationFunctionTriggeredMessage:
                        {
                            var triggered = NotificationFunctionTriggeredMessage.GetRootAsNotificationFunctionTriggeredMessage(message);
                            if (triggered.Function == NotificationFunction.Dismiss && State(triggered.NotificationID, StateType.NotificationStateType) != null)
                            {
                                Delete(triggered.NotificationID);
                            }
                        }
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The answers to the requests on the world's objects; null for the other request types.
        /// </summary>
        public byte[] Answer(uint player, RequestType type, ByteBuffer request)
        {
            switch (type)
            {
                case RequestType.SwitchPalletModeRequest:
                    return new byte[] { SwitchPalletMode(UIntMessage.GetRootAsUIntMessage(request).UintData) };
                case RequestType.RemoveLastConveyorSegment:
                    return new byte[] { RemoveLastConveyorSegment(request.GetUint(request.Position)) };
                case RequestType.CreateBatchedLogisticsConnection:
                    {
                        var create = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(request);
                        LogisticsConnection connection = create.Connection.Value;
                        return new byte[] { Connect(connection.From.EntityId, connection.From.Slot, connection.To.EntityId, connection.To.Slot, (LogisticsConnectionMode)create.Mode) };
                    }
                case RequestType.BatchedLogisticsConnectionResult:
                    {
                        var asked = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(request);
                        LogisticsConnection connection = asked.Connection.Value;
                        return ConnectionResult(connection.From.EntityId, connection.From.Slot, connection.To.EntityId, connection.To.Slot, (LogisticsConnectionMode)asked.Mode);
                    }
                case RequestType.BreakLogisticsConnectionRequest:
                    {
                        var connection = BreakLogisticsConnectionRequest.GetRootAsBreakLogisticsConnectionRequest(request);
                        return new byte[] { Connect(connection.From.Value.EntityId, connection.From.Value.Slot, connection.To.Value.EntityId, connection.To.Value.Slot,
                            LogisticsConnectionMode.Remove) };
                    }
                case RequestType.BreakAllConnectionsRequest:
                    {
                        engineflats.ConnectionEntity center = BreakAllConnectionsRequest.GetRootAsBreakAllConnectionsRequest(request).Center.Value;
                        return new byte[] { BreakAllConnections(center.EntityId, center.Slot) };
                    }
                case RequestType.ChangeBandwidthRequest:
                    {
                        var change = ChangeBandwidthRequest.GetRootAsChangeBandwidthRequest(request);
                        return new byte[] { ChangeLogistics(change.At.Value.EntityId, change.At.Value.Slot, slot =>
                            slot.Outputs = slot.Outputs.Select(output => (output.Entity, output.Slot, Math.Max(1u, change.Increase ? output.Split + 1 : output.Split - 1))).ToList()) };
                    }
                case RequestType.ChangePriorityRequest:
                    {
                        var change = ChangePriorityRequest.GetRootAsChangePriorityRequest(request);
                        engineflats.ConnectionEntity to = change.To.Value;
                        return new byte[] { ChangeLogistics(change.From.Value.EntityId, change.From.Value.Slot, slot =>
                        {
                            int index = slot.Outputs.FindIndex(output => output.Entity == to.EntityId && output.Slot == to.Slot);
                            if (index >= 0)
                            {
                                var output = slot.Outputs[index];
                                slot.Outputs.RemoveAt(index);
                                slot.Outputs.Insert(Math.Clamp(index + change.Delta, 0, slot.Outputs.Count), output);
                            }
                        }) };
                    }
            }
            return null;
        }

        public void MoveEntity(uint entity, short x, short y, byte rotation)
        {
            lock (this)
            {
                if (State(entity, StateType.TileTransform) != null)
                {
                    SetState(entity, StateType.TileTransform, TileTransform(x, y, rotation));
                    Publish(entity, StateType.TileTransform);
                }
            }
        }

        /// <summary>
        /// The entity and its states go; every session is told.
        /// </summary>
        public void Delete(uint entity)
        {
            lock (this)
            {
                if (_entities.Remove(entity))
                {
                    var builder = new FlatBufferBuilder(16);
                    Publish(Frames.Frame(MessageType.ObjectDeletedMessage, Frames.Finished(builder, ObjectDeleted.CreateObjectDeleted(builder, entity).Value)));
                }
            }
        }

        /// <summary>
        /// The crafter each player is at (the one it last walked to, chose a module at or crafted at), whose output slot its
        /// crafting capabilities count.
        /// </summary>
        Dictionary<uint, uint> _crafters = new Dictionary<uint, uint>();

        /// <summary>
        /// The crafter's module for the next crafting, while it is idle.
        /// </summary>
        public void SelectCraftingModule(uint player, uint crafter, ushort module)
        {
            lock (this)
            {
                ByteBuffer state = State(crafter, StateType.Crafter);
                if (state == null || CrafterState.GetRootAsCrafterState(state).CurrentMode != CrafterMode.Idle)
                {
                    return;
                }
                _crafters[player] = crafter;
                SetState(crafter, StateType.Crafter, Crafter(crafter, module, 0f, 0f, CrafterMode.Idle, BuildableOf(crafter)));
                Publish(crafter, StateType.Crafter);
                SetCraftingCapabilities(player);
            }
        }

        /// <summary>
        /// Crafts as many of the selected module as asked and as the player's inventory has the materials for: the
        /// materials go from the player's inventory; the modules come when the crafting ends. Refused when the crafter's
        /// output slot cannot take them. Refused or not, the crafter is then the player's crafter.
        /// </summary>
        public void StartCrafting(uint player, uint crafter, byte amount)
        {
            lock (this)
            {
                ByteBuffer state = State(crafter, StateType.Crafter);
                if (state == null)
                {
                    return;
                }
                var current = CrafterState.GetRootAsCrafterState(state);
                ushort module = current.SelectedModule;
                float duration = 0f;
                for (int i = 0; i < current.PossibleModulesLength; i++)
                {
                    if (current.PossibleModules(i).Value.ModuleID == module)
                    {
                        duration = current.PossibleModules(i).Value.Duration;
                    }
                }
                JsonElement manifest;
                List<Slot> inventory = Slots(player);
                if (current.CurrentMode != CrafterMode.Idle || !Data.TryGet("Modules", module, out manifest) || inventory == null)
                {
                    return;
                }
                int batches = Math.Min(amount, Craftable(inventory, manifest));
                List<Slot> output = Slots(crafter);
                _crafters[player] = crafter;
                if (batches == 0 || output != null && Put(output.Skip(output.Count - 1).ToList(), manifest.GetProperty("MaterialID").GetUInt16(),
                    manifest.GetProperty("OutputAmount").GetInt32() * batches) > 0)
                {
                    // Refused: the capabilities now count this crafter's output.
                    SetCraftingCapabilities(player);
                    return;
                }
                foreach (JsonElement input in manifest.GetProperty("InputMaterials").EnumerateArray())
                {
                    Take(inventory, input.GetProperty("MaterialID").GetUInt16(), input.GetProperty("Amount").GetInt32() * batches);
                }
                SetSlots(player, inventory);
                SetState(crafter, StateType.Crafter, Crafter(crafter, module, Time, duration * batches, CrafterMode.Crafting, BuildableOf(crafter)));
                Publish(crafter, StateType.Crafter);
                Publish(player, StateType.Inventory);
                SetCraftingCapabilities(player);
            }
        }

        public void StopCrafting(uint crafter)
        {
            lock (this)
            {
                ByteBuffer state = State(crafter, StateType.Crafter);
                if (state != null)
                {
                    SetState(crafter, StateType.Crafter, Crafter(crafter, CrafterState.GetRootAsCrafterState(state).SelectedModule, 0f, 0f, CrafterMode.Idle, BuildableOf(crafter)));
                    Publish(crafter, StateType.Crafter);
                }
            }
        }

        /// <summary>
        /// The player's crafting capabilities: of each module, how many its inventory has the materials for, at most what
        /// the output slot of its crafter (_crafters) takes.
        /// </summary>
        void SetCraftingCapabilities(uint player)
        {
            List<Slot> inventory = Slots(player);
            if (inventory == null)
            {
                return;
            }
            var craftable = new List<(ushort Module, ushort Amount)>();
            foreach (JsonProperty module in Data.Root.GetProperty("Modules").EnumerateObject())
            {
                int amount = Craftable(inventory, module.Value) * module.Value.GetProperty("OutputAmount").GetInt32();
                List<Slot> output = Slots(_crafters.TryGetValue(player, out uint crafter) ? crafter : 0);
                if (output != null)
                {
                    amount -= Put(output.Skip(output.Count - 1).ToList(), module.Value.GetProperty("MaterialID").GetUInt16(), amount);
                }
                if (amount > 0)
                {
                    craftable.Add((ushort.Parse(module.Name), (ushort)Math.Min(amount, ushort.MaxValue)));
                }
            }
            var builder = new FlatBufferBuilder(64);
            CraftingCapabilitiesState.StartCanCraftModuleTypesVector(builder, craftable.Count);
            for (int i = craftable.Count - 1; i >= 0; i--)
            {
                ModuleAmount.CreateModuleAmount(builder, craftable[i].Module, craftable[i].Amount);
            }
            SetState(player, StateType.CraftingCapabilitiesStateType, Frames.Finished(builder,
                CraftingCapabilitiesState.CreateCraftingCapabilitiesState(builder, builder.EndVector()).Value));
            Publish(player, StateType.CraftingCapabilitiesStateType);
        }

        /// <summary>
        /// How many batches of the module the inventory has the input materials for.
        /// </summary>
        int Craftable(List<Slot> inventory, JsonElement module)
        {
            int batches = int.MaxValue;
            foreach (JsonElement input in module.GetProperty("InputMaterials").EnumerateArray())
            {
                batches = Math.Min(batches, Count(inventory, input.GetProperty("MaterialID").GetUInt16()) / Math.Max(1, input.GetProperty("Amount").GetInt32()));
            }
            return batches == int.MaxValue ? 0 : batches;
        }

        /// <summary>
        /// Assembles as many of the station's blueprint as asked and as the player's inventory has the modules for:
        /// one of each module's material a product, taken from the player's inventory; the products come when it ends.
        /// </summary>
        public void StartAssembly(uint player, uint station, byte amount)
        {
            lock (this)
            {
                ByteBuffer state = State(station, StateType.Assembly);
                BlueprintDefinitionState definition;
                List<Slot> inventory = Slots(player);
                if (state == null || inventory == null || !TryGetBlueprint(AssemblyState.GetRootAsAssemblyState(state).CurrentBlueprint, out definition))
                {
                    return;
                }
                var modules = new List<ushort> { definition.CaseModule };
                for (int i = 0; i < definition.GridModulesLength; i++)
                {
                    modules.Add(definition.GridModules(i).Value.ModuleID);
                }
                var needed = new Dictionary<ushort, int>();
                float duration = 0f;
                foreach (ushort module in modules)
                {
                    JsonElement manifest;
                    if (Data.TryGet("Modules", module, out manifest))
                    {
                        ushort material = manifest.GetProperty("MaterialID").GetUInt16();
                        needed[material] = (needed.TryGetValue(material, out int count) ? count : 0) + 1;
                        duration += manifest.GetProperty("AssemblyTime").GetSingle();
                    }
                }
                int products = needed.Count == 0 ? 0 : Math.Min(amount, needed.Min(material => Count(inventory, material.Key) / material.Value));
                if (products == 0)
                {
                    return;
                }
                foreach (KeyValuePair<ushort, int> material in needed)
                {
                    Take(inventory, material.Key, material.Value * products);
                }
                SetSlots(player, inventory);
                var builder = new FlatBufferBuilder(32);
                SetState(station, StateType.Assembly, Frames.Finished(builder, AssemblyState.CreateAssemblyState(builder, Time, duration * products,
                    AssemblyState.GetRootAsAssemblyState(state).CurrentBlueprint, AssemblyMode.Assembling).Value));
                Publish(station, StateType.Assembly);
                Publish(player, StateType.Inventory);
                SetCraftingCapabilities(player);
            }
        }

        public void CancelAssembly(uint station)
        {
            lock (this)
            {
                ByteBuffer state = State(station, StateType.Assembly);
                if (state != null)
                {
                    var builder = new FlatBufferBuilder(32);
                    uint blueprint = AssemblyState.GetRootAsAssemblyState(state).CurrentBlueprint;
                    SetState(station, StateType.Assembly, Frames.Finished(builder, AssemblyState.CreateAssemblyState(builder, 0f, AssemblyTime(blueprint),
                        blueprint, AssemblyMode.Idle).Value));
                    Publish(station, StateType.Assembly);
                }
            }
        }

        /// <summary>
        /// Researches with up to the asked amount of the company's stored data of the type: it goes from the storage,
        /// and to the current research project when the research ends (Research).
        /// </summary>
        public void StartResearch(uint station, ushort dataType, byte amount)
        {
            lock (this)
            {
                uint company = CompanyOf(station);
                JsonElement properties;
                if (State(station, StateType.ResearchStationStateType) == null || !Data.TryGet("ResearchStationProperties", BuildableOf(station), out properties))
                {
                    return;
                }
                Dictionary<ushort, uint> stored = StoredData(company);
                uint used = Math.Min(amount, stored.TryGetValue(dataType, out uint held) ? held : 0u);
                if (used == 0)
                {
                    return;
                }
                stored[dataType] = held - used;
                SetStoredData(company, stored);
                var builder = new FlatBufferBuilder(32);
                SetState(station, StateType.ResearchStationStateType, Frames.Finished(builder, ResearchStationState.CreateResearchStationState(builder, Time,
                    properties.GetProperty("Duration").GetSingle() * used, ResearchStationMode.Researching, dataType).Value));
                Publish(station, StateType.ResearchStationStateType);
            }
        }

        /// <summary>
        /// The used data of the type goes to the company's current research project; a project that needs no more data
        /// is finished.
        /// </summary>
        void Research(uint company, ushort dataType, uint used)
        {
            lock (this)
            {
                ushort current = CurrentResearchProject(company);
                Dictionary<ushort, List<(ushort DataType, uint Amount)>> projects = ResearchProjects(company);
                if (current == 0 || !projects.ContainsKey(current))
                {
                    return;
                }
                List<(ushort DataType, uint Amount)> remaining = projects[current];
                for (int i = 0; i < remaining.Count; i++)
                {
                    if (remaining[i].DataType == dataType)
                    {
                        remaining[i] = (dataType, remaining[i].Amount - Math.Min(used, remaining[i].Amount));
                    }
                }
                if (remaining.All(data => data.Amount == 0))
                {
                    projects.Remove(current);
                    FinishResearchProject(company, current);
                }
                SetResearchProjects(company, projects);
            }
        }

        public void StopResearch(uint station)
        {
            lock (this)
            {
                if (State(station, StateType.ResearchStationStateType) != null)
                {
                    var builder = new FlatBufferBuilder(32);
                    SetState(station, StateType.ResearchStationStateType, Frames.Finished(builder, ResearchStationState.CreateResearchStationState(builder).Value));
                    Publish(station, StateType.ResearchStationStateType);
                }
            }
        }

        /// <summary>
        /// The company's current research project; one not begun yet is begun, needing all of its data.
        /// </summary>
        public void SwitchResearchProject(uint company, ushort project)
        {
            lock (this)
            {
                JsonElement manifest = default(JsonElement);
                if (!_entities.ContainsKey(company) || (project != 0 && !Data.TryGet("DevelopmentProjects", project, out manifest)))
                {
                    return;
                }
                Dictionary<ushort, List<(ushort DataType, uint Amount)>> projects = ResearchProjects(company);
                if (project != 0 && !projects.ContainsKey(project) && !FinishedResearchProjects(company).Contains(project))
                {
                    projects[project] = manifest.GetProperty("RequiredData").EnumerateArray()
                        .Select(data => (data.GetProperty("DataTypeID").GetUInt16(), data.GetProperty("Amount").GetUInt32())).ToList();
                    SetResearchProjects(company, projects);
                }
                SetCurrentResearchProject(company, project);
            }
        }

        void FinishResearchProject(uint company, ushort project)
        {
            List<ushort> finished = FinishedResearchProjects(company);
            finished.Add(project);
            var builder = new FlatBufferBuilder(32);
            VectorOffset done = FinishedResearchProjectsState.CreateResearchProjectsVector(builder, finished.ToArray());
            SetState(company, StateType.FinishedResearchProjectsStateType, Frames.Finished(builder, FinishedResearchProjectsState.CreateFinishedResearchProjectsState(builder, done).Value));
            Publish(company, StateType.FinishedResearchProjectsStateType);
            SetCurrentResearchProject(company, 0);
            SetProductionPossibilities(company);
            JsonElement manifest;
            Data.TryGet("DevelopmentProjects", project, out manifest);
            Notify(company, "NOTIF_Research_Finished", NotificationType.ResearchProject, project, "project:" + manifest.GetProperty("Name").GetString());
        }

        /// <summary>
        /// What the company may design and make: every material, and the modules and product types that no research
        /// project unlocks or that a finished one has unlocked.
        /// </summary>
        void SetProductionPossibilities(uint company)
        {
            List<ushort> finished = FinishedResearchProjects(company);
            var locked = new HashSet<ushort>();
            var lockedProducts = new HashSet<ushort>();
            foreach (JsonProperty project in Data.Root.GetProperty("DevelopmentProjects").EnumerateObject())
            {
                if (!finished.Contains(ushort.Parse(project.Name)))
                {
                    locked.UnionWith(project.Value.GetProperty("UnlocksModules").EnumerateArray().Select(module => module.GetUInt16()));
                    lockedProducts.UnionWith(project.Value.GetProperty("UnlocksProductTypes").EnumerateArray().Select(product => product.GetUInt16()));
                }
            }
            Func<string, ushort[]> ids = section => Data.Root.GetProperty(section).EnumerateObject().Select(entry => ushort.Parse(entry.Name)).ToArray();
            var builder = new FlatBufferBuilder(64);
            VectorOffset materials = ProductionPossibilitiesState.CreatePossibleMaterialTypesVector(builder, ids("Materials"));
            VectorOffset modules = ProductionPossibilitiesState.CreatePossibleModuleTypesVector(builder, ids("Modules").Where(module => !locked.Contains(module)).ToArray());
            VectorOffset products = ProductionPossibilitiesState.CreatePossibleProductTypesVector(builder, ids("ProductTypes").Where(product => !lockedProducts.Contains(product)).ToArray());
            SetState(company, StateType.ProductionPossibilitiesStateType, Frames.Finished(builder,
                ProductionPossibilitiesState.CreateProductionPossibilitiesState(builder, materials, modules, products).Value));
            Publish(company, StateType.ProductionPossibilitiesStateType);
        }

        /// <summary>
        /// Samples as many of the module as asked and as the player's inventory holds: its material goes from the
        /// inventory, and the data it yields goes to the company's storage when the sampling ends (Sample).
        /// </summary>
        public void StartSampling(uint player, uint station, ushort module, byte amount)
        {
            lock (this)
            {
                ByteBuffer state = State(station, StateType.SamplingStationStateType);
                JsonElement manifest;
                JsonElement properties;
                List<Slot> inventory = Slots(player);
                if (state == null || inventory == null || !Data.TryGet("Modules", module, out manifest) || !Data.TryGet("SamplingStationProperties", BuildableOf(station), out properties))
                {
                    return;
                }
                ushort material = manifest.GetProperty("MaterialID").GetUInt16();
                int samples = Math.Min(amount, Count(inventory, material));
                if (samples == 0)
                {
                    return;
                }
                Take(inventory, material, samples);
                SetSlots(player, inventory);
                var sampling = SamplingStationState.GetRootAsSamplingStationState(state);
                SetState(station, StateType.SamplingStationStateType, SamplingStation(Time, properties.GetProperty("Duration").GetSingle() * samples, SamplingStationMode.Sampling,
                    sampling.GetAllowedModulesArray() ?? new uint[0], module));
                Publish(station, StateType.SamplingStationStateType);
                Publish(player, StateType.Inventory);
                SetCraftingCapabilities(player);
            }
        }

        /// <summary>
        /// The data the samples of the module yield goes to the company's storage.
        /// </summary>
        void Sample(uint company, ushort module, int samples)
        {
            lock (this)
            {
                JsonElement manifest;
                if (!Data.TryGet("Modules", module, out manifest))
                {
                    return;
                }
                Dictionary<ushort, uint> stored = StoredData(company);
                foreach (JsonElement data in manifest.GetProperty("ResearchDataYield").EnumerateArray())
                {
                    ushort dataType = data.GetProperty("DataTypeID").GetUInt16();
                    stored[dataType] = (stored.TryGetValue(dataType, out uint held) ? held : 0u) + data.GetProperty("Amount").GetUInt32() * (uint)samples;
                }
                SetStoredData(company, stored);
            }
        }

        public void StopSampling(uint station)
        {
            lock (this)
            {
                ByteBuffer state = State(station, StateType.SamplingStationStateType);
                if (state != null)
                {
                    SetState(station, StateType.SamplingStationStateType, SamplingStation(0f, 0f, SamplingStationMode.Idle,
                        SamplingStationState.GetRootAsSamplingStationState(state).GetAllowedModulesArray() ?? new uint[0], 0));
                    Publish(station, StateType.SamplingStationStateType);
                }
            }
        }

        /// <summary>
        /// Adds the module to, or takes it from, the modules the station may sample.
        /// </summary>
        public void AllowSampling(uint station, ushort module, bool allowed)
        {
            lock (this)
            {
                ByteBuffer state = State(station, StateType.SamplingStationStateType);
                if (state == null)
                {
                    return;
                }
                var current = SamplingStationState.GetRootAsSamplingStationState(state);
                var modules = (current.GetAllowedModulesArray() ?? new uint[0]).Where(allowedModule => allowedModule != module).ToList();
                if (allowed)
                {
                    modules.Add(module);
                }
                SetState(station, StateType.SamplingStationStateType, SamplingStation(current.StartTime, current.Duration, current.CurrentMode, modules.ToArray(), current.Module));
                Publish(station, StateType.SamplingStationStateType);
            }
        }

        /// <summary>
        /// Empties the trash can's inventory.
        /// </summary>
        public void RemoveTrash(uint trashCan)
        {
            lock (this)
            {
                List<Slot> slots = Slots(trashCan);
                if (State(trashCan, StateType.TrashCan) == null || slots == null)
                {
                    return;
                }
                foreach (Slot slot in slots)
                {
                    slot.Type = InventorySlotContentType.Empty;
                    slot.Material = 0;
                    slot.Amount = 0;
                    slot.Entity = 0;
                }
                SetSlots(trashCan, slots);
                Publish(trashCan, StateType.Inventory);
            }
        }

        /// <summary>
        /// A stack of the material ordered at the pallet comes at once into its inventory, when a stack fits there,
        /// for the market's stack price from the account of the pallet's company. As no order waits for its delivery,
        /// there is none to take back.
        /// </summary>
        public void ChangeMaterialOrder(uint pallet, ushort material, bool increase)
        {
            lock (this)
            {
                List<Slot> slots = Slots(pallet);
                var market = MarketState.GetRootAsMarketState(State(GlobalObject, StateType.Market));
                int price = Enumerable.Range(0, market.MaterialPricesLength).Select(i => market.MaterialPrices(i).Value)
                    .Where(entry => entry.MaterialID == material).Select(entry => (int)entry.StackBuyPrice).FirstOrDefault();
                if (!increase || State(pallet, StateType.BuyPlaceStateType) == null || slots == null || price == 0)
                {
                    return;
                }
                int stack = _manifest.Materials[material].StackSize;
                int room = slots.Sum(slot => slot.Type == InventorySlotContentType.Empty ? stack
                    : slot.Type == InventorySlotContentType.Material && slot.Material == material ? stack - slot.Amount : 0);
                if (room < stack)
                {
                    return;
                }
                Put(slots, material, stack);
                SetSlots(pallet, slots);
                Publish(pallet, StateType.Inventory);
                Pay(CompanyOf(pallet), price, MaterialPurchases);
            }
        }

        /// <summary>
        /// A pallet that buys now sells, and the other way round: 1 when switched, 0 for no pallet.
        /// </summary>
        public byte SwitchPalletMode(uint pallet)
        {
            lock (this)
            {
                JsonElement properties;
                if (State(pallet, StateType.PalletStateType) == null || !Data.TryGet("PalletProperties", BuildableOf(pallet), out properties))
                {
                    return 0;
                }
                bool buying = State(pallet, StateType.BuyPlaceStateType) != null;
                StateType gone = buying ? StateType.BuyPlaceStateType : StateType.SellPlaceStateType;
                _entities[pallet].Remove((ushort)gone);
                var removed = new byte[6];
                BitConverter.TryWriteBytes(new Span<byte>(removed, 0, 4), pallet);
                BitConverter.TryWriteBytes(new Span<byte>(removed, 4, 2), (ushort)gone);
                Publish(Frames.Frame(MessageType.RemoveStateMessage, removed));
                if (buying)
                {
                    SetState(pallet, StateType.SellPlaceStateType, EmptyTable());
                    Publish(pallet, StateType.SellPlaceStateType);
                    SetSellDays(pallet);
                }
                else
                {
                    RemoveState(pallet, StateType.SellTimeStateType);
                    SetState(pallet, StateType.BuyPlaceStateType, BuyPlace(new ushort[0], Time, properties.GetProperty("OrderArriveInterval").GetSingle()));
                    Publish(pallet, StateType.BuyPlaceStateType);
                }
                return 1;
            }
        }

        /// <summary>
        /// The building is the player's company's from now on, for its price from the company's account; its sale
        /// signs go.
        /// </summary>
        public void UnlockBuilding(uint player, uint building)
        {
            lock (this)
            {
                ByteBuffer state = State(building, StateType.BuildingStateType);
                if (state == null || BuildingState.GetRootAsBuildingState(state).Unlocked)
                {
                    return;
                }
                var current = BuildingState.GetRootAsBuildingState(state);
                SetState(building, StateType.BuildingStateType, Building(current.BuildingIndex, true, current.Price));
                SetState(building, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(player)));
                Publish(building);
                uint company = CompanyOf(player);
                Pay(company, current.Price, FacilityPurchases);
                Notify(company, "NOTIF_Building_Bought", NotificationType.Custom, building, "price:" + current.Price);
                foreach (uint sign in _entities.Where(entity => entity.Value.ContainsKey((ushort)StateType.BuildingForSalePointStateType)).Select(entity => entity.Key).ToList())
                {
                    if (PartOfBuildingState.GetRootAsPartOfBuildingState(State(sign, StateType.PartOfBuildingStateType)).BuildingID == building)
                    {
                        Delete(sign);
                    }
                }
            }
        }

        /// <summary>
        /// Whether no built object or conveyor takes the tile and the player holds the conveyor's materials.
        /// </summary>
        public bool CanStartConveyor(uint player, short x, short y)
        {
            lock (this)
            {
                return TilesFree(0, new[] { ((int)x, (int)y) }) && HasBuildMaterials(player, ConveyorBuildable);
            }
        }

        /// <summary>
        /// A conveyor of the player's company starting on the tile, built as its buildable is (its materials and its
        /// price, however long it gets): the belt, its path of one point, no content, and its end on the same tile
        /// (made first, as the client hangs the belt's output on it). 0 when the tile is taken or the player lacks the
        /// materials.
        /// </summary>
        public uint StartConveyor(uint player, short x, short y)
        {
            lock (this)
            {
                if (!CanStartConveyor(player, x, y) || !TakeBuildMaterials(player, ConveyorBuildable))
                {
                    return 0;
                }
                uint end = NewEntity();
                uint conveyor = NewEntity();
                ushort buildableID = ConveyorBuildable;
                SetState(conveyor, StateType.TileTransform, TileTransform(x, y, 0));
                SetState(conveyor, StateType.Name, NameState(Data.Name(buildableID) ?? string.Empty));
                SetState(conveyor, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(player)));
                var builder = new FlatBufferBuilder(32);
                SetState(conveyor, StateType.ConveyorbeltStateType, Frames.Finished(builder, ConveyorbeltState.CreateConveyorbeltState(builder, end, 1f).Value));
                SetState(conveyor, StateType.ConveyorPathStateType, ConveyorPath(new List<(int X, int Y)> { (0, 0) }));
                builder.Clear();
                ConveyorContentState.StartContentsVector(builder, 0);
                SetState(conveyor, StateType.ConveyorContentStateType, Frames.Finished(builder, ConveyorContentState.CreateConveyorContentState(builder, builder.EndVector()).Value));
                SetState(end, StateType.TileTransform, TileTransform(x, y, 0));
                builder.Clear();
                SetState(end, StateType.ConveyorEndStateType, Frames.Finished(builder, ConveyorEndState.CreateConveyorEndState(builder, conveyor).Value));
                SetState(end, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(player)));
                Publish(end, conveyor);
                Charge(player, buildableID);
                return conveyor;
            }
        }

        /// <summary>
        /// The conveyor goes on from its last point the distance in the direction (0 +x, 1 +y, 2 -x, 3 -y), as far as its
        /// tiles are free (FreeConveyorTiles); its end moves there.
        /// </summary>
        public void AddConveyorSegments(uint conveyor, byte direction, ushort distance)
        {
            lock (this)
            {
                List<(int X, int Y)> points = ConveyorPoints(conveyor);
                distance = FreeConveyorTiles(conveyor, direction, Math.Min(distance, (ushort)byte.MaxValue));
                if (points == null || distance == 0)
                {
                    return;
                }
                (int x, int y) = points[points.Count - 1];
                points.Add(direction == 0 ? (x + distance, y) : direction == 1 ? (x, y + distance) : direction == 2 ? (x - distance, y) : (x, y - distance));
                SetConveyorPath(conveyor, points);
            }
        }

        /// <summary>
        /// How many tiles from the conveyor's last point on in the direction, up to the distance, no built object covers.
        /// </summary>
        public byte FreeConveyorTiles(uint conveyor, byte direction, int distance)
        {
            lock (this)
            {
                List<(int X, int Y)> points = ConveyorPoints(conveyor);
                if (points == null)
                {
                    return 0;
                }
                engineflats.Coordinate2 start = TileTransformState.GetRootAsTileTransformState(State(conveyor, StateType.TileTransform)).Position.Value;
                (int x, int y) = (start.X + points[points.Count - 1].X, start.Y + points[points.Count - 1].Y);
                (int dx, int dy) = direction == 0 ? (1, 0) : direction == 1 ? (0, 1) : direction == 2 ? (-1, 0) : (0, -1);
                int free = 0;
                while (free < distance && TilesFree(0, new[] { (x + dx * (free + 1), y + dy * (free + 1)) }))
                {
                    free++;
                }
                return (byte)free;
            }
        }

        /// <summary>
        /// The conveyor's last segment goes, or the conveyor with its end when it has only its start: 1 when something
        /// went, 0 for no conveyor.
        /// </summary>
        public byte RemoveLastConveyorSegment(uint conveyor)
        {
            lock (this)
            {
                List<(int X, int Y)> points = ConveyorPoints(conveyor);
                if (points == null)
                {
                    return 0;
                }
                if (points.Count > 1)
                {
                    points.RemoveAt(points.Count - 1);
                    SetConveyorPath(conveyor, points);
                    return 1;
                }
                Delete(ConveyorbeltState.GetRootAsConveyorbeltState(State(conveyor, StateType.ConveyorbeltStateType)).EndEntity);
                Delete(conveyor);
                return 1;
            }
        }

        List<(int X, int Y)> ConveyorPoints(uint conveyor)
        {
            ByteBuffer state = State(conveyor, StateType.ConveyorPathStateType);
            if (state == null)
            {
                return null;
            }
            var path = ConveyorPathState.GetRootAsConveyorPathState(state);
            var points = new List<(int, int)>();
            for (int i = 0; i < path.CornerCoordinatesLength; i++)
            {
                points.Add((path.CornerCoordinates(i).Value.X, path.CornerCoordinates(i).Value.Y));
            }
            return points;
        }

        /// <summary>
        /// The conveyor's new path, and its end moved to the path's last point.
        /// </summary>
        void SetConveyorPath(uint conveyor, List<(int X, int Y)> points)
        {
            SetState(conveyor, StateType.ConveyorPathStateType, ConveyorPath(points));
            Publish(conveyor, StateType.ConveyorPathStateType);
            uint end = ConveyorbeltState.GetRootAsConveyorbeltState(State(conveyor, StateType.ConveyorbeltStateType)).EndEntity;
            engineflats.Coordinate2 start = TileTransformState.GetRootAsTileTransformState(State(conveyor, StateType.TileTransform)).Position.Value;
            MoveEntity(end, (short)(start.X + points[points.Count - 1].X), (short)(start.Y + points[points.Count - 1].Y), 0);
        }

        static byte[] ConveyorPath(List<(int X, int Y)> points)
        {
            var builder = new FlatBufferBuilder(64);
            ConveyorPathState.StartCornerCoordinatesVector(builder, points.Count);
            for (int i = points.Count - 1; i >= 0; i--)
            {
                engineflats.Coordinate2.CreateCoordinate2(builder, (short)points[i].X, (short)points[i].Y);
            }
            return Frames.Finished(builder, ConveyorPathState.CreateConveyorPathState(builder, builder.EndVector()).Value);
        }

        /// <summary>
        /// A workplace area of the player's company at the position: named, with an empty crafting queue and the
        /// state of its type, no employee assigned.
        /// </summary>
        public uint CreateWorkplace(uint player, string name, short x, short y, WorkplaceType type)
        {
            lock (this)
            {
                uint workplace = NewEntity();
                SetState(workplace, StateType.TileTransform, TileTransform(x, y, 0));
                SetState(workplace, StateType.Name, NameState(name ?? string.Empty));
                SetState(workplace, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(player)));
                SetState(workplace, StateType.Workplace, EmptyTable());
                var builder = new FlatBufferBuilder(32);
                SetState(workplace, StateType.CraftingQueue, Frames.Finished(builder, CraftingQueueState.CreateCraftingQueueState(builder).Value));
                builder.Clear();
                switch (type)
                {
                    case WorkplaceType.CraftingWorkplace:
                        SetState(workplace, StateType.ProductionWorkplaceStateType, Frames.Finished(builder, ProductionWorkplace.CreateProductionWorkplace(builder).Value));
                        break;
                    case WorkplaceType.ResearchWorkplace:
                        SetState(workplace, StateType.ResearchWorkplaceStateType, Frames.Finished(builder, ResearchWorkplace.CreateResearchWorkplace(builder).Value));
                        break;
                    case WorkplaceType.LogisticsWorkplace:
                        VectorOffset employees = LogisticsWorkplace.CreateEmployeesVector(builder, new uint[0]);
                        SetState(workplace, StateType.LogisticsWorkplace, Frames.Finished(builder, LogisticsWorkplace.CreateLogisticsWorkplace(builder, employees).Value));
                        break;
                }
                Publish(workplace);
                return workplace;
            }
        }

        /// <summary>
        /// The blueprint's name and case where given, and its grid modules as changed.
        /// </summary>
        void ChangeBlueprint(uint blueprint, string name, ushort? caseModule, Action<List<(ushort Module, sbyte X, sbyte Y, byte Rotation)>> change)
        {
            lock (this)
            {
                BlueprintDefinitionState definition;
                if (!TryGetBlueprint(blueprint, out definition))
                {
                    return;
                }
                var modules = new List<(ushort Module, sbyte X, sbyte Y, byte Rotation)>();
                for (int i = 0; i < definition.GridModulesLength; i++)
                {
                    BlueprintGridModule placed = definition.GridModules(i).Value;
                    modules.Add((placed.ModuleID, placed.PosX, placed.PosY, placed.Rotation));
                }
                change?.Invoke(modules);
                SetState(blueprint, StateType.BlueprintDefinition, BlueprintDefinition(definition.ProductType, name ?? definition.Name, definition.Phase,
                    caseModule ?? definition.CaseModule, modules));
                Publish(blueprint, StateType.BlueprintDefinition);
            }
        }

        /// <summary>
        /// A copy of the blueprint, in design.
        /// </summary>
        public uint DuplicateBlueprint(uint blueprint)
        {
            lock (this)
            {
                BlueprintDefinitionState definition;
                if (!TryGetBlueprint(blueprint, out definition))
                {
                    return 0;
                }
                uint copy = NewEntity();
                foreach (KeyValuePair<ushort, byte[]> state in _entities[blueprint])
                {
                    _entities[copy][state.Key] = state.Value;
                }
                var modules = new List<(ushort Module, sbyte X, sbyte Y, byte Rotation)>();
                for (int i = 0; i < definition.GridModulesLength; i++)
                {
                    BlueprintGridModule placed = definition.GridModules(i).Value;
                    modules.Add((placed.ModuleID, placed.PosX, placed.PosY, placed.Rotation));
                }
                SetState(copy, StateType.BlueprintDefinition, BlueprintDefinition(definition.ProductType, definition.Name, BlueprintDefinitionPhase.DesignPhase, definition.CaseModule, modules));
                Publish(copy);
                return copy;
            }
        }

        public void ChangeBlueprintLook(uint blueprint, sbyte formFactor, sbyte color)
        {
            lock (this)
            {
                if (State(blueprint, StateType.BlueprintDefinition) == null)
                {
                    return;
                }
                var builder = new FlatBufferBuilder(16);
                BlueprintLookState.StartBlueprintLookState(builder);
                BlueprintLookState.AddLook(builder, BlueprintLook.CreateBlueprintLook(builder, formFactor, color));
                SetState(blueprint, StateType.BlueprintLookStateType, Frames.Finished(builder, BlueprintLookState.EndBlueprintLookState(builder).Value));
                Publish(blueprint, StateType.BlueprintLookStateType);
            }
        }

        /// <summary>
        /// The connection slot index of a new slot, as the client sends it, and of a collapsed widget's whole object.
        /// </summary>
        const int NewLogisticsSlot = -1, WholeLogisticsObject = -2;

        /// <summary>
        /// Connects the output of the one slot to the input of the other (replacing the slot's other outputs, adding,
        /// or removing): 1 when done, 0 when Resolve refuses it or it changes nothing (an add onto a link already there, a
        /// remove where there is none). A new slot (or a collapsed object) of an object that takes reservations gets one
        /// for the source's item.
        /// </summary>
        public byte Connect(uint fromEntity, int fromSlot, uint toEntity, int toSlot, LogisticsConnectionMode mode)
        {
            lock (this)
            {
                LogisticsSlotData source;
                bool newSlot;
                if (Resolve(fromEntity, fromSlot, toEntity, ref toSlot, mode, out source, out newSlot) != BatchedConnectionError.None
                    || mode != LogisticsConnectionMode.Replace && source.Outputs.Exists(output => output.Entity == toEntity && output.Slot == toSlot) == (mode == LogisticsConnectionMode.Add))
                {
                    return 0;
                }
                if (mode == LogisticsConnectionMode.Replace)
                {
                    foreach ((uint entity, int slot, uint split) in source.Outputs)
                    {
                        Connect(fromEntity, fromSlot, entity, slot, LogisticsConnectionMode.Remove);
                    }
                }
                Logistics from = LogisticsOf(fromEntity);
                Logistics to = toEntity == fromEntity ? from : LogisticsOf(toEntity);
                source = from.Slots.Find(slot => slot.Slot == fromSlot);
                if (newSlot)
                {
                    to.Slots.Add(new LogisticsSlotData { Type = ReservationFlags.Input, Mask = ReservationFlags.Input, Item = source.Item, Id = source.Id, Slot = toSlot, InputAvailable = true });
                }
                LogisticsSlotData target = to.Slots.Find(slot => slot.Slot == toSlot);
                source.Outputs.RemoveAll(output => output.Entity == toEntity && output.Slot == toSlot);
                target.Inputs.RemoveAll(input => input.Entity == fromEntity && input.Slot == fromSlot);
                if (mode != LogisticsConnectionMode.Remove)
                {
                    source.Outputs.Add((toEntity, toSlot, 1u));
                    target.Inputs.Add((fromEntity, fromSlot));
                }
                SetLogistics(fromEntity, from);
                if (toEntity != fromEntity)
                {
                    SetLogistics(toEntity, to);
                }
                Publish(fromEntity, StateType.LogisticsStateType);
                Publish(toEntity, StateType.LogisticsStateType);
                return 1;
            }
        }

        /// <summary>
        /// Whether the world makes the connection: SameFromAndTo when the source and the target are the same object,
        /// MissingReservationSlot when the source has no reservation slot there, or the target neither has the slot nor
        /// takes a new one (then toSlot becomes the new slot's index).
        /// </summary>
        BatchedConnectionError Resolve(uint fromEntity, int fromSlot, uint toEntity, ref int toSlot, LogisticsConnectionMode mode, out LogisticsSlotData source, out bool newSlot)
        {
            Logistics to = LogisticsOf(toEntity);
            source = LogisticsOf(fromEntity)?.Slots.Find(slot => slot.Slot == fromSlot);
            newSlot = fromEntity != toEntity && source != null && to != null && (toSlot == NewLogisticsSlot || toSlot == WholeLogisticsObject) && mode != LogisticsConnectionMode.Remove && to.ReservationAvailable;
            if (newSlot)
            {
                toSlot = NextLogisticsSlot(to);
            }
            int target = toSlot;
            return fromEntity == toEntity ? BatchedConnectionError.SameFromAndTo
                : source != null && to != null && (newSlot || to.Slots.Exists(slot => slot.Slot == target)) ? BatchedConnectionError.None : BatchedConnectionError.MissingReservationSlot;
        }

        static int NextLogisticsSlot(Logistics logistics)
        {
            return logistics.Slots.Count == 0 ? 0 : logistics.Slots.Max(slot => slot.Slot) + 1;
        }

        /// <summary>
        /// What Connect would do, unchanged: its error, or the two slots it joins and the reservation a new slot gets.
        /// </summary>
        byte[] ConnectionResult(uint fromEntity, int fromSlot, uint toEntity, int toSlot, LogisticsConnectionMode mode)
        {
            lock (this)
            {
                LogisticsSlotData source;
                bool newSlot;
                BatchedConnectionError error = Resolve(fromEntity, fromSlot, toEntity, ref toSlot, mode, out source, out newSlot);
                bool made = error == BatchedConnectionError.None;
                var builder = new FlatBufferBuilder(64);
                BatchedConnectionResults.StartNewReservationsVector(builder, newSlot ? 1 : 0);
                if (newSlot)
                {
                    engineflats.ItemType.CreateItemType(builder, source.Item, source.Id);
                }
                VectorOffset reservations = builder.EndVector();
                VectorOffset fromSlots = BatchedConnectionResults.CreateFromSlotsVector(builder, made ? new[] { fromSlot } : new int[0]);
                VectorOffset toSlots = BatchedConnectionResults.CreateToSlotsVector(builder, made ? new[] { toSlot } : new int[0]);
                return Frames.Finished(builder, BatchedConnectionResults.CreateBatchedConnectionResults(builder, error, reservations, fromSlots, toSlots).Value);
            }
        }

        /// <summary>
        /// Every connection of the slot, both ways, goes.
        /// </summary>
        public byte BreakAllConnections(uint entity, int slotIndex)
        {
            lock (this)
            {
                LogisticsSlotData slot = LogisticsOf(entity)?.Slots.Find(candidate => candidate.Slot == slotIndex);
                if (slot == null)
                {
                    return 0;
                }
                foreach ((uint target, int targetSlot, uint split) in slot.Outputs)
                {
                    Connect(entity, slotIndex, target, targetSlot, LogisticsConnectionMode.Remove);
                }
                foreach ((uint source, int sourceSlot) in slot.Inputs)
                {
                    Connect(source, sourceSlot, entity, slotIndex, LogisticsConnectionMode.Remove);
                }
                return 1;
            }
        }

        /// <summary>
        /// The slot of the entity's logistics as changed: 1 when done, 0 for no such slot.
        /// </summary>
        byte ChangeLogistics(uint entity, int slotIndex, Action<LogisticsSlotData> change)
        {
            lock (this)
            {
                Logistics logistics = LogisticsOf(entity);
                LogisticsSlotData slot = logistics?.Slots.Find(candidate => candidate.Slot == slotIndex);
                if (slot == null)
                {
                    return 0;
                }
                change(slot);
                SetLogistics(entity, logistics);
                Publish(entity, StateType.LogisticsStateType);
                return 1;
            }
        }

        /// <summary>
        /// An object's logistics: which reservation each inventory slot is kept for (-1 none), and its reservations'
        /// slots with their connections.
        /// </summary>
        class Logistics
        {
            public int[] Restrictions = new int[0];
            public bool ReservationAvailable = true;
            public ReservationComponentFlags Flags = ReservationComponentFlags.Push | ReservationComponentFlags.Pull | ReservationComponentFlags.ChangeableByPlayer;
            public List<LogisticsSlotData> Slots = new List<LogisticsSlotData>();
        }

        class LogisticsSlotData
        {
            public ReservationFlags Type;
            public ReservationFlags Mask;
            public ItemTypes Item;
            public uint Id;
            public int Slot;
            public List<(uint Entity, int Slot, uint Split)> Outputs = new List<(uint, int, uint)>();
            public List<(uint Entity, int Slot)> Inputs = new List<(uint, int)>();
            public bool OutputAvailable;
            public bool InputAvailable;
        }

        Logistics LogisticsOf(uint entity)
        {
            ByteBuffer state = State(entity, StateType.LogisticsStateType);
            if (state == null)
            {
                return null;
            }
            var flat = LogisticsState.GetRootAsLogisticsState(state);
            var logistics = new Logistics
            {
                Restrictions = Enumerable.Range(0, flat.InventoryRestrictionsLength).Select(flat.InventoryRestrictions).ToArray(),
                ReservationAvailable = flat.ReservationAvailable,
                Flags = flat.ReservationComponentFlags
            };
            for (int i = 0; i < flat.SlotsLength; i++)
            {
                engineflats.LogisticsSlot slot = flat.Slots(i).Value;
                LogisticsReservation reservation = slot.Reservation.Value;
                var data = new LogisticsSlotData
                {
                    Type = reservation.ReservationType, Mask = reservation.AcceptsReservationMask, Item = reservation.ItemType.Type, Id = reservation.ItemType.Id,
                    Slot = (int)reservation.Slot, OutputAvailable = slot.OutputConnectionAvailable, InputAvailable = slot.InputConnectionAvailable
                };
                for (int j = 0; j < slot.OutputConnectionsLength; j++)
                {
                    OutputConnectionEntity output = slot.OutputConnections(j).Value;
                    data.Outputs.Add((output.ConnectionEntity.EntityId, output.ConnectionEntity.Slot, output.SplitValue));
                }
                for (int j = 0; j < slot.InputConnectionsLength; j++)
                {
                    data.Inputs.Add((slot.InputConnections(j).Value.EntityId, slot.InputConnections(j).Value.Slot));
                }
                logistics.Slots.Add(data);
            }
            return logistics;
        }

        void SetLogistics(uint entity, Logistics logistics)
        {
            var builder = new FlatBufferBuilder(128);
            var slots = new Offset<engineflats.LogisticsSlot>[logistics.Slots.Count];
            for (int i = 0; i < slots.Length; i++)
            {
                LogisticsSlotData slot = logistics.Slots[i];
                engineflats.LogisticsSlot.StartOutputConnectionsVector(builder, slot.Outputs.Count);
                for (int j = slot.Outputs.Count - 1; j >= 0; j--)
                {
                    OutputConnectionEntity.CreateOutputConnectionEntity(builder, slot.Outputs[j].Entity, slot.Outputs[j].Slot, slot.Outputs[j].Split);
                }
                VectorOffset outputs = builder.EndVector();
                engineflats.LogisticsSlot.StartInputConnectionsVector(builder, slot.Inputs.Count);
                for (int j = slot.Inputs.Count - 1; j >= 0; j--)
                {
                    engineflats.ConnectionEntity.CreateConnectionEntity(builder, slot.Inputs[j].Entity, slot.Inputs[j].Slot);
                }
                VectorOffset inputs = builder.EndVector();
                engineflats.LogisticsSlot.StartLogisticsSlot(builder);
                engineflats.LogisticsSlot.AddReservation(builder, LogisticsReservation.CreateLogisticsReservation(builder, slot.Type, slot.Mask, slot.Item, slot.Id, (uint)slot.Slot));
                engineflats.LogisticsSlot.AddOutputConnections(builder, outputs);
                engineflats.LogisticsSlot.AddInputConnections(builder, inputs);
                engineflats.LogisticsSlot.AddOutputConnectionAvailable(builder, slot.OutputAvailable);
                engineflats.LogisticsSlot.AddInputConnectionAvailable(builder, slot.InputAvailable);
                slots[i] = engineflats.LogisticsSlot.EndLogisticsSlot(builder);
            }
            VectorOffset restrictions = LogisticsState.CreateInventoryRestrictionsVector(builder, logistics.Restrictions);
            VectorOffset list = LogisticsState.CreateSlotsVector(builder, slots);
            SetState(entity, StateType.LogisticsStateType, Frames.Finished(builder, LogisticsState.CreateLogisticsState(builder, restrictions, list,
                logistics.ReservationAvailable, logistics.Flags).Value));
        }

        /// <summary>
        /// A notification for the company's players, which they may dismiss.
        /// </summary>
        void Notify(uint company, string text, NotificationType type, uint id, params string[] parameters)
        {
            uint notification = NewEntity();
            var builder = new FlatBufferBuilder(128);
            StringOffset identifier = builder.CreateString(text);
            VectorOffset replacements = NotificationState.CreateReplacementParametersVector(builder, parameters.Select(parameter => builder.CreateString(parameter)).ToArray());
            SetState(notification, StateType.NotificationStateType, Frames.Finished(builder, NotificationState.CreateNotificationState(builder, identifier, replacements, type,
                default(StringOffset), id, NotificationFlags.CanBeDismissed, Time).Value));
            SetState(notification, StateType.PartOfCompanyState, PartOfCompany(company));
            Publish(notification);
        }

        ByteBuffer State(uint entity, StateType type)
        {
            byte[] state;
            return _entities.TryGetValue(entity, out var states) && states.TryGetValue((ushort)type, out state) ? new ByteBuffer(state) : null;
        }

        ushort BuildableOf(uint entity)
        {
            ByteBuffer state = State(entity, StateType.ConstructState);
            return state == null ? (ushort)0 : ConstructState.GetRootAsConstructState(state).BuildableObjectID;
        }

        /// <summary>
        /// The crafter's state, its possible modules from its buildable's CrafterProperties.
        /// </summary>
        byte[] Crafter(uint crafter, ushort module, float startTime, float duration, CrafterMode mode, ushort buildableID)
        {
            var possible = new List<(ushort Module, float Duration)>();
            JsonElement properties;
            if (Data.TryGet("CrafterProperties", buildableID, out properties))
            {
                possible = properties.GetProperty("PossibleModules").EnumerateArray()
                    .Select(entry => (entry.GetProperty("ModuleID").GetUInt16(), entry.GetProperty("Duration").GetSingle())).ToList();
            }
            var builder = new FlatBufferBuilder(64);
            CrafterState.StartPossibleModulesVector(builder, possible.Count);
            for (int i = possible.Count - 1; i >= 0; i--)
            {
                engineflats.ModuleCraftingDuration.CreateModuleCraftingDuration(builder, possible[i].Module, possible[i].Duration, 1);
            }
            VectorOffset modules = builder.EndVector();
            return Frames.Finished(builder, CrafterState.CreateCrafterState(builder, module, startTime, duration, mode, modules).Value);
        }

        static byte[] SamplingStation(float startTime, float duration, SamplingStationMode mode, uint[] allowed, ushort module)
        {
            var builder = new FlatBufferBuilder(32);
            VectorOffset modules = SamplingStationState.CreateAllowedModulesVector(builder, allowed);
            return Frames.Finished(builder, SamplingStationState.CreateSamplingStationState(builder, startTime, duration, mode, modules, module).Value);
        }

        static byte[] BuyPlace(ushort[] orders, float startTime, float interval)
        {
            var builder = new FlatBufferBuilder(64);
            VectorOffset ordered = BuyPlaceState.CreateOrderedMaterialsVector(builder, orders.Select(material => BuyOrderEntry.CreateBuyOrderEntry(builder, material)).ToArray());
            return Frames.Finished(builder, BuyPlaceState.CreateBuyPlaceState(builder, ordered, startTime, interval).Value);
        }

        static byte[] Building(byte index, bool unlocked, uint price)
        {
            var builder = new FlatBufferBuilder(16);
            return Frames.Finished(builder, engineflats.BuildingState.CreateBuildingState(builder, index, unlocked, price).Value);
        }

        /// <summary>
        /// The tiles from which an object is used: those beside its blocked tiles that are not blocked themselves.
        /// </summary>
        static byte[] InteractableTiles(IList<(int X, int Y)> blocked)
        {
            var tiles = new List<(int X, int Y)>();
            foreach ((int x, int y) in blocked)
            {
                foreach ((int X, int Y) tile in new[] { (x, y - 1), (x + 1, y), (x, y + 1), (x - 1, y) })
                {
                    if (!blocked.Contains(tile) && !tiles.Contains(tile))
                    {
                        tiles.Add(tile);
                    }
                }
            }
            var builder = new FlatBufferBuilder(64);
            InteractableTilesState.StartInteractabletilesVector(builder, tiles.Count);
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                engineflats.Coordinate2.CreateCoordinate2(builder, (short)tiles[i].X, (short)tiles[i].Y);
            }
            return Frames.Finished(builder, InteractableTilesState.CreateInteractableTilesState(builder, builder.EndVector()).Value);
        }

        /// <summary>
        /// A state the client only looks for: a table without fields.
        /// </summary>
        static byte[] EmptyTable()
        {
            var builder = new FlatBufferBuilder(16);
            builder.StartObject(0);
            return Frames.Finished(builder, builder.EndObject());
        }

        Dictionary<ushort, uint> StoredData(uint company)
        {
            var stored = new Dictionary<ushort, uint>();
            ByteBuffer state = State(company, StateType.SamplingDataStorageStateType);
            var storage = state == null ? default(SamplingDataStorageState) : SamplingDataStorageState.GetRootAsSamplingDataStorageState(state);
            for (int i = 0; state != null && i < storage.StoredDataLength; i++)
            {
                stored[storage.StoredData(i).Value.DataTypeID] = storage.StoredData(i).Value.Amount;
            }
            return stored;
        }

        void SetStoredData(uint company, Dictionary<ushort, uint> stored)
        {
            var builder = new FlatBufferBuilder(64);
            SamplingDataStorageState.StartStoredDataVector(builder, stored.Count);
            foreach (KeyValuePair<ushort, uint> data in stored.Reverse())
            {
                SamplingDataTypeAmount.CreateSamplingDataTypeAmount(builder, data.Key, data.Value);
            }
            SetState(company, StateType.SamplingDataStorageStateType, Frames.Finished(builder,
                SamplingDataStorageState.CreateSamplingDataStorageState(builder, builder.EndVector()).Value));
            Publish(company, StateType.SamplingDataStorageStateType);
        }

        Dictionary<ushort, List<(ushort DataType, uint Amount)>> ResearchProjects(uint company)
        {
            var projects = new Dictionary<ushort, List<(ushort, uint)>>();
            ByteBuffer state = State(company, StateType.ResearchProjectsStateType);
            var inProgress = state == null ? default(ResearchProjectsState) : ResearchProjectsState.GetRootAsResearchProjectsState(state);
            for (int i = 0; state != null && i < inProgress.ResearchProjectsLength; i++)
            {
                InProgressResearchProject project = inProgress.ResearchProjects(i).Value;
                var remaining = new List<(ushort, uint)>();
                for (int j = 0; j < project.RemainingSamplingDataLength; j++)
                {
                    remaining.Add((project.RemainingSamplingData(j).Value.DataTypeID, project.RemainingSamplingData(j).Value.Amount));
                }
                projects[project.ResearchProjectID] = remaining;
            }
            return projects;
        }

        void SetResearchProjects(uint company, Dictionary<ushort, List<(ushort DataType, uint Amount)>> projects)
        {
            ByteBuffer state = State(company, StateType.ResearchProjectsStateType);
            byte tier = state == null ? (byte)0 : ResearchProjectsState.GetRootAsResearchProjectsState(state).UnlockedTier;
            var builder = new FlatBufferBuilder(128);
            var entries = new List<Offset<InProgressResearchProject>>();
            foreach (KeyValuePair<ushort, List<(ushort DataType, uint Amount)>> project in projects)
            {
                InProgressResearchProject.StartRemainingSamplingDataVector(builder, project.Value.Count);
                for (int i = project.Value.Count - 1; i >= 0; i--)
                {
                    SamplingDataTypeAmount.CreateSamplingDataTypeAmount(builder, project.Value[i].DataType, project.Value[i].Amount);
                }
                entries.Add(InProgressResearchProject.CreateInProgressResearchProject(builder, project.Key, builder.EndVector()));
            }
            VectorOffset list = ResearchProjectsState.CreateResearchProjectsVector(builder, entries.ToArray());
            SetState(company, StateType.ResearchProjectsStateType, Frames.Finished(builder, ResearchProjectsState.CreateResearchProjectsState(builder, list, tier).Value));
            Publish(company, StateType.ResearchProjectsStateType);
        }

        ushort CurrentResearchProject(uint company)
        {
            ByteBuffer state = State(company, StateType.CurrentResearchProjectStateType);
            return state == null ? (ushort)0 : CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(state).CurrentResearchProject;
        }

        void SetCurrentResearchProject(uint company, ushort project)
        {
            var builder = new FlatBufferBuilder(16);
            SetState(company, StateType.CurrentResearchProjectStateType, Frames.Finished(builder, CurrentResearchProjectState.CreateCurrentResearchProjectState(builder, project).Value));
            Publish(company, StateType.CurrentResearchProjectStateType);
        }

        List<ushort> FinishedResearchProjects(uint company)
        {
            ByteBuffer state = State(company, StateType.FinishedResearchProjectsStateType);
            return state == null ? new List<ushort>() : (FinishedResearchProjectsState.GetRootAsFinishedResearchProjectsState(state).GetResearchProjectsArray() ?? new ushort[0]).ToList();
        }

        /// <summary>
        /// An inventory slot as the world changes it.
        /// </summary>
        class Slot
        {
            public byte Flags;
            public (ushort TypeID, ushort Amount)[] Restrictions = new (ushort, ushort)[0];
            public InventorySlotContentType Type;
            public ushort Material;
            public ushort Amount;
            public uint Entity;
        }

        /// <summary>
        /// The entity's inventory slots, or null when it has no inventory.
        /// </summary>
        List<Slot> Slots(uint entity)
        {
            ByteBuffer state = State(entity, StateType.Inventory);
            if (state == null)
            {
                return null;
            }
            var inventory = InventoryState.GetRootAsInventoryState(state);
            var slots = new List<Slot>();
            for (int i = 0; i < inventory.SlotsLength; i++)
            {
                slots.Add(ReadSlot(inventory.Slots(i).Value));
            }
            return slots;
        }

        static Slot ReadSlot(InventorySlot slot)
        {
            var restrictions = new (ushort, ushort)[slot.RestrictionsLength];
            for (int j = 0; j < restrictions.Length; j++)
            {
                restrictions[j] = (slot.Restrictions(j).Value.TypeID, slot.Restrictions(j).Value.Amount);
            }
            return new Slot
            {
                Flags = slot.RestrictionFlags, Restrictions = restrictions, Type = slot.ContentType, Material = slot.ContentMaterialID,
                Amount = slot.ContentMaterialAmount, Entity = slot.ContentEntity
            };
        }

        void SetSlots(uint entity, List<Slot> slots)
        {
            var builder = new FlatBufferBuilder(128);
            var offsets = new Offset<InventorySlot>[slots.Count];
            for (int i = 0; i < slots.Count; i++)
            {
                offsets[i] = WriteSlot(builder, slots[i]);
            }
            VectorOffset list = InventoryState.CreateSlotsVector(builder, offsets);
            SetState(entity, StateType.Inventory, Frames.Finished(builder, InventoryState.CreateInventoryState(builder, list).Value));
            KeepLogisticsSlots(entity, slots);
        }

        /// <summary>
        /// A logistic object's inventory slot that takes in a material is kept for that material's reservation slot from
        /// then on; the object gets one (putting out what it stores) when it has none for the material yet.
        /// </summary>
        void KeepLogisticsSlots(uint entity, List<Slot> slots)
        {
            Logistics logistics = LogisticsOf(entity);
            bool changed = false;
            for (int i = 0; logistics != null && i < Math.Min(slots.Count, logistics.Restrictions.Length); i++)
            {
                if (slots[i].Type != InventorySlotContentType.Material || logistics.Restrictions[i] >= 0)
                {
                    continue;
                }
                LogisticsSlotData reservation = logistics.Slots.Find(slot => slot.Item == ItemTypes.BaseMaterial && slot.Id == slots[i].Material);
                if (reservation == null)
                {
                    const ReservationFlags stored = ReservationFlags.Output | ReservationFlags.Inventory;
                    reservation = new LogisticsSlotData { Type = stored, Mask = stored, Item = ItemTypes.BaseMaterial, Id = slots[i].Material, Slot = NextLogisticsSlot(logistics), OutputAvailable = true };
                    logistics.Slots.Add(reservation);
                }
                logistics.Restrictions[i] = reservation.Slot;
                changed = true;
            }
            if (changed)
            {
                SetLogistics(entity, logistics);
                Publish(entity, StateType.LogisticsStateType);
            }
        }

        static Offset<InventorySlot> WriteSlot(FlatBufferBuilder builder, Slot slot)
        {
            InventorySlot.StartRestrictionsVector(builder, slot.Restrictions.Length);
            for (int j = slot.Restrictions.Length - 1; j >= 0; j--)
            {
                InventorySlotRestriction.CreateInventorySlotRestriction(builder, slot.Restrictions[j].TypeID, slot.Restrictions[j].Amount);
            }
            VectorOffset restrictions = builder.EndVector();
            return InventorySlot.CreateInventorySlot(builder, slot.Flags, restrictions, slot.Type, slot.Material, slot.Amount, slot.Entity);
        }

        static int Count(List<Slot> slots, ushort material)
        {
            return slots.Where(slot => slot.Type == InventorySlotContentType.Material && slot.Material == material).Sum(slot => slot.Amount);
        }

        /// <summary>
        /// Takes the amount of the material from the slots holding it, first to last; emptied slots are empty.
        /// </summary>
        static void Take(List<Slot> slots, ushort material, int amount)
        {
            foreach (Slot slot in slots.Where(slot => slot.Type == InventorySlotContentType.Material && slot.Material == material))
            {
                int taken = Math.Min(amount, slot.Amount);
                slot.Amount -= (ushort)taken;
                amount -= taken;
                if (slot.Amount == 0)
                {
                    slot.Type = InventorySlotContentType.Empty;
                    slot.Material = 0;
                }
            }
        }

        /// <summary>
        /// Puts the amount of the material into the slots, onto its stacks first, then into empty slots, up to its
        /// stack size; what does not fit is lost, and its amount returned.
        /// </summary>
        int Put(List<Slot> slots, ushort material, int amount)
        {
            JsonElement manifest;
            int stack = Data.TryGet("Materials", material, out manifest) ? manifest.GetProperty("StackSize").GetInt32() : ushort.MaxValue;
            foreach (Slot slot in slots.Where(slot => slot.Type == InventorySlotContentType.Material && slot.Material == material)
                .Concat(slots.Where(slot => slot.Type == InventorySlotContentType.Empty)).ToList())
            {
                int put = Math.Min(amount, stack - slot.Amount);
                if (put <= 0)
                {
                    continue;
                }
                slot.Type = InventorySlotContentType.Material;
                slot.Material = material;
                slot.Amount += (ushort)put;
                amount -= put;
            }
            return amount;
        }
    }
}
