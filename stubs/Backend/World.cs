// Stand-in for the game's native backend (DLLInterface): the world the game server keeps, its entities and their states.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using FlatBuffers;
using GalroLio.Backend;

namespace BackendStandIn
{
    /// <summary>
    /// Entities are IDs with one finished flatbuffer per state type; entity 1 is the global object (game time,
    /// tuning factors).
    /// Each player has an entity and a company entity of its own, found again by the player's name. Changes are
    /// sent to every session that is in the game. All members lock the world, as sessions run on several threads.
    /// </summary>
    public partial class World
    {
        public const uint GlobalObject = 1;

        /// <summary>
        /// An empty slot's restriction flags: anything can be put in and taken out.
        /// </summary>
        const byte EmptySlotRestrictions = 1 | 2;

        /// <summary>
        /// The scene of the plot the game is played on (the global object's PlotState).
        /// </summary>
        public const string PlotScene = "Plot01";

        public string Mod { get; private set; }
        public GameData Data { get; private set; }

        /// <summary>
        /// The savegame the backend was started with: the default name to save under.
        /// </summary>
        public string Savegame { get; private set; }

        SortedDictionary<uint, SortedDictionary<ushort, byte[]>> _entities = new SortedDictionary<uint, SortedDictionary<ushort, byte[]>>();
        Dictionary<string, uint> _players = new Dictionary<string, uint>();
        uint _nextID = GlobalObject + 1;
        float _timeBase;
        byte _timescale = 1;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly List<ClientSession> _sessions = new List<ClientSession>();

        public static World Create(string modsFolder, string mod, string savegame)
        {
            var world = new World { Mod = mod ?? GameData.DefaultMod, Savegame = savegame };
            world.Data = GameData.Read(modsFolder, world.Mod);
            world.ReadCompanyData(modsFolder);
            world.SetGameTime();
            world.SetGlobalStartStates(modsFolder);
            var builder = new FlatBufferBuilder(16);
            var factors = engineflats.TuningFactorsState.CreateTuningFactorsState(builder, 1f);
            world.SetState(GlobalObject, StateType.TuningFactorsStateType, Frames.Finished(builder, factors.Value));
            builder.Clear();
            var plot = engineflats.PlotState.CreatePlotState(builder, builder.CreateString(PlotScene));
            world.SetState(GlobalObject, StateType.PlotStateType, Frames.Finished(builder, plot.Value));
            world.SetWorldObjects(modsFolder);
            world.ReadBuildingAreas(modsFolder);
            world._level = Level.Read(modsFolder, world.Mod);
            world.SetLevelStates();
            return world;
        }

        /// <summary>
        /// Reads a savegame written by Save; the game data comes from the saved mod's manifest file.
        /// </summary>
        public static World Load(string modsFolder, string savegame)
        {
            var saved = JsonSerializer.Deserialize<SavedWorld>(Savegames.ReadContent(savegame));
            var world = new World
            {
                Mod = saved.Mod,
                Savegame = savegame,
                _nextID = saved.NextID,
                _timeBase = saved.Time,
                _players = saved.Players,
                _days = saved.Days ?? new Dictionary<uint, SortedDictionary<int, DayFigures>>(),
                _weeks = saved.Weeks ?? new Dictionary<uint, Dictionary<int, int>>()
            };
            world.Data = GameData.Read(modsFolder, world.Mod);
            world._level = Level.Read(modsFolder, world.Mod);
            world.ReadCompanyData(modsFolder);
            world.ReadBuildingAreas(modsFolder);
            foreach (var entity in saved.Entities)
            {
                var states = new SortedDictionary<ushort, byte[]>();
                foreach (var state in entity.Value)
                {
                    states[state.Key] = Convert.FromBase64String(state.Value);
                }
                world._entities[entity.Key] = states;
            }
            return world;
        }

        public bool Save(string name)
        {
            lock (this)
            {
                var saved = new SavedWorld
                {
                    Mod = Mod,
                    Time = Time,
                    NextID = _nextID,
                    Players = _players,
                    Days = _days,
                    Weeks = _weeks,
                    Entities = _entities.ToDictionary(
                        entity => entity.Key,
                        entity => entity.Value.ToDictionary(state => state.Key, state => Convert.ToBase64String(state.Value)))
                };
                byte[] content = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(saved));
                Savegames.Write(name, Time / Data.SecondsPerDay, DateTime.UtcNow, content);
                return true;
            }
        }

