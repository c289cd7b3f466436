/*
 * Voicemail query bound to a database file: adds a settable databasePath to IVoiceMailBase.
 */
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
   public interface IBackupVoiceMail:IVoiceMailBase
    {
       string databasePath { get; set; }
    }
}
