using System.Linq;
using engineflats;
using GalroLio;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Campaign levels and challenges picked on the campaign map and started as the
    /// player starts them, their states and their end coming from the backend stand-in's world as the level's files in
    /// game/Mods give them; the player builds pallets (which need no materials) with the construction panel.
    /// </summary>
    [Collection("Engine")]
    public class LevelJobTests : PlayerRun
    {
        const string LevelOne = "base/campaign/level01";
        const string ChallengeOne = "base/challenges/challenge01";

        public LevelJobTests()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_levelsBtn");
            PlayerStart.RunUntil(() => Fields.Get<LevelOverview>(_root.MainMenu, "_levelOverview").gameObject.activeSelf);
        }

        /// <summary>
        /// Pallets placed from the construction panel, one on each tile (x, 2).
        /// </summary>
        void BuildPallets(SessionManager session, params int[] xs)
        {
            WorldObjectJobTests.Place(_server, session, 2, "Pallet", xs.Select(x => x + ",2").ToArray());
        }

        CampaignMap_Level[] MapLevels()
        {
            return Fields.Get<CampaignMap_Level[]>(Fields.Get<MenuMapManager>(_root.MainMenu, "_menuMapManager"), "_levels");
        }

        /// <summary>
        /// The level clicked on the map (the map opens on the last played, level 1 at first; the map's levels stand in
        /// a row, three apart) started with its start button, until the main game runs.
        /// </summary>
        SessionManager Start(int levelID = 1)
        {
            if (levelID != 1)
            {
                PlayerStart.Type("@" + (levelID * 3 - 7.5f).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0 click");
            }
            PlayerStart.Type(">_challengeDetails/_startBtn");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null &&
                _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            return _root.CurrentSession;
        }

        static AccountState Account(SessionManager session)
        {
            return AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.PlayerData.Value.CompanyID, StateType.Account));
        }

        byte[] Timescales()
        {
            return _server.Messages(GalroLio.Backend.MessageType.SetTimescaleMessage).Select(message => message.Get(message.Position)).ToArray();
        }

        /// <summary>
        /// The state of another company's entity, new in the world, until the session has it.
        /// </summary>
        void OtherCompanys(SessionManager session, StateType type, byte[] state)
        {
            uint other = _game.World.NewEntity();
            _game.World.SetState(other, type, state);
            _game.World.Publish(other);
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(other, type));
        }

        [Fact]
        public void ACampaignLevelStartedFromTheMapShowsItsMilestonesAndItsFirstGoalsResultUntilTheLastMilestoneIsComplete()
        {
            SessionManager session = Start();

            Assert.Equal(LevelOne, _server.Starts.Single().Mod);
            // Its sections, construction and market, are offered; research, logistics and employees are not.
            System.Func<string, bool> offered = button => Fields.Get<GUIButton>(Object.FindObjectOfType<Modebar>(), button).isActiveAndEnabled;
            PlayerStart.RunUntil(() => offered("_constructionButton") && !offered("_logisticsButton") && !offered("_employeesButton")
                && !Object.FindObjectOfType<ResearchButton>().ButtonOpenResearchWindow.isActiveAndEnabled);
            // The milestones of the level's own file, the first one upcoming; another company's are not the player's.
            MilestonesPanel panel = Object.FindObjectOfType<MilestonesPanel>();
            var bar = Object.FindObjectOfType<MilestoneMainBar>();
            OtherCompanys(session, StateType.MilestoneStateType, StatePackets.Table(b => MilestoneState.CreateMilestoneState(b, 1, default, 99f)));
            Assert.Equal("First workshop", Fields.Get<TMP_Text>(bar, "_mainBarUpcomingText").text);
            Assert.Equal("0/1 buildings", Fields.Get<TMP_Text>(bar, "_mainBarProgressText").text);
            Assert.True(Fields.Get<GameObject>(panel, "_progressBar").activeSelf);
            // Its message comes up in the milestone dialog, which a click on the bubble closes; the ground behind it gets
            // no click.
            var dialog = Fields.Get<MilestoneDialog>(panel, "_dialog");
            var speech = Fields.Get<TMP_Text>(dialog, "_speechText");
            PlayerStart.RunUntil(() => speech.text == "Welcome to your plot! Open the construction menu and build your first workshop.");
            PlayerStart.Type(">_buttonBubble");
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Empty(_server.Messages(GalroLio.Backend.MessageType.WalkToPositionMessage));
            // The flyout's detail view logs the message read.
            PlayerStart.Type(">_toggleFlyout");
            Assert.True(Fields.Get<GameObject>(panel, "_messageLog").activeSelf);
            Assert.Equal(1, Fields.Get<GUIList<MilestoneLogBubble>>(panel, "_messageList").Count);
            PlayerStart.Type(">_toggleFlyout");

            // The first building reaches the level's first goal, and the next milestone's message comes up. The news
            // room shows the result, a success that may be played on: its continue goes on with the game.
            BuildPallets(session, 2);
            PlayerStart.RunUntil(() => speech.text.StartsWith("A workshop alone makes no toys."));
            var news = Object.FindObjectOfType<NewsRoomPanel>();
            PlayerStart.RunUntil(() => news.gameObject.activeSelf);
            Assert.Equal("Congratulations!", Fields.Get<TMP_Text>(news, "_title").text);
            var screen = Fields.Get<NewsRoomScreen_Campaign>(Object.FindObjectOfType<NewsRoomManager>(), "_campaignScreen");
            PlayerStart.RunUntil(() => screen.gameObject.activeInHierarchy);
            Assert.Equal("A Humble Start", Fields.Get<TMP_Text>(screen, "_levelName").text);
            Assert.True(Fields.Get<GameObject>(screen, "_goal1Trophy").activeSelf);
            Assert.False(Fields.Get<GameObject>(screen, "_goal2Trophy").activeSelf);
            Assert.False(Fields.Get<GUIButton>(news, "_leaveButton").gameObject.activeSelf);
            PlayerStart.Click(Fields.Get<GUIButton>(news, "_continueButton"));
            Assert.False(news.gameObject.activeSelf);
            PlayerStart.RunUntil(() => Timescales().Contains((byte)1));
            Assert.Same(_root.SessionState.RunningState, _root.SessionState.State);

            // A second building is the upcoming milestone's progress.
            BuildPallets(session, 4);
            var progress = Fields.Get<ProgressBar>(panel, "_selectedMilestoneProgressBar");
            PlayerStart.RunUntil(() => Fields.Get<TMP_Text>(bar, "_mainBarProgressText").text == "2/3 buildings");
            Assert.Equal(("2/3 buildings", ""), (Fields.Get<TMP_Text>(progress, "_progressText").text, Fields.Get<TMP_Text>(progress, "_label").text));

            // Three buildings reach the last milestone: the complete bar replaces the progress bar, which keeps the count.
            BuildPallets(session, 6);
            PlayerStart.RunUntil(() => Fields.Get<GameObject>(panel, "_completeBar").activeSelf);
            Assert.False(Fields.Get<GameObject>(panel, "_progressBar").activeSelf);
            Assert.Equal("3/3 buildings", Fields.Get<TMP_Text>(bar, "_mainBarProgressText").text);
        }

        [Fact]
        public void ACampaignLevelsGoalReachedLeadsFromTheNewsRoomBackToTheMapWhereTheNextLevelIsUnlocked()
        {
            Assert.False(MapLevels().Single(level => level.LevelID == 2).IsUnlocked);
            SessionManager session = Start();

            // The level's first goal is a building: the first one ends the level, which the profile keeps.
            BuildPallets(session, 2);
            var news = Object.FindObjectOfType<NewsRoomPanel>();
            PlayerStart.RunUntil(() => news.gameObject.activeSelf);
            Assert.Equal(1, ProfileHelper.GetIntValue(LevelOne + "_progress"));

            PlayerStart.Type(">_mapButton");
            PlayerStart.RunUntil(() => _root.CurrentSession == null && Fields.Get<LevelOverview>(_root.MainMenu, "_levelOverview").gameObject.activeSelf
                && MapLevels().Single(level => level.LevelID == 2).IsUnlocked);
        }

        [Fact]
        public void AChallengeStartedFromTheMapShowsItsPanelWithItsGoalsAndProgress()
        {
            Start(3);

            Assert.Equal(ChallengeOne, _server.Starts.Single().Mod);
            ChallengePanel panel = Object.FindObjectOfType<ChallengePanel>();
            Assert.Equal("Money Maker", Fields.Get<TMP_Text>(panel, "_titleText").text);
            // Its goal as the world keeps it: no product sold yet; its metric the balance it starts with.
            var goals = Fields.Get<GUIList<ChallengeGoalItem>>(panel, "_goalsList");
            Assert.Equal(new[] { ("Sell 24 products", "0 / 24 products") },
                Enumerable.Range(0, goals.Count).Select(i => (Fields.Get<ItemTextComponent>(goals[i], "_label").Text, Fields.Get<ItemTextComponent>(goals[i], "_progressLabel").Text)));
            Assert.Equal("3 000 credits", Fields.Get<TMP_Text>(Fields.Get<ChallengeProgressWidget>(panel, "_progress"), "_currentValue").text);

            // The profile keeps it as the level last played: at the next start the map opens on it.
            PlayerStart.End(_root);
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            BackendStandIn.Backend.Register(System.IO.Path.Combine(_folder, "backend"));
            PlayerStandIn.Scenes.Install();
            EngineHost.LoadScene(0);
            PlayerStart.RunUntil(() => Object.FindObjectOfType<ProfileSelection>() != null);
            PlayerStart.Type("");
            PlayerStart.RunUntil(() => Object.FindObjectOfType<MainMenu>() != null);
            _root = Object.FindObjectOfType<GameRoot>();
            PlayerStart.Type(">_disclaimerBoxButton", ">_levelsBtn");
            var details = Fields.Get<LevelDetails>(Fields.Get<LevelOverview>(_root.MainMenu, "_levelOverview"), "_challengeDetails");
            PlayerStart.RunUntil(() => Fields.Get<TextMeshProUGUI>(details, "_title").text == "Money Maker");
        }

        [Fact]
        public void AChallengesHighscoresShowTheRanksOfTheFilePageByPageAndItsEndBySellingProductsPutOnAPalletReplacesThePlayersScore()
        {
            // The stand-in's highscore file: 25 ranks of the first challenge, the player's (Ada's) the 23rd.
            string file = System.IO.Path.Combine(_folder, "backend", "highscores.txt");
            System.IO.File.WriteAllLines(file, Enumerable.Range(1, 25).Select(rank => ChallengeOne + "\t" + (2600 - rank * 100) + "\t" + (rank == 23 ? "Ada" : "Player " + rank)));

            // The challenge picked on the map: the player's rank, then its table's pages, the player's row marked.
            PlayerStart.Type("@1.5,0 click");
            var overview = Fields.Get<LevelOverview>(_root.MainMenu, "_levelOverview");
            PlayerStart.RunUntil(() => Fields.Get<TMP_Text>(Fields.Get<LevelDetails>(overview, "_challengeDetails"), "_rankNumber").text == "23");
            var rows = Fields.Get<ChallengeHighscoreEntry[]>(Fields.Get<ChallengeHighscores>(overview, "_highscores"), "_highscoreEntries");
            System.Func<string[]> shown = () => rows.Where(row => row.gameObject.activeSelf)
                .Select(row => string.Join(" ", new[] { "_labelRank", "_labelName", "_labelScore" }.Select(label => Fields.Get<TMP_Text>(row, label).text))).ToArray();
            PlayerStart.Type(">_buttonShowHighscores");
            PlayerStart.RunUntil(() => shown().Length == 20 && shown()[0] == "1 Player 1 2500");
            PlayerStart.Type(">BtnPageNext");
            PlayerStart.RunUntil(() => shown().SequenceEqual(new[] { "21 Player 21 500", "22 Player 22 400", "23 Ada 300", "24 Player 24 200", "25 Player 25 100" }));
            Assert.Equal(new[] { false, false, true, false, false }, rows.Take(5).Select(row => Fields.Get<GameObject>(row, "_isPlayerMarker").activeSelf));
            // A page typed over the field's "page/pages": its number before the slash.
            PlayerStart.Type(">InputFieldPageNumber", "1/2");
            PlayerStart.RunUntil(() => shown().Length == 20 && shown()[0] == "1 Player 1 2500");
            // "Show rank": the rows around the player's, on its page as the dialer counts them, from 1.
            PlayerStart.Type(">BtnShowRank");
            PlayerStart.RunUntil(() => Fields.Get<ChallengeHighscores>(overview, "_highscores").InputFieldPageNumber.text == "2/2" && shown()[9] == "23 Ada 300");

            // Its end, with days of two seconds: the player builds a pallet (3 000 less 150), the test puts a blueprint and
            // 24 products of it into the world, on the pallet, and the player switches the pallet to selling at its tab;
            // on its next sell day they go for 120 each, which is the goal. The news room tells of it; the player's score,
            // its balance, replaces its earlier row: back on the map it is the first of 25. The profile's better progress
            // stays.
            ChangeGameData(data => data["TuningValues"]["SecondsPerDay"] = 2);
            ProfileHelper.SetValue(ChallengeOne + "_progress", 9000);
            PlayerStart.Type(">BtnBack");
            SessionManager session = Start(3);
            BuildPallets(session, 2);
            uint pallet = session.StateSync.GetStatesOfType(StateType.PalletStateType).States.Keys.Single();
            uint blueprint = _game.World.NewBlueprint(session.Player.ID, 1);
            uint[] products = Enumerable.Range(0, 24).Select(i => _game.World.NewEntity()).ToArray();
            foreach (uint product in products)
            {
                _game.World.SetState(product, StateType.Product, StatePackets.Table(b => ProductState.CreateProductState(b, blueprint)));
            }
            _game.World.SetState(pallet, StateType.Inventory, StatePackets.Table(b => InventoryState.CreateInventoryState(b, InventoryState.CreateSlotsVector(b,
                products.Select(product => engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, InventorySlotContentType.Entity, 0, 0, product)).ToArray()))));
            _game.World.Publish(products.Append(pallet).ToArray());
            WorldObjectJobTests.Clicked(session, pallet);
            PlayerStart.RunUntil(() => Object.FindObjectOfType<CommercePanel>() != null);
            PlayerStart.Type(">_buyTabs/SellTab");
            PlayerStart.RunUntil(() => Object.FindObjectOfType<NewsRoomScreen_Challenge>() != null
                && Fields.Get<TMP_Text>(Object.FindObjectOfType<NewsRoomScreen_Challenge>(), "_description").text == "You earned <b>5730</b> credits!");
            PlayerStart.Type(">_mapButton");
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(overview, "_buttonShowHighscores").isActiveAndEnabled && Fields.Get<TMP_Text>(Fields.Get<LevelDetails>(overview, "_challengeDetails"), "_rankNumber").text == "1");
            PlayerStart.Type(">_buttonShowHighscores");
            PlayerStart.RunUntil(() => shown().Length == 20 && shown()[0] == "1 Ada 5730");
            PlayerStart.Type(">BtnPageNext");
            PlayerStart.RunUntil(() => shown().SequenceEqual(new[] { "21 Player 20 600", "22 Player 21 500", "23 Player 22 400", "24 Player 24 200", "25 Player 25 100" }));
            Assert.Equal(9000, ProfileHelper.GetIntValue(ChallengeOne + "_progress"));
        }

        [Fact]
        public void RushOrderStartedFromTheMapCountsTheDaysItHasRunInItsPanel()
        {
            // Days of a second; its metric, the days needed (lower is better), counts them.
            ChangeGameData(data => data["TuningValues"]["SecondsPerDay"] = 1);
            Start(4);
            Assert.Equal("base/challenges/challenge02", _server.Starts.Single().Mod);
            var days = Fields.Get<TMP_Text>(Fields.Get<ChallengeProgressWidget>(Object.FindObjectOfType<ChallengePanel>(), "_progress"), "_currentValue");
            PlayerStart.RunUntil(() => days.text == "2 days");
        }

        [Fact]
        public void AChallengeStartedWithLittleMoneyEndsInTheGameOverDialogWhenAPurchaseTakesTheBalanceBelowZero()
        {
            SessionManager session = Start(3);

            // 3 000 credits at the start, 150 a pallet: six leave 2 100, still in business; another company going out of
            // business is not the player's game over.
            BuildPallets(session, 2, 4, 6, 8, 10, 12);
            OtherCompanys(session, StateType.Account, StatePackets.Table(b => AccountState.CreateAccountState(b, -10, true)));
            Assert.Equal(2100, Account(session).Balance);
            Assert.False(Account(session).OutOfBusiness);
            Assert.False(_root.ModalDialog.gameObject.activeSelf);
            Assert.Empty(Timescales());

            // Out of business when the plot's building is bought for 20 000: the game over dialog, and the game paused.
            WorldObjectJobTests.Clicked(session, session.StateSync.GetStatesOfType(StateType.BuildingForSalePointStateType).States.Keys.Single());
            PlayerStart.RunUntil(() => Object.FindObjectOfType<BuildingForSalePanel>() != null);
            PlayerStart.Type(">_buyButton");
            PlayerStart.RunUntil(() => _root.ModalDialog.gameObject.activeSelf);
            Assert.Equal(-17900, Account(session).Balance);
            Assert.True(Account(session).OutOfBusiness);
            Assert.Equal("Game over", Fields.Get<TMP_Text>(_root.ModalDialog, "_title").text);
            PlayerStart.RunUntil(() => Timescales().Length == 1);
            Assert.Equal(new byte[] { 0 }, Timescales());

            // Its one button leaves the session, back to the main menu.
            PlayerStart.Type(">ModalDialogPanel(Clone)/GUIButton (0)");
            PlayerStart.RunUntil(() => _root.SessionState == null);
            Assert.False(_root.ModalDialog.gameObject.activeSelf);
            Assert.True(_root.MainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void InFreeplayABuildCostsItsPriceAndThereIsNoLevel()
        {
            SessionManager session = PlayerStart.ToMainGame(_root);

            BuildPallets(session, 2);
            PlayerStart.RunUntil(() => Account(session).Balance == 99850);
            Assert.False(session.StateSync.HasObjectState(1, StateType.LevelIdentifierStateType));
            Assert.Null(Object.FindObjectOfType<MilestonesPanel>());
            Assert.Null(Object.FindObjectOfType<ChallengePanel>());
        }
    }
}
