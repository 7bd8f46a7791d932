// Stand-in for the game's native backend (DLLInterface): what the world holds for the companies and their players, and
// the player's messages about them (walking, chat, pet, employees, inventories and hand).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlatBuffers;
using GalroLio.Backend;
using GalroLio.GoodCompanion;
using engineflats;

namespace BackendStandIn
{
    /// <summary>
    /// A new company gets what its panels read (research, success tokens, applicants), a new player an inventory and
    /// a pet; the world starts with the handbook and the interface open. Each message is applied at once and the
    /// changed states (or the event) go to the sessions: a walk ends where it goes at once, as nothing is simulated.
    /// </summary>
    public partial class World
    {
        /// <summary>
        /// The slots a player carries, and a pet.
        /// </summary>
        const int PlayerInventorySlots = 8;
        const int PetInventorySlots = 4;

        /// <summary>
        /// Tiles per second a player walks.
        /// </summary>
        const float WalkSpeed = 3.6f;

        /// <summary>
        /// The people applying at a new company; each looks like one of the game's characters (CharacterData.json).
        /// </summary>
        static readonly string[] ApplicantNames = { "Alex Berger", "Sam Novak", "Robin Meyer" };

        /// <summary>
        /// A slot's restriction flags, as the client reads them.
        /// </summary>
        const byte CanTake = 1, CanPut = 2, HasToBeMaterial = 4, HasToBeEntity = 8;

        GameDataManifest _manifest;
        List<SuccessTokenDataManifest.SuccessTokenManifest> _successTokens = new List<SuccessTokenDataManifest.SuccessTokenManifest>();
        CharacterDataManifest _characters;

        /// <summary>
        /// The mod's game data and success tokens, and the game's characters, as the game reads them (a mod without a
        /// success token file has none).
        /// </summary>
        void ReadCompanyData(string modsFolder)
        {
            _manifest = GameDataManifest.Deserialize(Data.Json);
            _characters = CharacterDataManifest.LoadJSON(Path.Combine(modsFolder, "..", "manifest", "CharacterData.json"));
            string tokens = Path.Combine(modsFolder, Mod.Split('/')[0], "successtokens", "successtokens.json");
            if (File.Exists(tokens))
            {
                _successTokens = SuccessTokenDataManifest.Deserialize(File.ReadAllText(tokens)).SuccessTokens;
            }
        }

        /// <summary>
        /// The handbook with every page of the mod's handbook unlocked, and every section of the interface.
        /// </summary>
        void SetGlobalStartStates(string modsFolder)
        {
            string handbook = Path.Combine(modsFolder, Mod.Split('/')[0], "goodcompanion", "goodcompanion.json");
            int pages = File.Exists(handbook) ? GoodCompanionData.Deserialize(File.ReadAllText(handbook)).Pages.Length : 0;
            var builder = new FlatBufferBuilder(32);
            byte[] unlocked = Enumerable.Range(0, pages).Select(page => (byte)page).ToArray();
            SetState(GlobalObject, StateType.HandbookStateType, Frames.Finished(builder, ByteArray.CreateByteArray(builder, ByteArray.CreateBytesVector(builder, unlocked)).Value));
            builder.Clear();
            const byte everySection = 1 | 2 | 4 | 8 | 16 | 32;
            SetState(GlobalObject, StateType.UIGatingStateType, Frames.Finished(builder, ByteMessage.CreateByteMessage(builder, everySection).Value));
        }

