using System;
using System.IO;
using System.Linq;
using System.Threading;
using LormeMex.Converter.ConvertTools;
using LormeMex.Converter.DeviceConfig;
using LormeMex.Converter.MediaEntity;
using LormeMex.Converter.MediaInfo;
using LormeMex.Tests.Device;
using LormeMex.Tests.Tools;
using Xunit;

namespace LormeMex.Tests.Converter
{
    [Collection("Device")]
    public class MediaConverterTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "convert-" + Guid.NewGuid().ToString("N"))).FullName;

        public MediaConverterTests()
        {
            Environment.SetEnvironmentVariable("FFMPEG_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.static"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        sealed class Run
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public object[] Counts;
            public readonly System.Collections.Generic.List<string> Outputs = new System.Collections.Generic.List<string>();
            public readonly System.Collections.Generic.List<string> Thumbnails = new System.Collections.Generic.List<string>();
            public readonly System.Collections.Generic.List<string> Logs = new System.Collections.Generic.List<string>();
            public int Progress;
        }

        static Run Convert(MediaConverter converter, string folder, bool ringtone, params string[] files)
        {
            Run run = new Run();
            MediaConverter.AllEncodeFinishedHandler all = (messId, parms) => { run.Counts = parms; run.Done.Set(); };
            MediaConverter.EncodeFinishedHandler one = (ok, path, thumb, log) => { if (ok) { run.Outputs.Add(path); run.Thumbnails.Add(thumb); } else run.Logs.Add(log); };
            MediaConverter.EncodeProgressHandler progress = (name, a, b, c, d, single, total) => run.Progress++;
            converter.AllEncodeFinishedEvent += all;
            converter.EncodeFinishedEvent += one;
            converter.EncodeProgressEvent += progress;
            converter.ReInit();
            foreach (string file in files)
            {
                converter.CreateConvertInfo(file, true, true, true, true);
            }
            converter.ConvertMedia(folder, ringtone);
            Assert.True(run.Done.Wait(TimeSpan.FromSeconds(60)), "the conversion did not end");
            converter.AllEncodeFinishedEvent -= all;
            converter.EncodeFinishedEvent -= one;
            converter.EncodeProgressEvent -= progress;
            return run;
        }

        [Fact]
        public void WavIsConvertedToTheFamilysAudioAndProbed()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                MediaConverter converter = MediaConverter.getInstence();
                converter.LoadDeviceSupportEntity(IPod.GetConnectedIPod());
                string wav = MediaInfoToolTests.WriteWav(3, 2, 44100);
                string twin = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "twin")).FullName, Path.GetFileName(wav));
                File.Copy(wav, twin);

                Run run = Convert(converter, folder, false, wav, twin);

                Assert.Equal(new object[] { 2, 0, 0 }, run.Counts);
                Assert.True(run.Progress > 0);
                Assert.Equal(2, run.Outputs.Distinct().Count(File.Exists));
                string output = run.Outputs[0];
                Assert.Equal(".m4a", Path.GetExtension(output));
                MediaFile probed = MediaInfoTool.getInstence().GetMediaInfo(output);
                Assert.Equal(MediaTypeEnum.Audio, probed.MediaType);
                Assert.Equal(MediaFormatEnum.AAC, probed.AudioFormat);
                Assert.InRange(probed.Duration.TotalSeconds, 2.9, 3.2);
                Assert.Equal(-1, converter.CheckDeviceConvert(null, output, true, true, true, true));
                File.Delete(wav);
            }
        }

        [Fact]
        public void AVideoIsConvertedToTheFamilysSizeWithAThumbnail()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                MediaConverter converter = MediaConverter.getInstence();
                converter.LoadDeviceSupportEntity(IPod.GetConnectedIPod());
                string clip = Path.Combine(folder, "Holiday Clip.MOV");
                System.Diagnostics.Process ffmpeg = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffmpeg", "-v quiet -y -f lavfi -i testsrc=duration=2:size=1280x720:rate=30 -f lavfi -i sine=duration=2 -c:v libx264 -pix_fmt yuv420p -c:a aac -shortest \"" + clip + "\"") { UseShellExecute = false });
                ffmpeg.WaitForExit();
                Assert.Equal("1.778:1", MediaInfoTool.getInstence().GetMediaInfo(clip).DAR);

                Run run = Convert(converter, folder, false, clip);

                Assert.Equal(new object[] { 1, 0, 0 }, run.Counts);
                MediaFile probed = MediaInfoTool.getInstence().GetMediaInfo(run.Outputs.Single());
                Assert.Equal(MediaTypeEnum.Video, probed.MediaType);
                Assert.Equal(MediaFormatEnum.AAC, probed.AudioFormat);
                Assert.True(File.Exists(run.Thumbnails.Single()));
                Assert.Equal(new[] { 1136, 636 }, new[] { probed.Width, probed.Height });
            }
        }

        [Fact]
        public void RingtoneIsCutAndEncodedAsAac()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                new RingtoneConfigPlist(pod).CreateConfigFile(10, RingtoneSizeEnum.Sec25, false);
                MediaConverter converter = MediaConverter.getInstence();
                converter.LoadDeviceSupportEntity(pod);
                string wav = MediaInfoToolTests.WriteWav(40, 1, 8000);

                Run run = Convert(converter, folder, true, wav);

                Assert.Equal(new object[] { 1, 0, 0 }, run.Counts);
                string tone = run.Outputs.Single();
                Assert.Equal(".m4r", Path.GetExtension(tone));
                MediaFile probed = MediaInfoTool.getInstence().GetMediaInfo(tone);
                Assert.Equal(MediaFormatEnum.AAC, probed.AudioFormat);
                Assert.InRange(probed.Duration.TotalSeconds, 24, 26);
                File.Delete(wav);
            }
        }

        [Fact]
        public void FileTheEncoderCannotReadFailsToConvert()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                MediaConverter converter = MediaConverter.getInstence();
                converter.LoadDeviceSupportEntity(IPod.GetConnectedIPod());
                string junk = Path.Combine(folder, "junk.mp3");
                File.WriteAllText(junk, "not audio at all");

                Run run = Convert(converter, folder, false, junk);

                Assert.Equal(new object[] { 0, 1, 0 }, run.Counts);
                Assert.Contains("Invalid", run.Logs.Single());
                Assert.Equal(-1, converter.CheckDeviceConvert(null, junk, true, true, true, true));
            }
        }

        [Fact]
        public void ConvertSettingsAreWrittenToTheDeviceAndReadBack()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                new ConfigPlist(pod).CreateConfigFile(MediaFormatEnum.H264, false, MediaFormatEnum.MP, QualityTypeEnum.LowQuality);
                new RingtoneConfigPlist(pod).CreateConfigFile(12.5, RingtoneSizeEnum.Sec40, true);

                ConfigPlist config = new ConfigPlist(pod);
                RingtoneConfigPlist ringtone = new RingtoneConfigPlist(pod);

                Assert.Equal(MediaFormatEnum.H264, config.MediaFormat);
                Assert.False(config.AutoSize);
                Assert.Equal(MediaFormatEnum.MP, config.AudioFormat);
                Assert.Equal(QualityTypeEnum.LowQuality, config.Quality);
                Assert.Equal(12.5, ringtone.StartSecond);
                Assert.Equal(RingtoneSizeEnum.Sec40, ringtone.ConvertSize);
                Assert.True(ringtone.AllSkip);
            }
        }

        [Fact]
        public void QueueDrainedAndFilledAgainGivesOnlyTheNewItem()
        {
            Queue<string> queue = new Queue<string>();
            queue.EnQueue("first.wav");
            Assert.Equal("first.wav", queue.DeQueue());

            queue.EnQueue("second.wav");

            Assert.Equal("second.wav", queue.DeQueue());
            Assert.Null(queue.DeQueue());
            Assert.Equal(0, queue.Length);
        }

        [Fact]
        public void FamilyLimitsComeFromTheDeviceEntity()
        {
            DeviceEntity phone = new DeviceEntity(IPodFamily.iPhone_5S);

            Assert.True(phone.IsSupportH264);
            Assert.Equal(2500000, phone.H264VideoMaxBitrate);
            Assert.Equal(1920, phone.VideoMaxWidth);
            Assert.Equal(1136, phone.ScreenWidth);
        }
    }
}
