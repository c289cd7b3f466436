/*
 * Bookmark query bound to a database file: adds a settable databasePath to IBookmarkBase.
 */
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
   public interface IBackupBookmark:IBookmarkBase
    {
       string databasePath { get; set; }
    }
}
