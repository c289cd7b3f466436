/*
 * Event data that hands the EncodedMedia result of a finished encode to subscribers through one
 * settable property.
 */
using System;

namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    public class EncodeFinishedEventArgs : EventArgs
    {
        #region Methods and Properties
        private EncodedMedia _encodedMediaInfo;

        public EncodedMedia EncodedMediaInfo
        {
            get { return _encodedMediaInfo; }
            set { _encodedMediaInfo = value; }
        }
        #endregion
    }
}
