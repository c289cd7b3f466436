/*
 * Media formats numbered 0 to 6 with Unknown as 0, so a default value reads as Unknown.
 */
namespace LormeMex.Converter.MediaEntity
{
    public enum MediaFormatEnum
    {
        Unknown = 0,
        H264 = 1,
        MPEG4 = 2,
        MP = 3,
        AAC = 4,
        noMediaConvert = 5,
        noAudiaConvert = 6
    }
}
