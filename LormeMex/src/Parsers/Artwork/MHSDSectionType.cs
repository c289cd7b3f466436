/*
 * Artwork section kinds numbered 1 to 3; unlike the iTunesDB enum of the same name, 1 here is
 * Images, not Tracks.
 */
namespace LormeMex.Parsers.Artwork
{
    internal enum MHSDSectionType
    {
        Images = 1,
        Albums = 2,
        Files = 3
    }
}
