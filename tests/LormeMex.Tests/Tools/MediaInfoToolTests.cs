using System;
using System.IO;
using LormeMex.Converter.MediaEntity;
using LormeMex.Converter.MediaInfo;
using VelraLixTools.MediaInfo;
using Xunit;

namespace LormeMex.Tests.Tools
{
    public class MediaInfoToolTests
    {
        internal static string WriteWav(int seconds, short channels, int rate)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            int dataLength = seconds * rate * channels * 2;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + dataLength);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write(channels);
                writer.Write(rate);
                writer.Write(rate * channels * 2);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(dataLength);
                writer.Write(new byte[dataLength]);
            }
            return path;
        }

        [Fact]
        public void WavFileIsProbedForKindDurationRateAndChannels()
        {
            string wav = WriteWav(2, 2, 8000);

            MediaFile file = MediaInfoTool.getInstence().GetMediaInfo(wav);
            Assert.True(file.InfoGathered);
            Assert.Equal(MediaTypeEnum.Audio, file.MediaType);
            Assert.Equal(TimeSpan.FromSeconds(2), file.Duration);
            Assert.Equal(8000, file.SamplingRate);

            MediaTypeDll probe = new MediaTypeDll();
            probe.Open(wav);
            Assert.Equal("2", probe.Get(StreamKind.Audio, 0, "Channels"));
            Assert.Equal("", probe.Get(StreamKind.Video, 0, "Width"));
            probe.Close();
            File.Delete(wav);
        }
    }
}
