using System;
using System.IO;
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
    /// [session] J24 game over and J23 level end: a freeplay session started from the menu gets what the backend
    /// sends at the end of a game; what the client sends is kept by the recording server.
    /// </summary>
    [Collection("Engine")]
    public class SessionEndJobTests : PlayerRun
    {
        /// <summary>
        /// A freeplay session in the main game, started from the menu.
        /// </summary>
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            return PlayerStart.ToMainGame(_root);
        }

        private byte[] Timescales()
        {
            return _server.Messages(MessageType.SetTimescaleMessage).Select(message => message.Get(message.Position)).ToArray();
        }

        private static byte[] Account(uint company, long balance, bool outOfBusiness)
        {
            return Packet(Record(company, StateType.Account, Table(b => engineflats.AccountState.CreateAccountState(b, balance, outOfBusiness))));
        }

        [Fact]
        public void BankruptcyEndsTheGameWithADialogThatLeavesTheSession()
        {
            SessionManager session = Playing();
            uint company = session.Player.CompanyID;
            ModalDialogPanel dialog = _root.ModalDialog;

            // Another company going out of business is not the player's game over.
            _server.Send(MessageType.StateSyncMessage, Account(company + 100, -10, true));
            _server.Send(MessageType.StateSyncMessage, Account(company, -500, false));
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(company, StateType.Account, out var account)
                && engineflats.AccountState.GetRootAsAccountState(account).Balance == -500);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Empty(Timescales());

            // The player's company is out of business: the game over dialog, and the game paused.
            _server.Send(MessageType.StateSyncMessage, Account(company, -800, true));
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
        /// <summary>
        /// An event as the backend sends it: the event type, then its content.
        /// </summary>
        private static byte[] Event(GalroLio.Backend.EventType type, params byte[] content)
        {
            return BitConverter.GetBytes((ushort)type).Concat(content).ToArray();
        }

        [Fact]
        public void TheLevelEndShowsTheNewsRoomWithTheButtonsTheBackendAsksForAndTheyDoWhatTheySay()
        {
            SessionManager session = Playing();
            NewsRoomPanel panel = session.NewsRoom;
            var continueButton = Fields.Get<GUIButton>(panel, "_continueButton");
            var mapButton = Fields.Get<GUIButton>(panel, "_mapButton");
            var leaveButton = Fields.Get<GUIButton>(panel, "_leaveButton");
            // The game's progress on the global object, then the end of the freeplay game, a success that may go on.
            _server.Send(MessageType.StateSyncMessage, Packet(Record(1, StateType.ProgressStateType,
                Table(b => engineflats.ProgressState.CreateProgressState(b, default, 1f, engineflats.ChallengeState.Success)))));
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(1, StateType.ProgressStateType, out _));
            Assert.False(panel.gameObject.activeSelf);
            _server.Send(MessageType.EventMessage, Event(GalroLio.Backend.EventType.NoddyDialogue,
                (byte)(NoddyEventFlags.Freeplay | NoddyEventFlags.Success | NoddyEventFlags.ContinueButton)));

            PlayerStart.RunUntil(() => panel.gameObject.activeSelf);
            Assert.Equal(Localizer.Instance["TITLE_Congratulations"], Fields.Get<TMP_Text>(panel, "_title").text);
            Assert.True(continueButton.gameObject.activeSelf);
            Assert.False(mapButton.gameObject.activeSelf);
            Assert.False(leaveButton.gameObject.activeSelf);

            // Continue goes on with the game.
            PlayerStart.Click(continueButton);
            Assert.False(panel.gameObject.activeSelf);
            PlayerStart.RunUntil(() => Timescales().Length == 1);
            Assert.Equal(new byte[] { 1 }, Timescales());
            Assert.Same(_root.SessionState.RunningState, _root.SessionState.State);

            // A failure that offers the map and the main menu.
            _server.Send(MessageType.EventMessage, Event(GalroLio.Backend.EventType.NoddyDialogue,
                (byte)(NoddyEventFlags.Freeplay | NoddyEventFlags.BackToMapButton | NoddyEventFlags.MainMenuButton)));
            PlayerStart.RunUntil(() => panel.gameObject.activeSelf);
            Assert.Equal(Localizer.Instance["TITLE_Too_Bad"], Fields.Get<TMP_Text>(panel, "_title").text);
            Assert.False(continueButton.gameObject.activeSelf);
            Assert.True(mapButton.gameObject.activeSelf);
            Assert.True(leaveButton.gameObject.activeSelf);

            // The main menu button leaves the session for the main menu.
            PlayerStart.Click(leaveButton);
            PlayerStart.RunUntil(() => _root.SessionState == null);
            Assert.True(_root.MainMenu.gameObject.activeSelf);
            Assert.Equal(MainMenu.State.OutsideSession, Fields.Get<MainMenu.State>(_root.MainMenu, "_menuState"));
        }
    }
}
