using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Google.ProtocolBuffers;
using Xunit;

namespace LormeMex.Tests.Protocol
{
    public class ProtocolMessageTests
    {
        static IEnumerable<byte> Varint(ulong value)
        {
            for (; value > 0x7f; value >>= 7)
            {
                yield return (byte)(value & 0x7f | 0x80);
            }
            yield return (byte)value;
        }

        static byte[] Field(int number, byte[] payload)
        {
            return Varint((ulong)(number << 3 | 2)).Concat(Varint((ulong)payload.Length)).Concat(payload).ToArray();
        }

        static byte[] Field(int number, ulong value)
        {
            return Varint((ulong)(number << 3)).Concat(Varint(value)).ToArray();
        }

        static byte[] Text(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        [Fact]
        public void NestedRepeatedMessagesParseAndSerializeBackToTheSameBytes()
        {
            byte[] chunkInfo = Field(1, new byte[] { 9, 9 }).Concat(Field(2, 4096)).ToArray();
            byte[] chunkList = Field(1, new byte[] { 1, 2, 3 }).Concat(Field(2, Text("auth-token")))
                .Concat(Field(3, chunkInfo)).Concat(Field(3, chunkInfo)).ToArray();
            byte[] wire = Field(1, chunkList).Concat(Field(1, chunkList)).Concat(Field(7, 300)).ToArray();

            FileChunkLists parsed = FileChunkLists.ParseFrom(wire);

            Assert.Equal(2, parsed.FileChunkListCount);
            FileChunkList first = parsed.GetFileChunkList(0);
            Assert.Equal(new byte[] { 1, 2, 3 }, first.FileChecksum.ToByteArray());
            Assert.Equal("auth-token", first.Authorization);
            Assert.Equal(2, first.ChunkInfoCount);
            Assert.Equal(chunkInfo.Length, first.GetChunkInfo(1).SerializedSize);
            Assert.Equal(wire, parsed.ToByteArray());

            FileChunkLists rebuilt = FileChunkLists.CreateBuilder()
                .AddFileChunkList(FileChunkList.CreateBuilder(first))
                .AddFileChunkList(FileChunkList.CreateBuilder()
                    .SetFileChecksum(ByteString.CopyFrom(new byte[] { 1, 2, 3 }))
                    .SetAuthorization("auth-token")
                    .AddChunkInfo(first.GetChunkInfo(0))
                    .AddChunkInfo(first.GetChunkInfo(1)))
                .Build();
            Assert.Equal(wire.Take(wire.Length - 3), rebuilt.ToByteArray());
        }

        [Fact]
        public void MessageMissingARequiredFieldIsRefused()
        {
            Assert.Throws<UninitializedMessageException>(() => NameValuePair.CreateBuilder().SetName("only a name").Build());
            Assert.Throws<UninitializedMessageException>(() => FileChunkLists.CreateBuilder()
                .AddFileChunkList(FileChunkList.CreateBuilder().SetAuthorization("no checksum").BuildPartial()).Build());
            Assert.Throws<InvalidProtocolBufferException>(() => NameValuePair.ParseFrom(Field(2, Text("only a value"))));
        }

        [Fact]
        public void DelimitedMessagesAreReadOneAfterAnotherFromOneStream()
        {
            MemoryStream stream = new MemoryStream();
            foreach (string name in new[] { "first", "second" })
            {
                byte[] message = NameValuePair.CreateBuilder().SetName(name).SetValue(name + " value").Build().ToByteArray();
                stream.Write(Varint((ulong)message.Length).ToArray(), 0, Varint((ulong)message.Length).Count());
                stream.Write(message, 0, message.Length);
            }
            stream.Position = 0;

            NameValuePair first = NameValuePair.ParseDelimitedFrom(stream);
            NameValuePair second = NameValuePair.ParseDelimitedFrom(stream);

            Assert.Equal("first value", first.Value);
            Assert.Equal("second", second.Name);
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
