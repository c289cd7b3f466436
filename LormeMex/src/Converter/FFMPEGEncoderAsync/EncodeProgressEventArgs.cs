/*
 * Event data for a single encode progress report. It carries current and total counters, frame
 * counts, frames per second, a percentage, a media name and a raw output line. Every value is a
 * plain settable field with no range or consistency checks. Consumers therefore see exactly what
 * the raiser set, and numbers left unset stay zero.
 */
using System;

namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    public class EncodeProgressEventArgs : EventArgs
    {
		#region Methods and Properties
		private long _currDateTime;
		private long _currentFrame;
		private short _fps;
		private string _mediaName;
		private short _percentage;
		private string _rawOutputLine;
		private long _totalDateTime;
		private long _totalFrames;

		public long CurrDateTime
		{
			get { return _currDateTime; }
			set { _currDateTime = value; }
		}

		public long CurrentFrame
		{
			get { return _currentFrame; }
			set { _currentFrame = value; }
		}

		public short FPS
		{
			get { return _fps; }
			set { _fps = value; }
		}

		public string MediaName
		{
			get { return _mediaName; }
			set { _mediaName = value; }
		}

		public short Percentage
		{
			get { return _percentage; }
			set { _percentage = value; }
		}

		public string RawOutputLine
		{
			get { return _rawOutputLine; }
			set { _rawOutputLine = value; }
		}

		public long TotalDateTime
		{
			get { return _totalDateTime; }
			set { _totalDateTime = value; }
		}

		public long TotalFrames
		{
			get { return _totalFrames; }
			set { _totalFrames = value; }
		}
		#endregion
    }
}
