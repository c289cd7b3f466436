/*
 * Unix file-type bits, octal 040000, 100000 and 120000. MASK_SYMBOLIC_LINK (40960) contains the
 * MASK_REGULAR_FILE bit (32768), so a test such as mode & MASK_REGULAR_FILE is also non-zero for a
 * symbolic link.
 */
namespace LormeMex.Parsers.Backup
{
    public enum MASK_TYPE
    {
        MASK_DIRECTORY = 16384,
        MASK_REGULAR_FILE = 32768,
        MASK_SYMBOLIC_LINK = 40960
    }
}
