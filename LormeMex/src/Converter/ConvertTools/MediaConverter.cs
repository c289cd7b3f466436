/*
 * Runs a media conversion batch for an IPod device, encoding one file at a time. Files are probed,
 * queued when the caller's flags allow, and then encoded through ConvertEncoder into a cache
 * folder. LoadDeviceSupportEntity and ReInit must run before ConvertMedia: the first sets the
 * device capability data, and the second creates the encoder whose events ConvertMedia subscribes
 * to. ConvertMedia totals the queued durations and starts the first item. After that, each encoder
 * finished callback dequeues and starts the next item, until the queue is empty or cancellation is
 * seen. The counters, the running total of completed seconds and the output path list are shared
 * across these callbacks and feed the progress and final result events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using LormeMex.Converter.FFMPEGEncoderAsync;
using LormeMex.Converter.DeviceConfig;
using LormeMex.Converter.MediaEntity;
using LormeMex.Converter.MediaInfo;

namespace LormeMex.Converter.ConvertTools
{
    /// <summary>
    /// A singleton, because the constructor is private and getInstence is the only way to get an
    /// instance. State persists between batches until ReInit resets it.
    /// </summary>
    public class MediaConverter
    {
        #region Global Variable and Handler
        

        /// <summary>
        /// Lazily created single instance returned by getInstence.
        /// </summary>
        private static MediaConverter _instence;
        /// <summary>
        /// Wakes ConverterSingleMedia when it is blocked waiting for disk space. Because it is an
        /// AutoResetEvent, one Set releases one wait, and the event then resets itself.
        /// </summary>
        public AutoResetEvent _EventSemaphore = new AutoResetEvent(false);

        private int CancelCount = 0;
        public object[] completeParms;
        private ConfigPlist config;
        private ConvertEncoder ConvEnc;
        private bool ConvertCancel = false;
        /// <summary>
        /// Maps an encoded output path to its thumbnail path. Entries are added only by
        /// WriteArtworkToFile, and ReInit does not clear this dictionary.
        /// </summary>
        public Dictionary<string, string> ConvertArtwork = new Dictionary<string, string>();
        /// <summary>
        /// Output folder for encoded files. ConverterSingleMedia fills it with the app data temp
        /// path when it is empty and makes it end in a ConvertCache folder.
        /// </summary>
        public string ConvertTempPath;
        /// <summary>
        /// Items waiting to be encoded. The total-duration helpers walk it by dequeuing and
        /// re-enqueuing every item, so its order and length are unchanged afterwards.
        /// </summary>
        public Queue<MediaFile> ConvertDescrQueue = new Queue<MediaFile>();
        /// <summary>
        /// Three-state answer to the out-of-space prompt. Null means no answer yet and true means
        /// check the (possibly changed) cache drive again; in both cases the space loop keeps
        /// waiting. False ends the loop without another check. It is reset to null after each
        /// item's space check.
        /// </summary>
        public bool? IsChangeCachePath = null;
        /// <summary>
        /// Running total of whole seconds for items already finished plus the item currently
        /// encoding. Each item's seconds are added before its encode starts, and progress reporting
        /// subtracts the part still remaining.
        /// </summary>
        private long CurrCompleteDatetime = 0L;
        private int CurrentItemCount;
        private DeviceEntity DeviceMediaDisc;

        private int FaildCount;
        private IPod ipod;
        public bool IsRingtone;
        /// <summary>
        /// Paths of successfully encoded files, after any ringtone rename to .m4r.
        /// ConverterSingleMedia checks this list to avoid reusing an output name within a batch.
        /// </summary>
        public List<string> OutputPathList = new List<string>();
        private RingtoneConfigPlist ringtoneConfig;
        private int SuccessCount;
        /// <summary>
        /// Sum of seconds for the whole batch, computed once in ConvertMedia. It is the denominator
        /// of the overall progress.
        /// </summary>
        private long TotalDatetime = 0L;
        private int TotalItemCount;

        public delegate void AllEncodeFinishedHandler(string messID, params object[] parms);
        public event AllEncodeFinishedHandler AllEncodeFinishedEvent;
        public delegate void EncodeFinishedHandler(bool Success, string EncodedMediaPath, string ThumbnailPath, string EncodingLog);
        public event EncodeFinishedHandler EncodeFinishedEvent;
        public delegate void EncodePopupHandler(string messID, CommonEnum.ErrorLevelEnum errLevel, params object[] parms);
        public event EncodePopupHandler EncodePopupEvent;
        /// <summary>
        /// Progress arguments: the item's file name, its elapsed and total seconds, the batch's
        /// elapsed and total seconds, the encoder's percentage for the item, and a batch
        /// percentage.
        /// </summary>
        public delegate void EncodeProgressHandler(string FileName, long CurrItemDateTime, long CurrItemTotalDateTime, long CurrDateTime, long TotalDateTime, double SingleProgressValue, double TotalProgressValue);
        public event EncodeProgressHandler EncodeProgressEvent;
        public delegate void EncodeProgressMessageHandler(string fileName);
        public event EncodeProgressMessageHandler EncodeProgressMessageEvent;
        public delegate void EncodeTotalProgressHandler(int currCount, int totalCount);
        public event EncodeTotalProgressHandler EncodeTotalProgressEvent;
        #endregion

        #region Private Method

        /// <summary>
        /// Private so that instances come only from getInstence.
        /// </summary>
        private MediaConverter()
        {
        }


        private string CalculateMediaSize(ref MediaFile Media)
        {
            string s = "";
            double w = 0.0;
            double h = 0.0;
            double dw = 0.0;
            double dh = 0.0;
            bool bok = true;
            if (!string.IsNullOrEmpty(Media.DAR))
            {
                string[] Results = Media.DAR.Trim().Split(new char[] { ':' });
                if (Results.Length == 2)
                {
                    dw = string.IsNullOrEmpty(Results[0]) ? 0 : Convert.ToDouble(Results[0]);
                    dh = string.IsNullOrEmpty(Results[1]) ? 0 : Convert.ToDouble(Results[1]);
                    if (dw != 0 && dh != 0)
                    {
                        if (Media.Width > DeviceMediaDisc.ScreenWidth || Media.Height > DeviceMediaDisc.ScreenHeight)
                        {
                            // The first fit scales by the source's own width/height ratio,
                            // anchored on the screen's shorter side. For example, on a 320x480
                            // screen a 1280x720 source gives 320x180, and neither clamp below then
                            // applies.
                            if (DeviceMediaDisc.ScreenWidth < DeviceMediaDisc.ScreenHeight)
                            {
                                w = DeviceMediaDisc.ScreenWidth;
                                h = Math.Floor((double)Media.Height * ((double)DeviceMediaDisc.ScreenWidth / (double)Media.Width));
                            }
                            else
                            {
                                h = DeviceMediaDisc.ScreenHeight;
                                w = Math.Floor((double)Media.Width * ((double)DeviceMediaDisc.ScreenHeight / (double)Media.Height));
                            }

                            // The clamps below use the DAR ratio instead of the pixel ratio, and
                            // they round both sides down to multiples of 4.
                            if (w > DeviceMediaDisc.ScreenWidth)
                            {
                                w = Math.Floor((double)DeviceMediaDisc.ScreenWidth / 4) * 4;
                                h = Math.Floor((double)w * (dh / dw) / 4) * 4;
                            }

                            if (h > DeviceMediaDisc.ScreenHeight)
                            {
                                h = Math.Floor((double)DeviceMediaDisc.ScreenHeight / 4) * 4;
                                w = Math.Floor((double)h * (dw / dh) / 4) * 4;
                            }
                        }
                        else
                        {
                            bok = false;
                        }
                    }
                    else
                    {
                        bok = false;
                    }
                }
                else
                {
                    bok = false;
                }
            }
            else
            {
                bok = false;
            }

            // Fallback for a missing, malformed or zero DAR, and for a source that already fits
            // the screen.
            if (!bok)
            {
                w = Media.Width;
                h = Media.Height;
            }
            if (w != 0 && h != 0)
            {
                s = string.Format("{0}x{1}", w, h);
            }
            return s;
        }

        /// <summary>
        /// Returns 0 when the file needs converting for the loaded device, -1 when it does not, and
        /// -2 when no device has been loaded or the file cannot be probed. Probe exceptions are
        /// logged and become -2. The decision uses only the probed format, size and bitrate against
        /// DeviceMediaDisc limits.
        /// </summary>
        public int CheckDeviceConvert(IPod pod, string mediapath, bool ConvertVideo, bool ConvertAudio, bool SupportVideo, bool SupportAudio)
        {
            bool isconvert = false;
            if (DeviceMediaDisc == null)
            {
                return -2;
            }
            MediaFile mediaFile = null;
            try
            {
                mediaFile = this.GetMediaInfo(mediapath);
            }
            catch (Exception ex)
            {
                mediaFile = null;
                VelraLixTools.SysLog.LogMessager.WriteInfo(string.Format("GetMediaInfo exception is {0}", ex.Message));
            }
            if (mediaFile == null)
            {
                return -2;
            }
            // H264 and MPEG4 video convert when the device lacks the codec, when the video is
            // larger than the maximum width or height, or when its bitrate exceeds the codec's
            // limit. Any other video format is checked against size only.
            if (mediaFile.MediaType == MediaTypeEnum.Video)
            {
                if (mediaFile.VideoFormat == MediaFormatEnum.H264)
                {
                    if (!DeviceMediaDisc.IsSupportH264)
                    {
                        isconvert = true;
                    }
                    else
                    {
                        if (DeviceMediaDisc.VideoMaxWidth < mediaFile.Width || DeviceMediaDisc.VideoMaxHeight < mediaFile.Height)
                        {
                            isconvert = true;
                        }
                        else
                        {
                            if (DeviceMediaDisc.H264VideoMaxBitrate < mediaFile.VideoBitRate)
                            {
                                isconvert = true;
                            }
                        }
                    }
                }
                else if (mediaFile.VideoFormat == MediaFormatEnum.MPEG4)
                {
                    if (!DeviceMediaDisc.IsSupportMPEG4)
                    {
                        isconvert = true;
                    }
                    else
                    {
                        if (DeviceMediaDisc.VideoMaxWidth < mediaFile.Width || DeviceMediaDisc.VideoMaxHeight < mediaFile.Height)
                        {
                            isconvert = true;
                        }
                        else
                        {
                            if (DeviceMediaDisc.MPEG4VideoMaxBitrate < mediaFile.VideoBitRate)
                            {
                                isconvert = true;
                            }
                        }
                    }
                }
                else
                {
                    if (DeviceMediaDisc.VideoMaxWidth < mediaFile.Width || DeviceMediaDisc.VideoMaxHeight < mediaFile.Height)
                    {
                        isconvert = true;
                    }
                    else
                    {
                        isconvert = false;
                    }
                }
            }
            else if (mediaFile.MediaType == MediaTypeEnum.Audio)
            {
                // MP and AAC audio convert when the codec is unsupported or the bitrate exceeds
                // AudioMaxBitrate. Any other audio format, and any non-video, non-audio type,
                // returns -1.
                if (mediaFile.AudioFormat == MediaFormatEnum.MP)
                {
                    if (!DeviceMediaDisc.IsSupportMP3)
                    {
                        isconvert = true;
                    }
                    else
                    {
                        if (DeviceMediaDisc.AudioMaxBitrate < mediaFile.AudioBitRate)
                        {
                            isconvert = true;
                        }
                    }
                }
                else if (mediaFile.AudioFormat == MediaFormatEnum.AAC)
                {
                    if (!DeviceMediaDisc.IsSupportAAC)
                    {
                        isconvert = true;
                    }
                    else
                    {
                        if (DeviceMediaDisc.AudioMaxBitrate < mediaFile.AudioBitRate)
                        {
                            isconvert = true;
                        }
                    }
                }
                else
                {
                    isconvert = false;
                }
            }
            else
            {
                isconvert = false;
            }
            if (isconvert)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Removes the thumbnail subfolder of the cache path recursively. Every error is swallowed,
        /// including the one Path.Combine raises when ConvertTempPath is null.
        /// </summary>
        public void CleanConvertThumbnail()
        {
            try
            {
                string path = Path.Combine(ConvertTempPath, "Thumbnail Folder");
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Encoder callback that closes one item and starts the next, so items are encoded strictly
        /// one after another. Counters are updated before the final result is computed from them.
        /// </summary>
        private void ConvEnc_OnEncodeFinished(object sender, EncodeFinishedEventArgs e)
        {
            if (e.EncodedMediaInfo.Success)
            {
                SuccessCount++;
                WriteArtworkToFile(e.EncodedMediaInfo);
                // A ringtone is encoded as .m4a and then renamed to .m4r by copying (overwriting
                // any existing .m4r) and deleting the source. A failed delete is ignored, and the
                // reported path is switched to the .m4r copy.
                if (IsRingtone)
                {
                    string txt = e.EncodedMediaInfo.EncodedMediaPath;
                    if (File.Exists(txt))
                    {
                        string txt2 = Path.Combine(Path.GetDirectoryName(txt), Path.GetFileNameWithoutExtension(txt) + ".m4r");
                        File.Copy(txt, txt2, true);
                        try
                        {
                            File.Delete(txt);
                        }
                        catch
                        {
                        }
                        e.EncodedMediaInfo.EncodedMediaPath = txt2;
                    }
                }
                OutputPathList.Add(e.EncodedMediaInfo.EncodedMediaPath);
            }
            else
            {
                // A failed item's partial output is deleted, with errors ignored, so it is not
                // left in the cache.
                FaildCount++;
                if (File.Exists(e.EncodedMediaInfo.EncodedMediaPath))
                {
                    try
                    {
                        File.Delete(e.EncodedMediaInfo.EncodedMediaPath);
                    }
                    catch
                    {
                    }
                }
            }
            if (EncodeFinishedEvent != null)
            {
                EncodeFinishedEvent(e.EncodedMediaInfo.Success, e.EncodedMediaInfo.EncodedMediaPath, e.EncodedMediaInfo.ThumbnailPath, e.EncodedMediaInfo.EncodingLog);
                VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("{0} convert finish", e.EncodedMediaInfo.EncodedMediaPath));
            }
            // Once the queue is empty, the handlers are detached so that later encoder events do
            // not reach this instance. ConvertMedia attaches them again for the next batch.
            if ((ConvEnc != null) && (ConvertDescrQueue.Length == 0))
            {
                ConvEnc.OnEncodeProgress -= new EncodeProgressEventHandler(ConvEnc_OnEncodeProgress);
                ConvEnc.OnEncodeFinished -= new EncodeFinishedEventHandler(ConvEnc_OnEncodeFinished);
            }
            // The code treats a null result here as the end of the batch.
            MediaFile deQueue = ConvertDescrQueue.DeQueue();
            VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("{0} remaining unconverted file", ConvertDescrQueue.Length));
            if (deQueue != null)
            {
                double totalCurrprogress = Math.Floor((double)(((double)CurrCompleteDatetime) / ((double)TotalDatetime)) * 100.0);
                if (this.EncodeProgressEvent != null)
                {
                    this.EncodeProgressEvent(Path.GetFileName(deQueue.Path), 0,
                    Convert.ToInt64(deQueue.ConvertLength),
                    CurrCompleteDatetime, TotalDatetime, 0, totalCurrprogress);
                }
                this.ConverterSingleMedia(deQueue, config);
            }
            else
            {
                // Items neither succeeded nor failed count as cancelled. For example, with 5
                // items, 2 successes and 1 failure, CancelCount is 2.
                CancelCount = ((TotalItemCount - SuccessCount) - FaildCount);
                if (this.AllEncodeFinishedEvent != null)
                {
                    this.AllEncodeFinishedEvent("MSG_COM_Convert_Result", new object[] { SuccessCount, FaildCount, CancelCount });
                }
            }
        }

        /// <summary>
        /// Converts the encoder's per-item progress into batch progress.
        /// </summary>
        private void ConvEnc_OnEncodeProgress(object sender, EncodeProgressEventArgs e)
        {
            // CurrCompleteDatetime already includes the whole current item, so the seconds still
            // remaining in the item are subtracted. For example, with 100 s done before, a 60 s
            // item and the encoder at 20 s, the elapsed batch time is 160-(60-20)=120.
            double totalCurrprogress = Math.Floor((double)(((double)(CurrCompleteDatetime - (e.TotalDateTime - e.CurrDateTime))) / ((double)TotalDatetime)) * 100.0);
            if (this.EncodeProgressEvent != null)
            {
                this.EncodeProgressEvent(e.MediaName, e.CurrDateTime, e.TotalDateTime, CurrCompleteDatetime - (e.TotalDateTime - e.CurrDateTime), TotalDatetime, e.Percentage, totalCurrprogress);
            }
        }

        /// <summary>
        /// Stops the running encode and sets a flag. The next call to ConverterSingleMedia sees the
        /// flag and reports the final result instead of starting another item; items left in the
        /// queue stay there until ReInit.
        /// </summary>
        public void ConverterCancel()
        {
            ConvertCancel = true;
            if (ConvEnc != null)
            {
                ConvEnc.CancelConvertProcess();
            }
        }

        /// <summary>
        /// Prepares and starts the encode of one item: checks for cancellation, makes sure the
        /// cache folder and free space are ready, adds the item's seconds to the running total,
        /// builds the encoder arguments, and picks an unused output name. The call returns once the
        /// asynchronous encode is started, and the finished callback continues the chain.
        /// </summary>
        private void ConverterSingleMedia(MediaFile mediaFile, ConfigPlist config)
        {
            VelraLixTools.SysLog.LogMessager.WriteDebug("ConverterSingleMedia method enter");
            string Path_FileName = "";
            string Path_Extension = "";
            string Path_Parms;
            string Path_OutPutFile;
            string Path_OutParms = "";
            DriveInfo driveinifo = null;
            CurrentItemCount++;
            Path_FileName = System.IO.Path.GetFileName(mediaFile.Path);
            // A cancel between items ends the batch here with the success, failure and cancel
            // counts.
            if (ConvertCancel)
            {
                CancelCount = ((TotalItemCount - SuccessCount) - FaildCount);
                if (AllEncodeFinishedEvent != null)
                {
                    AllEncodeFinishedEvent("MSG_COM_Convert_Result", new object[] { SuccessCount, FaildCount, CancelCount });
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ConvertTempPath))
                {
                    ConvertTempPath = VelraLixTools.Tool.CommonTools.GetAppDataTempPath();
                }
                // The case-insensitive check keeps the suffix from being added twice. For example,
                // "C:\Temp" becomes "C:\Temp\ConvertCache", and a later call leaves that path as
                // it is.
                if (!ConvertTempPath.ToLower().EndsWith("convertcache"))
                {
                    ConvertTempPath = System.IO.Path.Combine(this.ConvertTempPath, "ConvertCache");
                }
                if (this.EncodeProgressMessageEvent != null)
                {
                    this.EncodeProgressMessageEvent(Path_FileName);
                }

                // Each pass rebuilds DriveInfo from ConvertTempPath, so a cache path changed
                // during the prompt is the one checked. Free space is taken in units of 1024 bytes
                // and compared with ConvertLength*BitRate*1.3.
                do
                {
                    driveinifo = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(ConvertTempPath));
                    long freeSpace = 0;
                    freeSpace = driveinifo.AvailableFreeSpace / 1024;
                    long sizeEstimate = 0;
                    sizeEstimate = Convert.ToInt64(mediaFile.ConvertLength * mediaFile.BitRate * 1.3);
                    if (freeSpace >= sizeEstimate)
                    {
                        break;
                    }
                    if (EncodePopupEvent != null)
                    {
                        EncodePopupEvent("MSG_Convert_Driver_OutofSpace", CommonEnum.ErrorLevelEnum.Error, new object[] { driveinifo.Name });

                    }
                    VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("{0} freespace size not Enough", driveinifo.Name));
                    // Blocks the thread that called this method until _EventSemaphore is set. The
                    // loop condition then decides between rechecking and going on.
                    _EventSemaphore.WaitOne();
                }
                while (IsChangeCachePath.GetValueOrDefault() || !IsChangeCachePath.HasValue);
                // Reset so that the next item's space check starts in the waiting state.
                IsChangeCachePath = null;
                if (mediaFile != null)
                {
                    double mediaSeconds = mediaFile.Duration.TotalSeconds;
                    // A ringtone trimmed shorter than the file counts only its trimmed length. For
                    // example, a 200 s song with ConvertLength 30.01 adds
                    // Convert.ToInt64(30.01)=30.
                    if (IsRingtone && mediaFile.ConvertLength > 0 && mediaFile.ConvertLength < mediaSeconds)
                    {
                        mediaSeconds = mediaFile.ConvertLength;
                    }
                    CurrCompleteDatetime = CurrCompleteDatetime + Convert.ToInt64(mediaSeconds);
                }
                ConvEnc.FFmpegPath = "ffmpeg.static.exe";
                Path_FileName = System.IO.Path.GetFileNameWithoutExtension(mediaFile.Path);
                Path_OutParms = "";
                if (IsRingtone)
                {
                    Path_Extension = ".m4a";
                    // Ringtones always use fixed AAC low-quality settings, so the config argument
                    // is not used on this path.
                    Path_Parms = CreateConvertParms(MediaFormatEnum.AAC, true, MediaFormatEnum.AAC, QualityTypeEnum.LowQuality, mediaFile, out Path_OutParms);
                }
                else
                {
                    Path_Extension = GetConvertMediaExt(mediaFile, config);
                    Path_Parms = CreateConvertParms(config.MediaFormat, config.AutoSize, config.AudioFormat, config.Quality, mediaFile, out Path_OutParms);
                }
                if (!Directory.Exists(ConvertTempPath))
                {
                    Directory.CreateDirectory(ConvertTempPath);
                }
                // Files with the same base name from different folders get a numbered suffix so
                // each output path is distinct.
                string Path_BaseName = Path_FileName;
                int Path_Index = 1;
                // The candidate is compared with the .m4r name for ringtones, because finished
                // ringtones are stored under that extension. For example, if "song.mp4" was
                // already produced, the next "song" becomes "song(1).mp4", then "song(2).mp4".
                while (OutputPathList.Any(p => string.Equals(p, Path.Combine(ConvertTempPath, Path_FileName + (IsRingtone ? ".m4r" : Path_Extension)), StringComparison.OrdinalIgnoreCase)))
                {
                    Path_FileName = Path_BaseName + "(" + Path_Index++ + ")";
                }
                Path_OutPutFile = Path.Combine(ConvertTempPath, Path_FileName + Path_Extension);
                // Path_OutParms carries the video size chosen by CreateConvertParms, or an empty
                // string for audio.
                ConvEnc.EncodeVideoAsync(mediaFile, Path_Parms, Path_OutPutFile, 4, Path_OutParms);

            }
            VelraLixTools.SysLog.LogMessager.WriteDebug("ConverterSingleMedia method out");
        }

        /// <summary>
        /// Starts a batch over the items already queued by CreateConvertInfo. Nothing is encoded
        /// and no result event is raised when the queue is empty. ConvEnc must already exist
        /// (ReInit creates it), and the device must be loaded for ConfigPlist and
        /// RingtoneConfigPlist.
        /// </summary>
        public void ConvertMedia(string FolderPath, bool isRingtone)
        {
            VelraLixTools.SysLog.LogMessager.WriteDebug("ConvertMedia method enter");
            this.ConvertTempPath = FolderPath;
            // Removing before adding means repeated calls leave one subscription of each handler,
            // not several.
            ConvEnc.OnEncodeProgress -= new EncodeProgressEventHandler(ConvEnc_OnEncodeProgress);
            ConvEnc.OnEncodeFinished -= new EncodeFinishedEventHandler(ConvEnc_OnEncodeFinished);
            ConvEnc.OnEncodeProgress += new EncodeProgressEventHandler(ConvEnc_OnEncodeProgress);
            ConvEnc.OnEncodeFinished += new EncodeFinishedEventHandler(ConvEnc_OnEncodeFinished);
            MediaFile deQueue = null;
            double totalCurrprogress;
            if (ConvertDescrQueue.Length > 0)
            {
                this.IsRingtone = isRingtone;
                // The normal path totals whole-file durations and reads encode settings from
                // ConfigPlist for the loaded device.
                if (!IsRingtone)
                {
                    this.config = new ConfigPlist(ipod);
                    TotalDatetime = this.GetTotalDateTime();
                    TotalItemCount = ConvertDescrQueue.Length;
                    deQueue = ConvertDescrQueue.DeQueue();
                    totalCurrprogress = Math.Floor((double)(((double)CurrCompleteDatetime) / ((double)TotalDatetime)) * 100.0);
                    if (this.EncodeProgressEvent != null)
                    {
                        this.EncodeProgressEvent(Path.GetFileName(deQueue.Path), 0, Convert.ToInt64(deQueue.ConvertLength),
                        CurrCompleteDatetime, TotalDatetime, 0, totalCurrprogress);
                    }
                    this.ConverterSingleMedia(deQueue, config);
                }
                else
                {
                    this.ringtoneConfig = new RingtoneConfigPlist(ipod);
                    TotalItemCount = ConvertDescrQueue.Length;
                    // This must run before the first dequeue, because it also sets the trim start
                    // and length on every queued item, the first one included.
                    TotalDatetime = this.GetRingtoneTotalDateTime();
                    deQueue = ConvertDescrQueue.DeQueue();
                    totalCurrprogress = Math.Floor((double)(((double)CurrCompleteDatetime) / ((double)TotalDatetime)) * 100.0);
                    if (this.EncodeProgressEvent != null)
                    {
                        this.EncodeProgressEvent(Path.GetFileName(deQueue.Path), 0, Convert.ToInt64(deQueue.ConvertLength), CurrCompleteDatetime, TotalDatetime, 0, totalCurrprogress);
                    }
                    this.ConverterSingleMedia(deQueue, null);
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteDebug("ConvertMedia method out");
        }

        /// <summary>
        /// Queues the file when it exists and the caller's flags allow it. Video needs both
        /// ConvertVideo and SupportVideo, while audio and ringtone files need ConvertAudio and
        /// SupportAudio. It returns whether the file was queued. Unknown or unreadable media is
        /// never queued, and unlike CheckDeviceConvert this method has no catch around
        /// GetMediaInfo.
        /// </summary>
        public bool CreateConvertInfo(string mediapath, bool ConvertVideo, bool ConvertAudio, bool SupportVideo, bool SupportAudio)
        {
            VelraLixTools.SysLog.LogMessager.WriteDebug("CreateConvertInfo method enter");
            bool isaddqueue = false;
            if (!System.IO.File.Exists(mediapath))
            {
                VelraLixTools.SysLog.LogMessager.WriteDebug("CreateConvertInfo method out");
                return false;
            }
            bool Needconvert = false;
            MediaFile mediaFile = null;
            mediaFile = this.GetMediaInfo(mediapath);
            if (mediaFile != null && mediaFile.MediaType == MediaTypeEnum.Video)
            {
                Needconvert = ConvertVideo;
                if (!SupportVideo || !Needconvert)
                {
                    Needconvert = false;
                }
                else
                {
                    Needconvert = true;
                }
            }
            else if (mediaFile != null && (mediaFile.MediaType == MediaTypeEnum.Audio || mediaFile.MediaType == MediaTypeEnum.Ringtone))
            {
                Needconvert = ConvertAudio;
                if (!SupportAudio || !Needconvert)
                {
                    Needconvert = false;
                }
                else
                {
                    Needconvert = true;
                }
            }
            if (Needconvert)
            {
                ConvertDescrQueue.EnQueue(mediaFile);
                isaddqueue = true;
            }
            if (mediaFile != null)
            {
                VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("mediaFile info: AudioBitRate is {0}, AudioFormat is {1}, BitRate is {2}, ConvertLength is {3}, DAR is {4}, Duration is {5}, FrameRate is {6}, MediaType is {7}, Path is {8}, RawAudioFormat is {9}, RawVideoFormat is {10}, SamplingRate is {11}, SAR is {12}, TotalFrames is {13}, VideoBitRate is {14}, VideoFormat is {15}, Width is {16}, Height is {17}, ConvertStart is {18}",
                    new object[] {mediaFile.AudioBitRate,
                    mediaFile.AudioFormat.ToString(),
                    mediaFile.BitRate,
                    mediaFile.ConvertLength,
                    mediaFile.DAR,
                    mediaFile.Duration,
                    mediaFile.FrameRate,
                    mediaFile.MediaType.ToString(),
                    mediaFile.Path,
                    mediaFile.RawAudioFormat,
                    mediaFile.RawVideoFormat,
                    mediaFile.SamplingRate,
                    mediaFile.SAR,
                    mediaFile.TotalFrames,
                    mediaFile.VideoBitRate,
                    mediaFile.VideoFormat,
                    mediaFile.Width,
                    mediaFile.Height,
                    mediaFile.ConvertStart}));
            }
            VelraLixTools.SysLog.LogMessager.WriteDebug("CreateConvertInfo method out");
            return isaddqueue;
        }

        /// <summary>
        /// Builds the encoder argument string through MediaEncoding.CreateParams. For video, it
        /// also returns the chosen "WxH" size through ThumbnailSize. Ringtone and audio calls pass
        /// no bitrate or size.
        /// </summary>
        private string CreateConvertParms(MediaFormatEnum ConvertFormat, bool AutoSize, MediaFormatEnum AudioFormat, QualityTypeEnum Quality, MediaFile Media, out string ThumbnailSize)
        {
            string ParmRet = "";
            string s = "";
            ThumbnailSize = "";
            // The ringtone check comes before the media type, so a ringtone item is treated as
            // audio even when it is video.
            if (IsRingtone)
            {
                return MediaEncoding.CreateParams(null, null, Media.ConvertStart, Media.ConvertLength, Quality, ConvertFormat, IsRingtone);
            }
            else
            {
                if (Media.MediaType == MediaTypeEnum.Video)
                {
                    if (AutoSize)
                    {
                        s = CalculateMediaSize(ref Media);
                    }
                    else
                    {
                        // Without AutoSize, the video keeps its own size unless it exceeds the
                        // device's maximum video dimensions. Even then, the reduced size is fitted
                        // to the screen size, not to those maxima.
                        if (Media.Width > DeviceMediaDisc.VideoMaxWidth || Media.Height > DeviceMediaDisc.VideoMaxHeight)
                        {
                            s = CalculateMediaSize(ref Media);
                        }
                        else
                        {
                            s = string.Format("{0}x{1}", Media.Width, Media.Height);
                        }
                    }
                    if (ConvertFormat == MediaFormatEnum.H264)
                    {
                        // The device bitrate limit is divided by 1000, truncated and suffixed with
                        // "k"; for example, 2500000 gives "2500k". A video target format other
                        // than H264 or MPEG4 returns an empty string.
                        ParmRet = MediaEncoding.CreateParams(string.Format("{0}k", ((long)(DeviceMediaDisc.H264VideoMaxBitrate / 1000))), s, Media.ConvertStart, Media.ConvertLength, Quality, ConvertFormat, false);
                    }
                    else if (ConvertFormat == MediaFormatEnum.MPEG4)
                    {
                        ParmRet = MediaEncoding.CreateParams(string.Format("{0}k", ((long)(DeviceMediaDisc.MPEG4VideoMaxBitrate / 1000))), s, Media.ConvertStart, Media.ConvertLength, Quality, ConvertFormat, false);
                    }
                    if (s != "")
                    {
                        ThumbnailSize = s;
                    }
                    return ParmRet;
                }
                else
                {
                    // For audio, the target is the configured audio format. MP and AAC produce
                    // arguments, and any other format yields an empty string.
                    ConvertFormat = AudioFormat;
                    if (ConvertFormat == MediaFormatEnum.MP)
                    {
                        return MediaEncoding.CreateParams(null, null, Media.ConvertStart, Media.ConvertLength, Quality, ConvertFormat, false);
                    }
                    else if (ConvertFormat == MediaFormatEnum.AAC)
                    {
                        ParmRet = MediaEncoding.CreateParams(null, null, Media.ConvertStart, Media.ConvertLength, Quality, ConvertFormat, false);
                    }
                    return ParmRet;
                }
            }
        }

        /// <summary>
        /// Video always maps to .mp4. Audio maps to .mp3 for MP and to .m4a otherwise, and every
        /// other media type maps to .m4a.
        /// </summary>
        private string GetConvertMediaExt(MediaFile mediaFile, ConfigPlist config)
        {
            string result;
            if (mediaFile.MediaType == MediaTypeEnum.Video)
            {
                if (config.MediaFormat == MediaFormatEnum.H264 || config.MediaFormat == MediaFormatEnum.MPEG4)
                {
                    result = ".mp4";
                }
                else
                {
                    result = ".mp4";
                }
            }
            else
            {
                if (mediaFile.MediaType == MediaTypeEnum.Audio)
                {
                    if (config.AudioFormat == MediaFormatEnum.MP)
                    {
                        result = ".mp3";
                    }
                    else
                    {
                        if (config.AudioFormat == MediaFormatEnum.AAC)
                        {
                            result = ".m4a";
                        }
                        else
                        {
                            result = ".m4a";
                        }
                    }
                }
                else
                {
                    result = ".m4a";
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the instance on the first call; every later call returns that same object.
        /// </summary>
        public static MediaConverter getInstence()
        {
            if (_instence == null)
            {
                _instence = new MediaConverter();
                return _instence;
            }
            else
            {
                return _instence;
            }
        }

        /// <summary>
        /// Probes with MediaInfoTool first. When that fails or returns incomplete data, it probes
        /// again through ffmpeg via ConvertEncoder.GetMediaInfo and merges in what the first pass
        /// found.
        /// </summary>
        private MediaFile GetMediaInfo(string mediapath)
        {
            MediaInfoTool mediaTool = MediaInfoTool.getInstence();
            MediaFile mediaFile=null;
            ConvertEncoder convertEncoder = null;
            bool isconvert = true;
            string dar = "";
            string sar = "";
            MediaTypeEnum mediatype = MediaTypeEnum.Unknown;
            try
            {
                mediaFile = mediaTool.GetMediaInfo(mediapath);
                dar = mediaFile.DAR;
                sar = mediaFile.SAR;
                mediatype = mediaFile.MediaType;
            }
            catch
            {
                mediaFile = null;
            }
            if (mediaFile == null)
            {
                isconvert = false;
            }
            else
            {
                if (mediaFile.MediaType == MediaTypeEnum.Unknown)
                {
                    isconvert = false;
                }
                else
                {
                    if (mediaFile.MediaType == MediaTypeEnum.Video)
                    {
                        // Video is incomplete if any of width, height, bitrate, sampling rate, DAR
                        // or SAR is missing. Other types are incomplete only when both bitrate and
                        // sampling rate are zero.
                        if (mediaFile.Width == 0 || mediaFile.Height == 0 || mediaFile.BitRate == 0 || mediaFile.SamplingRate == 0 ||
                            string.IsNullOrEmpty(dar) || string.IsNullOrEmpty(sar))
                        {
                            isconvert = false;
                        }
                    }
                    else
                    {
                        if (mediaFile.BitRate == 0 && mediaFile.SamplingRate == 0)
                        {
                            isconvert = false;
                        }
                    }
                }
            }

            // Errors in the second probe are swallowed, and the results are kept in whatever state
            // it reached.
            if (!isconvert)
            {
                try
                {
                    convertEncoder = new ConvertEncoder();
                    convertEncoder.FFmpegPath = "ffmpeg.static.exe";
                    mediaFile = new MediaFile(mediapath);
                    convertEncoder.GetMediaInfo(mediaFile);
                }
                catch
                {
                }
                // A non-empty DAR or SAR from the first probe takes precedence over the ffmpeg
                // values.
                if (!string.IsNullOrEmpty(dar))
                {
                    if (dar != mediaFile.DAR)
                    {
                        mediaFile.DAR = dar;
                    }
                }
                if (!string.IsNullOrEmpty(sar))
                {
                    if (sar != mediaFile.SAR)
                    {
                        mediaFile.SAR = sar;
                    }
                }
                // A missing ratio is derived from the pixel size. For example, 1920x1080 gives
                // "1.78:1".
                if (string.IsNullOrEmpty(mediaFile.DAR))
                {
                    mediaFile.DAR = string.Format("{0}:{1}", Math.Round(((double)((double)mediaFile.Width) / ((double)mediaFile.Height)), 2), "1");
                }
                if (string.IsNullOrEmpty(mediaFile.SAR))
                {
                    mediaFile.SAR = string.Format("{0}:{1}", Math.Round(((double)((double)mediaFile.Width) / ((double)mediaFile.Height)), 2), "1");
                }
                // If ffmpeg could not classify the file but the first probe did, the first probe's
                // type is kept.
                if ((mediaFile.MediaType == MediaTypeEnum.Unknown) && (mediatype != mediaFile.MediaType))
                {
                    mediaFile.MediaType = mediatype;
                }
                // Last resort: guess the type from the raw probe text. Video wins over audio, and
                // a file mentioning neither defaults to Audio.
                if (mediaFile.MediaType == MediaTypeEnum.Unknown)
                {
                    if (mediaFile.RawInfo.ToLower().Contains("video"))
                    {
                        mediaFile.MediaType = MediaTypeEnum.Video;
                        return mediaFile;
                    }
                    if (mediaFile.RawInfo.ToLower().Contains("audio"))
                    {
                        mediaFile.MediaType = MediaTypeEnum.Audio;
                        return mediaFile;
                    }
                    mediaFile.MediaType = MediaTypeEnum.Audio;
                }
            }
            return mediaFile;
        }

        /// <summary>
        /// Sums the batch seconds for ringtones and writes each item's trim window. The queue is
        /// rotated once so that its order is unchanged. The integer value of ConvertSize is used as
        /// a clip length in seconds, padded by 0.01.
        /// </summary>
        private long GetRingtoneTotalDateTime()
        {
            long ltotalDateTime = 0;
            int ICount = ConvertDescrQueue.Length;
            MediaFile mediaFile = null;
            if (ICount > 0)
            {
                for (int i = 0; i < ICount; i++)
                {
                    mediaFile = ConvertDescrQueue.DeQueue();
                    if (mediaFile != null)
                    {
                        // SecRest keeps the item's existing ConvertLength and only moves its start
                        // to StartSecond.
                        if (ringtoneConfig.ConvertSize == RingtoneSizeEnum.SecRest)
                        {
                            mediaFile.ConvertStart = ringtoneConfig.StartSecond;
                            ltotalDateTime = ltotalDateTime + (Convert.ToInt64(mediaFile.ConvertLength));
                        }
                        else
                        {
                            // A file shorter than the clip is used whole, and no trim is written.
                            if (mediaFile.Duration.TotalSeconds < (((int)ringtoneConfig.ConvertSize) + 0.01))
                            {
                                ltotalDateTime = ltotalDateTime + (Convert.ToInt64(mediaFile.Duration.TotalSeconds));
                            }
                            else if ((mediaFile.Duration.TotalSeconds - ringtoneConfig.StartSecond) < (((int)ringtoneConfig.ConvertSize) + 0.01))
                            {
                                // When too little audio remains after StartSecond, the window is
                                // anchored to the file's end. For example, with size 30,
                                // StartSecond 40 and a 60 s file, the start is 60-30.01=29.99 and
                                // the length is 30.01; a 120 s file would instead start at 40.
                                mediaFile.ConvertStart = mediaFile.Duration.TotalSeconds - (((int)ringtoneConfig.ConvertSize) + 0.01);
                                mediaFile.ConvertLength = ((int)ringtoneConfig.ConvertSize) + 0.01;
                                ltotalDateTime = ltotalDateTime + (Convert.ToInt64(ringtoneConfig.ConvertSize));
                            }
                            else
                            {
                                mediaFile.ConvertStart = ringtoneConfig.StartSecond;
                                mediaFile.ConvertLength = ((int)ringtoneConfig.ConvertSize) + 0.01;
                                ltotalDateTime = ltotalDateTime + (Convert.ToInt64(ringtoneConfig.ConvertSize));
                            }
                        }
                    }
                    ConvertDescrQueue.EnQueue(mediaFile);
                }
            }
            return ltotalDateTime;
        }

        /// <summary>
        /// Sums whole-file durations rounded to whole seconds. For example, 90.4 s and 30.6 s give
        /// 90+31=121. Each item is dequeued and re-enqueued once, so the queue order is unchanged.
        /// </summary>
        private long GetTotalDateTime()
        {
            long ltotalDateTime = 0L;
            int ICount = ConvertDescrQueue.Length;
            MediaFile mediaFile = null;
            if (ICount > 0)
            {
                for (int i = 0; i < ICount; i++)
                {
                    mediaFile = ConvertDescrQueue.DeQueue();
                    if (mediaFile != null)
                    {
                        ltotalDateTime = ltotalDateTime + (Convert.ToInt64(mediaFile.Duration.TotalSeconds));
                    }
                    ConvertDescrQueue.EnQueue(mediaFile);
                }
            }
            return ltotalDateTime;
        }

        /// <summary>
        /// Stores the device and builds its capability limits from the device family.
        /// CheckDeviceConvert, ConvertMedia and CreateConvertParms all depend on this having run.
        /// </summary>
        public void LoadDeviceSupportEntity(IPod pod)
        {
            ipod = pod;
            DeviceMediaDisc = new DeviceEntity(ipod.DeviceInfo.Family);
        }

        /// <summary>
        /// Resets the state for a new batch: it empties the queue, clears the output names and
        /// zeroes the counters and flags. The encoder is created only once and reused afterwards.
        /// ConvertArtwork and ConvertTempPath are left as they are.
        /// </summary>
        public void ReInit()
        {
            if (ConvertDescrQueue.Length > 0)
            {
                ConvertDescrQueue.InitQueue();
            }
            if (ConvEnc == null)
            {
                ConvEnc = new ConvertEncoder();
            }
            OutputPathList.Clear();
            TotalItemCount = 0;
            CurrentItemCount = 0;
            TotalDatetime = 0L;
            CurrCompleteDatetime = 0L;
            SuccessCount = 0;
            FaildCount = 0;
            CancelCount = 0;
            IsChangeCachePath = null;
            ConvertCancel = false;
            IsRingtone = false;
            GC.Collect();
        }

        /// <summary>
        /// Records the thumbnail for an encoded file only when the thumbnail path is set and both
        /// files exist. It returns whether the mapping was added.
        /// </summary>
        private bool WriteArtworkToFile(EncodedMedia media)
        {
            if ((!string.IsNullOrEmpty(media.ThumbnailPath)) && System.IO.File.Exists(media.EncodedMediaPath) && System.IO.File.Exists(media.ThumbnailPath))
            {
                try
                {
                    // Dictionary.Add throws when the key already exists. In that case the new
                    // thumbnail file is deleted (errors ignored) and false is returned.
                    ConvertArtwork.Add(media.EncodedMediaPath, media.ThumbnailPath);
                    return true;
                }
                catch
                {
                    try
                    {
                        System.IO.File.Delete(media.ThumbnailPath);
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }
        #endregion


    }
}
