using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Jobs of the main game the player does in a local session from the start (movement, settings, the status
    /// bar's success dossier and info browser); the backend stand-in's world sends the states.
    /// </summary>
    [Collection("Engine")]
    public class SessionJobTests : PlayerRun
    {
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            // Dismissing the disclaimer here leaves ToMainGame's own disclaimer check with nothing
            // to do.
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        [Fact]
        public void TheSuccessDossierFromTheStatusbarShowsTheCompanysTokensWithPointsAndProgress()
        {
            SessionManager session = Playing();
            PlayerStart.Type(">ButtonOpenSuccessWindow");
            var dossier = Object.FindObjectOfType<SuccessDossier>();
            Assert.NotNull(dossier);

            // The world's company has the shipped token "first_sale" (10 points, one product sold), not yet awarded.
            var total = Fields.Get<TMPro.TMP_Text>(dossier, "_totalSuccessPoints");
            SuccessToken item = Fields.Get<RectTransform>(dossier, "_successTokenContentRect").GetComponentsInChildren<SuccessToken>().Single();
            Assert.Equal("first_sale", item.SuccessTokenIdentifier);
            Assert.Equal("0", total.text);
            Assert.Equal(0f, item.Progress);

            // As the world awards it at 5 s for the one product sold.
            World world = _game.World;
            // The world starts with exactly one success-token object; Single fails the test if the
            // client's state sync holds none or more.
            uint token = session.StateSync.GetStatesOfType(StateType.SuccessTokenStateType).States.Keys.Single();
            world.SetState(token, StateType.SuccessTokenStateType,
                Table(b => engineflats.SuccessTokenState.CreateSuccessTokenState(b, b.CreateString("first_sale"), 10, 5f, 0f)));
            world.SetState(token, StateType.SuccessTokenProgressStateType,
                Table(b => engineflats.SuccessTokenProgressState.CreateSuccessTokenProgressState(b, 1f)));
            world.Publish(token);
            // The dossier's total changes on a later frame, so the test runs frames until it shows
            // 10 rather than asserting at once.
            PlayerStart.RunUntil(() => total.text == "10");
            Assert.Equal(1f, item.Progress);

            // A second part of it comes and the first goes: its item stays for the part that remains.
            uint part = world.NewEntity();
            world.SetState(part, StateType.SuccessTokenStateType,
                Table(b => engineflats.SuccessTokenState.CreateSuccessTokenState(b, b.CreateString("first_sale"), 10, 0f, 0f)));
            world.Publish(part);
            // The new part has to be in the client's state sync before the first one is deleted;
            // only then does the check below show that the item stays for the remaining part.
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(part, StateType.SuccessTokenStateType));
            world.Delete(token);
            // The remaining part is not awarded, so the total drops to 0 while one first_sale item
            // is still listed.
            PlayerStart.RunUntil(() => total.text == "0");
            Assert.Equal("first_sale", Fields.Get<RectTransform>(dossier, "_successTokenContentRect").GetComponentsInChildren<SuccessToken>().Single().SuccessTokenIdentifier);
        }

        [Fact]
        public void TheInfoBrowserFromTheStatusbarListsTheMaterialsTheCompanyCanMakeByCategory()
        {
            SessionManager session = Playing();
            // The game data's materials Wood (1) and Metal (2) and module Wooden Case (1).
            World world = _game.World;
            // The state is set on the player's own company entity, whose id the session already
            // holds.
            uint company = session.PlayerData.Value.CompanyID;
            world.SetState(company, StateType.ProductionPossibilitiesStateType, Table(b =>
            {
                // The vectors are built before StartProductionPossibilitiesState because a
                // FlatBuffers builder cannot create nested objects while a table is open.
                var materials = engineflats.ProductionPossibilitiesState.CreatePossibleMaterialTypesVector(b, new ushort[] { 1, 2 });
                var modules = engineflats.ProductionPossibilitiesState.CreatePossibleModuleTypesVector(b, new ushort[] { 1 });
                engineflats.ProductionPossibilitiesState.StartProductionPossibilitiesState(b);
                engineflats.ProductionPossibilitiesState.AddPossibleMaterialTypes(b, materials);
                engineflats.ProductionPossibilitiesState.AddPossibleModuleTypes(b, modules);
                return engineflats.ProductionPossibilitiesState.EndProductionPossibilitiesState(b);
            }));
            world.Publish(company, StateType.ProductionPossibilitiesStateType);
            // The browser is opened only once the client holds this state.
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(company, StateType.ProductionPossibilitiesStateType));

            PlayerStart.Type(">ButtonOpenInfoBrowser");
            var browser = Object.FindObjectOfType<InfoBrowserPanel>();
            Assert.NotNull(browser);

            var list = Fields.Get<InfoSelectionList>(browser, "_selectionList");
            // Names of the rows under the list's content rect that are active in the hierarchy;
            // inactive items are left out.
            Func<string[]> rows = () => Fields.Get<RectTransform>(list, "_listContentRect").GetComponentsInChildren<InfoSelectionItem>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.ItemName).ToArray();
            // Before any category is opened, a single row shows, the Material category.
            Assert.Single(rows());
            InfoSelectionItem category = list.GetFirstItemInList();
            Assert.Equal(GalroLio.GUI.InfoItemIdentifier.ItemType.Material, category.CustomID.Type);

            PlayerStart.Click(category);
            // Sorted, so the check does not depend on the order of the rows.
            Assert.Equal(new[] { "Metal", "Wood" }, rows().OrderBy(n => n));
        }

        [Fact]
        public void TheMovementKeySendsItsDirectionToTheBackendAndItsReleaseTheStop()
        {
            SessionManager session = Playing();
            // W (MoveUp) down for a frame, then up: the direction goes to the backend, then the stop.
            int before = _server.Messages(GalroLio.Backend.MessageType.MovementChangeMessage).Count;
            PlayerStart.Type("<W>");
            // At least two messages are awaited, the direction and the stop; more may come between
            // them, so the checks below use only the first and the last.
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.MovementChangeMessage).Count >= before + 2);
            var moves = _server.Messages(GalroLio.Backend.MessageType.MovementChangeMessage).Skip(before)
                .Select(message => engineflats.MovementChangeMessage.GetRootAsMovementChangeMessage(message)).ToList();
            // The first message after the key carries 1 on both axes, and the last carries 0 on
            // both.
            Assert.Equal((1, 1), ((int)moves[0].X, (int)moves[0].Y));
            Assert.Equal((0, 0), ((int)moves[moves.Count - 1].X, (int)moves[moves.Count - 1].Y));
        }
    }
}