        /// <summary>
        /// Seconds of game time: it runs at the timescale since the last change of it.
        /// </summary>
        public float Time
        {
            get
            {
                lock (this)
                {
                    return _timeBase + _timescale * (float)_clock.Elapsed.TotalSeconds;
                }
            }
        }

        public byte[] TimeSync()
        {
            lock (this)
            {
                return Frames.TimeSync(Time, _timescale);
            }
        }

        /// <summary>
        /// 0 pauses, 1 runs, more runs faster; every session in the game gets the new time sync.
        /// </summary>
        public void SetTimescale(byte timescale)
        {
            lock (this)
            {
                _timeBase = Time;
                _clock.Restart();
                _timescale = timescale;
                SetGameTime();
                Publish(TimeSync());
                Publish(GlobalObject, StateType.GameTime);
            }
        }

        /// <summary>
        /// What the time has brought (Tick); when a day has passed since the date was last set, the new date goes to every
        /// session in the game, and the level sees the new day.
        /// </summary>
        public void PassDays()
        {
            lock (this)
            {
                Tick();
                var date = engineflats.GameTimeState.GetRootAsGameTimeState(new ByteBuffer(_entities[GlobalObject][(ushort)StateType.GameTime]));
                if ((uint)(Time / Data.SecondsPerDay) != date.Day)
                {
                    SetGameTime();
                    Publish(GlobalObject, StateType.GameTime);
                    foreach (uint player in _players.Values)
                    {
                        UpdateLevel(CompanyOf(player));
                    }
                }
            }
        }

        public void Attach(ClientSession session)
        {
            lock (this)
            {
                _sessions.Add(session);
            }
        }

        public void Detach(ClientSession session)
        {
            lock (this)
            {
                _sessions.Remove(session);
            }
        }

        /// <summary>
        /// Brings a session into the game: its player (made with a company on first entry) and every entity
        /// go to it after the time sync, then the spawn of its player; the other sessions get the new entities.
        /// </summary>
        public uint Enter(ClientSession session, string playerName)
        {
            lock (this)
            {
                uint player;
                if (!_players.TryGetValue(playerName, out player))
                {
                    uint company = NewEntity();
                    player = NewEntity();
                    _players[playerName] = player;
                    SetCompanyStates(company, playerName);
                    SetPlayerStates(player, company, playerName);
                    StartLevel(company);
                    SetNetWorth(company);
                    Publish(company, player);
                }
                session.Queue(TimeSync());
                session.Queue(Frames.StateSync(_entities));
                session.Queue(Frames.Frame(MessageType.PlayerCharacterSpawnedMessage, BitConverter.GetBytes(player)));
                session.InGame = true;
                return player;
            }
        }

        public uint NewEntity()
        {
            lock (this)
            {
                uint id = _nextID++;
                _entities[id] = new SortedDictionary<ushort, byte[]>();
                return id;
            }
        }

        public void SetState(uint entity, StateType type, byte[] state)
        {
            lock (this)
            {
                _entities[entity][(ushort)type] = state;
            }
        }

        public uint CompanyOf(uint entity)
        {
            lock (this)
            {
                byte[] state;
                if (!_entities.TryGetValue(entity, out var states) || !states.TryGetValue((ushort)StateType.PartOfCompanyState, out state))
                {
                    return 0;
                }
                return engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(new ByteBuffer(state)).CompanyID;
            }
        }

