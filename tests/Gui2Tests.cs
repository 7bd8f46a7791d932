using System.Collections.Generic;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    // Lists, toggles and item components of the game's GUI on the engine's objects, which are shared state: these
    // tests run one at a time.
    [Collection("Engine")]
    public class Gui2Tests
    {
        private static PointerEventData LeftClick()
        {
            return new PointerEventData(null) { button = PointerEventData.InputButton.Left };
        }

        [Fact]
        public void ModeTogglesInAGroupKeepOneOnAndReportOnlyNewModes()
        {
            EngineHost.Reset();
            var modeToggle = Prefabs.Instantiate<ConstructionPanel_ModeToggle>();
            var group = new GameObject("group").AddComponent<GUIToggleGroup>();
            var place = Fields.Get<GUIToggle>(modeToggle, "_togglePlace");
            var demolish = Fields.Get<GUIToggle>(modeToggle, "_toggleDemolish");
            var move = Fields.Get<GUIToggle>(modeToggle, "_toggleMove");
            foreach (GUIToggle toggle in new[] { place, demolish, move })
            {
                toggle.Group = group;
            }
            var reported = new List<ConstructionPanel_ModeToggle.ConstructionModes>();
            modeToggle.OnToggleConstructionMode += mode => reported.Add(mode);

            modeToggle.Initialize();
            Assert.True(place.isOn);

            demolish.OnPointerClick(LeftClick());
            Assert.Equal(new[] { ConstructionPanel_ModeToggle.ConstructionModes.demolish }, reported);
            Assert.True(demolish.isOn);
            Assert.False(place.isOn);
            Assert.False(move.isOn);
            Assert.True(demolish.GetLabel().gameObject.activeSelf);
            Assert.False(place.GetLabel().gameObject.activeSelf);

            // The toggle that is on stays on when clicked, and the mode is not reported again.
            demolish.OnPointerClick(LeftClick());
            Assert.True(demolish.isOn);
            Assert.Single(reported);

            // Setting the mode from code switches the toggles without reporting a mode.
            modeToggle.CurrentMode = ConstructionPanel_ModeToggle.ConstructionModes.move;
            Assert.True(move.isOn);
            Assert.False(demolish.isOn);
            Assert.Single(reported);
            EngineHost.Reset();
        }

        [Fact]
        public void ClickingTheActiveSortToggleReversesTheSortAndReportsAClick()
        {
            EngineHost.Reset();
            var group = new GameObject("group").AddComponent<GUIToggleGroup>();
            var byName = new GameObject("by name").AddComponent<GUIToggle>();
            var byState = new GameObject("by state").AddComponent<GUIToggle>();
            byName.gameObject.AddComponent<GUIToggle_TableSort>();
            EngineHost.FillSerializedFields(byName.gameObject);
            byName.Group = group;
            byState.Group = group;
            var reasons = new List<GUIToggle.ToggleReason>();
            byName.onValueChanged.AddListener((on, reason) => reasons.Add(reason));

            byName.isOn = true;
            Assert.Equal(new[] { GUIToggle.ToggleReason.Other }, reasons);
            Assert.True(byName.TableSort.SortAscending);

            byName.OnPointerClick(LeftClick());
            Assert.True(byName.isOn);
            Assert.False(byName.TableSort.SortAscending);
            Assert.Equal(GUIToggle.ToggleReason.ButtonClick, reasons[1]);

            byState.OnPointerClick(LeftClick());
            Assert.True(byState.isOn);
            Assert.False(byName.isOn);
            Assert.Equal(GUIToggle.ToggleReason.Other, reasons[2]);
            EngineHost.Reset();
        }

        [Fact]
        public void ListOfItemsReusesPooledItemsAndKeepsTheirData()
        {
            EngineHost.Reset();
            var prefab = Prefabs.Build<PersonnelListItem>();
            var content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
            ILifetimeManager<PersonnelListItem> lifetime = new PooledLifetime<PersonnelListItem>(new PrototypeSpawner<PersonnelListItem>(prefab));
            var list = new GUIList<PersonnelListItem>(content, lifetime);

            var first = new List<PersonnelListItem>();
            for (uint id = 1; id <= 3; id++)
            {
                PersonnelListItem item = list.Add(false);
                item.Initialize();
                item.WithID(id).WithName("applicant " + id);
                first.Add(item);
            }

            Assert.Equal(3, list.Count);
            Assert.Equal(3, content.childCount);
            Assert.Equal(2u, list[1].ID);
            Assert.Equal("applicant 2", Fields.Get<ItemTextComponent>(list[1], "_nameText").Text);

            list.Sort((a, b) => b.ID.CompareTo(a.ID));
            Assert.Equal(3u, list[0].ID);
            Assert.Equal(0, list[0].transform.GetSiblingIndex());
            Assert.Equal(2, list.IndexOf(first[0]));

            list.Clear();
            Assert.Equal(0, list.Count);
            Assert.All(first, item => Assert.False(item.gameObject.activeSelf));

            PersonnelListItem again = list.Add();
            Assert.Contains(again, first);
            Assert.True(again.gameObject.activeSelf);
            Assert.Equal(3, content.childCount);
            EngineHost.Reset();
        }
    }
}
