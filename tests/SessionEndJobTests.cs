using System;
using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Utilities.Localization;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// [session] J24 game over and J23 level end: a session started from the menu gets what the world sends at the end
    /// of a game; what the client sends is kept by the recording server.
    /// </summary>
    [Collection("Engine")]
    public class SessionEndJobTests : PlayerRun
    {
        private byte[] Timescales()
        {
            return _server.Messages(MessageType.SetTimescaleMessage).Select(message => message.Get(message.Position)).ToArray();
        }

        /// <summary>
        /// The company's account in the world, as the world publishes a change of it.
        /// </summary>
        private void Account(uint company, long balance, bool outOfBusiness)
        {
            _game.World.SetState(company, StateType.Account, Table(b => engineflats.AccountState.CreateAccountState(b, balance, outOfBusiness)));
            _game.World.Publish(company, StateType.Account);
        }

        [Fact]
        public void BankruptcyEndsTheGameWithADialogThatLeavesTheSession()
        {
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            uint company = session.Player.CompanyID;
            ModalDialogPanel dialog = _root.ModalDialog;

            // Another company going out of business is not the player's game over.
            uint other = _game.World.NewEntity();
            Account(other, -10, true);
            Account(company, -500, false);
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(company, StateType.Account, out var account)
                && engineflats.AccountState.GetRootAsAccountState(account).Balance == -500);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Empty(Timescales());

            // The player's company is out of business: the game over dialog, and the game paused.
            Account(company, -800, true);
            PlayerStart.RunUntil(() => dialog.gameObject.activeSelf);
            Assert.Equal(Localizer.Instance["LBL_Game_Over"], Fields.Get<TMP_Text>(dialog, "_title").text);
            PlayerStart.RunUntil(() => Timescales().Length == 1);
            Assert.Equal(new byte[] { 0 }, Timescales());

            // Its one button leaves the session, back to the main menu.
            PlayerStart.Type(">ModalDialogPanel(Clone)/GUIButton (0)");
            PlayerStart.RunUntil(() => _root.SessionState == null);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(_root.MainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void ACampaignLevelsEndShowsTheNewsRoomWhoseContinueButtonGoesOnWithTheGame()
        {
            // The first campaign level, started from the map.
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_levelsBtn");
            PlayerStart.RunUntil(() => Fields.Get<LevelOverview>(_root.MainMenu, "_levelOverview").gameObject.activeSelf);
            PlayerStart.Type(">_startBtn");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null
                && _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            SessionManager session = _root.CurrentSession;
            NewsRoomPanel panel = session.NewsRoom;
            Assert.False(panel.gameObject.activeSelf);

            // Its goal is a first building: the player, holding the workbench's four wood, builds one.
            _game.World.SetState(session.Player.ID, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, new[]
                {
                    engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 1, 4)
                }))));
            _game.World.Publish(session.Player.ID, StateType.Inventory);
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(session.Player.ID, StateType.Inventory, out var inventory)
                && engineflats.InventoryState.GetRootAsInventoryState(inventory).SlotsLength == 1);
            PlayerStart.Type(">_constructionButton", ">_toggleCategoriesPrefab(Clone)#1", ">_searchField", "Workbench", ">ConstructionPanel_Item_Prefab(Clone)", "@5.9,7.5");
            PlayerStart.RunUntil(() => _server.Requests(RequestType.CanBuildRequest).Count > 0);
            PlayerStart.Type("@5.9,7.5 click");

            // The level's end: a success that may be played on.
            PlayerStart.RunUntil(() => panel.gameObject.activeSelf);
            Assert.Equal(Localizer.Instance["TITLE_Congratulations"], Fields.Get<TMP_Text>(panel, "_title").text);
            Assert.True(Fields.Get<GUIButton>(panel, "_continueButton").gameObject.activeSelf);
            Assert.False(Fields.Get<GUIButton>(panel, "_leaveButton").gameObject.activeSelf);

            PlayerStart.Click(Fields.Get<GUIButton>(panel, "_continueButton"));
            Assert.False(panel.gameObject.activeSelf);
            PlayerStart.RunUntil(() => Timescales().Contains((byte)1));
            Assert.Same(_root.SessionState.RunningState, _root.SessionState.State);
        }
    }
}
