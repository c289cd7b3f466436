/*
 * Export modes numbered 1 to 3; a default value of 0 has no name.
 */
namespace LormeMex.CommonEnum
{
    public enum ExportTypeEnum
    {
        Tracks = 1,
        SinglePlaylist = 2,
        Rebuild = 3
    }
}
