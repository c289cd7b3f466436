/*
 * Base voicemail contract: one parameterless query that returns a list of VoiceMail.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
    public interface IVoiceMailBase
    {
        List<VoiceMail> QueryVoicemail();
    }
}
