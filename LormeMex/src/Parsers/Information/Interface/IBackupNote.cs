/*
 * Note query bound to a database file: adds a settable databasePath to INoteBase.
 */
namespace LormeMex.Parsers.Information.Interface
{
    public interface IBackupNote:INoteBase
    {
        string databasePath { get; set; }
    }
}
