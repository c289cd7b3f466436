/*
 * Writes a plist whose root holds one "Ringtones" dictionary. Each track gets one entry, keyed by
 * the file name after the last backslash in its path.
 */
using System;
using System.Collections.Generic;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Plist
{
    public class RingtongPlist
    {
        public static void WriteRingtongPlist(string Path, List<Track> RtTracks)
        {
            Dictionary<String, object> plist = new Dictionary<string, object>();

            Dictionary<String, object> Ringtones = new Dictionary<string, object>();
            foreach (Track track in RtTracks)
            {
                Dictionary<String, object> atrr = new Dictionary<string, object>();
                // DBId is written as lowercase hexadecimal with no padding; for example, 255
                // becomes "ff".
                atrr.Add("GUID", Convert.ToString(track.DBId, 16));
                atrr.Add("Name", track.Title);
                atrr.Add("Purchased", false);
                atrr.Add("Total Time", track.Length.MilliSeconds);

                string p = track.FilePath;
                // Tracks whose path has no backslash, or only one at index 0, are skipped. Two
                // tracks with the same file name make Add throw.
                int pos = p.LastIndexOf("\\");
                if (pos > 0)
                {
                    Ringtones.Add(p.Substring(pos + 1), atrr);
                }                               
            }            
            plist.Add("Ringtones", Ringtones);
            // The root dictionary goes to the writer with Path as the destination.
            VelraLixTools.Plist.PListReadWrite.writeXml(plist, Path);
        }
    }
}
