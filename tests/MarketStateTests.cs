using System;
using System.Linq;
using engineflats;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using BackendStandIn;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// Company and research tables, decoded by the game's code that reads them; the company's account in
    /// a session as the player starts it.
    /// </summary>
    [Collection("Engine")]
    public class MarketStateTests : PlayerRun
    {
        [Fact]
        public void TheCompanysAccountStateReachesItsRepresentationAndTheStatusBarsMoney()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            SessionManager session = PlayerStart.ToMainGame(_root);
            // The company's ID comes from the session's player data, so the account is set on the
            // client's own company.
            uint company = session.PlayerData.Value.CompanyID;
            var money = Fields.Get<TMPro.TMP_Text>(UnityEngine.Object.FindObjectOfType<Statusbar>().Money, "_textMoney");
            // The server's account state of the company; the company's representation takes its balance.
            Action<long> account = balance =>
            {
                _game.World.SetState(company, StateType.Account, Table(b => AccountState.CreateAccountState(b, balance)));
                _game.World.Publish(company, StateType.Account);
                // The wait compares the exact long, so it ends only once the value has arrived
                // unchanged.
                PlayerStart.RunUntil(() => session.IDManager.GetObject(company).GetComponent<CompanyStateRepresentation>().CurrentAccountBalance == balance);
            };

            account(-1234567L);
            // Thousands are grouped with spaces and the sign is kept, followed by the currency
            // sprite tag.
            Assert.Equal("-1 234 567 <sprite=\"icons_common\" name=\"gredit\" tint>", money.text);
            // Balances past the int range are kept whole.
            account(-5000000001L);
            account(long.MaxValue);
        }

        [Fact]
        public void HiddenResearchStateKeepsItsProjectsOutOfTheResearchTree()
        {
            var basics = new ResearchProject { ID = 1, Tier = 0, RequiredProjects = new ResearchProject[0] };
            var secret = new ResearchProject { ID = 2, Tier = 1, RequiredProjects = new[] { basics } };
            // beyond requires the hidden project, which tests whether hiding a prerequisite also
            // drops the projects that depend on it.
            var beyond = new ResearchProject { ID = 3, Tier = 2, RequiredProjects = new[] { secret } };
            var next = new ResearchProject { ID = 4, Tier = 1, RequiredProjects = new[] { basics } };
            var db = new GameDB { ResearchProjects = new DataDict<ushort, ResearchProject>(null) };
            foreach (ResearchProject project in new[] { basics, secret, beyond, next })
            {
                db.ResearchProjects.Add(project.ID, project);
            }
            var sync = new StateSynchronizer();
            // Besides 2, the hidden list holds 900, which names no project in the database.
            sync.ReceiveStateSyncPacket(Record(2, StateType.HiddenResearchStateType, Table(b => HiddenResearchState.CreateHiddenResearchState(b,
                HiddenResearchState.CreateHiddenResearchProjectsVector(b, new ushort[] { 900, 2 })))));

            // As the research panel does.
            var hidden = HiddenResearchState.GetRootAsHiddenResearchState(sync.GetStateOfObject(2, StateType.HiddenResearchStateType));
            var tree = new ResearchTreeModel(db, ResearchTreeModel.ProgressTierType.FromDB, hidden);

            // Only 2 is dropped; 3 stays even though it requires 2. The order follows tiers 0, 1,
            // 2 rather than the insertion order 1, 3, 4.
            Assert.Equal(new ushort[] { 1, 4, 3 }, tree.Nodes.Select(node => node.Project.ID));
        }
    }
}
