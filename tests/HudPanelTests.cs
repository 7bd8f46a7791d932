using System;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The status bar's mode bar with the panels it opens, in a local session started as the player starts it.
    /// </summary>
    [Collection("Engine")]
    public class HudPanelTests : PlayerRun
    {
        [Fact]
        public void TheModeButtonsOpenTheirPanelInTurnAndCollapseAndClosingThePanelCollapsesTheBar()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            PlayerStart.ToMainGame(_root);
            var modebar = Object.FindObjectOfType<Modebar>();
            Func<string, bool> lit = part => Fields.Get<GameObject>(modebar, part).activeSelf;

            PlayerStart.Type(">ModeBar/_constructionButton");
            Assert.NotNull(Object.FindObjectOfType<ConstructionPanel>());
            Assert.True(lit("_constructionActive"));

            // Another mode's button replaces the panel.
            PlayerStart.Type(">ModeBar/_logisticsButton");
            Assert.Null(Object.FindObjectOfType<ConstructionPanel>());
            Assert.NotNull(Object.FindObjectOfType<LogisticsEditPanel>());
            Assert.True(lit("_logisticsActive"));
            Assert.False(lit("_constructionActive"));

            // The button of the open mode collapses the bar.
            PlayerStart.Type(">ModeBar/_logisticsButton");
            Assert.Null(Object.FindObjectOfType<LogisticsEditPanel>());
            Assert.False(lit("_logisticsActive"));

            // Closing the mode's panel collapses the bar too.
            PlayerStart.Type(">ModeBar/_employeesButton");
            Assert.NotNull(Object.FindObjectOfType<EmployeePanel>());
            Assert.True(lit("_employeesActive"));
            PlayerStart.Type("<Escape>");
            Assert.Null(Object.FindObjectOfType<EmployeePanel>());
            Assert.False(lit("_employeesActive"));
            Assert.False(lit("_constructionActive"));
        }
    }
}
