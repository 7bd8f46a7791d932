using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main menu's jobs on GameRoot as the player builds it, clicked as the terminal clicks; the
    /// backend stand-in records how the game starts it and what the client sends.
    /// </summary>
    [Collection("Engine")]
    public class MenuSessionTests : PlayerRun
    {
        /// <summary>
        /// The main menu after the start, its disclaimer dismissed.
        /// </summary>
        private GameRoot Menu()
        {
            // The root is kept in _root; the tests that need a different start set that field
            // themselves.
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return _root;
        }

        private static bool Running(GameRoot root)
        {
            // SessionState is null before a session and again after quitting, so it is checked
            // first. Only its running state counts.
            return root.SessionState != null && root.SessionState.State == root.SessionState.RunningState;
        }

        /// <summary>
        /// A freeplay savegame as the backend writes it, of a world of the freeplay mod.
        /// </summary>
        private static void FreeplaySavegame(string name)
        {
            // The world is created from the backend's mods folder with the freeplay mod and saved
            // under the given name. Whether the freeplay list shows it depends on that name, as
            // the campaign-level savegame shows.
            World.Create(Backend.Server.ModsFolder, BackendThreadManager.StartParams.FREEPLAY_MOD, null).Save(name);
        }

        /// <summary>
        /// The items of a panel's savegame list.
        /// </summary>
        private static System.Collections.Generic.List<SavegameItem> Listed(Component panel)
        {
            // Copies the GUIList into a new list on each call, so callers can index and count it
            // and see the panel's items as they are at that moment.
            var items = new System.Collections.Generic.List<SavegameItem>();
            foreach (SavegameItem item in Fields.Get<GUIList<SavegameItem>>(panel, "savegameList"))
            {
                items.Add(item);
            }
            return items;
        }

        [Fact]
        public void SinglePlayerStartsANewFreeplayGameOnThePlotAndQuitSessionGoesBackToTheMainMenu()
        {
            GameRoot root = Menu();

            SessionManager session = PlayerStart.ToMainGame(root);
            // The main menu hides only after the session runs, so both conditions are waited for
            // together.
            PlayerStart.RunUntil(() => Running(root) && !root.MainMenu.gameObject.activeSelf);
            // Exactly one start is recorded: no savegame, the freeplay mod, and every flag false.
            Assert.Equal(new[] { ((string)null, false, "base/freeplay", false, false) }, _server.Starts);
            // The first start-communication frame the server received carries the client name.
            Assert.Equal("Ada", communicationflats.StartCommunication.GetRootAsStartCommunication(new FlatBuffers.ByteBuffer(
                _server.Received.First(frame => frame.Type == MessageType.StartCommunicationPackage).Content)).Clientname);
            // The camera follows the player on the plot.
            PlayerStart.RunUntil(() => root.MainCamera.transform.position == session.Player.Object.transform.position);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Plot01").isLoaded);
            Assert.True(root.MainCamera.gameObject.activeSelf);
            Assert.NotNull(session.Player.Object.GetComponent<MovementStateRepresentation>());

            // Escape opens the in-session menu, and its quit button ends the session.
            PlayerStart.Type("<Escape>", ">_quitSessionBtn");
            Assert.Null(root.SessionState);
            Assert.Null(session.GameState.CurrentState);
            Assert.True(root.MainMenu.gameObject.activeSelf);
            Assert.True(Fields.Get<GUIButtonMainmenu>(root.MainMenu, "_singleBtn").gameObject.activeSelf);
            Assert.False(Fields.Get<GUIButtonMainmenu>(root.MainMenu, "_quitSessionBtn").gameObject.activeSelf);
            Assert.Null(_game.World);
            // The input receiver is waited for rather than asserted, because it may change after
            // the quit's own frame.
            PlayerStart.RunUntil(() => root.CurrentInputReceiverName == "InputBlocker");
        }

        [Fact]
        public void TheMenuShowsTheShippedNewsAndChangelogNewestFirstAndPages()
        {
            GameRoot root = Menu();
            var changelog = Fields.Get<MainMenu_Changelog>(root.MainMenu, "_changelog");
            var entries = Fields.Get<MainMenu_Changelog_Entry[]>(changelog, "_changelogEntries");
            var page = Fields.Get<TextMeshProUGUI>(changelog, "_controlTextPageNumber");
            var ticker = Fields.Get<TextMeshProUGUI>(Fields.Get<MainMenu_Newsticker>(root.MainMenu, "_newsticker"), "NewsText");
            // The ticker's position is taken before any further frame runs, to measure how far it
            // scrolls during the next click.
            float tickerX = ticker.transform.localPosition.x;

            Assert.Equal(" +++ Welcome to the main menu +++ Two new challenges are open on the campaign map +++ ", ticker.text);
            // The changelog opens on its last page, which shows the newest entry; the older page's
            // entry is inactive.
            Assert.Equal("2/2", page.text);
            Assert.Equal("Savegames", Fields.Get<TextMeshProUGUI>(entries[1], "_logHeadline").text);
            Assert.False(entries[0].gameObject.activeSelf);

            PlayerStart.Type(">_controlBtnPrevPage");
            // The ticker scrolls left by 80 a second: 2.67 in the line's two frames.
            Assert.InRange(tickerX - ticker.transform.localPosition.x, 2.6f, 2.7f);
            Assert.Equal("1/2", page.text);
            Assert.True(entries[0].gameObject.activeSelf);
            Assert.False(entries[1].gameObject.activeSelf);
            // Paging back shows the older entry and hides the newer one.
            Assert.Equal("First playable build", Fields.Get<TextMeshProUGUI>(entries[0], "_logHeadline").text);
        }

        [Fact]
        public void TheDisclaimerHidesTheMenusButtonsUntilItIsDismissed()
        {
            _root = PlayerStart.ToMainMenu();
            var freeplay = Fields.Get<MainMenu_Freeplay>(_root.MainMenu, "_freeplayChoice");

            // While the disclaimer is up, the click opens nothing.
            PlayerStart.Type(">_singleBtn");
            Assert.False(freeplay.gameObject.activeSelf);

            // Dismissing the disclaimer first lets the same click open the freeplay chooser.
            PlayerStart.Type(">_disclaimerBoxButton", ">_singleBtn");
            Assert.True(freeplay.gameObject.activeSelf);
        }

        [Fact]
        public void AProfileMadeInTheProfileListIsSwitchedToAndAnotherDeleted()
        {
            GameRoot root = Menu();
            var current = Fields.Get<ProfileSlot>(root.MainMenu, "_currentProfile");
            // Make opens the profile list and picks a slot. It types the company name into the
            // branding panel and confirms it, then types the character's name into the customizer
            // and confirms that.
            void Make(int slot, string company, string character) => PlayerStart.Type(">_currentProfile", ">_profileList/ProfileSlot (" + slot + ")",
                ">_nameInput", company, ">CompanyBrandingPanel(Clone)/_confirmButton", ">CharacterCustomizerPanel(Clone)/_nameInput", character,
                ">CharacterCustomizerPanel(Clone)/_confirmButton");

            // An empty slot of the list opens the editor; the new profile is the current one.
            Make(1, "Bolt Works", "Bob");
            Assert.True(root.MainMenu.gameObject.activeSelf);
            // The slot of the profile just made is stored as the last profile in PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("lastprofile"));
            PlayerStart.RunUntil(() => Fields.Get<TMP_Text>(current, "_companyName").text == "Bolt Works");
            Make(2, "Cleo Labs", "Cleo");

            // The current profile can't be deleted from the list; another one can, after the question, and the current
            // one stays active though the list read the ones after it.
            PlayerStart.Type(">_currentProfile", ">_profileList/ProfileSlot (2)/_deleteButton");
            // The current profile's delete button opens no confirmation dialog.
            Assert.False(root.ModalDialog.gameObject.activeSelf);
            // Selecting slot 0 makes it current again before slot 1 is deleted.
            PlayerStart.Type(">_profileList/ProfileSlot (0)");
            Assert.Equal("Acme Toys", Fields.Get<TMP_Text>(current, "_companyName").text);
            // Button 0 of the modal dialog confirms; in the quit and delete tests, button 1
            // cancels.
            PlayerStart.Type(">_currentProfile", ">_profileList/ProfileSlot (1)/_deleteButton", ">ModalDialogPanel(Clone)/GUIButton (0)");

            Assert.False(DLLInterface.HasProfile(1));
            Assert.True(DLLInterface.HasProfile(0));
            // The stored company name is still slot 0's.
            Assert.Equal("Acme Toys", ProfileHelper.GetStringValue("companyname", ""));
            // Listed again, the deleted slot shows no names.
            PlayerStart.Type(">_currentProfile");
            // Once the list is rebuilt, the deleted slot's company-name text is inactive.
            Assert.False(Fields.Get<TMP_Text>(Fields.Get<ProfileSlot[]>(Fields.Get<ProfileList>(root.MainMenu, "_profileList"), "_slots")[1], "_companyName").gameObject.activeInHierarchy);
        }

        [Fact]
        public void HeadstartStartsTheFreeplayModWithoutASavegame()
        {
            GameRoot root = Menu();

            // Headstart skips the freeplay chooser and records the same start as a new
            // single-player game.
            PlayerStart.Type(">_headstartBtn");
            PlayerStart.RunUntil(() => Running(root));

            Assert.Equal(new[] { ((string)null, false, "base/freeplay", false, false) }, _server.Starts);
        }

        [Fact]
        public void MultiplayerHostsAGameOfTheBackendsOwnChoice()
        {
            GameRoot root = Menu();

            PlayerStart.Type(">_multiBtn");
            PlayerStart.RunUntil(() => Running(root));

            // No mod: the backend takes its default.
            Assert.Equal(new[] { ((string)null, false, (string)null, false, false) }, _server.Starts);
        }

        [Fact]
        public void AJoinFromTheConsoleThatCannotConnectRetriesUntilItJoinsTheRunner()
        {
            // The game as `console=true` starts it; Join's button is always hidden, the console's connect is the way in.
            _root = PlayerStart.ToMainMenuWith("console=true");
            GameRoot root = _root;
            var login = Fields.Get<LoginWindow>(root, "_loginWindow");
            // A free port has nothing listening yet, so the first connect must fail.
            int port = Runner.FreePort();
            // BackQuote opens the console; the connect command gives the host, the port and the
            // client name.
            PlayerStart.Type(">_disclaimerBoxButton", "<BackQuote>", "!connect \"127.0.0.1\" " + port + " \"Ada\"");
            // The login window's connecting indicator shows while the attempt runs.
            Assert.True(Fields.Get<GameObject>(login, "_connecting").activeSelf);
            // The local backend is left alone.
            Assert.Empty(_server.Starts);

            // Nothing answers: back to the setup, which connects again two seconds later, to the runner once it is there.
            PlayerStart.RunUntil(() => root.SessionState.State == root.SessionState.SetupState);
            // The runner is started only after the failure and on the same port, so it is the
            // retry that joins it, not the first attempt.
            System.Diagnostics.Process runner = Runner.Start("port=" + port, port, _folder);
            try
            {
                // Joining counts once the new session's game state has reached MainGame.
                PlayerStart.RunUntil(() => root.CurrentSession != null && root.CurrentSession.GameState != null
                    && root.CurrentSession.GameState.CurrentState == root.CurrentSession.GameState.MainGame);
            }
            finally
            {
                // The runner is killed in finally, so its process doesn't outlive the test when
                // the wait fails.
                runner.Kill();
                runner.Dispose();
            }
        }

        [Fact]
        public void ASavegameIsLoadedFromTheFreeplayList()
        {
            FreeplaySavegame("FRP_first");
            GameRoot root = Menu();

            PlayerStart.Type(">_singleBtn");
            var freeplay = Fields.Get<MainMenu_Freeplay>(root.MainMenu, "_freeplayChoice");
            // Clicking the first listed item selects it for the load button.
            PlayerStart.Click(Listed(freeplay)[0].Button);
            PlayerStart.Type(">_loadGame");
            PlayerStart.RunUntil(() => Running(root));

            // Loading gives the savegame's name and sets the last flag, with no mod given.
            Assert.Equal(new[] { ("FRP_first", false, (string)null, false, true) }, _server.Starts);
            Assert.Equal("FRP_first", _game.World.Savegame);
        }

        [Fact]
        public void LoadInASessionEndsItAndLoadsTheSavegameAfterwards()
        {
            FreeplaySavegame("FRP_first");
            GameRoot root = Menu();
            PlayerStart.Type(">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => Running(root) && !root.MainMenu.gameObject.activeSelf);
            // The first session is kept so the loaded one can be told apart from it.
            SessionManager first = root.CurrentSession;

            PlayerStart.Type("<Escape>", ">_loadBtn");
            // The in-session load chooser lists the savegame written beforehand.
            PlayerStart.Click(Listed(Fields.Get<ChooseSaveLoadFile>(root.MainMenu, "_chooseLoad"))[0].Button);
            PlayerStart.Type(">_chooseLoad/_saveLoadButton");
            // The wait needs a different session object that is running, so the old session must
            // end and the new one start.
            PlayerStart.RunUntil(() => root.CurrentSession != null && root.CurrentSession != first && Running(root));

            // Last is used because the first start was the new game.
            Assert.Equal(("FRP_first", false, (string)null, false, true), _server.Starts.Last());
            // The new session gets its plot, and the camera follows the player there.
            PlayerStart.RunUntil(() => root.MainCamera.gameObject.activeSelf && root.MainCamera.transform.position == root.CurrentSession.Player.Object.transform.position);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Plot01").isLoaded);
        }

        [Fact]
        public void SaveAsInASessionWritesTheNamedSavegameAndSaveWritesItAgain()
        {
            FreeplaySavegame("FRP_old");
            GameRoot root = Menu();
            PlayerStart.Type(">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => Running(root) && !root.MainMenu.gameObject.activeSelf);
            PlayerStart.Type(">ButtonOpenMenu");
            var saveButton = Fields.Get<GUIButtonMainmenu>(root.MainMenu, "_saveBtn");
            // Save is disabled while the session has no savegame name yet.
            Assert.False(saveButton.interactable);

            PlayerStart.Type(">_saveAsBtn");
            var chooser = Fields.Get<ChooseSaveLoadFile>(root.MainMenu, "_chooseLoad");
            // The backend's savegames come as the answer to a request.
            PlayerStart.RunUntil(() => Listed(chooser).Count == 1);
            // The chooser shows FRP_old without its prefix.
            Assert.StartsWith("old (", Listed(chooser)[0].Text.text);
            PlayerStart.Type(">_chooseLoad/_filename", "first", ">_chooseLoad/_saveLoadButton");
            // The typed name is written with the FRP_ prefix into the savegames folder.
            string saved = Path.Combine(Savegames.Folder, "FRP_first");
            PlayerStart.RunUntil(() => File.Exists(saved));

            // Saving under a name enables Save.
            Assert.True(saveButton.interactable);
            // Deleting the file first makes the second wait prove that Save wrote it again under
            // the same name.
            File.Delete(saved);
            PlayerStart.Type(">_saveBtn");
            PlayerStart.RunUntil(() => File.Exists(saved));
        }

        [Fact]
        public void DeletingASavegameRemovesItFromTheFreeplayList()
        {
            FreeplaySavegame("FRP_first");
            FreeplaySavegame("FRP_second");
            GameRoot root = Menu();
            PlayerStart.Type(">_singleBtn");
            var freeplay = Fields.Get<MainMenu_Freeplay>(root.MainMenu, "_freeplayChoice");
            Assert.Equal(2, Listed(freeplay).Count);

            // The item's delete button asks first, and button 0 of the dialog confirms.
            PlayerStart.Click(Listed(freeplay).First(item => item.Savefilename == "FRP_first").DeleteButton);
            PlayerStart.Type(">ModalDialogPanel(Clone)/GUIButton (0)");

            // The file is gone, the list drops its item, and the dialog has closed.
            Assert.False(File.Exists(Path.Combine(Savegames.Folder, "FRP_first")));
            Assert.Equal(new[] { "FRP_second" }, Listed(freeplay).Select(item => item.Savefilename));
            Assert.False(root.ModalDialog.gameObject.activeSelf);
        }

        [Fact]
        public void FreeplayListsOnlyFreeplaySavegamesAndKeepsThemOnCancelOrAFailedDelete()
        {
            FreeplaySavegame("FRP_first");
            FreeplaySavegame("FRP_second");
            // A campaign level's savegame is not a freeplay one.
            FreeplaySavegame("level01");
            GameRoot root = Menu();
            PlayerStart.Type(">_singleBtn");
            var freeplay = Fields.Get<MainMenu_Freeplay>(root.MainMenu, "_freeplayChoice");
            // The names are sorted, so the list's own order is not part of the check.
            Assert.Equal(new[] { "FRP_first", "FRP_second" }, Listed(freeplay).Select(item => item.Savefilename).OrderBy(name => name));
            // The item's text drops the FRP_ prefix.
            Assert.StartsWith("first (", Listed(freeplay).First(item => item.Savefilename == "FRP_first").Text.text);

            // Cancel keeps it.
            PlayerStart.Click(Listed(freeplay)[0].DeleteButton);
            PlayerStart.Type(">ModalDialogPanel(Clone)/GUIButton (1)");
            // The three files are the two freeplay ones and the level's, which the list leaves
            // out.
            Assert.Equal(3, Directory.GetFiles(Savegames.Folder).Length);
            Assert.False(root.ModalDialog.gameObject.activeSelf);

            // Gone behind the menu's back: the delete fails, the dialog closes, the list stays as it was.
            File.Delete(Path.Combine(Savegames.Folder, "FRP_first"));
            PlayerStart.Click(Listed(freeplay).First(item => item.Savefilename == "FRP_first").DeleteButton);
            PlayerStart.Type(">ModalDialogPanel(Clone)/GUIButton (0)");
            // The list still has both items, including the one whose file is gone.
            Assert.Equal(2, Listed(freeplay).Count);
            Assert.False(root.ModalDialog.gameObject.activeSelf);
        }

        [Fact]
        public void LevelsShowsTheCampaignMapAndCloseReturnsToTheMainMenu()
        {
            GameRoot root = Menu();
            var map = Fields.Get<MenuMapManager>(root.MainMenu, "_menuMapManager");
            var main = Fields.Get<RectTransform>(root.MainMenu, "_main");
            var overview = Fields.Get<LevelOverview>(root.MainMenu, "_levelOverview");
            // The map state is read on each call, because the transition changes it over frames.
            Func<MenuMapState> mapState = () => Fields.Get<MenuMapState>(map, "_currentMapType");

            // The map comes after the transition; the menu's buttons slide out, the level overview in.
            PlayerStart.Type(">_levelsBtn");
            // All three conditions settle only after the transition, so they are waited for
            // together.
            PlayerStart.RunUntil(() => mapState() == MenuMapState.CampaignMap && !main.gameObject.activeSelf && overview.gameObject.activeSelf);

            PlayerStart.Type(">_levelOverview/_buttonCloseOverview");
            // Closing reverses the transition: the menu's buttons come back and the overview
            // leaves.
            PlayerStart.RunUntil(() => mapState() == MenuMapState.MainMenu && main.gameObject.activeSelf && !overview.gameObject.activeSelf);
            Assert.True(Fields.Get<GUIButtonMainmenu>(root.MainMenu, "_singleBtn").gameObject.activeSelf);
        }

        [Fact]
        public void TheCampaignMapShowsTheLastPlayedLevelsDetailsAndStartsIt()
        {
            GameRoot root = Menu();
            // The level's data is loaded directly, so the shown title and goal count can be
            // compared with it.
            LevelData level = LevelDataLoader.LoadAllLevelData()["base/campaign/level01"];
            var overview = Fields.Get<LevelOverview>(root.MainMenu, "_levelOverview");
            var details = Fields.Get<LevelDetails>(overview, "_challengeDetails");
            // A session's end loads the menu's environment again, and the map takes its levels then.
            PlayerStart.Type(">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => Running(root) && !root.MainMenu.gameObject.activeSelf);
            PlayerStart.Type("<Escape>", ">_quitSessionBtn");
            // Waits until the map's level array has been filled after the session ended.
            PlayerStart.RunUntil(() => Fields.Get<CampaignMap_Level[]>(Fields.Get<MenuMapManager>(root.MainMenu, "_menuMapManager"), "_levels").Length > 0);

            // No level was played: the first is selected, its details and goals show.
            PlayerStart.Type(">_levelsBtn");
            PlayerStart.RunUntil(() => overview.gameObject.activeSelf);
            Assert.Equal(level.Title, Fields.Get<TextMeshProUGUI>(details, "_title").text);
            // The list has one goal item per goal in the level data.
            Assert.Equal(level.Goals.Length, Fields.Get<GUIList<ChallengeGoalItem>>(details, "_goalsList").Count);

            // The stand-in has no highscores: the table has no pages to turn.
            PlayerStart.Type(">_buttonShowHighscores", ">BtnPageNext", ">BtnBack", ">_challengeDetails/_startBtn");
            PlayerStart.RunUntil(() => Running(root));
            // This is a campaign start: the savegame named campaign_level01, the second flag set,
            // and the level's path as the mod.
            Assert.Equal(("campaign_level01", true, "base/campaign/level01", false, false), _server.Starts.Last());
        }

        [Fact]
        public void TheMapsLevelsShowTheirLockAndTrophiesAndTheMouseOverOneHighlightsItAndItsClickSelectsIt()
        {
            GameRoot root = Menu();
            var map = Fields.Get<MenuMapManager>(root.MainMenu, "_menuMapManager");
            PlayerStart.Type(">_levelsBtn");
            PlayerStart.RunUntil(() => Fields.Get<MenuMapState>(map, "_currentMapType") == MenuMapState.CampaignMap);
            // Single fails unless the map holds exactly one level with ID 2.
            CampaignMap_Level second = UnityEngine.Object.FindObjectsOfType<CampaignMap_Level>().Single(level => level.LevelID == 2);
            // The second level is locked until the first is won: its lock shows, and its three trophies are still to win.
            Assert.True(Fields.Get<Transform[]>(second, "_lockedItems").Single().gameObject.activeSelf);
            Assert.False(Fields.Get<Transform[]>(second, "_unlockedItems").Single().gameObject.activeSelf);
            var info = Fields.Get<CampaignMap_LevelInfoPanel>(second, "_levelInfoPanel");
            // All three trophy images use the to-do sprite.
            Assert.Equal(3, Fields.Get<UnityEngine.UI.Image[]>(info, "_trophies").Count(trophy => trophy.sprite == Fields.Get<Sprite>(info, "_trophyTodo")));

            // Moving the pointer over the level without clicking only hovers it.
            PlayerStart.Type("@-1.5,0");
            Assert.Equal(CampaignMap_Level.Mode.Over, Fields.Get<CampaignMap_Level.Mode>(second, "_currentMode"));
            PlayerStart.Type("@-1.5,0 click");
            // The click records the level as the map's selection and switches its mode.
            Assert.Same(second, Fields.Get<CampaignMap_Level>(map, "_selectedLevel"));
            Assert.Equal(CampaignMap_Level.Mode.Selected, Fields.Get<CampaignMap_Level.Mode>(second, "_currentMode"));
        }

        [Fact]
        public void TheMasterVolumeAndTooltipScaleSlidersSelectedInTheSettingsStepWithTheArrowKeysAndTheValuesAreKept()
        {
            GameRoot root = Menu();
            // The audio page's slider is clicked, then moved left, left, right and left: two steps
            // down in all.
            PlayerStart.Type(">_settingsBtn", ">_contentAudio/SettingSliderPrefab(Clone)/_slider", "<LeftArrow>", "<LeftArrow>", "<RightArrow>", "<LeftArrow>");
            // The UI page's second slider, the tooltip scale, then its first, the UI scale.
            PlayerStart.Type(">_btnRight", ">_contentUI/SettingSliderPrefab(Clone)/_slider#2", "<RightArrow>", ">_contentUI/SettingSliderPrefab(Clone)/_slider#1", "<RightArrow>");

            // The values are compared to three decimal places, which absorbs float rounding in the
            // steps.
            Assert.Equal(0.98f, GlobalSettings.AudioMaster.Value, 3);
            Assert.Equal(1.1f, GlobalSettings.TooltipScale.Value, 3);
            // Applied: the music's volume, the root canvas's scale.
            Assert.Equal((0.98f, 1.1f), (DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume, root.GetComponent<Canvas>().scaleFactor));
            // The UI scale's revert sets it back and greys its apply and revert buttons.
            var settings = Fields.Get<Settings>(root.MainMenu, "_settings");
            PlayerStart.Type(">_revertBtn_UI");
            // Revert returns the UI scale to 1 at once.
            Assert.Equal(1f, root.GetComponent<Canvas>().scaleFactor);
            // After the revert both buttons are greyed, since nothing is left to apply or revert.
            Assert.False(Fields.Get<GUIButton>(settings, "_applyBtn_UI").interactable || Fields.Get<GUIButton>(settings, "_revertBtn_UI").interactable);
            // Kept for the next start, which reads the settings again.
            GlobalSettings.LoadSettings();
            // Only the reverted UI scale was undone; the audio and tooltip values are read back as
            // they were set.
            Assert.Equal(0.98f, GlobalSettings.AudioMaster.Value, 3);
            Assert.Equal(1.1f, GlobalSettings.TooltipScale.Value, 3);
        }

        [Fact]
        public void AboutShowsTheCreditsScrollingAndASecondClickHidesThem()
        {
            GameRoot root = Menu();
            var about = Fields.Get<AboutText>(root.MainMenu, "_about");

            PlayerStart.Type(">_aboutBtn");
            Assert.True(about.gameObject.activeSelf);
            // The credits' starting height, used to see them move up.
            float start = about.ScrollContent.localPosition.y;
            PlayerStart.RunUntil(() => about.ScrollContent.localPosition.y > start);

            PlayerStart.Type(">_aboutBtn");
            // The second click hides the panel, which is waited for rather than asserted at once.
            PlayerStart.RunUntil(() => !about.gameObject.activeSelf);
        }

        [Fact]
        public void AutoPauseTurnedOnInTheSettingsWindowIsKept()
        {
            Menu();
            // Auto-pause is off on a fresh start.
            Assert.False(GlobalSettings.AutoPause.Value);

            // The window shows one page at a time; left from the first goes round to the last, the game page, whose
            // first toggle is auto-pause.
            PlayerStart.Type(">_settingsBtn", ">_btnLeft", ">_contentGame/SettingTogglePrefab(Clone)/_toggle");
            Assert.True(GlobalSettings.AutoPause.Value);
            // The toggle sets only AutoPause, not AutoPauseDesign.
            Assert.False(GlobalSettings.AutoPauseDesign.Value);

            // The next run reads it from PlayerPrefs.
            PlayerStart.End(_root);
            _root = null;
            // The data path is set back to the test folder before the settings are read again.
            EngineHost.PersistentDataPath = _folder;
            GlobalSettings.LoadSettings();
            Assert.True(GlobalSettings.AutoPause.Value);
        }

        [Fact]
        public void QuitGameAsksFirstThenQuits()
        {
            Menu();

            PlayerStart.Type(">_quitGameBtn", ">ModalDialogPanel(Clone)/GUIButton (1)");
            // Cancelling leaves the quit unrequested.
            Assert.False(EngineHost.QuitRequested);
            PlayerStart.Type(">_quitGameBtn", ">ModalDialogPanel(Clone)/GUIButton (0)");

            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void EscapeInASessionOpensTheMenuAndPausesAndResumeGoesOn()
        {
            GameRoot root = Menu();
            PlayerStart.Type(">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => Running(root) && !root.MainMenu.gameObject.activeSelf);
            // Reads the first content byte of each timescale frame the server received, in order.
            Func<byte[]> timescales = () => _server.Received.Where(frame => frame.Type == MessageType.SetTimescaleMessage).Select(frame => frame.Content[0]).ToArray();
            Assert.Empty(timescales());

            // The HUD's windows the game opens at the start stay: the first Escape opens the menu, the inventory bar
            // still there.
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<InventoryPanel>() != null);
            // Escape opens the menu and sends timescale 0, which pauses the game.
            PlayerStart.Type("<Escape>");
            Assert.True(root.MainMenu.gameObject.activeSelf);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<InventoryPanel>());
            Assert.Equal(new byte[] { 0 }, timescales());

            PlayerStart.Type(">_resumeBtn");
            PlayerStart.RunUntil(() => !root.MainMenu.gameObject.activeSelf);
            // Resume sends 1, so the server has seen a pause and then a resume.
            Assert.Equal(new byte[] { 0, 1 }, timescales());
            Assert.True(Running(root));
        }
    }
}
