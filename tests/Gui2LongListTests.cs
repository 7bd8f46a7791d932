using System.Collections.Generic;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    // The long scroll list with the game's default rows and models, on the engine's frame loop, which is shared
    // state: these tests run one at a time.
    [Collection("Engine")]
    public class Gui2LongListTests
    {
        // A list whose scroll rect is 100 high, with rows 20 high that show text slot 0 in a label.
        private static GUILongScrollList MakeList(out RectTransform content)
        {
            var go = new GameObject("list", typeof(RectTransform));
            var list = go.AddComponent<GUILongScrollList>();
            EngineHost.FillSerializedFields(go);
            content = Fields.Get<UnityEngine.UI.ScrollRect>(list, "_scrollRect").content;

            var prefab = Prefabs.Build<DefaultLongListItemView>();
            ((RectTransform)prefab.transform).sizeDelta = new Vector2(100f, 20f);

            list.Initialize<DefaultLongListItemView, DefaultLongListItemModel>(prefab);
            return list;
        }

        private static List<DefaultLongListItemView> ShownRows(RectTransform content)
        {
            var rows = new List<DefaultLongListItemView>();
            for (int i = 0; i < content.childCount; i++)
            {
                var row = content.GetChild(i).GetComponent<DefaultLongListItemView>();
                if (row != null && row.gameObject.activeSelf)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static List<string> ShownTexts(RectTransform content)
        {
            var texts = new List<string>();
            foreach (DefaultLongListItemView row in ShownRows(content))
            {
                texts.Add(row.GetComponentInChildren<TMP_Text>().text);
            }
            texts.Sort();
            return texts;
        }

        private static DefaultLongListItemView RowOf(RectTransform content, ILongListItemModel model)
        {
            return ShownRows(content).Find(row => row.Model == model);
        }

        private static void Click(DefaultLongListItemView row)
        {
            ((IPointerClickHandler)row).OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        [Fact]
        public void ListShowsOneRowPerModelFiltersAndReusesRows()
        {
            EngineHost.Reset();
            GUILongScrollList list = MakeList(out RectTransform content);
            foreach (string name in new[] { "apple", "apricot", "banana" })
            {
                list.Add(new DefaultLongListItemModel().WithText(name));
            }
            EngineHost.RunFrame(0.1f);

            Assert.Equal(3, list.Count);
            Assert.Equal(new[] { "apple", "apricot", "banana" }, ShownTexts(content));
            Assert.Equal(-20f, ((RectTransform)RowOf(content, list[1]).transform).anchoredPosition.y);
            var firstRows = ShownRows(content);

            list.StringFilter.SetFilter("AP");
            EngineHost.RunFrame(0.1f);
            Assert.Equal(new[] { "apple", "apricot" }, ShownTexts(content));
            Assert.Equal(3, list.Count);

            list.StringFilter.SetFilter(string.Empty);
            list.Clear();
            foreach (string name in new[] { "cherry", "date" })
            {
                list.Add(new DefaultLongListItemModel().WithText(name));
            }
            EngineHost.RunFrame(0.1f);

            Assert.Equal(new[] { "cherry", "date" }, ShownTexts(content));
            Assert.All(ShownRows(content), row => Assert.Contains(row, firstRows));
            Assert.Equal(3, content.childCount);
            EngineHost.Reset();
        }

        [Fact]
        public void LongListGivesRowsOnlyToModelsInView()
        {
            EngineHost.Reset();
            GUILongScrollList list = MakeList(out RectTransform content);
            for (int i = 0; i < 50; i++)
            {
                list.Add(new DefaultLongListItemModel().WithText("line " + i.ToString("00")));
            }
            EngineHost.RunFrame(0.1f);

            // Five rows fill the 100 high rect, and one more is partly shown while scrolling.
            Assert.Equal(6, ShownRows(content).Count);
            Assert.Equal(1000f, content.rect.height);
            Assert.Contains("line 00", ShownTexts(content));

            list.SetNormalizedScrollPos(1);
            EngineHost.RunFrame(0.1f);

            Assert.Contains("line 49", ShownTexts(content));
            Assert.DoesNotContain("line 00", ShownTexts(content));
            Assert.True(content.childCount <= 6);
            EngineHost.Reset();
        }

        [Fact]
        public void SelectionFollowsClicksOnRows()
        {
            EngineHost.Reset();
            GUILongScrollList list = MakeList(out RectTransform content);
            var first = list.Add(new DefaultLongListItemModel().WithText("first"));
            var second = list.Add(new DefaultLongListItemModel().WithText("second"));
            var changes = new List<(ILongListItemModel, ILongListItemModel)>();
            list.Selection.SelectionChangedByUserInput += (oldSel, newSel) => changes.Add((oldSel, newSel));
            EngineHost.RunFrame(0.1f);

            Click(RowOf(content, first));
            Assert.Same(first, list.Selection.Current);
            Assert.True(first.IsSelected());

            Click(RowOf(content, second));
            Assert.Same(second, list.Selection.Current);
            Assert.False(first.IsSelected());
            Assert.True(second.IsSelected());
            Assert.Equal(new (ILongListItemModel, ILongListItemModel)[] { (null, first), (first, second) }, changes);

            // In click mode a click is reported and selects nothing.
            ILongListItemModel clicked = null;
            list.ItemClicked += model => clicked = model;
            list.Mode = GUILongScrollList.InteractionMode.ItemClick;
            Click(RowOf(content, first));
            Assert.Same(first, clicked);
            Assert.Same(second, list.Selection.Current);

            // Removing the selected model leaves nothing selected.
            list.Remove(second);
            Assert.Null(list.Selection.Current);
            Assert.Equal(1, list.Count);
            EngineHost.Reset();
        }
    }
}
