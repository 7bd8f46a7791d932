// Stand-in for the game's native backend (DLLInterface): what the world holds for the companies and their players, and
// the player's messages about them (walking, chat, pet, employees, research project, inventories and hand, notifications).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlatBuffers;
using GalroLio.Backend;
using GalroLio.GoodCompanion;

namespace BackendStandIn
{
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
        /// The people applying at a new company; an applicant's gender follows its entity ID.
        /// </summary>
        static readonly string[] ApplicantNames = { "Alex Berger", "Sam Novak", "Robin Meyer" };

        /// <summary>
        /// A slot's restriction flags, as the client reads them.
        /// </summary>
        const byte CanTake = 1, CanPut = 2, HasToBeMaterial = 4, HasToBeEntity = 8;

        GameDataManifest _manifest;
        List<SuccessTokenDataManifest.SuccessTokenManifest> _successTokens = new List<SuccessTokenDataManifest.SuccessTokenManifest>();

        /// <summary>
        /// The mod's game data and success tokens as the game reads them (a mod without a success token file has none).
        /// </summary>
        void ReadCompanyData(string modsFolder)
        {
            _manifest = GameDataManifest.Deserialize(Data.Json);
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
            SetState(GlobalObject, StateType.HandbookStateType,
                Frames.Finished(builder, engineflats.ByteArray.CreateByteArray(builder, engineflats.ByteArray.CreateBytesVector(builder, unlocked)).Value));
            builder.Clear();
            const byte everySection = 1 | 2 | 4 | 8 | 16 | 32;
            SetState(GlobalObject, StateType.UIGatingStateType, Frames.Finished(builder, engineflats.ByteMessage.CreateByteMessage(builder, everySection).Value));
        }

        /// <summary>
        /// A new company's research projects (those needing no other project, all of their research data to go), hidden
        /// ones (those the game data hides), no finished ones, its success tokens (one per part, none awarded yet) and
        /// its applicants.
        /// </summary>
        void SetCompanyStartStates(uint company)
        {
            var builder = new FlatBufferBuilder(128);
            Offset<engineflats.InProgressResearchProject>[] open = _manifest.DevelopmentProjects.Where(project => project.Value.RequiredProjects.Length == 0)
                .Select(project => InProgress(builder, (ushort)project.Key, project.Value.RequiredData)).ToArray();
            SetState(company, StateType.ResearchProjectsStateType, Frames.Finished(builder,
                engineflats.ResearchProjectsState.CreateResearchProjectsState(builder, engineflats.ResearchProjectsState.CreateResearchProjectsVector(builder, open)).Value));
            builder.Clear();
            ushort[] hidden = _manifest.DevelopmentProjects.Where(project => project.Value.IsHidden).Select(project => (ushort)project.Key).ToArray();
            SetState(company, StateType.HiddenResearchStateType, Frames.Finished(builder,
                engineflats.HiddenResearchState.CreateHiddenResearchState(builder, engineflats.HiddenResearchState.CreateHiddenResearchProjectsVector(builder, hidden)).Value));
            builder.Clear();
            SetState(company, StateType.FinishedResearchProjectsStateType, Frames.Finished(builder,
                engineflats.FinishedResearchProjectsState.CreateFinishedResearchProjectsState(builder,
                    engineflats.FinishedResearchProjectsState.CreateResearchProjectsVector(builder, new ushort[0])).Value));
            var made = new List<uint>();
            foreach (SuccessTokenDataManifest.SuccessTokenManifest token in _successTokens)
            {
                for (int part = 0; part < token.Points.Length; part++)
                {
                    uint entity = NewEntity();
                    string identifier = token.Points.Length > 1 ? token.Identifier + "_" + part : token.Identifier;
                    builder.Clear();
                    SetState(entity, StateType.SuccessTokenStateType, Frames.Finished(builder,
                        engineflats.SuccessTokenState.CreateSuccessTokenState(builder, builder.CreateString(identifier), (byte)token.Points[part]).Value));
                    builder.Clear();
                    SetState(entity, StateType.SuccessTokenProgressStateType, Frames.Finished(builder,
                        engineflats.SuccessTokenProgressState.CreateSuccessTokenProgressState(builder).Value));
                    SetState(entity, StateType.PartOfCompanyState, PartOfCompany(company));
                    made.Add(entity);
                }
            }
            foreach (string name in ApplicantNames)
            {
                uint entity = NewEntity();
                builder.Clear();
                SetState(entity, StateType.ApplicantStateType, Frames.Finished(builder, engineflats.ApplicantState.CreateApplicantState(builder,
                    (ushort)_manifest.TuningValues.EmployeeHirePrice, (ushort)_manifest.TuningValues.EmployeeWage, Time).Value));
                SetState(entity, StateType.Name, NameState(name));
                SetState(entity, StateType.PartOfCompanyState, PartOfCompany(company));
                made.Add(entity);
            }
            Publish(made.ToArray());
        }

