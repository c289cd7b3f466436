/*
 * Text encodings numbered 0 to 4 in listed order, with Latin1 first and the default.
 */
namespace LormeMex.Transfer.Util.MediaTag
{
    public enum StringType
    {
        Latin1,
        UTF16,
        UTF16BE,
        UTF8,
        UTF16LE
    }
}
