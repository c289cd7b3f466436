/*
 * Tag kind bits stored in a uint; each named kind is one distinct bit from 0x1 to 0x4000, listed
 * out of value order (Ape 0x8 follows Apple 0x10). AllTags sets all 32 bits and None is 0.
 */
namespace LormeMex.Transfer.Util.MediaTag
{
    public enum TagTypes : uint
    {
        AllTags=0xffffffff,
        Xiph=0x00000001,
        Id3v1=0x00000002,
        Id3v2=0x00000004,
        Apple=0x00000010,
        Ape=0x00000008,
        Asf=0x00000020,
        RiffInfo=0x00000040,
        MovieId=0x00000080,
        FlacMetadata=0x00000200,
        DivX=0x0000100,
        XMP=0x0000800,
        TiffIFD=0x0000400,
        JpegComment=0x00001000,
        GifComment=0x00002000,
        Png=0x00004000,
        None=0x00000000,
    }
}