        /// <summary>
        /// A new player's empty inventory and the pet it owns; the pet has only its name until the player says what pet
        /// it is (SetPet).
        /// </summary>
        void SetPlayerStartStates(uint player)
        {
            SetState(player, StateType.Inventory, EmptyInventory(PlayerInventorySlots));
            uint pet = NewEntity();
            SetState(pet, StateType.Name, NameState(string.Empty));
            var builder = new FlatBufferBuilder(16);
            SetState(player, StateType.PetOwnerStateType, Frames.Finished(builder, engineflats.PetOwnerState.CreatePetOwnerState(builder, pet).Value));
            Publish(pet);
        }

        static byte[] EmptyInventory(int slots)
        {
            var builder = new FlatBufferBuilder(64);
            var empty = new Offset<engineflats.InventorySlot>[slots];
            for (int i = 0; i < slots; i++)
            {
                empty[i] = engineflats.InventorySlot.CreateInventorySlot(builder, EmptySlotRestrictions);
            }
            return Frames.Finished(builder, engineflats.InventoryState.CreateInventoryState(builder, engineflats.InventoryState.CreateSlotsVector(builder, empty)).Value);
        }

        bool TryGetState(uint entity, StateType type, out ByteBuffer state)
        {
            state = null;
            if (!_entities.TryGetValue(entity, out var states) || !states.TryGetValue((ushort)type, out byte[] bytes))
            {
                return false;
            }
            state = new ByteBuffer(bytes);
            return true;
        }

        /// <summary>
        /// Where the entity stands (its movable state) at the given time.
        /// </summary>
        (float X, float Y) PositionAt(uint entity, float time)
        {
            if (!TryGetState(entity, StateType.Movable, out ByteBuffer state))
            {
                return (0f, 0f);
            }
            var movable = engineflats.MovableState.GetRootAsMovableState(state);
            engineflats.Vector2 position = movable.Position.Value;
            engineflats.Vector2 velocity = movable.Velocity.Value;
            float elapsed = time - movable.AtTime;
            return (position.X + velocity.X * elapsed, position.Y + velocity.Y * elapsed);
        }

