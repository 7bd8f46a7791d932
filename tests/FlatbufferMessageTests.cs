using engineflats;
using FlatBuffers;
using Xunit;

namespace Tests
{
    public class FlatbufferMessageTests
    {
        [Fact]
        public void CharacterLookStateBuiltWithCreateReadsBack()
        {
            var builder = new FlatBufferBuilder(16);
            VectorOffset parts = CharacterLookState.CreateCharacterLookPartsVector(builder, new ushort[] { 3, 700, 65535 });
            Offset<CharacterLookState> look = CharacterLookState.CreateCharacterLookState(builder, 2, parts, 5, 6, 7, true);
            builder.Finish(look.Value);

            var read = CharacterLookState.GetRootAsCharacterLookState(new ByteBuffer(builder.SizedByteArray()));

            Assert.Equal(2, read.CharacterType);
            Assert.Equal(new ushort[] { 3, 700, 65535 }, read.GetCharacterLookPartsArray());
            Assert.Equal(700, read.CharacterLookParts(1));
            Assert.Equal(5, read.SkinColor);
            Assert.Equal(6, read.HairColor);
            Assert.Equal(7, read.ColorPalette);
            Assert.True(read.Visible);
        }

        [Fact]
        public void DefaultFieldsAreLeftOutAndReadAsDefaults()
        {
            var builder = new FlatBufferBuilder(16);
            builder.Finish(CharacterLookState.CreateCharacterLookState(builder).Value);

            var read = CharacterLookState.GetRootAsCharacterLookState(new ByteBuffer(builder.SizedByteArray()));

            Assert.Equal(0, read.CharacterLookPartsLength);
            Assert.Null(read.GetCharacterLookPartsArray());
            Assert.False(read.Visible);
        }

        [Fact]
        public void StartCommunicationCarriesTheClientNameAtAnOffsetIntoTheFrame()
        {
            var builder = new FlatBufferBuilder(32);
            StringOffset name = builder.CreateString("Ünïcode player");
            builder.Finish(communicationflats.StartCommunication.CreateStartCommunication(builder, 7u, communicationflats.ClientType.Unity, name).Value);
            byte[] message = builder.SizedByteArray();
            byte[] frame = new byte[5 + message.Length];
            System.Array.Copy(message, 0, frame, 5, message.Length);

            var read = communicationflats.StartCommunication.GetRootAsStartCommunication(new ByteBuffer(frame, 5));

            Assert.Equal(7u, read.Protocolversion);
            Assert.Equal("Ünïcode player", read.Clientname);
        }
    }
}
