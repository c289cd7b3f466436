using System;
using System.Linq;
using LormeMex.Converter.MediaEntity;
using VelraLixTools.SysLog;
using LormeMex.Converter.MediaInfo;
using VelraLixTools.MediaInfo;
using System.Text.RegularExpressions;

namespace LormeMex.Converter.MediaInfo
{
    /// <summary>
    /// Process-wide singleton wrapping the MediaInfo library; files are inspected one at a time
    /// through the single shared MediaType handle.
    /// </summary>
    public class MediaInfoTool :IDisposable
    {
        private static MediaInfoTool _instence = null;
        public void Dispose()
        {
            System.GC.Collect();
        }
         private bool IsInitSuccesss = false;
         private MediaTypeDll MediaType=null;
         public static MediaInfoTool getInstence()
         {
             if (_instence == null)
             {
                 _instence = new MediaInfoTool();
                 return _instence;
             }
             else
             {
                 return _instence;
             }
         }
         private MediaInfoTool() 
         { 
         }
         /// <summary>
         /// Always returns a MediaFile. InfoGathered stays false and the fields keep their defaults
         /// when the library could not be opened.
         /// </summary>
         public MediaFile GetMediaInfo(string mediaPath)
         {
             MediaFile file = new MediaFile(mediaPath);
              // A failed open leaves the flag false, so the open is retried on every call until it
              // succeeds.
              if (!IsInitSuccesss)
              {
                  VelraLixTools.SysLog.LogMessager.WriteDebug("OpenMediaInfo start");
                  try
                  {
                      OpenMediaInfo();
                  }
                  catch (Exception e)
                  {
                      VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("OpenMediaInfo exception {0}", e.Message));
                  }
                  VelraLixTools.SysLog.LogMessager.WriteDebug(string.Format("OpenMediaInfo end, IsInitSuccesss is {0}", !IsInitSuccesss ? "False" : "True"));
              }
             
