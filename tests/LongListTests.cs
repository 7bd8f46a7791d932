using System.Collections.Generic;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// The long scroll list of the game's panels (here the assembly station's blueprints), in a local session started
    /// as the player starts it.
    /// </summary>
    [Collection("Engine")]
    public class LongListTests : PlayerRun
    {
        [Fact]
        public void TheAssemblyStationsSearchShowsOnlyTheMatchingBlueprintsAndAClickSelectsTheOneFound()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            SessionManager session = PlayerStart.ToMainGame(_root);
            World world = _game.World;
            // The toy car's market and three toy cars in production, named by the company.
            uint market = world.NewEntity();
            world.SetState(market, StateType.MarketSegmentStateType, Table(b => engineflats.MarketSegmentState.CreateMarketSegmentState(b,
                engineflats.MarketSegmentType.BasicProduct, 1, 10, 100)));
            world.SetState(market, StateType.MarketSegmentExpectationsStateType, Table(b => engineflats.MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(b, 40)));
            world.Publish(market);
            // Maps each name to the blueprint ID the world returned, so the row that is found and
            // the message that is sent can both be checked against the truck's ID.
            var cars = new Dictionary<string, uint>();
            foreach (string name in new[] { "Racer", "Rally", "Truck" })
            {
                uint car = cars[name] = world.NewBlueprint(session.Player.ID, 1);
                // The motor (module 2) at (1, 1), not rotated.
                world.PlaceBlueprintModule(car, new engineflats.BlueprintGridModule().__assign(0, new ByteBuffer(new byte[] { 2, 0, 1, 1, 0, 0 })));
                // The name is set through the same settings message a client sends, applied by the
                // world as if it came from the player.
                world.Apply(session.Player.ID, MessageType.SetBlueprintSettingsMessage,
                    new ByteBuffer(Table(b => engineflats.SetBlueprintSettings.CreateSetBlueprintSettings(b, car, b.CreateString(name), 1))));
                world.AdvanceBlueprint(car);
            }
            uint station = world.Build(session.Player.ID, 1, 1, 0, 102);
            // The click lands only once the client knows the station object and its interactable
            // tiles; a click made earlier could miss it.
            PlayerStart.RunUntil(() => session.IDManager.GetObject(station) != null && session.InteractableTilesManager.GetInteractableTiles(station) != null);

            PlayerStart.Type("@1.5,1.5 click");
            var list = Fields.Get<GUILongScrollList>(Fields.Get<BlueprintSelection>(Object.FindObjectOfType<AssemblyPanel>(), "_blueprintSelection"), "_list");
            RectTransform content = Fields.Get<UnityEngine.UI.ScrollRect>(list, "_scrollRect").content;
            Assert.Equal(3, list.Count);

            // Only "Truck" contains "tru", so the other two rows are hidden.
            PlayerStart.Type(">_blueprintSelection/_searchField", "tru");
            var shown = content.GetComponentsInChildren<DefaultLongListItemView>().Where(row => row.gameObject.activeSelf).ToList();
            Assert.Single(shown);
            Assert.True(shown[0].Model.TryGetUInt(DataField.ID, out uint truck));
            Assert.Equal(cars["Truck"], truck);
            // Filtering hides rows but leaves the list's count at all three items.
            Assert.Equal(3, list.Count);

            PlayerStart.Type(">m_Content/_blueprintItemViewPrefab(Clone)");
            // Single also proves that the click sent exactly one selection message.
            var select = engineflats.SelectBlueprintAssemblyMessage.GetRootAsSelectBlueprintAssemblyMessage(_server.Messages(MessageType.SelectBlueprintAssemblyMessage).Single());
            Assert.Equal((station, cars["Truck"]), (select.AssemblyMachineID, select.BlueprintID));
        }
    }
}
