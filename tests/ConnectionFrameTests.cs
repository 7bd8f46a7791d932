/*
 * Checks the bytes Connection writes for outgoing packages by using a subclass that stores each
 * buffer instead of sending it. A frame is one message-type byte, a four-byte little-endian
 * length, then the payload.
 */
using System.Collections.Generic;
using GalroLio.Backend;
using Xunit;

namespace Tests
{
    public class ConnectionFrameTests
    {
        private class CapturingConnection : Connection
        {
            public readonly List<byte[]> Sent = new List<byte[]>();

            public override bool Connected() { return true; }
            public override void Disconnect() { }
            protected override void SendBuffer(byte[] buffer) { Sent.Add(buffer); }
            protected override void SendStartCommunicationPackage() { }
        }

        [Fact]
        public void BytePackageFrameIsTypeThenLittleEndianLengthThenTheSlice()
        {
            var connection = new CapturingConnection();
            byte[] content = new byte[302];
            content[1] = 0xAB;
            content[300] = 0xCD;

            // Sends 300 bytes starting at offset 1, so the markers at content[1] and content[300]
            // become the first and last payload bytes.
            connection.SendBytePackage(MessageType.SetTimescaleMessage, content, 1, 300);

            byte[] frame = connection.Sent[0];
            // 1 type byte + 4 length bytes + 300 payload bytes = 305; 300 is 0x012C, written low
            // byte first as 0x2C 0x01 0x00 0x00.
            Assert.Equal(305, frame.Length);
            Assert.Equal(new byte[] { (byte)MessageType.SetTimescaleMessage, 0x2C, 0x01, 0x00, 0x00 }, frame[0..5]);
            Assert.Equal(0xAB, frame[5]);
            Assert.Equal(0xCD, frame[304]);
        }

        [Fact]
        public void RequestPackageFrameCountsRequestTypeAndIdInItsLength()
        {
            var connection = new CapturingConnection();

            connection.SendRequestPackage(RequestType.AdvanceBlueprintPhaseRequest, 0x1234, new byte[] { 9, 8, 7 });

            // The length of 7 counts the request type and the zero byte after it, 0x34 0x12 for
            // the id 0x1234 with the low byte first, and then the payload bytes 9 8 7.
            Assert.Equal(new byte[] { (byte)MessageType.RequestMessage, 7, 0, 0, 0, (byte)RequestType.AdvanceBlueprintPhaseRequest, 0, 0x34, 0x12, 9, 8, 7 },
                connection.Sent[0]);
        }
    }
}