        /// <summary>
        /// Places the buildable at once, as an entity of the builder's company, with the states of its kind.
        /// </summary>
        public uint Build(uint builder, short x, short y, byte rotation, ushort buildableID)
        {
            lock (this)
            {
                uint entity = NewEntity();
                SetState(entity, StateType.TileTransform, TileTransform(x, y, rotation));
                var look = new FlatBufferBuilder(64);
                StringOffset model = look.CreateString(Data.Model(buildableID) ?? string.Empty);
                SetState(entity, StateType.ObjectLook, Frames.Finished(look, engineflats.ObjectLookState.CreateObjectLookState(look, model, true).Value));
                SetState(entity, StateType.Name, NameState(Data.Name(buildableID) ?? string.Empty));
                SetState(entity, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(builder)));
                SetBuiltStates(entity, buildableID);
                Publish(entity);
                return entity;
            }
        }

        public void SetName(uint entity, string name)
        {
            lock (this)
            {
                if (_entities.ContainsKey(entity))
                {
                    SetState(entity, StateType.Name, NameState(name));
                    Publish(entity, StateType.Name);
                }
            }
        }

        public void SetCompany(uint player, engineflats.SetPlayerCompanyMessage company)
        {
            lock (this)
            {
                uint id = CompanyOf(player);
                var builder = new FlatBufferBuilder(64);
                StringOffset name = builder.CreateString(company.Name ?? string.Empty);
                var state = engineflats.CompanyState.CreateCompanyState(builder, name, company.Logo, company.LogoBGShape, company.LogoColor,
                    company.LogoBGColor, company.TextColor);
                SetState(id, StateType.Company, Frames.Finished(builder, state.Value));
                Publish(id, StateType.Company);
            }
        }

        public void SetCharacterLook(uint player, engineflats.SetPlayerCharacterLookMessage look)
        {
            lock (this)
            {
                if (!_characters.Characters.ContainsKey(look.CharacterType))
                {
                    return;
                }
                SetState(player, StateType.CharacterLook, CharacterLook(look.CharacterType, look.GetCharacterLookPartsArray() ?? new ushort[0],
                    look.SkinColor, look.HairColor, look.ColorPalette));
                Publish(player, StateType.CharacterLook);
            }
        }

        /// <summary>
        /// A new blueprint of the product type for the player's company: unnamed, in design, its first case, an empty
        /// grid, at the market's price.
        /// </summary>
        public uint NewBlueprint(uint player, ushort productType)
        {
            lock (this)
            {
                uint entity = NewEntity();
                SetState(entity, StateType.BlueprintDefinition, BlueprintDefinition(productType, string.Empty, engineflats.BlueprintDefinitionPhase.DesignPhase, Data.FirstCase(productType),
                    new (ushort, sbyte, sbyte, byte)[0]));
                var builder = new FlatBufferBuilder(16);
                SetState(entity, StateType.ProductMarketPriceStateType, Frames.Finished(builder, engineflats.ProductMarketPriceState.CreateProductMarketPriceState(builder, 1f).Value));
                SetState(entity, StateType.PartOfCompanyState, PartOfCompany(CompanyOf(player)));
                Publish(entity);
                return entity;
            }
        }

        /// <summary>
        /// Puts the module on the blueprint's grid where asked.
        /// </summary>
        public void PlaceBlueprintModule(uint blueprint, engineflats.BlueprintGridModule module)
        {
            lock (this)
            {
                engineflats.BlueprintDefinitionState definition;
                if (!TryGetBlueprint(blueprint, out definition))
                {
                    return;
                }
                var modules = new List<(ushort, sbyte, sbyte, byte)>();
                for (int i = 0; i < definition.GridModulesLength; i++)
                {
                    engineflats.BlueprintGridModule placed = definition.GridModules(i).Value;
                    modules.Add((placed.ModuleID, placed.PosX, placed.PosY, placed.Rotation));
                }
                modules.Add((module.ModuleID, module.PosX, module.PosY, module.Rotation));
                SetState(blueprint, StateType.BlueprintDefinition, BlueprintDefinition(definition.ProductType, definition.Name, definition.Phase, definition.CaseModule, modules));
                Publish(blueprint, StateType.BlueprintDefinition);
            }
        }

        /// <summary>
        /// 1 when the blueprint's grid takes the module where asked, placed anew or (moved) its module of that index
        /// moved there, 0 otherwise.
        /// </summary>
        public byte CanPlaceBlueprintModule(uint blueprint, engineflats.BlueprintGridModule module, bool moved)
        {
            lock (this)
            {
                engineflats.BlueprintDefinitionState definition;
                if (!TryGetBlueprint(blueprint, out definition) || (moved && module.ModuleID >= definition.GridModulesLength))
                {
                    return 0;
                }
                ushort moduleID = moved ? definition.GridModules(module.ModuleID).Value.ModuleID : module.ModuleID;
                List<(ushort Module, sbyte X, sbyte Y, byte Rotation)> modules = GridModules(definition);
                if (moved)
                {
                    modules.RemoveAt(module.ModuleID);
                }
                modules.Add((moduleID, module.PosX, module.PosY, module.Rotation));
                return (byte)(GridFits(definition.ProductType, modules) ? 1 : 0);
            }
        }

        /// <summary>
        /// Whether the modules' cells (their GridDimensions, rotated) are all on the product type's grid fields, no cell
        /// taken twice.
        /// </summary>
        bool GridFits(ushort productType, List<(ushort Module, sbyte X, sbyte Y, byte Rotation)> modules)
        {
            JsonElement product;
            if (!Data.TryGet("ProductTypes", productType, out product))
            {
                return false;
            }
            List<(int X, int Y)> free = Turned(product.GetProperty("GridFields"), 0, 0, 0);
            return modules.All(placed => Data.TryGet("Modules", placed.Module, out JsonElement module)
                && Turned(module.GetProperty("GridDimensions"), placed.X, placed.Y, placed.Rotation).All(free.Remove));
        }

        static List<(ushort Module, sbyte X, sbyte Y, byte Rotation)> GridModules(engineflats.BlueprintDefinitionState definition)
        {
            return Enumerable.Range(0, definition.GridModulesLength).Select(i => definition.GridModules(i).Value)
                .Select(placed => (placed.ModuleID, placed.PosX, placed.PosY, placed.Rotation)).ToList();
        }

        /// <summary>
        /// Moves the blueprint to its next phase (design, production, archived): 0 when done, 2 when it is in the last;
        /// one in design stays there with 6 when its grid does not fit, 3 without a name, 1 when a mandatory feature of
        /// its product type is missing (the designer's codes). One that goes to production is released then (its market
        /// data).
        /// </summary>
        public byte AdvanceBlueprint(uint blueprint)
        {
            lock (this)
            {
                engineflats.BlueprintDefinitionState definition;
                if (!TryGetBlueprint(blueprint, out definition) || definition.Phase == engineflats.BlueprintDefinitionPhase.ArchivedPhase)
                {
                    return 2;
                }
                List<(ushort Module, sbyte X, sbyte Y, byte Rotation)> modules = GridModules(definition);
                if (definition.Phase == engineflats.BlueprintDefinitionPhase.DesignPhase)
                {
                    if (!GridFits(definition.ProductType, modules))
                    {
                        return 6;
                    }
                    if (string.IsNullOrEmpty(definition.Name))
                    {
                        return 3;
                    }
                    JsonElement product;
                    Data.TryGet("ProductTypes", definition.ProductType, out product);
                    var features = Enumerable.Range(0, definition.FeaturesLength).Select(i => definition.Features(i).Value)
                        .Where(feature => feature.Value > 0).Select(feature => feature.FeatureID);
                    if (product.GetProperty("MandatoryFeatures").EnumerateArray().Any(mandatory => !features.Contains(mandatory.GetUInt16())))
                    {
                        return 1;
                    }
                }
                SetState(blueprint, StateType.BlueprintDefinition, BlueprintDefinition(definition.ProductType, definition.Name, definition.Phase + 1, definition.CaseModule, modules));
                Publish(blueprint, StateType.BlueprintDefinition);
                if (definition.Phase == engineflats.BlueprintDefinitionPhase.DesignPhase)
                {
                    SetMarketData(blueprint, 0, 0, Time, 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// The assembly station's blueprint becomes the one chosen; its mode stays, and its time while it assembles (an
        /// idle station holds one product's time).
        /// </summary>
        public void SelectAssemblyBlueprint(uint station, uint blueprint)
        {
            lock (this)
            {
                byte[] state;
                if (!_entities.TryGetValue(station, out var states) || !states.TryGetValue((ushort)StateType.Assembly, out state))
                {
                    return;
                }
                var assembly = engineflats.AssemblyState.GetRootAsAssemblyState(new ByteBuffer(state));
                var builder = new FlatBufferBuilder(32);
                SetState(station, StateType.Assembly, Frames.Finished(builder,
                    engineflats.AssemblyState.CreateAssemblyState(builder, assembly.StartTime,
                    assembly.CurrentMode == engineflats.AssemblyMode.Idle ? AssemblyTime(blueprint) : assembly.Duration, blueprint, assembly.CurrentMode).Value));
                Publish(station, StateType.Assembly);
            }
        }

        bool TryGetBlueprint(uint blueprint, out engineflats.BlueprintDefinitionState definition)
        {
            byte[] state;
            definition = default(engineflats.BlueprintDefinitionState);
            if (!_entities.TryGetValue(blueprint, out var states) || !states.TryGetValue((ushort)StateType.BlueprintDefinition, out state))
            {
                return false;
            }
            definition = engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(new ByteBuffer(state));
            return true;
        }

        /// <summary>
        /// A blueprint's definition; its features are the sums of those its case and its grid's modules give.
        /// </summary>
        byte[] BlueprintDefinition(ushort productType, string name, engineflats.BlueprintDefinitionPhase phase, ushort caseModule,
            IList<(ushort Module, sbyte X, sbyte Y, byte Rotation)> modules)
        {
            var builder = new FlatBufferBuilder(64);
            StringOffset text = builder.CreateString(name ?? string.Empty);
            engineflats.BlueprintDefinitionState.StartGridModulesVector(builder, modules.Count);
            for (int i = modules.Count - 1; i >= 0; i--)
            {
                engineflats.BlueprintGridModule.CreateBlueprintGridModule(builder, modules[i].Module, modules[i].X, modules[i].Y, modules[i].Rotation);
            }
            VectorOffset grid = builder.EndVector();
            var features = new SortedDictionary<ushort, int>();
            foreach (ushort module in modules.Select(placed => placed.Module).Prepend(caseModule))
            {
                JsonElement manifest;
                if (Data.TryGet("Modules", module, out manifest))
                {
                    foreach (JsonElement feature in manifest.GetProperty("Features").EnumerateArray())
                    {
                        ushort id = feature.GetProperty("FeatureID").GetUInt16();
                        features[id] = (features.TryGetValue(id, out int sum) ? sum : 0) + feature.GetProperty("Value").GetInt32();
                    }
                }
            }
            engineflats.BlueprintDefinitionState.StartFeaturesVector(builder, features.Count);
            foreach (KeyValuePair<ushort, int> feature in features.Reverse())
            {
                engineflats.FeatureValue.CreateFeatureValue(builder, feature.Key, (sbyte)Math.Clamp(feature.Value, sbyte.MinValue, sbyte.MaxValue));
            }
            VectorOffset values = builder.EndVector();
            return Frames.Finished(builder, engineflats.BlueprintDefinitionState.CreateBlueprintDefinitionState(builder, productType, text, phase, grid, caseModule, values).Value);
        }

        /// <summary>
        /// Sends the entities' states to every session in the game.
        /// </summary>
        public void Publish(params uint[] entities)
        {
            Publish(Frames.StateSync(entities.Select(id => new KeyValuePair<uint, SortedDictionary<ushort, byte[]>>(id, _entities[id]))));
        }

        /// <summary>
        /// Sends one changed state of an entity to every session in the game.
        /// </summary>
        public void Publish(uint entity, StateType type)
        {
            var states = new SortedDictionary<ushort, byte[]> { [(ushort)type] = _entities[entity][(ushort)type] };
            Publish(Frames.StateSync(new[] { new KeyValuePair<uint, SortedDictionary<ushort, byte[]>>(entity, states) }));
        }

        void Publish(byte[] frame)
        {
            foreach (ClientSession session in _sessions)
            {
                if (session.InGame)
                {
                    session.Queue(frame);
                }
            }
        }

        void SetGameTime()
        {
            if (!_entities.ContainsKey(GlobalObject))
            {
                _entities[GlobalObject] = new SortedDictionary<ushort, byte[]>();
            }
            float time = Time;
            uint day = (uint)(time / Data.SecondsPerDay);
            var builder = new FlatBufferBuilder(32);
            var gameTime = engineflats.GameTimeState.CreateGameTimeState(builder, day, Data.SecondsPerDay, day * Data.SecondsPerDay);
            SetState(GlobalObject, StateType.GameTime, Frames.Finished(builder, gameTime.Value));
        }

        void SetCompanyStates(uint company, string playerName)
        {
            var builder = new FlatBufferBuilder(64);
            StringOffset name = builder.CreateString(playerName);
            SetState(company, StateType.Company, Frames.Finished(builder, engineflats.CompanyState.CreateCompanyState(builder, name).Value));
            builder.Clear();
            SetState(company, StateType.Account, Frames.Finished(builder, engineflats.AccountState.CreateAccountState(builder, Data.StartingCapital).Value));
            builder.Clear();
            VectorOffset buildables = engineflats.ConstructionPossibilitiesState.CreatePossibleBuildablesVector(builder, Data.Buildables);
            var possibilities = engineflats.ConstructionPossibilitiesState.CreateConstructionPossibilitiesState(builder, buildables);
            SetState(company, StateType.ConstructionPossibilitiesStateType, Frames.Finished(builder, possibilities.Value));
            // No research yet: no data stored, no project chosen.
            builder.Clear();
            engineflats.SamplingDataStorageState.StartSamplingDataStorageState(builder);
            SetState(company, StateType.SamplingDataStorageStateType, Frames.Finished(builder, engineflats.SamplingDataStorageState.EndSamplingDataStorageState(builder).Value));
            builder.Clear();
            engineflats.CurrentResearchProjectState.StartCurrentResearchProjectState(builder);
            SetState(company, StateType.CurrentResearchProjectStateType, Frames.Finished(builder, engineflats.CurrentResearchProjectState.EndCurrentResearchProjectState(builder).Value));
            SetCompanyStartStates(company);
        }

        void SetPlayerStates(uint player, uint company, string name)
        {
            SetState(player, StateType.PartOfCompanyState, PartOfCompany(company));
            SetState(player, StateType.Name, NameState(name));
            SetState(player, StateType.Movable, Movable(0f, 0f));
            // Idle, with nothing in hand.
            var builder = new FlatBufferBuilder(64);
            SetState(player, StateType.Activity, Frames.Finished(builder, engineflats.ActivityState.CreateActivityState(builder, engineflats.ActivityCategory.Idle).Value));
            builder.Clear();
            var hand = engineflats.InventorySlot.CreateInventorySlot(builder, EmptySlotRestrictions);
            SetState(player, StateType.PlayerHandState, Frames.Finished(builder, engineflats.PlayerHandState.CreatePlayerHandState(builder, hand).Value));
            SetState(player, StateType.CharacterLook, CharacterLook(0, new ushort[0], 0, 0, 0));
            SetPlayerStartStates(player);
        }

        static byte[] PartOfCompany(uint company)
        {
            var builder = new FlatBufferBuilder(16);
            return Frames.Finished(builder, engineflats.PartOfCompanyState.CreatePartOfCompanyState(builder, company).Value);
        }

        static byte[] NameState(string name)
        {
            var builder = new FlatBufferBuilder(64);
            StringOffset text = builder.CreateString(name);
            return Frames.Finished(builder, engineflats.NameState.CreateNameState(builder, text).Value);
        }

        static byte[] TileTransform(short x, short y, byte rotation)
        {
            var builder = new FlatBufferBuilder(32);
            engineflats.TileTransformState.StartTileTransformState(builder);
            engineflats.TileTransformState.AddPosition(builder, engineflats.Coordinate2.CreateCoordinate2(builder, x, y));
            engineflats.TileTransformState.AddRotation(builder, rotation);
            return Frames.Finished(builder, engineflats.TileTransformState.EndTileTransformState(builder).Value);
        }

        /// <summary>
        /// Standing still at the position.
        /// </summary>
        static byte[] Movable(float x, float y)
        {
            var builder = new FlatBufferBuilder(32);
            engineflats.MovableState.StartMovableState(builder);
            engineflats.MovableState.AddPosition(builder, engineflats.Vector2.CreateVector2(builder, x, y));
            engineflats.MovableState.AddVelocity(builder, engineflats.Vector2.CreateVector2(builder, 0f, 0f));
            return Frames.Finished(builder, engineflats.MovableState.EndMovableState(builder).Value);
        }

        static byte[] CharacterLook(byte characterType, ushort[] parts, byte skinColor, byte hairColor, byte colorPalette, bool visible = true)
        {
            var builder = new FlatBufferBuilder(64);
            VectorOffset partsOffset = engineflats.CharacterLookState.CreateCharacterLookPartsVector(builder, parts);
            var look = engineflats.CharacterLookState.CreateCharacterLookState(builder, characterType, partsOffset, skinColor, hairColor, colorPalette, visible);
            return Frames.Finished(builder, look.Value);
        }

        /// <summary>
        /// The savegame's content after its header line, as JSON.
        /// </summary>
        class SavedWorld
        {
            public string Mod { get; set; }
            public float Time { get; set; }
            public uint NextID { get; set; }
            public Dictionary<string, uint> Players { get; set; }
            public Dictionary<uint, SortedDictionary<int, DayFigures>> Days { get; set; }
            public Dictionary<uint, Dictionary<int, int>> Weeks { get; set; }
            public Dictionary<uint, Dictionary<ushort, string>> Entities { get; set; }
        }
    }
}
