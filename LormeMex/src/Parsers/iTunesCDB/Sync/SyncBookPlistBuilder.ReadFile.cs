using System;
using System.IO;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public partial class SyncBookPlistBuilder
    {
        /// <summary>
        /// A whole device file (a PDF, or an EPUB's OPF) through a local copy; null when it cannot
        /// be read.
        /// </summary>
        private byte[] ReadFileByte(string devicePath)
        {
            string local = Path.Combine(_ipod.Session.TempFilesPath, "book-" + Path.GetFileName(devicePath));
            try
            {
                _ipod.FileSystem.CopyFileFromDevice(devicePath, local);
                return File.ReadAllBytes(local);
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Read book file failed: " + devicePath + " " + ex.Message);
                return null;
            }
            finally
            {
                File.Delete(local);
            }
        }
    }
}
