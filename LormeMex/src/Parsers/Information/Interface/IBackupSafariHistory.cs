/*
 * Safari history query that also exposes a settable databasePath on top of ISafariHistoryBase.
 */
namespace LormeMex.Parsers.Information.Interface
{
    public interface IBackupSafariHistory:ISafariHistoryBase
    {
        string databasePath { get; set; }
    }
}
