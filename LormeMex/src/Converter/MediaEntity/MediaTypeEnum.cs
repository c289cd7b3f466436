/*
 * Media kinds numbered 0 to 3 with Unknown as 0, so a default value reads as Unknown.
 */
namespace LormeMex.Converter.MediaEntity
{
    public enum MediaTypeEnum
    {
        Unknown = 0,
        Audio = 1,
        Video = 2,
        Ringtone = 3
    }
}
