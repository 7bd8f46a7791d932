using System;
using System.Linq;
using engineflats;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// [flat-market]: company and research tables, decoded by the game's code that reads them.
    /// </summary>
    [Collection("Engine")]
    public class MarketStateTests : IDisposable
    {
        public void Dispose()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void AccountStatesOfACompanyReachItsRepresentationBeforeAndAfterWatching()
        {
            var sync = new StateSynchronizer();
            var company = new GameObject("company").AddComponent<CompanyStateRepresentation>();
            sync.ReceiveStateSyncPacket(Record(2, StateType.Account, Table(b => AccountState.CreateAccountState(b, -5000000001L))));

            // As CompanyStateManager does: states that arrived before watching are processed too.
            States.Process(sync, StateType.Account, (id, buffer) => company.UpdateAccountState(AccountState.GetRootAsAccountState(buffer)));
            Assert.Equal(-5000000001L, company.CurrentAccountBalance);

            sync.ReceiveStateSyncPacket(Record(2, StateType.Account, Table(b => AccountState.CreateAccountState(b, long.MaxValue, true))));
            Assert.Equal(long.MaxValue, company.CurrentAccountBalance);
        }

        [Fact]
        public void HiddenResearchStateKeepsItsProjectsOutOfTheResearchTree()
        {
            var basics = new ResearchProject { ID = 1, Tier = 0, RequiredProjects = new ResearchProject[0] };
            var secret = new ResearchProject { ID = 2, Tier = 1, RequiredProjects = new[] { basics } };
            var beyond = new ResearchProject { ID = 3, Tier = 2, RequiredProjects = new[] { secret } };
            var next = new ResearchProject { ID = 4, Tier = 1, RequiredProjects = new[] { basics } };
            var db = new GameDB { ResearchProjects = new DataDict<ushort, ResearchProject>(null) };
            foreach (ResearchProject project in new[] { basics, secret, beyond, next })
            {
                db.ResearchProjects.Add(project.ID, project);
            }
            var sync = new StateSynchronizer();
            sync.ReceiveStateSyncPacket(Record(2, StateType.HiddenResearchStateType, Table(b => HiddenResearchState.CreateHiddenResearchState(b,
                HiddenResearchState.CreateHiddenResearchProjectsVector(b, new ushort[] { 900, 2 })))));

            // As the research panel does.
            var hidden = HiddenResearchState.GetRootAsHiddenResearchState(sync.GetStateOfObject(2, StateType.HiddenResearchStateType));
            var tree = new ResearchTreeModel(db, ResearchTreeModel.ProgressTierType.FromDB, hidden);

            Assert.Equal(new ushort[] { 1, 4, 3 }, tree.Nodes.Select(node => node.Project.ID));
        }
    }
}