        /// <summary>
        /// A new company's research projects (those needing no other project, all of their research data to go), hidden
        /// ones (those the game data hides), no finished ones, its success tokens (one per part, none awarded yet) and
        /// its applicants.
        /// </summary>
        void SetCompanyStartStates(uint company)
        {
            SetResearchProjects(company, _manifest.DevelopmentProjects.Where(project => project.Value.RequiredProjects.Length == 0)
                .ToDictionary(project => (ushort)project.Key, project => project.Value.RequiredData.Select(data => (data.DataTypeID, data.Amount)).ToList()));
            var builder = new FlatBufferBuilder(64);
            ushort[] hidden = _manifest.DevelopmentProjects.Where(project => project.Value.IsHidden).Select(project => (ushort)project.Key).ToArray();
            SetState(company, StateType.HiddenResearchStateType, Frames.Finished(builder,
                HiddenResearchState.CreateHiddenResearchState(builder, HiddenResearchState.CreateHiddenResearchProjectsVector(builder, hidden)).Value));
            builder.Clear();
            SetState(company, StateType.FinishedResearchProjectsStateType, Frames.Finished(builder,
                FinishedResearchProjectsState.CreateFinishedResearchProjectsState(builder, FinishedResearchProjectsState.CreateResearchProjectsVector(builder, new ushort[0])).Value));
            var made = new List<uint>();
            foreach (SuccessTokenDataManifest.SuccessTokenManifest token in _successTokens)
            {
                for (int part = 0; part < token.Points.Length; part++)
                {
                    uint entity = NewEntity();
                    string identifier = token.Points.Length > 1 ? token.Identifier + "_" + part : token.Identifier;
                    builder.Clear();
                    SetState(entity, StateType.SuccessTokenStateType, Frames.Finished(builder,
                        SuccessTokenState.CreateSuccessTokenState(builder, builder.CreateString(identifier), (byte)token.Points[part]).Value));
                    builder.Clear();
                    SetState(entity, StateType.SuccessTokenProgressStateType, Frames.Finished(builder, SuccessTokenProgressState.CreateSuccessTokenProgressState(builder).Value));
                    SetState(entity, StateType.PartOfCompanyState, PartOfCompany(company));
                    made.Add(entity);
                }
            }
            for (int i = 0; i < ApplicantNames.Length; i++)
            {
                uint entity = NewEntity();
                builder.Clear();
                SetState(entity, StateType.ApplicantStateType, Frames.Finished(builder, ApplicantState.CreateApplicantState(builder,
                    (ushort)_manifest.TuningValues.EmployeeHirePrice, (ushort)_manifest.TuningValues.EmployeeWage, Time).Value));
                SetState(entity, StateType.Name, NameState(ApplicantNames[i]));
                SetState(entity, StateType.CharacterLook, ApplicantLook(i, false));
                SetState(entity, StateType.PartOfCompanyState, PartOfCompany(company));
                made.Add(entity);
            }
            Publish(made.ToArray());
        }

        /// <summary>
        /// The n-th applicant's look: the n-th of the characters, for each of its look slots the n-th part that fits,
        /// the n-th skin tone, hair colour and palette (each counted round); not seen in the world until hired.
        /// </summary>
        byte[] ApplicantLook(int n, bool visible)
        {
            int[] types = _characters.Characters.Keys.OrderBy(type => type).ToArray();
            int type = types[n % types.Length];
            ushort[] parts = _characters.CharacterLookParts.Where(part => part.Value.CharacterType == type).OrderBy(part => part.Key)
                .GroupBy(part => part.Value.LookSlot).Select(slot => (ushort)slot.ElementAt(n % slot.Count()).Key).ToArray();
            return CharacterLook((byte)type, parts, (byte)(n % _characters.NumSkinTones), (byte)(n % _characters.NumHairColors), (byte)(n % _characters.NumColorPalettes), visible);
        }

        /// <summary>
        /// A new player's empty inventory and the pet it owns; the pet has only its name until the player says what pet
        /// it is (SetPet).
        /// </summary>
        void SetPlayerStartStates(uint player)
        {
            SetSlots(player, Enumerable.Range(0, PlayerInventorySlots).Select(i => new Slot { Flags = EmptySlotRestrictions }).ToList());
            uint pet = NewEntity();
            SetState(pet, StateType.Name, NameState(string.Empty));
            var builder = new FlatBufferBuilder(16);
            SetState(player, StateType.PetOwnerStateType, Frames.Finished(builder, PetOwnerState.CreatePetOwnerState(builder, pet).Value));
            Publish(pet);
        }

        /// <summary>
        /// The company's net worth as the world keeps it: its balance, its materials (in the inventories of its objects
        /// and players) at the market's stack price, and its built objects at their price; it holds no products or
        /// research of worth. The day's figures keep its parts.
        /// </summary>
        void SetNetWorth(uint company)
        {
            float materials = 0f, machines = 0f;
            foreach (uint entity in _entities.Keys.Where(entity => CompanyOf(entity) == company).ToList())
            {
                machines += Data.Price(BuildableOf(entity));
                foreach (Slot slot in (Slots(entity) ?? new List<Slot>()).Where(slot => slot.Type == InventorySlotContentType.Material))
                {
                    materials += slot.Amount * (float)_manifest.Materials[slot.Material].StackBuyPrice / _manifest.Materials[slot.Material].StackSize;
                }
            }
            var account = AccountState.GetRootAsAccountState(State(company, StateType.Account));
            DayFigures today = Today(company);
            (today.Account, today.Materials, today.Machines) = (account.Balance, (long)materials, (long)machines);
            var builder = new FlatBufferBuilder(32);
            SetState(company, StateType.NetWorthStateType, Frames.Finished(builder, NetWorthState.CreateNetWorthState(builder, account.Balance, materials, 0f, machines).Value));
        }

