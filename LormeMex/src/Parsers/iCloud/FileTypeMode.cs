/*
 * File kinds 0 to 2 with SymbolicLink at 0 as the default; these are small codes, not the bit
 * masks of MASK_TYPE.
 */
namespace LormeMex.Parsers.iCloud
{
   public  enum FileTypeMode
    {
        SymbolicLink = 0,

       RegularFile = 1,

       RegularDirectory = 2
    }
}
