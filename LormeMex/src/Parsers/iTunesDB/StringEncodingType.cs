/*
 * Internal string encodings numbered 0 to 2, with Ascii as the default.
 */
namespace LormeMex.Parsers.iTunesDB
{
    enum StringEncodingType
    {
        Ascii = 0,
        UTF8 = 1,
        Unicode = 2
    }
}
