using System;
using System.Globalization;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using MessageType = GalroLio.Backend.MessageType;
using RequestType = GalroLio.Backend.RequestType;
using InventorySlot = GalroLio.GUI.InventorySlot;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The in-session jobs on the panels of the world's objects and the status bar, in a local session started
    /// as the player starts it and done with the player's lines, on the stand-in server's world; what the client sends
    /// is kept by the recording server.
    /// </summary>
    [Collection("Engine")]
    public class HudJobTests : PlayerRun
    {
        private const ushort Workbench = 100, Shelf = 101, ResearchStation = 103;
        private const ushort Wood = 1, Metal = 2, WoodenCase = 4;

        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            return PlayerStart.ToMainGame(_root);
        }

        /// <summary>
        /// An inventory state: each slot holds the given amount of the material, or is empty for material 0.
        /// </summary>
        private static byte[] Inventory(params (ushort Material, ushort Amount)[] slots)
        {
            return Table(b => engineflats.InventoryState.CreateInventoryState(b, engineflats.InventoryState.CreateSlotsVector(b,
                slots.Select(slot => engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default(VectorOffset),
                    slot.Material == 0 ? engineflats.InventorySlotContentType.Empty : engineflats.InventorySlotContentType.Material, slot.Material, slot.Amount)).ToArray())));
        }

        /// <summary>
        /// The world's object of the buildable built on the tile, shown in the session, clicked by the player: its
        /// panel.
        /// </summary>
        private T Opened<T>(SessionManager session, ushort buildable, short x, short y, out uint built) where T : Component
        {
            built = _game.World.Build(session.Player.ID, x, y, 0, buildable);
            uint entity = built;
            PlayerStart.RunUntil(() => session.IDManager.DoesIDExist(entity) && session.InteractableTilesManager.GetInteractableTiles(entity) != null);
            Vector3 centre = session.IDManager.GetObject(built).GetComponentInChildren<Collider>().bounds.center;
            PlayerStart.Type(string.Format(CultureInfo.InvariantCulture, "@{0},{1} click", centre.x, centre.z));
            return session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(built).transform).GetComponentInChildren<T>();
        }

        private T Sent<T>(MessageType type, Func<ByteBuffer, T> root)
        {
            return root(_server.Messages(type).Single());
        }

        [Fact]
        public void TheWorkbenchsPanelCraftsTheChosenModuleInTheChosenAmountAndStopsIt()
        {
            SessionManager session = Playing();
            // The player holds 5 wood, enough for two wooden cases (2 wood each).
            _game.World.SetState(session.Player.ID, StateType.Inventory, Inventory((Wood, 5), (0, 0)));
            _game.World.Publish(session.Player.ID, StateType.Inventory);
            var panel = Opened<CrafterPanel>(session, Workbench, 1, 1, out uint bench);

            // The workbench makes the wooden case and the motor; the case picked, the slider goes up to the two the
            // player can craft.
            Assert.Equal(2, Fields.Get<GUIList<CrafterModuleListItem>>(panel, "_crafterModuleList").Count);
            var craft = Fields.Get<GUIButton>(panel, "_craftButton");
            PlayerStart.Type(">_crafterModuleListParent/_crafterModuleListItemPrefab(Clone)#1");
            PlayerStart.RunUntil(() => craft.interactable);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", "<RightArrow>", ">_craftButton");
            var start = Sent(MessageType.StartCraftingMessage, engineflats.UIntAndByteMessage.GetRootAsUIntAndByteMessage);
            Assert.Equal((bench, (byte)2), (start.UintData, start.ByteData));

            // While it crafts, the panel shows the progress instead of the start button; cancelling stops it.
            PlayerStart.RunUntil(() => Fields.Get<GameObject>(panel, "_craftingProgress").activeSelf);
            Assert.False(craft.gameObject.activeSelf);
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(Fields.Get<ProgressBar>(panel, "_progressBar"), "_progressText").text.Contains(" / "));
            PlayerStart.Type(">_cancelCraftingButton");
            Assert.Equal(bench, _server.Messages(MessageType.StopCraftingMessage).Single().GetUint(0));
            PlayerStart.RunUntil(() => craft.gameObject.activeSelf);
        }

        private engineflats.InventorySlot Hand(SessionManager session)
        {
            return engineflats.PlayerHandState.GetRootAsPlayerHandState(session.StateSync.GetStateOfObject(session.Player.ID, StateType.PlayerHandState)).Slot.Value;
        }

        /// <summary>
        /// The inventory, slot and amount of the last hand transfer of the type asked for.
        /// </summary>
        private (uint Entity, ushort Slot, ushort Amount) Transfer(RequestType type)
        {
            var transfer = engineflats.HandSlotTransferMessage.GetRootAsHandSlotTransferMessage(_server.Requests(type).Last());
            return (transfer.InventoryEntity, transfer.Slot, transfer.Amount);
        }

        [Fact]
        public void ASlotOfAShelfGivesItsStackToTheEmptyHandTakesTheHandsStackOrSwapsWithIt()
        {
            SessionManager session = Playing();
            var panel = Opened<InventoryPanel>(session, Shelf, 1, 1, out uint shelf);
            // What the company put on the shelf: 4 wood, nothing, 1 metal.
            _game.World.SetState(shelf, StateType.Inventory, Inventory((Wood, 4), (0, 0), (Metal, 1)));
            _game.World.Publish(shelf, StateType.Inventory);
            InventorySlot[] slots = Fields.Get<InventoryBag>(panel, "_inventoryBag").ToArray();
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TextMeshProUGUI>(slots[0], "_amountText").text == "4");

            // With the hand empty, the empty slot asks nothing; the wood's slot gives its stack.
            int sent = _server.Received.Count;
            PlayerStart.Click(slots[1]);
            Assert.Equal(sent, _server.Received.Count);
            PlayerStart.Click(slots[0]);
            Assert.Equal((shelf, (ushort)0, (ushort)4), Transfer(RequestType.PutIntoHandSlotRequest));
            PlayerStart.RunUntil(() => Hand(session).ContentMaterialAmount == 4);

            // The empty slot takes the hand's wood; taken again, it swaps with the metal.
            PlayerStart.Click(slots[1]);
            Assert.Equal((shelf, (ushort)1, (ushort)4), Transfer(RequestType.TakeFromHandSlotRequest));
            PlayerStart.RunUntil(() => Hand(session).ContentType == engineflats.InventorySlotContentType.Empty);
            PlayerStart.Click(slots[1]);
            PlayerStart.RunUntil(() => Hand(session).ContentMaterialAmount == 4);
            PlayerStart.Click(slots[2]);
            Assert.Equal((shelf, (ushort)2), (Transfer(RequestType.SwapWithHandSlotRequest).Entity, Transfer(RequestType.SwapWithHandSlotRequest).Slot));
            PlayerStart.RunUntil(() => Hand(session).ContentMaterialID == Metal);

            // The wood dragged from its slot (into the hand, for the metal) and dropped on the empty one lies there.
            PlayerStart.Click(slots[2], "press");
            PlayerStart.RunUntil(() => Hand(session).ContentMaterialID == Wood);
            PlayerStart.Click(slots[0], "release");
            PlayerStart.RunUntil(() => Hand(session).ContentType == engineflats.InventorySlotContentType.Empty && Fields.Get<TMPro.TextMeshProUGUI>(slots[0], "_amountText").text == "4");
        }

        /// <summary>
        /// A notification of the world for the player's company, from the given time.
        /// </summary>
        private uint Notify(SessionManager session, string text, string replacement, engineflats.NotificationType type, float time)
        {
            uint notification = _game.World.NewEntity();
            _game.World.SetState(notification, StateType.NotificationStateType, Table(b =>
            {
                StringOffset identifier = b.CreateString(text);
                VectorOffset replacements = engineflats.NotificationState.CreateReplacementParametersVector(b, new[] { b.CreateString(replacement) });
                return engineflats.NotificationState.CreateNotificationState(b, identifier, replacements, type, default(StringOffset), 0,
                    engineflats.NotificationFlags.CanBeDismissed, time);
            }));
            _game.World.SetState(notification, StateType.PartOfCompanyState, Table(b => engineflats.PartOfCompanyState.CreatePartOfCompanyState(b, session.Player.CompanyID)));
            _game.World.Publish(notification);
            return notification;
        }

        private static string[] Rows(GUIList<GUIButton> rows)
        {
            return Enumerable.Range(0, rows.Count).Select(i => Fields.Get<TMPro.TextMeshProUGUI>(rows[i], "_label").text).ToArray();
        }

        [Fact]
        public void TheWorldsNotificationsAreListedNewestFirstAClickOpensTheWindowTheyAreAboutAndARightClickDismisses()
        {
            SessionManager session = Playing();
            var rows = Fields.Get<GUIList<GUIButton>>(Object.FindObjectOfType<NotificationPanel>(), "_notifications");
            Notify(session, "Research [name] done", "name:Motors", engineflats.NotificationType.ResearchProject, 5f);
            Notify(session, "Low funds: [money]", "money:12", engineflats.NotificationType.LowFundsWarning, 9f);
            PlayerStart.RunUntil(() => rows.Count == 2);
            Assert.Equal(new[] { "Low funds: 12", "Research Motors done" }, Rows(rows));

            // The low funds warning is about the balance.
            PlayerStart.Click(rows[0]);
            Assert.NotNull(Object.FindObjectOfType<BalancePanel>());

            // A right click dismisses it: the world removes it.
            PlayerStart.Click(rows[0], "right");
            PlayerStart.RunUntil(() => rows.Count == 1);
            Assert.Equal(new[] { "Research Motors done" }, Rows(rows));
        }

        private byte[] Timescales()
        {
            return _server.Messages(MessageType.SetTimescaleMessage).Select(message => message.Get(message.Position)).ToArray();
        }

        [Fact]
        public void ThePauseAndFastForwardButtonsAndThePauseKeySetTheWorldsTimescaleAndShowIt()
        {
            SessionManager session = Playing();
            Statusbar statusbar = Object.FindObjectOfType<Statusbar>();

            // Each click asks the world, whose time sync then shows on the bar.
            Action<string, float, Func<bool>> click = (button, timescale, shown) =>
            {
                int sent = Timescales().Length;
                PlayerStart.Type(">" + button);
                PlayerStart.RunUntil(() => Timescales().Length == sent + 1 && session.TimeManager.Timescale == timescale && shown());
            };
            click("PauseButton", 0f, () => statusbar.PauseIndicatorFrame.activeSelf);
            click("PauseButton", 1f, () => !statusbar.PauseIndicatorFrame.activeSelf);
            // Fast-forward runs at 3; while it does, either button goes back to 1.
            click("FastForwardButton", 3f, () => statusbar.FastForwardButtonIndicator.activeSelf);
            click("PauseButton", 1f, () => !statusbar.FastForwardButtonIndicator.activeSelf);
            click("FastForwardButton", 3f, () => statusbar.FastForwardButtonIndicator.activeSelf);
            click("FastForwardButton", 1f, () => !statusbar.FastForwardButtonIndicator.activeSelf);

            // The pause key pauses the running game.
            PlayerStart.Type("<Space>");
            PlayerStart.RunUntil(() => statusbar.PauseIndicatorFrame.activeSelf);
            Assert.Equal(new byte[] { 0, 1, 3, 1, 3, 1, 0 }, Timescales());
        }

        [Fact]
        public void TheResearchStationsPanelResearchesTheCurrentProjectWithTheStoredDataAndStops()
        {
            SessionManager session = Playing();
            uint company = session.Player.CompanyID;
            // The company researches the motors (project 1), which needs 5 craftsmanship data (type 1); 3 are stored.
            _game.World.SwitchResearchProject(company, 1);
            _game.World.SetState(company, StateType.SamplingDataStorageStateType, Table(b =>
            {
                engineflats.SamplingDataStorageState.StartStoredDataVector(b, 1);
                engineflats.SamplingDataTypeAmount.CreateSamplingDataTypeAmount(b, 1, 3);
                return engineflats.SamplingDataStorageState.CreateSamplingDataStorageState(b, b.EndVector());
            }));
            _game.World.Publish(company, StateType.SamplingDataStorageStateType);
            var panel = Opened<ResearchPanel>(session, ResearchStation, 1, 1, out uint station);

            var dataArea = Fields.Get<ResearchDataArea>(panel, "_dataArea");
            var research = Fields.Get<GUIButton>(dataArea, "_researchButton");
            PlayerStart.RunUntil(() => research.interactable);
            // Two of them researched, then cancelled.
            PlayerStart.Type(">_dataArea/_amountSlider/_slider", "<RightArrow>", ">_researchButton");
            var start = Sent(MessageType.StartResearchMessage, engineflats.StartResearchMessage.GetRootAsStartResearchMessage);
            Assert.Equal((station, (ushort)1, (byte)2), (start.StationID, start.DataTypeID, start.Amount));

            PlayerStart.RunUntil(() => Fields.Get<GameObject>(dataArea, "_progress").activeSelf);
            PlayerStart.Type(">_dataArea/_cancelButton");
            Assert.Equal(station, _server.Messages(MessageType.StopResearchMessage).Single().GetUint(0));
            // The last one researched until its time is up: the project has it, 1 of 5.
            PlayerStart.RunUntil(() => research.gameObject.activeSelf && research.interactable);
            PlayerStart.Type(">_researchButton");
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(Fields.Get<ProgressBar>(Fields.Get<DataAmountWidget[]>(dataArea, "_dataAmountWidgets")[0], "_progressBar"), "_progressText").text == "1/5");
        }
    }
}
