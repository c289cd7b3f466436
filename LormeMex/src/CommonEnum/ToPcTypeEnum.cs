/*
 * Three export-to-PC kinds numbered 0 to 2, with ExportMedia as the default.
 */
namespace LormeMex.CommonEnum
{
    public enum ToPcTypeEnum
    {
       ExportMedia,
       ExportApp,
       ExportiTunes
    }

}
