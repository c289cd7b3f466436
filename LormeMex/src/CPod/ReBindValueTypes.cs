/*
 * Media-kind bits for a rebind, combined with bitwise OR. Ringtone (0x160) and IBook (0x320) are
 * built from several bits, including Podcast's 0x20, so a test such as value & Podcast is also
 * non-zero for both of them.
 */
namespace LormeMex.CPod
{
    public enum ReBindValueTypes : uint
    {
        None = 0,
        AllMedia = 0x00000001,
        Music = 0x00000002,
        Movie = 0x00000004,
        Tvshow = 0x00000008,
        Podcast = 0x00000020,
        ItunesU = 0x00000040,
        AudioBook = 0x00000080,
        MusicVideo = 0x00000010,
        Ringtone = (0x00000020 | 0x00000040 | 0x00000100),
        IBook = (0x00000020 | 0x00000100 | 0x00000200),
        AllTypes = 0xffffffff
    }
}
