/*
 * Internal iTunesDB section kinds valued 1 to 6, with Unknown at 999, outside that range.
 */
namespace LormeMex.Parsers.iTunesDB
{
    enum MHSDSectionType
    {
        Tracks = 0x1,
        Playlists = 0x2,
        PlaylistsV2 = 0x3,
        Albums = 0x4,
        Type5 = 0x5,
        Type6 = 0x6,
        Unknown = 999
    }
}
