/*
 * Feeds hand-built state packets to a StateSynchronizer and checks what the game's listeners make
 * of them. StateSyncHelper keeps name lookups in both directions through updates and deletions.
 * Records are read by their size, so an unknown type is skipped and a truncated last record is
 * dropped. GameTimeManager reads the day, the day's length and the fraction of it passed. Table,
 * Record, Packet and Deletion build the FlatBuffers bytes and their framing.
 */
using System.Linq;
using engineflats;
using GalroLio;
using GalroLio.Backend;
using GalroLio.Utilities;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// The session's state tables, decoded by the game's listeners of StateSynchronizer.
    /// </summary>
    public class SessionStateTests
    {
        /// <summary>
        /// Builds a NameState table holding one string, for use as a record's payload.
        /// </summary>
        static byte[] Name(string name)
        {
            return Table(b => NameState.CreateNameState(b, b.CreateString(name)));
        }

        [Fact]
        public void NameStatesReachStateSyncHelperThroughUpdatesAndDeletions()
        {
            var sync = new StateSynchronizer();
            var helper = new StateSyncHelper();
            // The helper is initialized with the synchronizer before any packet arrives, so its
            // listeners receive every record.
            helper.Initialize(sync);

            sync.ReceiveStateSyncPacket(Packet(Record(7, StateType.Name, Name("Ünïcode Ann")), Record(8, StateType.Name, Name("Bob"))));
            Assert.Equal("Ünïcode Ann", helper.GetNameOfEntity(7));
            Assert.Equal(new uint[] { 8 }, helper.GetEntitiesWithName("Bob"));

            sync.ReceiveStateSyncPacket(Packet(Record(7, StateType.Name, Name("Bob"))));
            Assert.Empty(helper.GetEntitiesWithName("Ünïcode Ann"));
            // Renaming 7 to Bob removes it from the old name's list and appends it after 8. The
            // ids follow the order in which each entity got the name.
            Assert.Equal(new uint[] { 8, 7 }, helper.GetEntitiesWithName("Bob"));

            sync.ReceiveStateDeletedPacket(Packet(Deletion(8, StateType.Name)));
            // Deleting the state clears the lookup by id as well as by name.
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

            // The record of type 200 is skipped by its size, so Cy is still parsed. The last
            // record is one byte short, which ends the packet.
            sync.ReceiveStateSyncPacket(Packet(
                Record(3, (StateType)200, new byte[] { 1, 2, 3 }),
                Record(4, StateType.Name, Name("Cy")),
                truncated.Take(truncated.Length - 1).ToArray()));

            Assert.Equal("Cy", helper.GetNameOfEntity(4));
            // Neither the synchronizer nor the helper keeps anything from the truncated record.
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

            // A single record is passed without Packet. Its values are day 45, a 120 s day and
            // 940, and with the time paused at 1000 s, (1000 - 940) / 120 gives 0.5 for DayPassed.
            sync.ReceiveStateSyncPacket(Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 45, 120f, 940f))));

            Assert.Equal(45u, changedTo);
            Assert.Equal(120f, gameTime.DayDurationSeconds);
            Assert.Equal(0.5f, gameTime.DayPassed);
            Assert.Equal(1u, gameTime.Month);
        }
    }
}
