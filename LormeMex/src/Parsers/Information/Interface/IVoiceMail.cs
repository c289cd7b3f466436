/*
 * Voicemail reader holding both a backup path and a device handle; GetVoicemail takes an int
 * ReadType, and the interface does not extend IVoiceMailBase.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
   public interface IVoiceMail
    {
       string BackupDevicePath { get; set; }
       IPod devicePod { get; set; }
       List<VoiceMail> GetVoicemail(int ReadType);
    }
}
