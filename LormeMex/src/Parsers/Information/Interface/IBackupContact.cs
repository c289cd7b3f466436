/*
 * Adds settable databasePath and ImageDataPath strings to IContactBase's parameterless
 * QueryContacts.
 */
namespace LormeMex.Parsers.Information.Interface
{
    public interface IBackupContact : IContactBase
    {
        string databasePath { get; set; }
        string ImageDataPath { get; set; }
    }
}
