/*
 * Extraction kinds numbered 0 to 3, with iTunesCDB first.
 */
namespace LormeMex.Util
{
    public enum ExtractType
    {
        iTunesCDB,
        MediaLibrary,
        PhotoData,
        Books
    }
}
