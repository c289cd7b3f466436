/*
 * Adds contactDataPath and databasePath to ICallHistoryBase, whose query still takes the iOS
 * version as an argument.
 */
namespace LormeMex.Parsers.Information.Interface
{
    public interface IBackupCallHistory:ICallHistoryBase
    {
        string contactDataPath { get; set; } 
        string databasePath { get; set; }
    }
}
