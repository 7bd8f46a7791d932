using System;
using System.Linq;
using engineflats;
using GalroLio;
using GalroLio.Backend;
using GalroLio.Utilities;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using FlatVector2 = engineflats.Vector2;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Tests
{
    /// <summary>
    /// [flat-session]: the session's state tables, decoded by the game's listeners of StateSynchronizer.
    /// </summary>
    [Collection("Engine")]
    public class SessionStateTests : IDisposable
    {
        public void Dispose()
        {
            EngineHost.Reset();
        }

        static byte[] Name(string name)
        {
            return Table(b => NameState.CreateNameState(b, b.CreateString(name)));
        }

        static byte[] Movable(float atTime, float x, float y, float vx, float vy)
        {
            return Table(b =>
            {
                MovableState.StartMovableState(b);
                MovableState.AddAtTime(b, atTime);
                MovableState.AddPosition(b, FlatVector2.CreateVector2(b, x, y));
                MovableState.AddVelocity(b, FlatVector2.CreateVector2(b, vx, vy));
                return MovableState.EndMovableState(b);
            });
        }

        [Fact]
        public void NameStatesReachStateSyncHelperThroughUpdatesAndDeletions()
        {
            var sync = new StateSynchronizer();
            var helper = new StateSyncHelper();
            helper.Initialize(sync);

            sync.ReceiveStateSyncPacket(Packet(Record(7, StateType.Name, Name("Ünïcode Ann")), Record(8, StateType.Name, Name("Bob"))));
            Assert.Equal("Ünïcode Ann", helper.GetNameOfEntity(7));
            Assert.Equal(new uint[] { 8 }, helper.GetEntitiesWithName("Bob"));

            sync.ReceiveStateSyncPacket(Packet(Record(7, StateType.Name, Name("Bob"))));
            Assert.Empty(helper.GetEntitiesWithName("Ünïcode Ann"));
            Assert.Equal(new uint[] { 8, 7 }, helper.GetEntitiesWithName("Bob"));

            sync.ReceiveStateDeletedPacket(Packet(Deletion(8, StateType.Name)));
            Assert.Null(helper.GetNameOfEntity(8));
            Assert.Equal(new uint[] { 7 }, helper.GetEntitiesWithName("Bob"));
        }

        [Fact]
        public void RecordsAreFramedByTheirSizeWithUnknownTypesSkippedAndATruncatedRecordEndingThePacket()
        {
            var sync = new StateSynchronizer();
            var helper = new StateSyncHelper();
            helper.Initialize(sync);
            byte[] truncated = Record(5, StateType.Name, Name("Dee"));

            sync.ReceiveStateSyncPacket(Packet(
                Record(3, (StateType)200, new byte[] { 1, 2, 3 }),
                Record(4, StateType.Name, Name("Cy")),
                truncated.Take(truncated.Length - 1).ToArray()));

            Assert.Equal("Cy", helper.GetNameOfEntity(4));
            Assert.False(sync.HasObjectState(5, StateType.Name));
            Assert.Null(helper.GetNameOfEntity(5));
        }

        [Fact]
        public void GameTimeStateSetsTheDayItsLengthAndTheFractionPassed()
        {
            var time = new TimeManager();
            // Paused (time scale 0) at 1000 s, so the absolute time stays there.
            time.HandleTimeSyncMessage(Table(b => TimeSyncMessage.CreateTimeSyncMessage(b, 1000f, 0)), 0);
            var sync = new StateSynchronizer();
            var gameTime = new GameTimeManager(time, sync);
            uint changedTo = 0;
            gameTime.DayChanged += day => changedTo = day;

            sync.ReceiveStateSyncPacket(Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 45, 120f, 940f))));

            Assert.Equal(45u, changedTo);
            Assert.Equal(120f, gameTime.DayDurationSeconds);
            Assert.Equal(0.5f, gameTime.DayPassed);
            Assert.Equal(1u, gameTime.Month);
        }

        [Fact]
        public void MovableStateOfTheWatchedEntityMovesItsRepresentation()
        {
            var sync = new StateSynchronizer();
            sync.ReceiveStateSyncPacket(Record(5, StateType.Movable, Movable(10f, 1f, 2f, 3f, 0f)));
            var walker = new GameObject("walker").AddComponent<MovementStateRepresentation>();

            // As MovementStateManager does: the state present before watching is replayed, other entities are dropped.
            States.ProcessSingle(sync, StateType.Movable, 5, (id, buffer) => walker.UpdateState(MovableState.GetRootAsMovableState(buffer)));
            walker.DoUpdate(12f);
            Assert.Equal(new Vector3(7f, 0f, 2f), walker.transform.position);

            sync.ReceiveStateSyncPacket(Packet(Record(6, StateType.Movable, Movable(0f, 100f, 100f, 0f, 0f)), Record(5, StateType.Movable, Movable(20f, -4f, 0.5f, 0f, -1f))));
            Assert.Equal(new Vector2(-4f, -0.5f), walker.PositionAtTime(21f));
        }
    }
}