        /// <summary>
        /// The player's messages about itself, its pet and its company's employees; false for the others.
        /// </summary>
        public bool ApplyCompany(ClientSession session, uint player, MessageType type, ByteBuffer message)
        {
            switch (type)
            {
                case MessageType.MovementChangeMessage:
                    {
                        var move = MovementChangeMessage.GetRootAsMovementChangeMessage(message);
                        ChangeMovement(player, move.Time, move.X, move.Y);
                    }
                    return true;
                case MessageType.WalkToPositionMessage:
                    {
                        engineflats.Coordinate2 target = WalkToPositionMessage.GetRootAsWalkToPositionMessage(message).Target.Value;
                        WalkTo(player, target.X, target.Y);
                    }
                    return true;
                case MessageType.WalkToInteractableMessage:
                    {
                        var walk = UIntAndByteMessage.GetRootAsUIntAndByteMessage(message);
                        WalkToInteractable(session, player, walk.UintData, walk.ByteData);
                    }
                    return true;
                case MessageType.ChatMessage:
                    Chat(player, chatflats.SendChatMessage.GetRootAsSendChatMessage(message).Message);
                    return true;
                case MessageType.SetPlayerPetStateMessage:
                    SetPet(player, PetState.GetRootAsPetState(message));
                    return true;
                case MessageType.FireEmployeeMessage:
                    Fire(message.GetUint(message.Position));
                    return true;
                case MessageType.SetAIWorkplaceMessage:
                    {
                        var assign = UIntPairMessage.GetRootAsUIntPairMessage(message);
                        SetWorkplace(assign.First, assign.Second);
                    }
                    return true;
                case MessageType.PutDownMessage:
                    {
                        var putDown = ObjectWithTileTransform.GetRootAsObjectWithTileTransform(message);
                        engineflats.Coordinate2 tile = putDown.TilePos.Value;
                        PutDown(player, putDown.ObjectID, tile.X, tile.Y, putDown.Rotation);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The answers to the player's requests about its company and its hand; null for the other request types.
        /// </summary>
        public byte[] AnswerCompany(uint player, RequestType type, ByteBuffer request)
        {
            switch (type)
            {
                case RequestType.HireEmployeeRequest:
                    {
                        var builder = new FlatBufferBuilder(16);
                        return Frames.Finished(builder, UIntMessage.CreateUIntMessage(builder, Hire(player, request.GetUint(request.Position))).Value);
                    }
                case RequestType.InventoryAutoTransferRequest:
                    {
                        var transfer = InventoryAutoTransferRequest.GetRootAsInventoryAutoTransferRequest(request);
                        ushort moved = AutoTransfer(transfer.FromEntityID, transfer.GetToEntitiesArray() ?? new uint[0], transfer.FromSlot, transfer.Amount);
                        var builder = new FlatBufferBuilder(16);
                        return Frames.Finished(builder, InventoryTransferAnswer.CreateInventoryTransferAnswer(builder, moved).Value);
                    }
                case RequestType.PutIntoHandSlotRequest:
                case RequestType.TakeFromHandSlotRequest:
                case RequestType.SwapWithHandSlotRequest:
                    {
                        var transfer = HandSlotTransferMessage.GetRootAsHandSlotTransferMessage(request);
                        return new byte[] { HandTransfer(player, type, transfer.InventoryEntity, transfer.Slot, transfer.Amount) };
                    }
            }
            return null;
        }

        /// <summary>
        /// Where the entity stands (its movable state) at the given time.
        /// </summary>
        (float X, float Y) PositionAt(uint entity, float time)
        {
            ByteBuffer state = State(entity, StateType.Movable);
            if (state == null)
            {
                return (0f, 0f);
            }
            var movable = MovableState.GetRootAsMovableState(state);
            engineflats.Vector2 position = movable.Position.Value;
            engineflats.Vector2 velocity = movable.Velocity.Value;
            float elapsed = time - movable.AtTime;
            return (position.X + velocity.X * elapsed, position.Y + velocity.Y * elapsed);
        }

        static byte[] Movable(float time, float x, float y, float velocityX, float velocityY)
        {
            var builder = new FlatBufferBuilder(32);
            MovableState.StartMovableState(builder);
            MovableState.AddAtTime(builder, time);
            MovableState.AddPosition(builder, engineflats.Vector2.CreateVector2(builder, x, y));
            MovableState.AddVelocity(builder, engineflats.Vector2.CreateVector2(builder, velocityX, velocityY));
            return Frames.Finished(builder, MovableState.EndMovableState(builder).Value);
        }

        /// <summary>
        /// From the time the client gives, the player walks in the direction (or stands, for 0,0) from where it is then.
        /// </summary>
        public void ChangeMovement(uint player, float time, sbyte x, sbyte y)
        {
            lock (this)
            {
                (float X, float Y) position = PositionAt(player, time);
                float length = (float)Math.Sqrt(x * x + y * y);
                float speed = length > 0f ? WalkSpeed / length : 0f;
                SetState(player, StateType.Movable, Movable(time, position.X, position.Y, x * speed, y * speed));
                Publish(player, StateType.Movable);
            }
        }

        /// <summary>
        /// The player stands at once in the middle of the tile.
        /// </summary>
        public void WalkTo(uint player, short x, short y)
        {
            lock (this)
            {
                SetState(player, StateType.Movable, Movable(Time, x + 0.5f, y + 0.5f, 0f, 0f));
                Publish(player, StateType.Movable);
            }
        }

        /// <summary>
        /// The player stands at once on the object's tile, and the session is told to interact with it as asked; at a
        /// crafter, its crafting capabilities count that crafter's output.
        /// </summary>
        public void WalkToInteractable(ClientSession session, uint player, uint target, byte interaction)
        {
            lock (this)
            {
                ByteBuffer state = State(target, StateType.TileTransform);
                if (state == null)
                {
                    return;
                }
                engineflats.Coordinate2 tile = TileTransformState.GetRootAsTileTransformState(state).Position.Value;
                WalkTo(player, tile.X, tile.Y);
                if (State(target, StateType.Crafter) != null)
                {
                    _crafters[player] = target;
                    SetCraftingCapabilities(player);
                }
                var builder = new FlatBufferBuilder(16);
                session.Queue(Event(EventType.OpenInteractable, Frames.Finished(builder, UIntAndByteMessage.CreateUIntAndByteMessage(builder, target, interaction).Value)));
            }
        }

        static byte[] Event(EventType type, byte[] content)
        {
            byte[] message = new byte[2 + content.Length];
            BitConverter.TryWriteBytes(new Span<byte>(message, 0, 2), (ushort)type);
            Array.Copy(content, 0, message, 2, content.Length);
            return Frames.Frame(MessageType.EventMessage, message);
        }

        /// <summary>
        /// Every session in the game gets the player's chat message.
        /// </summary>
        public void Chat(uint player, string message)
        {
            lock (this)
            {
                var builder = new FlatBufferBuilder(64);
                StringOffset text = builder.CreateString(message ?? string.Empty);
                Publish(Event(EventType.ChatMessage, Frames.Finished(builder, chatflats.ChatMessage.CreateChatMessage(builder, Time, player, text).Value)));
            }
        }

        /// <summary>
        /// The player's pet becomes what the player says (an empty asset keeps the pet's); the first time it appears
        /// beside the player, with an empty inventory.
        /// </summary>
        public void SetPet(uint player, PetState pet)
        {
            lock (this)
            {
                ByteBuffer owner = State(player, StateType.PetOwnerStateType);
                if (owner == null)
                {
                    return;
                }
                uint entity = PetOwnerState.GetRootAsPetOwnerState(owner).PetEntity;
                string asset = pet.AssetName;
                ByteBuffer old = State(entity, StateType.PetStateType);
                if (old != null)
                {
                    asset = string.IsNullOrEmpty(asset) ? PetState.GetRootAsPetState(old).AssetName : asset;
                }
                else
                {
                    (float X, float Y) position = PositionAt(player, Time);
                    SetState(entity, StateType.Movable, Movable(Time, position.X - 1f, position.Y, 0f, 0f));
                    SetSlots(entity, Enumerable.Range(0, PetInventorySlots).Select(i => new Slot { Flags = EmptySlotRestrictions }).ToList());
                }
                var builder = new FlatBufferBuilder(64);
                StringOffset name = string.IsNullOrEmpty(asset) ? default(StringOffset) : builder.CreateString(asset);
                SetState(entity, StateType.PetStateType, Frames.Finished(builder, PetState.CreatePetState(builder, name, pet.Visible, pet.Behaviour).Value));
                Publish(entity);
            }
        }

        /// <summary>
        /// The applicant becomes an employee of the player's company, two tiles ahead of the player on both axes, for its
        /// hiring cost; 0 when the entity is no applicant.
        /// </summary>
        public uint Hire(uint player, uint applicant)
        {
            lock (this)
            {
                ByteBuffer state = State(applicant, StateType.ApplicantStateType);
                if (state == null)
                {
                    return 0;
                }
                var application = ApplicantState.GetRootAsApplicantState(state);
                uint company = CompanyOf(player);
                RemoveState(applicant, StateType.ApplicantStateType);
                var builder = new FlatBufferBuilder(32);
                var look = CharacterLookState.GetRootAsCharacterLookState(State(applicant, StateType.CharacterLook));
                Gender gender = (Gender)_characters.Characters[look.CharacterType].Gender;
                SetState(applicant, StateType.CharacterLook, CharacterLook(look.CharacterType, look.GetCharacterLookPartsArray(), look.SkinColor, look.HairColor, look.ColorPalette));
                SetState(applicant, StateType.Employee, Frames.Finished(builder, EmployeeState.CreateEmployeeState(builder, gender, false, Time).Value));
                builder.Clear();
                SetState(applicant, StateType.AIStateType, Frames.Finished(builder, AIState.CreateAIState(builder).Value));
                builder.Clear();
                SetState(applicant, StateType.RecurringCosts, Frames.Finished(builder, RecurringCostsState.CreateRecurringCostsState(builder, application.Wage).Value));
                (float X, float Y) position = PositionAt(player, Time);
                SetState(applicant, StateType.Movable, Movable(Time, position.X + 2f, position.Y + 2f, 0f, 0f));
                SetState(applicant, StateType.PartOfCompanyState, PartOfCompany(company));
                Publish(applicant);
                Notify(company, "NOTIF_Employee_Hired", NotificationType.Custom, 0, "name:" + EntityName(applicant));
                Pay(company, application.HiringCost, Wages);
                return applicant;
            }
        }

        /// <summary>
        /// The employee leaves its workplace, the company and the world.
        /// </summary>
        public void Fire(uint employee)
        {
            lock (this)
            {
                if (State(employee, StateType.Employee) == null)
                {
                    return;
                }
                uint company = CompanyOf(employee);
                string name = EntityName(employee);
                SetWorkplace(employee, 0);
                Delete(employee);
                Notify(company, "NOTIF_Employee_Fired", NotificationType.Custom, 0, "name:" + name);
                UpdateLevel(company);
            }
        }

        /// <summary>
        /// The employee works at the workplace (0: at none); a production, research or logistics workplace has it as its
        /// employee.
        /// </summary>
        public void SetWorkplace(uint employee, uint workplace)
        {
            lock (this)
            {
                ByteBuffer state = State(employee, StateType.AIStateType);
                if (state == null)
                {
                    return;
                }
                var ai = AIState.GetRootAsAIState(state);
                AssignWorkplace(ai.Workplace, employee, 0);
                AssignWorkplace(workplace, 0, employee);
                var builder = new FlatBufferBuilder(32);
                SetState(employee, StateType.AIStateType, Frames.Finished(builder, AIState.CreateAIState(builder, ai.CurrentBehaviour, workplace, ai.InterruptBlocked).Value));
                Publish(employee, StateType.AIStateType);
            }
        }

        /// <summary>
        /// A production or research workplace that has the one employee gets the other; a logistics workplace loses the
        /// one from its employees and gets the other.
        /// </summary>
        void AssignWorkplace(uint workplace, uint from, uint to)
        {
            var builder = new FlatBufferBuilder(16);
            ByteBuffer production = State(workplace, StateType.ProductionWorkplaceStateType);
            ByteBuffer research = State(workplace, StateType.ResearchWorkplaceStateType);
            ByteBuffer logistics = State(workplace, StateType.LogisticsWorkplace);
            if (logistics != null)
            {
                List<uint> employees = (LogisticsWorkplace.GetRootAsLogisticsWorkplace(logistics).GetEmployeesArray() ?? new uint[0]).Where(employee => employee != from).ToList();
                if (to != 0)
                {
                    employees.Add(to);
                }
                SetState(workplace, StateType.LogisticsWorkplace, Frames.Finished(builder, LogisticsWorkplace.CreateLogisticsWorkplace(builder,
                    LogisticsWorkplace.CreateEmployeesVector(builder, employees.ToArray())).Value));
                Publish(workplace, StateType.LogisticsWorkplace);
            }
            if (production != null && ProductionWorkplace.GetRootAsProductionWorkplace(production).AssignedEmployee == from)
            {
                SetState(workplace, StateType.ProductionWorkplaceStateType, Frames.Finished(builder, ProductionWorkplace.CreateProductionWorkplace(builder, to).Value));
                Publish(workplace, StateType.ProductionWorkplaceStateType);
            }
            else if (research != null && ResearchWorkplace.GetRootAsResearchWorkplace(research).AssignedEmployee == from)
            {
                SetState(workplace, StateType.ResearchWorkplaceStateType, Frames.Finished(builder, ResearchWorkplace.CreateResearchWorkplace(builder, to).Value));
                Publish(workplace, StateType.ResearchWorkplaceStateType);
            }
        }

        string EntityName(uint entity)
        {
            ByteBuffer state = State(entity, StateType.Name);
            return state == null ? string.Empty : engineflats.NameState.GetRootAsNameState(state).Name;
        }

        void RemoveState(uint entity, StateType type)
        {
            _entities[entity].Remove((ushort)type);
            byte[] record = new byte[6];
            BitConverter.TryWriteBytes(new Span<byte>(record, 0, 4), entity);
            BitConverter.TryWriteBytes(new Span<byte>(record, 4, 2), (ushort)type);
            Publish(Frames.Frame(MessageType.RemoveStateMessage, record));
        }

        Slot Hand(uint player)
        {
            return ReadSlot(PlayerHandState.GetRootAsPlayerHandState(State(player, StateType.PlayerHandState)).Slot.Value);
        }

        void SetHand(uint player, Slot hand)
        {
            var builder = new FlatBufferBuilder(64);
            Offset<InventorySlot> slot = WriteSlot(builder, hand);
            SetState(player, StateType.PlayerHandState, Frames.Finished(builder, PlayerHandState.CreatePlayerHandState(builder, slot).Value));
            Publish(player, StateType.PlayerHandState);
        }

        /// <summary>
        /// How much of the content's kind the slot takes in: an entity only into an empty slot, a material up to its
        /// restriction's amount or else its stack size.
        /// </summary>
        int Room(Slot slot, Slot content)
        {
            bool empty = slot.Type == InventorySlotContentType.Empty;
            if ((slot.Flags & CanPut) == 0)
            {
                return 0;
            }
            if (content.Type == InventorySlotContentType.Entity)
            {
                return empty && (slot.Flags & HasToBeMaterial) == 0 ? 1 : 0;
            }
            (ushort TypeID, ushort Amount) restriction = slot.Restrictions.Length > 0 ? slot.Restrictions[0] : ((ushort)0, (ushort)0);
            if ((slot.Flags & HasToBeEntity) != 0 || (restriction.TypeID != 0 && restriction.TypeID != content.Material)
                || (!empty && (slot.Type != content.Type || slot.Material != content.Material)))
            {
                return 0;
            }
            int capacity = restriction.Amount > 0 ? restriction.Amount : _manifest.Materials[content.Material].StackSize;
            return Math.Max(0, capacity - (empty ? 0 : slot.Amount));
        }

        /// <summary>
        /// Moves up to the amount (0: all) from one slot into the other, as much as it takes in; the amount moved.
        /// </summary>
        int Move(Slot from, Slot to, int amount)
        {
            if (from.Type == InventorySlotContentType.Empty || (from.Flags & CanTake) == 0)
            {
                return 0;
            }
            bool material = from.Type == InventorySlotContentType.Material;
            int held = material ? from.Amount : 1;
            int moved = Math.Min(Math.Min(amount == 0 ? held : amount, held), Room(to, from));
            if (moved == 0)
            {
                return 0;
            }
            (to.Type, to.Material, to.Entity) = (from.Type, from.Material, from.Entity);
            to.Amount = (ushort)(to.Amount + (material ? moved : 0));
            from.Amount = (ushort)(material ? from.Amount - moved : 0);
            if (from.Amount == 0)
            {
                (from.Type, from.Material, from.Entity) = (InventorySlotContentType.Empty, 0, 0);
            }
            return moved;
        }

        /// <summary>
        /// The hand-slot requests: the amount (0: all) from the inventory's slot into the empty hand, from the hand into
        /// the slot, or the two swapped where each takes what the other holds. 1 when something moved, else 0.
        /// </summary>
        byte HandTransfer(uint player, RequestType type, uint inventory, ushort index, ushort amount)
        {
            lock (this)
            {
                List<Slot> slots = Slots(inventory);
                if (slots == null || index >= slots.Count)
                {
                    return 0;
                }
                Slot slot = slots[index];
                Slot hand = Hand(player);
                bool moved;
                if (type == RequestType.PutIntoHandSlotRequest)
                {
                    moved = Move(slot, hand, amount) > 0;
                }
                else if (type == RequestType.TakeFromHandSlotRequest)
                {
                    moved = Move(hand, slot, amount) > 0;
                }
                else
                {
                    var emptied = new Slot { Flags = slot.Flags, Restrictions = slot.Restrictions };
                    moved = (slot.Type == InventorySlotContentType.Empty || (slot.Flags & CanTake) != 0)
                        && (hand.Type == InventorySlotContentType.Empty || Room(emptied, hand) >= (hand.Type == InventorySlotContentType.Entity ? 1 : hand.Amount));
                    if (moved)
                    {
                        (slot.Type, slot.Material, slot.Amount, slot.Entity, hand.Type, hand.Material, hand.Amount, hand.Entity) =
                            (hand.Type, hand.Material, hand.Amount, hand.Entity, slot.Type, slot.Material, slot.Amount, slot.Entity);
                    }
                }
                if (!moved)
                {
                    return 0;
                }
                SetSlots(inventory, slots);
                Publish(inventory, StateType.Inventory);
                SetHand(player, hand);
                SetCraftingCapabilities(player);
                return 1;
            }
        }

        /// <summary>
        /// The amount (0: all) of the slot goes to the other inventories, onto slots of the same material first, then
        /// into empty ones; the amount moved.
        /// </summary>
        public ushort AutoTransfer(uint inventory, uint[] targets, ushort index, ushort amount)
        {
            lock (this)
            {
                List<Slot> slots = Slots(inventory);
                if (slots == null || index >= slots.Count)
                {
                    return 0;
                }
                Slot from = slots[index];
                int left = amount == 0 ? Math.Max(from.Amount, (ushort)1) : amount;
                int moved = 0;
                foreach (uint target in targets.Distinct().Where(target => target != inventory))
                {
                    List<Slot> other = Slots(target);
                    int before = moved;
                    foreach (Slot to in other == null ? new List<Slot>() : other.OrderBy(to => to.Type == InventorySlotContentType.Empty).ToList())
                    {
                        moved += moved < left ? Move(from, to, left - moved) : 0;
                    }
                    if (moved > before)
                    {
                        SetSlots(target, other);
                        Publish(target, StateType.Inventory);
                    }
                }
                if (moved > 0)
                {
                    SetSlots(inventory, slots);
                    Publish(inventory, StateType.Inventory);
                    SetCraftingCapabilities(PlayerOf(CompanyOf(inventory)));
                }
                return (ushort)moved;
            }
        }

        /// <summary>
        /// The object in the player's hand is put down on the tile, turned as asked.
        /// </summary>
        public void PutDown(uint player, uint entity, short x, short y, byte rotation)
        {
            lock (this)
            {
                Slot hand = Hand(player);
                if (hand.Type != InventorySlotContentType.Entity || hand.Entity != entity || !_entities.ContainsKey(entity))
                {
                    return;
                }
                Move(hand, new Slot { Flags = CanPut }, 0);
                SetState(entity, StateType.TileTransform, TileTransform(x, y, rotation));
                Publish(entity, StateType.TileTransform);
                SetHand(player, hand);
            }
        }
    }
}
