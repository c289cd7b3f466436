using System.Collections.Generic;
using System.IO;
using LormeMex.Parsers.iTunesDB;
using VelraLixTools.Tool;

namespace LormeMex
{
    /// <summary>
    /// One device's working state: its local temp folder, and the tracks deleted since the music
    /// database was last saved.
    /// </summary>
    public class Session
    {
        private readonly string tempFilesPath;

        public Session(IPod ipod)
        {
            tempFilesPath = CommonTools.GetProgramTempPath(Path.Combine("Session", ipod.DeviceInfo.SerialNumber ?? "device"));
            DeletedTracks = new List<Track>();
        }

        public string TempFilesPath
        {
            get { return Directory.CreateDirectory(tempFilesPath).FullName; }
        }

        public List<Track> DeletedTracks { get; set; }

        /// <summary>
        /// Forgets the changes once they are saved.
        /// </summary>
        public void Clear()
        {
            DeletedTracks.Clear();
        }
    }
}
