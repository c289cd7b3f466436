/*
 * Builds ffmpeg argument strings for media conversion. CreateParams picks one private builder from
 * the ringtone flag, the target format and the quality, and each builder fills a format string
 * from the static bitrate and sampling-rate fields. Those fields are public and writable, so a
 * change to them affects every later call. Each string starts with -y and ends with a space,
 * leaving room for the caller to append further arguments.
 */
using System;
using System.Globalization;

using LormeMex.Converter.MediaEntity;

namespace LormeMex.Converter.FFMPEGEncoderAsync {
	public class MediaEncoding {
		/// <summary>
		/// Values use ffmpeg's k suffix for kilobits per second; sampling rates are in hertz.
		/// </summary>
		public static string HQAudioBitrate = "256k";
		public static string HQAudioSamplingFrequency = "48000";
		public static string LLQAudioBitrate = "96k";
		public static string LQAudioBitrate = "128k";
		public static string LQAudioSamplingFrequency = "44100";
		public static string Video1000Bitrate = "1000k";
		public static string Video1300Bitrate = "1300k";
		public static string Video1500Bitrate = "1500k";
		public static string Video1600Bitrate = "1600k";
		public static string Video1800Bitrate = "1800k";
		public static string Video2100Bitrate = "2100k";
		public static string Video2500Bitrate = "2500k";
		public static string Video500Bitrate = "500k";
		public static string Video700Bitrate = "700k";
		public static string Video900Bitrate = "900k";
		
		public MediaEncoding() {}
		
		private static string AACHighQuality() {
			// No -acodec is given, so the AAC variants leave codec choice to ffmpeg; -vn drops any
			// video stream.
			string str = string.Format("-y -vn -ab {0} ", HQAudioBitrate);
			return str;
		}
		
		private static string AACLowQuality() {
			string str = string.Format("-y -vn -ab {0} -ar {1} ", LQAudioBitrate, LQAudioSamplingFrequency);
			return str;
		}
		
		/// <summary>
		/// Any quality other than LowQuality takes the high branch. Only the H264 and MPEG4
		/// builders use bitrate and size, and only ringtone builders use startSec and length.
		/// </summary>
		public static string CreateParams(string bitrate, string size, double startSec, double length, QualityTypeEnum qualitytype, MediaFormatEnum convertmediatype, bool isRingtone) {
			string str;
			if (!isRingtone) {
				switch (convertmediatype) {
					case MediaFormatEnum.H264:
						if (qualitytype != QualityTypeEnum.LowQuality) {
							str = H264HighQuality(bitrate, size);
						} else {
							str = H264LowQuality(bitrate, size);
						}
						break;
					case MediaFormatEnum.MPEG4:
						if (qualitytype != QualityTypeEnum.LowQuality) {
							str = MPEG4HighQuality(bitrate, size);
						} else {
							str = MPEG4LowQuality(bitrate, size);
						}
						break;
					case MediaFormatEnum.MP:
						if (qualitytype != QualityTypeEnum.LowQuality) {
							str = MPHighQuality();
						} else {
							str = MPLowQuality();
						}
						break;
					case MediaFormatEnum.AAC:
						if (qualitytype != QualityTypeEnum.LowQuality) {
							str = AACHighQuality();
						} else {
							str = AACLowQuality();
						}
						break;
					// Unhandled formats yield an empty argument string rather than an exception.
					default:
						str = "";
						break;
				}
			} else if (length >= 40.0) {
				if (qualitytype == QualityTypeEnum.LowQuality) {
					str = RingtoneLowQuality(startSec, length);
				} else {
					str = RingtoneHighQuality(startSec, length);
				}
			} else {
					
				str = RingtoneLLowQuality(startSec, length);
			}
			return str;
		}
		
		private static string H264HighQuality(string bitrate, string size) {
			// Frame rate is fixed at 30000/1001. Audio uses LQAudioBitrate even here; the high
			// variant differs from the low one only by its -q value and by omitting -ar.
			string str = string.Format("-y -vcodec libx264 -r 30000/1001 -q 3 -b:v {0} -ab {1} -s {2} -acodec libvo_aacenc ", bitrate, LQAudioBitrate, size);
			return str;
		}
		
		private static string H264LowQuality(string bitrate, string size) {
			string str = string.Format("-y -vcodec libx264 -r 30000/1001 -q 5 -b:v {0} -ab {1} -ar {2} -s {3} -acodec libvo_aacenc ", bitrate, LQAudioBitrate, LQAudioSamplingFrequency, size);
			return str;
		}
		
		private static string MPEG4HighQuality(string bitrate, string size) {
			string str = string.Format("-y -vcodec mpeg4 -r 30000/1001 -q 2 -b:v {0} -ab {1} -s {2} -acodec libvo_aacenc ", bitrate, LQAudioBitrate, size);
			return str;
		}
		
		private static string MPEG4LowQuality(string bitrate, string size) {
			string str = string.Format("-y -vcodec mpeg4 -r 30000/1001 -q 4 -b:v {0} -ab {1} -ar {2} -s {3} -acodec libvo_aacenc ", bitrate, LQAudioBitrate, LQAudioSamplingFrequency, size);
			return str;
		}
		
		private static string MPHighQuality() {
			string str = string.Format("-y -vn -ab {0} -acodec libmp3lame ", HQAudioBitrate);
			return str;
		}
		
		private static string MPLowQuality() {
			string str = string.Format("-y -vn -ab {0} -ar {1} -acodec libmp3lame ", LQAudioBitrate, LQAudioSamplingFrequency);
			return str;
		}
		
		private static string RingtoneHighQuality(double startSec, double length) {
			// InvariantCulture keeps a dot as the decimal separator, so 12.5 stays "12.5" rather
			// than "12,5" under a comma-decimal culture, which ffmpeg would misread.
			string str = string.Format(CultureInfo.InvariantCulture, "-y -vn -ab {0} -ss {1} -t {2} -acodec libvo_aacenc ", HQAudioBitrate, startSec, length);
			return str;
		}
		
		/// <summary>
		/// Used for ringtones under 40 seconds; it pairs the 96k bitrate with the 44100 Hz rate.
		/// </summary>
		private static string RingtoneLLowQuality(double startSec, double length) {
			string str = string.Format(CultureInfo.InvariantCulture, "-y -vn -ab {0} -ar {1} -ss {2} -t {3} -acodec libvo_aacenc ", LLQAudioBitrate, LQAudioSamplingFrequency, startSec, length);
			return str;
		}
		
		private static string RingtoneLowQuality(double startSec, double length) {
			string str = string.Format(CultureInfo.InvariantCulture, "-y -vn -ab {0} -ar {1} -ss {2} -t {3} -acodec libvo_aacenc ", LQAudioBitrate, LQAudioSamplingFrequency, startSec, length);
			return str;
		}
	}

}
