using System;
using System.Collections.Generic;
using System.Reflection;
using engineflats;
using GalroLio.Assets;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Construction: the conveyor hologram as ConveyorHologramControl drives it, and the blueprint designer's naming area.
    [Collection("Engine")]
    public class ConstructionTests : IDisposable
    {
        // Records what the hologram asks of its control, as ConveyorHologramControl would send it to the server.
        private class ConveyorRequests : ConveyorHologram.IControl
        {
            public readonly List<string> Sent = new List<string>();

            public void RequestCanStartConveyorAt(short x, short y) => Sent.Add($"CanStart {x},{y}");
            public void RequestStartConveyorAt(short x, short y) => Sent.Add($"Start {x},{y}");
            public void RequestMaxAddConveyorSegmentsRequest(byte direction, ushort distance) => Sent.Add($"MaxAdd {direction} {distance}");
            public void AddConveyorBeltSegments(byte direction, ushort distance) => Sent.Add($"Add {direction} {distance}");
            public int GetCurrentConveyorLength() => 0;
        }

        public ConstructionTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        private static ConveyorHologram BuildHologram(ConveyorRequests requests)
        {
            var hologram = Prefabs.Instantiate<ConveyorHologram>();
            var layer = new GameObject("bubbles").transform;
            var camera = new GameObject("camera").AddComponent<Camera>();
            hologram.Initialize(requests, layer, camera);
            return hologram;
        }

        [Fact]
        public void ConveyorStartedAndExtendedSendsItsRequests()
        {
            var requests = new ConveyorRequests();
            var hologram = BuildHologram(requests);

            // Over a free tile the control may start a belt there.
            hologram.SetMouseTilePosition(3.2f, 4.7f);
            Assert.Equal(new[] { "CanStart 3,4" }, requests.Sent);
            hologram.SetBlockedState(false);
            Assert.False(hologram.Blocked);

            // The click starts a new belt; until the server names it, moving asks nothing.
            hologram.StartNewConveyor(new Coordinate2(3, 4));
            hologram.SetMouseTilePosition(8.5f, 5.2f);
            Assert.Equal(new[] { "CanStart 3,4", "Start 3,4" }, requests.Sent);

            // With the belt made, the line runs along the longer axis (+X, 5 tiles) and the server cuts it to 3.
            hologram.StartNewConveyorResponseReceived(7);
            Assert.Equal("MaxAdd 0 5", requests.Sent[2]);
            hologram.UpdateHologramLine(3, new Coordinate2(3, 4));
            Assert.Equal(new Coordinate2(6, 4), hologram.CurrentTargetPosition);

            hologram.PlaceLine();
            Assert.Equal("Add 0 3", requests.Sent[3]);

            // The belt's new end starts the next line, towards the mouse along -Y now.
            hologram.StartLine(new Coordinate2(6, 4));
            hologram.SetMouseTilePosition(6.5f, 0.5f);
            Assert.Equal("MaxAdd 3 4", requests.Sent[requests.Sent.Count - 1]);
        }

        [Fact]
        public void ConveyorLineRules()
        {
            var requests = new ConveyorRequests();
            var hologram = BuildHologram(requests);
            hologram.SetMouseTilePosition(2.5f, 2.5f);
            hologram.StartNewConveyor(new Coordinate2(2, 2));

            // Nothing is placed while the new belt is awaited.
            hologram.PlaceLine();
            Assert.DoesNotContain(requests.Sent, s => s.StartsWith("Add"));

            // The mouse on the start tile asks for no line, and a line of no length is not placed.
            hologram.StartNewConveyorResponseReceived(9);
            Assert.DoesNotContain(requests.Sent, s => s.StartsWith("MaxAdd"));
            Assert.Equal(new Coordinate2(2, 2), hologram.CurrentTargetPosition);
            hologram.PlaceLine();
            Assert.DoesNotContain(requests.Sent, s => s.StartsWith("Add"));

            // A line the server refuses entirely ends at its start and is not placed either.
            hologram.SetMouseTilePosition(-1.5f, 2.5f);
            Assert.Equal("MaxAdd 2 4", requests.Sent[requests.Sent.Count - 1]);
            hologram.UpdateHologramLine(0, new Coordinate2(2, 2));
            hologram.PlaceLine();
            Assert.DoesNotContain(requests.Sent, s => s.StartsWith("Add"));

            // Reset forgets the belt: the next tile asks whether a new one can start, and a blocked answer is kept.
            hologram.Reset();
            hologram.SetMouseTilePosition(5.5f, 5.5f);
            Assert.Equal("CanStart 5,5", requests.Sent[requests.Sent.Count - 1]);
            hologram.SetBlockedState(true);
            Assert.True(hologram.Blocked);
        }

        private static BlueprintModel Blueprint(uint id, string name, BlueprintDefinitionPhase phase)
        {
            return new BlueprintModel(id, name, 1, new ProductType(), null, phase, new ModuleOnGrid[0], new ProductTypeCase(),
                new FeatureState[0], new FeatureState[0], new FeatureState[0], new FeatureState[0], new GalroLio.Assets.MaterialAmount[0],
                new string[0], 0, 0, 0, 0, 0, 0, 0, string.Empty, 0, 0);
        }

        [Fact]
        public void BlueprintNameIsEditedOnlyInDraftAndReportedOnlyWhenChanged()
        {
            var area = Prefabs.Instantiate<BlueprintNamingArea>();
            var input = (TMP_InputField)typeof(BlueprintNamingArea).GetField("_nameInput", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(area);
            area.Initialize();
            var names = new List<string>();
            int started = 0, ended = 0;
            area.NameChanged += names.Add;
            area.EditStarted += () => started++;
            area.EditEnded += () => ended++;

            area.SetBlueprintModel(Blueprint(4, "Toaster", BlueprintDefinitionPhase.DesignPhase));
            Assert.Equal("Toaster", input.text);
            Assert.True(input.interactable);

            input.onSelect.Invoke(input.text);
            input.onEndEdit.Invoke("Toaster");
            input.onSelect.Invoke(input.text);
            input.onEndEdit.Invoke("Toaster Deluxe");
            Assert.Equal(new[] { "Toaster Deluxe" }, names);
            Assert.Equal(2, started);
            Assert.Equal(2, ended);

            area.SetBlueprintModel(Blueprint(4, "Toaster Deluxe", BlueprintDefinitionPhase.ProductionPhase));
            Assert.False(input.interactable);

            area.Clear();
            Assert.Equal(string.Empty, input.text);
            Assert.False(input.interactable);
        }
    }
}
