/*
 * Builds a fixed profile of media playback limits for one device model: which audio and video
 * codecs it accepts, bitrate caps, screen size and maximum video frame size. The constructor
 * stores the chosen family and then runs Init once, whose switch fills every capability property
 * from hard-coded values for that family. After construction all data lives in plain public
 * properties with no validation, so callers can read the profile and can also overwrite any single
 * value. A family not named in the switch keeps C# default values for every capability (zero,
 * false and the enum's zero value).
 */
using System;

namespace LormeMex.Converter.MediaEntity {
    /// <summary>
    /// Several families share one case label in Init and so get identical values; for example,
    /// iPad, iPad2 and the three iPadMini values all report a 1024 by 768 screen.
    /// </summary>
    public class DeviceEntity {
        #region 字段

        /// <summary>
        /// Backing fields for the public properties below. Bitrates are long and frame sizes are
        /// int, and Init sets zero bitrates and sizes for codecs or video a family lacks.
        /// </summary>
        private long _audioMaxBitrate;
        private MediaFormatEnum _H264AudioFormat;
        private long _H264AudioMaxBitrate;
        private long _H264VideoMaxBitrate;
        /// <summary>
        /// Records the family passed to the constructor; the other fields are derived from it only
        /// once, in Init.
        /// </summary>
        private IPodFamily _iPodFamilyType;
        private bool _isSupportAAC;
        private bool _isSupportH264;
        private bool _isSupportMP3;
        private bool _isSupportMPEG4;
        private MediaFormatEnum _MPEG4AudioFormat;
        private long _MPEG4AudioMaxBitrate;
        private long _MPEG4VideoMaxBitrate;
        private int _screenHeight;
        private int _screenWidth;
        private int _videoMaxHeight;
        private int _videoMaxWidth;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Init takes the family as an argument rather than reading the property, so the assignment
        /// order only matters to code that later reads IPodFamilyType.
        /// </summary>
        public DeviceEntity(IPodFamily iPodFamily) {
            IPodFamilyType = iPodFamily;

            Init(IPodFamilyType);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The parameter shares the property's name and hides it inside this method, so the switch
        /// tests the argument. Every case assigns all fifteen capability properties, so earlier
        /// state does not matter; a new case that skips one leaves that field at its default,
        /// because Init never runs again.
        /// </summary>
        private void Init(IPodFamily IPodFamilyType) {

            // There is no default branch: an unlisted family leaves the switch without any
            // assignment.
            switch (IPodFamilyType) {
                // Audio-only group: no video codecs, zero screen and video sizes, MP3 accepted but
                // AAC not, with the 320000 audio cap every listed case shares.
                case IPodFamily.iPod1stGen:
                case IPodFamily.iPod2ndGen:
                case IPodFamily.iPodShuffle1stGen:
                    IsSupportMPEG4 = false;
                    MPEG4VideoMaxBitrate = 0;
                    MPEG4AudioFormat = MediaFormatEnum.Unknown;
                    MPEG4AudioMaxBitrate = 0;
                    IsSupportH264 = false;
                    H264VideoMaxBitrate = 0;
                    H264AudioFormat = MediaFormatEnum.Unknown;
                    H264AudioMaxBitrate = 0;
                    ScreenWidth = 0;
                    ScreenHeight = 0;
                    VideoMaxWidth = 0;
                    VideoMaxHeight = 0;
                    IsSupportMP3 = true;
                    IsSupportAAC = false;
                    AudioMaxBitrate = 320000;
                    break;
                // Same audio-only profile as the group above except that AAC is accepted too.
                case IPodFamily.iPod3rdGen:
                case IPodFamily.iPodMini1stGen:
                case IPodFamily.iPod4thGen:
                case IPodFamily.iPodMini2ndGen:
                case IPodFamily.iPodNano1stGen:
                case IPodFamily.iPodNano6thGen:
                case IPodFamily.iPodShuffle3rdGen:
                case IPodFamily.iPodShuffle5thGen:
                case IPodFamily.iPodShuffle6thGen: {
                        IsSupportMPEG4 = false;
                        MPEG4VideoMaxBitrate = 0;
                        MPEG4AudioFormat = MediaFormatEnum.Unknown;
                        MPEG4AudioMaxBitrate = 0;
                        IsSupportH264 = false;
                        H264VideoMaxBitrate = 0;
                        H264AudioFormat = MediaFormatEnum.Unknown;
                        H264AudioMaxBitrate = 0;
                        ScreenWidth = 0;
                        ScreenHeight = 0;
                        VideoMaxWidth = 0;
                        VideoMaxHeight = 0;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // First family with video. MPEG4 is capped at 2500000 and H264 at 768000, both
                // with AAC audio at 160000. The screen is 320 by 240, yet frames may reach 800 by
                // 600, larger than the screen.
                case IPodFamily.iPod5thGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 768000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 320;
                        ScreenHeight = 240;
                        VideoMaxWidth = 800;
                        VideoMaxHeight = 600;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // Identical to iPod5thGen except the H264 video cap, raised from 768000 to
                // 1500000.
                case IPodFamily.iPod5_5thGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 1500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 320;
                        ScreenHeight = 240;
                        VideoMaxWidth = 800;
                        VideoMaxHeight = 600;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // MPEG4 only: H264 is off, so its bitrates are zero and its audio format is
                // Unknown, while the screen and frame limits match the 5th generation.
                case IPodFamily.iPodClassic1stGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = false;
                        H264VideoMaxBitrate = 0;
                        H264AudioFormat = MediaFormatEnum.Unknown;
                        H264AudioMaxBitrate = 0;
                        ScreenWidth = 320;
                        ScreenHeight = 240;
                        VideoMaxWidth = 800;
                        VideoMaxHeight = 600;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // Both video codecs share the 2500000 cap here, unlike the 5th-generation cases,
                // where H264 was lower.
                case IPodFamily.iPodNano4thGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 320;
                        ScreenHeight = 240;
                        VideoMaxWidth = 800;
                        VideoMaxHeight = 600;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // The screen widens to 376 by 240 and the maximum frame drops to 768 by 576.
                case IPodFamily.iPodNano5thGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 376;
                        ScreenHeight = 240;
                        VideoMaxWidth = 768;
                        VideoMaxHeight = 576;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // Screen 432 by 240 with frames up to 720 by 576; the codec limits equal those of
                // the Nano 4th and 5th generations.
                case IPodFamily.iPodNano7thGen: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 432;
                        ScreenHeight = 240;
                        VideoMaxWidth = 720;
                        VideoMaxHeight = 576;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // MPEG4 only, on a 480 by 320 screen with frames up to 640 by 480. H264 is off
                // with zero bitrates, yet its audio format is still set to AAC, so H264AudioFormat
                // alone does not show H264 support; IsSupportH264 does.
                case IPodFamily.iPodTouch1stGen:
                case IPodFamily.iPodTouch2ndGen:
                case IPodFamily.iPodTouch3rdGen:
                case IPodFamily.iPhone3G:
                case IPodFamily.iPhone3GS: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = false;
                        H264VideoMaxBitrate = 0;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 0;
                        ScreenWidth = 480;
                        ScreenHeight = 320;
                        VideoMaxWidth = 640;
                        VideoMaxHeight = 480;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // Same screen and frame limits as the group above, but H264 is enabled at 1500000.
                case IPodFamily.iPhone: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 1500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 480;
                        ScreenHeight = 320;
                        VideoMaxWidth = 640;
                        VideoMaxHeight = 480;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // 960 by 640 screen; frames may reach 1920 by 1080, with both codecs capped at
                // 2500000.
                case IPodFamily.iPodTouch4thGen:
                case IPodFamily.iPhone4:
                case IPodFamily.iPhone4S: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 960;
                        ScreenHeight = 640;
                        VideoMaxWidth = 1920;
                        VideoMaxHeight = 1080;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // 1024 by 768 screen with the same codec and 1920 by 1080 frame limits as the
                // group above.
                case IPodFamily.iPad:
                case IPodFamily.iPad2:
                case IPodFamily.iPadMini:
                case IPodFamily.iPadMini2:
                case IPodFamily.iPadMini3: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 1024;
                        ScreenHeight = 768;
                        VideoMaxWidth = 1920;
                        VideoMaxHeight = 1080;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // Here the 2048 by 1536 screen exceeds the 1920 by 1080 frame cap, whereas on the
                // 5th generation the cap exceeds the screen; the frame limits are therefore
                // neither bounded by nor scaled from the screen size.
                case IPodFamily.iPad3:
                case IPodFamily.iPad4:
                case IPodFamily.iPadAir:
                case IPodFamily.iPadAir2: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 2048;
                        ScreenHeight = 1536;
                        VideoMaxWidth = 1920;
                        VideoMaxHeight = 1080;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
                // 1136 by 640 screen, with otherwise the same limits as the iPhone4 and iPad
                // groups.
                case IPodFamily.iPodTouch5thGen:
                case IPodFamily.iPhone5:
                case IPodFamily.iPhone5C:
                case IPodFamily.iPhone5S:
                case IPodFamily.iPhone6:
                case IPodFamily.iPhone6Plus: {
                        IsSupportMPEG4 = true;
                        MPEG4VideoMaxBitrate = 2500000;
                        MPEG4AudioFormat = MediaFormatEnum.AAC;
                        MPEG4AudioMaxBitrate = 160000;
                        IsSupportH264 = true;
                        H264VideoMaxBitrate = 2500000;
                        H264AudioFormat = MediaFormatEnum.AAC;
                        H264AudioMaxBitrate = 160000;
                        ScreenWidth = 1136;
                        ScreenHeight = 640;
                        VideoMaxWidth = 1920;
                        VideoMaxHeight = 1080;
                        IsSupportMP3 = true;
                        IsSupportAAC = true;
                        AudioMaxBitrate = 320000;
                        break;
                    }
            }
        }

        #endregion Methods

        #region 属性

        /// <summary>
        /// The properties pass straight through to the fields with no checks, so a negative bitrate
        /// or size set by a caller is stored as given.
        /// </summary>
        public long AudioMaxBitrate {
            get { return _audioMaxBitrate; }
            set { _audioMaxBitrate = value; }
        }

        public MediaFormatEnum H264AudioFormat {
            get { return _H264AudioFormat; }
            set { _H264AudioFormat = value; }
        }

        public long H264AudioMaxBitrate {
            get { return _H264AudioMaxBitrate; }
            set { _H264AudioMaxBitrate = value; }
        }

        public long H264VideoMaxBitrate {
            get { return _H264VideoMaxBitrate; }
            set { _H264VideoMaxBitrate = value; }
        }

        /// <summary>
        /// Setting this after construction does not re-run Init, so the capability properties keep
        /// the values of the family given to the constructor.
        /// </summary>
        public IPodFamily IPodFamilyType {
            get { return _iPodFamilyType; }
            set { _iPodFamilyType = value; }
        }

        public bool IsSupportAAC {
            get { return _isSupportAAC; }
            set { _isSupportAAC = value; }
        }

        /// <summary>
        /// Among families with video, this is false only for iPodClassic1stGen and the
        /// iPodTouch1stGen to iPhone3GS group.
        /// </summary>
        public bool IsSupportH264 {
            get { return _isSupportH264; }
            set { _isSupportH264 = value; }
        }

        public bool IsSupportMP3 {
            get { return _isSupportMP3; }
            set { _isSupportMP3 = value; }
        }

        public bool IsSupportMPEG4 {
            get { return _isSupportMPEG4; }
            set { _isSupportMPEG4 = value; }
        }

        public MediaFormatEnum MPEG4AudioFormat {
            get { return _MPEG4AudioFormat; }
            set { _MPEG4AudioFormat = value; }
        }

        public long MPEG4AudioMaxBitrate {
            get { return _MPEG4AudioMaxBitrate; }
            set { _MPEG4AudioMaxBitrate = value; }
        }

        public long MPEG4VideoMaxBitrate {
            get { return _MPEG4VideoMaxBitrate; }
            set { _MPEG4VideoMaxBitrate = value; }
        }

        public int ScreenHeight {
            get { return _screenHeight; }
            set { _screenHeight = value; }
        }

        public int ScreenWidth {
            get { return _screenWidth; }
            set { _screenWidth = value; }
        }

        /// <summary>
        /// Limits the encoded frame size independently of ScreenHeight: 600 on the 5th generation
        /// against a 240-pixel screen.
        /// </summary>
        public int VideoMaxHeight {
            get { return _videoMaxHeight; }
            set { _videoMaxHeight = value; }
        }

        public int VideoMaxWidth {
            get { return _videoMaxWidth; }
            set { _videoMaxWidth = value; }
        }

        #endregion 属性
    }
}