        static byte[] Movable(float time, float x, float y, float velocityX, float velocityY)
        {
            var builder = new FlatBufferBuilder(32);
            engineflats.MovableState.StartMovableState(builder);
            engineflats.MovableState.AddAtTime(builder, time);
            engineflats.MovableState.AddPosition(builder, engineflats.Vector2.CreateVector2(builder, x, y));
            engineflats.MovableState.AddVelocity(builder, engineflats.Vector2.CreateVector2(builder, velocityX, velocityY));
            return Frames.Finished(builder, engineflats.MovableState.EndMovableState(builder).Value);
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
        /// The player stands at once on the object's tile, and the session is told to interact with it as asked.
        /// </summary>
        public void WalkToInteractable(ClientSession session, uint player, uint target, byte interaction)
        {
            lock (this)
            {
                if (!TryGetState(target, StateType.TileTransform, out ByteBuffer state))
                {
                    return;
                }
                engineflats.Coordinate2 tile = engineflats.TileTransformState.GetRootAsTileTransformState(state).Position.Value;
                WalkTo(player, tile.X, tile.Y);
                var builder = new FlatBufferBuilder(16);
                session.Queue(Event(EventType.OpenInteractable,
                    Frames.Finished(builder, engineflats.UIntAndByteMessage.CreateUIntAndByteMessage(builder, target, interaction).Value)));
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
        /// next to the player, with an empty inventory.
        /// </summary>
        public void SetPet(uint player, engineflats.PetState pet)
        {
            lock (this)
            {
                if (!TryGetState(player, StateType.PetOwnerStateType, out ByteBuffer owner))
                {
                    return;
                }
                uint entity = engineflats.PetOwnerState.GetRootAsPetOwnerState(owner).PetEntity;
                string asset = pet.AssetName;
                if (TryGetState(entity, StateType.PetStateType, out ByteBuffer old))
                {
                    asset = string.IsNullOrEmpty(asset) ? engineflats.PetState.GetRootAsPetState(old).AssetName : asset;
                }
                else
                {
                    (float X, float Y) position = PositionAt(player, Time);
                    SetState(entity, StateType.Movable, Movable(Time, position.X + 1f, position.Y, 0f, 0f));
                    SetState(entity, StateType.Inventory, EmptyInventory(PetInventorySlots));
                }
                var builder = new FlatBufferBuilder(64);
                StringOffset name = string.IsNullOrEmpty(asset) ? default(StringOffset) : builder.CreateString(asset);
                SetState(entity, StateType.PetStateType, Frames.Finished(builder, engineflats.PetState.CreatePetState(builder, name, pet.Visible, pet.Behaviour).Value));
                Publish(entity);
            }
        }

        /// <summary>
        /// The applicant becomes an employee of the player's company, next to the player and looking like it, for its
        /// hiring cost; 0 when the entity is no applicant.
        /// </summary>
        public uint Hire(uint player, uint applicant)
        {
            lock (this)
            {
                if (!TryGetState(applicant, StateType.ApplicantStateType, out ByteBuffer state))
                {
                    return 0;
                }
                var application = engineflats.ApplicantState.GetRootAsApplicantState(state);
                uint company = CompanyOf(player);
                RemoveState(applicant, StateType.ApplicantStateType);
                var builder = new FlatBufferBuilder(32);
                SetState(applicant, StateType.Employee, Frames.Finished(builder,
                    engineflats.EmployeeState.CreateEmployeeState(builder, (engineflats.Gender)(applicant % 2), false, Time).Value));
                builder.Clear();
                SetState(applicant, StateType.AIStateType, Frames.Finished(builder, engineflats.AIState.CreateAIState(builder).Value));
                builder.Clear();
                SetState(applicant, StateType.RecurringCosts, Frames.Finished(builder, engineflats.RecurringCostsState.CreateRecurringCostsState(builder, application.Wage).Value));
                (float X, float Y) position = PositionAt(player, Time);
                SetState(applicant, StateType.Movable, Movable(Time, position.X, position.Y + 1f, 0f, 0f));
                SetState(applicant, StateType.PartOfCompanyState, PartOfCompany(company));
                // The only look parts the world knows are those its players chose.
                SetState(applicant, StateType.CharacterLook, _entities[player][(ushort)StateType.CharacterLook]);
                Publish(applicant);
                Charge(company, application.HiringCost);
                Notify(company, "NOT_Employee_Hired", "name:" + EntityName(applicant));
                return applicant;
            }
        }

        /// <summary>
        /// The employee leaves the company and the world.
        /// </summary>
        public void Fire(uint employee)
        {
            lock (this)
            {
                if (!TryGetState(employee, StateType.Employee, out _))
                {
                    return;
                }
                uint company = CompanyOf(employee);
                string name = EntityName(employee);
                SetWorkplace(employee, 0);
                Delete(employee);
                Notify(company, "NOT_Employee_Fired", "name:" + name);
            }
        }

        /// <summary>
        /// The employee works at the workplace (0: at none); a production or research workplace has it as its employee.
        /// </summary>
        public void SetWorkplace(uint employee, uint workplace)
        {
            lock (this)
            {
                if (!TryGetState(employee, StateType.AIStateType, out ByteBuffer state))
                {
                    return;
                }
                var ai = engineflats.AIState.GetRootAsAIState(state);
                AssignWorkplace(ai.Workplace, employee, 0);
                AssignWorkplace(workplace, 0, employee);
                var builder = new FlatBufferBuilder(32);
                SetState(employee, StateType.AIStateType, Frames.Finished(builder,
                    engineflats.AIState.CreateAIState(builder, ai.CurrentBehaviour, workplace, ai.InterruptBlocked).Value));
                Publish(employee, StateType.AIStateType);
            }
        }

        /// <summary>
        /// A production or research workplace that has the one employee gets the other.
        /// </summary>
        void AssignWorkplace(uint workplace, uint from, uint to)
        {
            var builder = new FlatBufferBuilder(16);
            if (TryGetState(workplace, StateType.ProductionWorkplaceStateType, out ByteBuffer production)
                && engineflats.ProductionWorkplace.GetRootAsProductionWorkplace(production).AssignedEmployee == from)
            {
                SetState(workplace, StateType.ProductionWorkplaceStateType, Frames.Finished(builder, engineflats.ProductionWorkplace.CreateProductionWorkplace(builder, to).Value));
                Publish(workplace, StateType.ProductionWorkplaceStateType);
            }
            else if (TryGetState(workplace, StateType.ResearchWorkplaceStateType, out ByteBuffer research)
                && engineflats.ResearchWorkplace.GetRootAsResearchWorkplace(research).AssignedEmployee == from)
            {
                SetState(workplace, StateType.ResearchWorkplaceStateType, Frames.Finished(builder, engineflats.ResearchWorkplace.CreateResearchWorkplace(builder, to).Value));
                Publish(workplace, StateType.ResearchWorkplaceStateType);
            }
        }

        /// <summary>
        /// The player's company researches the project from now on, if it is one the company can research.
        /// </summary>
        public void SwitchResearchProject(uint player, ushort project)
        {
            lock (this)
            {
                uint company = CompanyOf(player);
                if (!TryGetState(company, StateType.ResearchProjectsStateType, out ByteBuffer state))
                {
                    return;
                }
                var projects = engineflats.ResearchProjectsState.GetRootAsResearchProjectsState(state);
                if (!Enumerable.Range(0, projects.ResearchProjectsLength).Any(i => projects.ResearchProjects(i).Value.ResearchProjectID == project))
                {
                    return;
                }
                var builder = new FlatBufferBuilder(16);
                SetState(company, StateType.CurrentResearchProjectStateType, Frames.Finished(builder,
                    engineflats.CurrentResearchProjectState.CreateCurrentResearchProjectState(builder, project).Value));
                Publish(company, StateType.CurrentResearchProjectStateType);
            }
        }

        static Offset<engineflats.InProgressResearchProject> InProgress(FlatBufferBuilder builder, ushort project, SamplingDataYieldManifest[] remaining)
        {
            engineflats.InProgressResearchProject.StartRemainingSamplingDataVector(builder, remaining.Length);
            for (int i = remaining.Length - 1; i >= 0; i--)
            {
                engineflats.SamplingDataTypeAmount.CreateSamplingDataTypeAmount(builder, remaining[i].DataTypeID, remaining[i].Amount);
            }
            return engineflats.InProgressResearchProject.CreateInProgressResearchProject(builder, project, builder.EndVector());
        }

        /// <summary>
        /// A dismissed notification is gone.
        /// </summary>
        public void TriggerNotification(uint notification, engineflats.NotificationFunction function)
        {
            lock (this)
            {
                if (function == engineflats.NotificationFunction.Dismiss && TryGetState(notification, StateType.NotificationStateType, out _))
                {
                    Delete(notification);
                }
            }
        }

        /// <summary>
        /// A notification for the company, its text the localization key with its replacement parameters.
        /// </summary>
        void Notify(uint company, string key, params string[] parameters)
        {
            uint entity = NewEntity();
            var builder = new FlatBufferBuilder(64);
            StringOffset text = builder.CreateString(key);
            VectorOffset replacements = engineflats.NotificationState.CreateReplacementParametersVector(builder, parameters.Select(builder.CreateString).ToArray());
            SetState(entity, StateType.NotificationStateType, Frames.Finished(builder, engineflats.NotificationState.CreateNotificationState(builder, text, replacements,
                engineflats.NotificationType.Custom, default(StringOffset), 0, engineflats.NotificationFlags.CanBeDismissed, Time).Value));
            SetState(entity, StateType.PartOfCompanyState, PartOfCompany(company));
            Publish(entity);
        }

        /// <summary>
        /// The company's balance goes down by the amount.
        /// </summary>
        void Charge(uint company, long amount)
        {
            if (!TryGetState(company, StateType.Account, out ByteBuffer state))
            {
                return;
            }
            var account = engineflats.AccountState.GetRootAsAccountState(state);
            var builder = new FlatBufferBuilder(32);
            SetState(company, StateType.Account, Frames.Finished(builder, engineflats.AccountState.CreateAccountState(builder, account.Balance - amount, account.OutOfBusiness).Value));
            Publish(company, StateType.Account);
        }

        string EntityName(uint entity)
        {
            return TryGetState(entity, StateType.Name, out ByteBuffer state) ? engineflats.NameState.GetRootAsNameState(state).Name : string.Empty;
        }

        void RemoveState(uint entity, StateType type)
        {
            _entities[entity].Remove((ushort)type);
            byte[] record = new byte[6];
            BitConverter.TryWriteBytes(new Span<byte>(record, 0, 4), entity);
            BitConverter.TryWriteBytes(new Span<byte>(record, 4, 2), (ushort)type);
            Publish(Frames.Frame(MessageType.RemoveStateMessage, record));
        }

        void Delete(uint entity)
        {
            _entities.Remove(entity);
            var builder = new FlatBufferBuilder(16);
            Publish(Frames.Frame(MessageType.ObjectDeletedMessage, Frames.Finished(builder, engineflats.ObjectDeleted.CreateObjectDeleted(builder, entity).Value)));
        }

        /// <summary>
        /// One inventory slot as the world keeps it: its restriction flags and restrictions (type, amount), and what it holds.
        /// </summary>
        class WorldSlot
        {
            public byte Flags;
            public List<(ushort TypeID, ushort Amount)> Restrictions = new List<(ushort, ushort)>();
            public engineflats.InventorySlotContentType Content;
            public ushort Material;
            public ushort Amount;
            public uint Entity;

            public bool IsEmpty
            {
                get { return Content == engineflats.InventorySlotContentType.Empty; }
            }

            public static WorldSlot Read(engineflats.InventorySlot flat)
            {
                var slot = new WorldSlot { Flags = flat.RestrictionFlags, Content = flat.ContentType, Material = flat.ContentMaterialID, Amount = flat.ContentMaterialAmount, Entity = flat.ContentEntity };
                for (int i = 0; i < flat.RestrictionsLength; i++)
                {
                    engineflats.InventorySlotRestriction restriction = flat.Restrictions(i).Value;
                    slot.Restrictions.Add((restriction.TypeID, restriction.Amount));
                }
                return slot;
            }

            public Offset<engineflats.InventorySlot> Write(FlatBufferBuilder builder)
            {
                VectorOffset restrictions = default(VectorOffset);
                if (Restrictions.Count > 0)
                {
                    engineflats.InventorySlot.StartRestrictionsVector(builder, Restrictions.Count);
                    for (int i = Restrictions.Count - 1; i >= 0; i--)
                    {
                        engineflats.InventorySlotRestriction.CreateInventorySlotRestriction(builder, Restrictions[i].TypeID, Restrictions[i].Amount);
                    }
                    restrictions = builder.EndVector();
                }
                return engineflats.InventorySlot.CreateInventorySlot(builder, Flags, restrictions, Content, Material, Amount, Entity);
            }
        }

        List<WorldSlot> ReadInventory(uint entity)
        {
            if (!TryGetState(entity, StateType.Inventory, out ByteBuffer state))
            {
                return null;
            }
            var inventory = engineflats.InventoryState.GetRootAsInventoryState(state);
            var slots = new List<WorldSlot>();
            for (int i = 0; i < inventory.SlotsLength; i++)
            {
                slots.Add(WorldSlot.Read(inventory.Slots(i).Value));
            }
            return slots;
        }

        void WriteInventory(uint entity, List<WorldSlot> slots)
        {
            var builder = new FlatBufferBuilder(128);
            Offset<engineflats.InventorySlot>[] written = slots.Select(slot => slot.Write(builder)).ToArray();
            SetState(entity, StateType.Inventory, Frames.Finished(builder, engineflats.InventoryState.CreateInventoryState(builder,
                engineflats.InventoryState.CreateSlotsVector(builder, written)).Value));
            Publish(entity, StateType.Inventory);
        }

        WorldSlot ReadHand(uint player)
        {
            TryGetState(player, StateType.PlayerHandState, out ByteBuffer state);
            return WorldSlot.Read(engineflats.PlayerHandState.GetRootAsPlayerHandState(state).Slot.Value);
        }

        void WriteHand(uint player, WorldSlot hand)
        {
            var builder = new FlatBufferBuilder(64);
            Offset<engineflats.InventorySlot> slot = hand.Write(builder);
            SetState(player, StateType.PlayerHandState, Frames.Finished(builder, engineflats.PlayerHandState.CreatePlayerHandState(builder, slot).Value));
            Publish(player, StateType.PlayerHandState);
        }

        /// <summary>
        /// How much of the content's kind the slot takes in: an entity only into an empty slot, a material up to its
        /// restriction's amount or else its stack size.
        /// </summary>
        int Room(WorldSlot slot, WorldSlot content)
        {
            if ((slot.Flags & CanPut) == 0)
            {
                return 0;
            }
            if (content.Content == engineflats.InventorySlotContentType.Entity)
            {
                return slot.IsEmpty && (slot.Flags & HasToBeMaterial) == 0 ? 1 : 0;
            }
            (ushort TypeID, ushort Amount) restriction = slot.Restrictions.Count > 0 ? slot.Restrictions[0] : ((ushort)0, (ushort)0);
            if ((slot.Flags & HasToBeEntity) != 0 || (restriction.TypeID != 0 && restriction.TypeID != content.Material)
                || (!slot.IsEmpty && (slot.Content != content.Content || slot.Material != content.Material)))
            {
                return 0;
            }
            int capacity = restriction.Amount > 0 ? restriction.Amount : _manifest.Materials[content.Material].StackSize;
            return Math.Max(0, capacity - (slot.IsEmpty ? 0 : slot.Amount));
        }

        /// <summary>
        /// Moves up to the amount (0: all) from one slot into the other, as much as it takes in; the amount moved.
        /// </summary>
        int Move(WorldSlot from, WorldSlot to, int amount)
        {
            if (from.IsEmpty || (from.Flags & CanTake) == 0)
            {
                return 0;
            }
            int held = from.Content == engineflats.InventorySlotContentType.Entity ? 1 : from.Amount;
            int moved = Math.Min(Math.Min(amount == 0 ? held : amount, held), Room(to, from));
            if (moved == 0)
            {
                return 0;
            }
            to.Content = from.Content;
            to.Material = from.Material;
            to.Entity = from.Entity;
            to.Amount = (ushort)(to.Amount + (from.Content == engineflats.InventorySlotContentType.Material ? moved : 0));
            if (from.Content == engineflats.InventorySlotContentType.Material && moved < from.Amount)
            {
                from.Amount = (ushort)(from.Amount - moved);
            }
            else
            {
                from.Content = engineflats.InventorySlotContentType.Empty;
                from.Material = 0;
                from.Amount = 0;
                from.Entity = 0;
            }
            return moved;
        }

        /// <summary>
        /// The hand-slot requests: the amount (0: all) from the inventory's slot into the empty hand, from the hand into
        /// the slot, or the two swapped. 1 when something moved, else 0.
        /// </summary>
        public byte PutIntoHand(uint player, uint inventory, ushort slot, ushort amount)
        {
            return HandTransfer(player, inventory, slot, (hand, other) => Move(other, hand, amount) > 0);
        }

        public byte TakeFromHand(uint player, uint inventory, ushort slot, ushort amount)
        {
            return HandTransfer(player, inventory, slot, (hand, other) => Move(hand, other, amount) > 0);
        }

        public byte SwapWithHand(uint player, uint inventory, ushort slot)
        {
            return HandTransfer(player, inventory, slot, (hand, other) =>
            {
                var emptied = new WorldSlot { Flags = other.Flags, Restrictions = other.Restrictions };
                int held = hand.Content == engineflats.InventorySlotContentType.Entity ? 1 : hand.Amount;
                if ((!other.IsEmpty && (other.Flags & CanTake) == 0) || (!hand.IsEmpty && Room(emptied, hand) < held))
                {
                    return false;
                }
                var taken = new WorldSlot { Content = other.Content, Material = other.Material, Amount = other.Amount, Entity = other.Entity };
                (other.Content, other.Material, other.Amount, other.Entity) = (hand.Content, hand.Material, hand.Amount, hand.Entity);
                (hand.Content, hand.Material, hand.Amount, hand.Entity) = (taken.Content, taken.Material, taken.Amount, taken.Entity);
                return true;
            });
        }

        byte HandTransfer(uint player, uint inventory, ushort slot, Func<WorldSlot, WorldSlot, bool> transfer)
        {
            lock (this)
            {
                List<WorldSlot> slots = ReadInventory(inventory);
                if (slots == null || slot >= slots.Count)
                {
                    return 0;
                }
                WorldSlot hand = ReadHand(player);
                if (!transfer(hand, slots[slot]))
                {
                    return 0;
                }
                WriteInventory(inventory, slots);
                WriteHand(player, hand);
                return 1;
            }
        }

        /// <summary>
        /// The amount (0: all) of the slot goes to the other inventories, onto slots of the same material first, then
        /// into empty ones; the amount moved.
        /// </summary>
        public ushort AutoTransfer(uint inventory, uint[] targets, ushort slot, ushort amount)
        {
            lock (this)
            {
                List<WorldSlot> slots = ReadInventory(inventory);
                if (slots == null || slot >= slots.Count)
                {
                    return 0;
                }
                WorldSlot from = slots[slot];
                int left = amount == 0 ? Math.Max(from.Amount, (ushort)1) : amount;
                int moved = 0;
                foreach (uint target in targets.Distinct().Where(target => target != inventory))
                {
                    List<WorldSlot> other = ReadInventory(target);
                    if (other == null)
                    {
                        continue;
                    }
                    int before = moved;
                    foreach (WorldSlot to in other.Where(to => !to.IsEmpty).Concat(other.Where(to => to.IsEmpty)))
                    {
                        moved += Move(from, to, left - moved);
                        if (moved == left || from.IsEmpty)
                        {
                            break;
                        }
                    }
                    if (moved > before)
                    {
                        WriteInventory(target, other);
                    }
                    if (moved == left || from.IsEmpty)
                    {
                        break;
                    }
                }
                if (moved > 0)
                {
                    WriteInventory(inventory, slots);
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
                WorldSlot hand = ReadHand(player);
                if (hand.Content != engineflats.InventorySlotContentType.Entity || hand.Entity != entity || !_entities.ContainsKey(entity))
                {
                    return;
                }
                Move(hand, new WorldSlot { Flags = CanPut }, 0);
                SetState(entity, StateType.TileTransform, TileTransform(x, y, rotation));
                Publish(entity, StateType.TileTransform);
                WriteHand(player, hand);
            }
        }
    }
}
