using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LormeMex.Converter.MediaEntity;

namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    /// <summary>
    /// Runs the FFmpeg program: encodes a file in the background, reporting progress from its
    /// output, and probes files with "-i". The program is FFmpegPath, unless the environment
    /// variable FFMPEG_PATH names another.
    /// </summary>
    public class ConvertEncoder
    {
        static readonly Regex DurationLine = new Regex(@"Duration: (\d+):(\d+):(\d+(?:\.\d+)?)");
        static readonly Regex ProgressLine = new Regex(@"frame=\s*(\d+).*?fps=\s*([\d.]+)|time=\s*(\d+):(\d+):(\d+(?:\.\d+)?)");
        static readonly Regex BitrateLine = new Regex(@"bitrate: (\d+) kb/s");
        static readonly Regex VideoLine = new Regex(@"Stream #.*?Video: (\w+).*?, (\d{2,5})x(\d{2,5})(?: \[SAR (\d+:\d+) DAR (\d+:\d+)\])?(?:.*?, ([\d.]+) fps)?");
        static readonly Regex AudioLine = new Regex(@"Stream #.*?Audio: (\w+).*?, (\d+) Hz");

        private Process encoding;

        public string FFmpegPath { get; set; }

        public event EncodeProgressEventHandler OnEncodeProgress;

        public event EncodeFinishedEventHandler OnEncodeFinished;

        string Program
        {
            get { return Environment.GetEnvironmentVariable("FFMPEG_PATH") ?? FFmpegPath; }
        }

        Process Start(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(Program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                CreateNoWindow = true
            };
            return Process.Start(info);
        }

        static double Seconds(Match match, int group)
        {
            return int.Parse(match.Groups[group].Value) * 3600 + int.Parse(match.Groups[group + 1].Value) * 60
                + double.Parse(match.Groups[group + 2].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Encodes media into outputPath with the encoder arguments, on threads threads, then
        /// writes a thumbnail of thumbnailSize ("WxH"; none when empty) into "Thumbnail Folder"
        /// beside the output, and raises OnEncodeFinished.
        /// </summary>
        public void EncodeVideoAsync(MediaFile media, string encoderArgs, string outputPath, int threads, string thumbnailSize)
        {
            StringBuilder log = new StringBuilder();
            double total = media.ConvertLength > 0 ? media.ConvertLength : media.Duration.TotalSeconds;
            EncodedMedia result = new EncodedMedia { EncodedMediaPath = outputPath };
            Process process;
            try
            {
                process = Start(string.Format("-i \"{0}\" -threads {1} {2} \"{3}\"", media.Path, threads, encoderArgs, outputPath));
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                result.EncodingLog = ex.Message;
                Finish(result);
                return;
            }
            encoding = process;
            process.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                {
                    return;
                }
                log.AppendLine(e.Data);
                Match duration = DurationLine.Match(e.Data);
                if (duration.Success && total <= 0)
                {
                    total = Seconds(duration, 1);
                }
                Progress(media, e.Data, total);
            };
            process.EnableRaisingEvents = true;
            process.Exited += (sender, e) =>
            {
                process.WaitForExit();
                result.EncodingLog = log.ToString();
                result.Success = process.ExitCode == 0 && File.Exists(outputPath);
                if (result.Success && !string.IsNullOrEmpty(thumbnailSize))
                {
                    result.ThumbnailPath = Thumbnail(outputPath, thumbnailSize);
                }
                encoding = null;
                Finish(result);
            };
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
        }

        void Progress(MediaFile media, string line, double total)
        {
            EncodeProgressEventHandler progress = OnEncodeProgress;
            MatchCollection parts = ProgressLine.Matches(line);
            if (progress == null || parts.Count == 0)
            {
                return;
            }
            EncodeProgressEventArgs args = new EncodeProgressEventArgs
            {
                MediaName = Path.GetFileName(media.Path),
                RawOutputLine = line,
                TotalDateTime = (long)total,
                TotalFrames = media.TotalFrames
            };
            foreach (Match part in parts)
            {
                if (part.Groups[1].Success)
                {
                    args.CurrentFrame = long.Parse(part.Groups[1].Value);
                    args.FPS = (short)double.Parse(part.Groups[2].Value, CultureInfo.InvariantCulture);
                }
                else
                {
                    double done = Seconds(part, 3);
                    args.CurrDateTime = (long)done;
                    args.Percentage = (short)(total > 0 ? Math.Min(100, done * 100 / total) : 0);
                }
            }
            progress(this, args);
        }

        string Thumbnail(string outputPath, string size)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(outputPath), "Thumbnail Folder")).FullName;
            string thumbnail = Path.Combine(folder, Path.GetFileNameWithoutExtension(outputPath) + ".jpg");
            using (Process process = Start(string.Format("-y -i \"{0}\" -vframes 1 -s {1} \"{2}\"", outputPath, size, thumbnail)))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 && File.Exists(thumbnail) ? thumbnail : null;
            }
        }

        void Finish(EncodedMedia result)
        {
            EncodeFinishedEventHandler finished = OnEncodeFinished;
            if (finished != null)
            {
                finished(this, new EncodeFinishedEventArgs { EncodedMediaInfo = result });
            }
        }

        /// <summary>
        /// Stops the encode that is running; it then finishes as failed.
        /// </summary>
        public void CancelConvertProcess()
        {
            Process process = encoding;
            try
            {
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Fills the media's details from what "-i" prints of it: duration, bit rate, kind, size,
        /// aspect ratios, frame rate, formats and sampling rate.
        /// </summary>
        public void GetMediaInfo(MediaFile media)
        {
            string output;
            using (Process process = Start(string.Format("-hide_banner -i \"{0}\"", media.Path)))
            {
                output = process.StandardError.ReadToEnd();
                process.WaitForExit();
            }
            media.RawInfo = output;
            Match duration = DurationLine.Match(output);
            if (!duration.Success)
            {
                return;
            }
            media.Duration = TimeSpan.FromSeconds(Seconds(duration, 1));
            Match bitrate = BitrateLine.Match(output);
            if (bitrate.Success)
            {
                media.BitRate = double.Parse(bitrate.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            Match video = VideoLine.Match(output);
            Match audio = AudioLine.Match(output);
            media.MediaType = video.Success ? MediaTypeEnum.Video : audio.Success ? MediaTypeEnum.Audio : MediaTypeEnum.Unknown;
            if (video.Success)
            {
                media.RawVideoFormat = video.Groups[1].Value;
                media.VideoFormat = media.RawVideoFormat == "h264" ? MediaFormatEnum.H264 : media.RawVideoFormat == "mpeg4" ? MediaFormatEnum.MPEG4 : MediaFormatEnum.Unknown;
                media.Width = int.Parse(video.Groups[2].Value);
                media.Height = int.Parse(video.Groups[3].Value);
                media.SAR = video.Groups[4].Success ? video.Groups[4].Value : "1:1";
                media.DAR = video.Groups[5].Success ? video.Groups[5].Value : media.Width + ":" + media.Height;
                if (video.Groups[6].Success)
                {
                    media.FrameRate = double.Parse(video.Groups[6].Value, CultureInfo.InvariantCulture);
                    media.TotalFrames = (long)(media.FrameRate * media.Duration.TotalSeconds);
                }
            }
            if (audio.Success)
            {
                media.RawAudioFormat = audio.Groups[1].Value;
                media.AudioFormat = media.RawAudioFormat.Contains("mp3") ? MediaFormatEnum.MP : media.RawAudioFormat.Contains("aac") ? MediaFormatEnum.AAC : MediaFormatEnum.Unknown;
                media.SamplingRate = long.Parse(audio.Groups[2].Value);
            }
            media.ConvertStart = 0;
            media.ConvertLength = media.Duration.TotalSeconds;
            media.InfoGathered = true;
        }
    }
}