             if (IsInitSuccesss)
             {
                 string data = "";
                 VelraLixTools.SysLog.LogMessager.WriteDebug("MediaType.Open start");
                 MediaType.Open(mediaPath);
                 VelraLixTools.SysLog.LogMessager.WriteDebug("MediaType.Open end");
                 file.RawInfo = "";
                
                 if (MediaType.MediaKind == MediaTypes.Audio)
                 {
                     file.MediaType =MediaTypeEnum.Audio;
                 }
                 else if (MediaType.MediaKind == MediaTypes.Video)
                 {
                     file.MediaType =MediaTypeEnum.Video;
                 }
                 else
                 {
                     file.MediaType = MediaTypeEnum.Unknown;
                 }

                 data = MediaType.Get(StreamKind.General, 0, "Duration");
                 // MediaInfo reports duration in milliseconds; "5000" gives 5 seconds. A missing
                 // value becomes zero, and non-numeric text throws FormatException.
                 file.Duration = TimeSpan.FromMilliseconds((double)Convert.ToInt64(!string.IsNullOrEmpty(data) ? data : "0"));

                 data = MediaType.Get(StreamKind.Video, 0, "BitRate");
                 // Divides by 1024, so 2048000 becomes 2000.
                 file.BitRate = Convert.ToInt64(!string.IsNullOrEmpty(data) ? data : "0") / 1024;

                
                 file.RawAudioFormat = "";
                 data = MediaType.Get(StreamKind.Audio, 0, "Format").ToLower();
                 if (!string.IsNullOrEmpty(data))
                 {
                     if (data.Contains("mp"))
                     {
                         file.AudioFormat = MediaFormatEnum.MP;
                     }
                     else if (data.Contains("aac"))
                     {
                         file.AudioFormat = MediaFormatEnum.AAC;
                     }
                     else
                     {
                         file.AudioFormat = MediaFormatEnum.Unknown;
                     }
                 }
                 else
                 {
                     file.AudioFormat = MediaFormatEnum.Unknown;
                 }
                 file.RawVideoFormat = "";
                 data = MediaType.Get(StreamKind.Video, 0, "Format").ToLower();
                 if (!string.IsNullOrEmpty(data))
                 {
                     if (data.Contains("h264"))
                     {
                         file.VideoFormat = MediaFormatEnum.H264;
                     }
                     else if (data.Contains("mpeg4"))
                     {
                         file.VideoFormat = MediaFormatEnum.MPEG4;
                     }
                     else
                     {
                         file.VideoFormat = MediaFormatEnum.Unknown;
                     }
                 }
                 else
                 {
                     file.VideoFormat = MediaFormatEnum.Unknown;
                 }
                 
                
                 data = MediaType.Get(StreamKind.Video, 0, "Width");
                 file.Width = Convert.ToInt32(!string.IsNullOrEmpty(data) ? data : "0");

                
                 data = MediaType.Get(StreamKind.Video, 0, "Height");
                 file.Height = Convert.ToInt32(!string.IsNullOrEmpty(data) ? data : "0");

               
                 data = MediaType.Get(StreamKind.Video, 0, "FrameRate");
                 file.FrameRate = Convert.ToDouble(!string.IsNullOrEmpty(data) ? data : "0");

                 data = MediaType.Get(StreamKind.Video, 0, "FrameCount");
                 file.TotalFrames = Convert.ToInt64(!string.IsNullOrEmpty(data) ? data : "0");

                 data = MediaType.Get(StreamKind.Audio, 0, "BitRate");
                 file.AudioBitRate = Convert.ToDouble(!string.IsNullOrEmpty(data) ? data : "0");

                 data = MediaType.Get(StreamKind.Video, 0, "BitRate");
                 file.VideoBitRate = Convert.ToDouble(!string.IsNullOrEmpty(data) ? data : "0");

                 data = MediaType.Get(StreamKind.Audio, 0, "SamplingRate");
               
                 Regex reg = new Regex(@"(\d)*", RegexOptions.Compiled);
                 MatchCollection result = reg.Matches(data);
                 if (result != null && result.Count > 0)
                 {
                     foreach (Match item in result)
                     {
                         if (!string.IsNullOrEmpty(item.Value))
                         {
                             try
                             {
                                 file.SamplingRate = Convert.ToInt64(!string.IsNullOrEmpty(data) ? data : "0");
                                 break;
                             }
                             catch { }


                         }

                     }
                 }
                 else
                 {
                     // The 44100 default applies only when the regex finds no matches.
                     file.SamplingRate = 44100;
                 }

                 data = MediaType.Get(StreamKind.Video, 0, "PixelAspectRatio");
                 if (!string.IsNullOrEmpty(data))
                 {
                     file.SAR = string.Format("{0}:{1}", data, 1);
                 }
                 else
                 {
                     file.SAR = "";
                 }
                 data = MediaType.Get(StreamKind.Video, 0, "DisplayAspectRatio");
                 if (!string.IsNullOrEmpty(data))
                 {
                     file.DAR = string.Format("{0}:{1}", data, 1);
                 }
                 else
                 {
                     file.DAR = "";
                 }

                 data = MediaType.Get(StreamKind.Image, 0, "Height");
                 if (!string.IsNullOrEmpty(data))
                 {
                     file.Height = Convert.ToInt32(data);
                 }

                 // By default the conversion range covers the whole file, from 0 to the full
                 // duration in seconds.
                 file.ConvertStart = 0;
                 file.ConvertLength = file.Duration.TotalSeconds;
                 file.InfoGathered = true;
             }
              return file;
         }


        /// <summary>
        /// An empty Info_Version reply means the library is unusable. The handle is dropped so
        /// GetMediaInfo never calls into it.
        /// </summary>
        public void OpenMediaInfo() {
            MediaType = new MediaTypeDll();
            if (MediaType.Option("Info_Version", "").Length == 0)
            {
                MediaType = null;
                IsInitSuccesss = false;
                return;
            }
            MediaType.Option("Info_Parameters");
            MediaType.Option("Info_Codecs");
            IsInitSuccesss = true;
        
        }
        /// <summary>
        /// Clears the flag before closing, so the next GetMediaInfo reopens the library.
        /// </summary>
        public void CloseMediaInfo()
        {
            if (MediaType != null)
            {
                IsInitSuccesss = false;
                MediaType.Close();
                MediaType = null;
            }
        }
    }
}
