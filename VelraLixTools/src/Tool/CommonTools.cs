using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VelraLixTools.Tool
{
    /// <summary>
    /// The program's data and temp folders, and small file helpers.
    /// </summary>
    public static class CommonTools
    {
        const string ProgramFolder = "LormeMex";

        /// <summary>
        /// The program's folder under the user's application data.
        /// </summary>
        public static string GetAPPDATAPath()
        {
            return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProgramFolder)).FullName;
        }

        public static string GetAppDataTempPath()
        {
            return Directory.CreateDirectory(Path.Combine(GetAPPDATAPath(), "Temp")).FullName;
        }

        /// <summary>
        /// The program's folder in the system temp area.
        /// </summary>
        public static string GetLocalSaveTempPath()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), ProgramFolder)).FullName;
        }

        /// <summary>
        /// A folder of its own for the key (a device serial, a backup name) in the program's temp area.
        /// </summary>
        public static string GetProgramTempPath(string key)
        {
            return Directory.CreateDirectory(Path.Combine(GetLocalSaveTempPath(), key)).FullName;
        }

        /// <summary>
        /// The path itself when nothing is there, else the first free "name (n).ext" beside it.
        /// </summary>
        public static string GetAvailablePath(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string available = path;
            for (int n = 1; File.Exists(available) || Directory.Exists(available); n++)
            {
                available = Path.Combine(folder, string.Format("{0} ({1}){2}", name, n, extension));
            }
            return available;
        }

        /// <summary>
        /// MD5 of the bytes as upper-case hex.
        /// </summary>
        public static string GetFileMd5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(data))
                {
                    hex.Append(b.ToString("X2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// Stops any other running AirSync process, so that this one can open the sync host.
        /// </summary>
        public static void KillAirSyncProcess()
        {
            int self = Process.GetCurrentProcess().Id;
            foreach (Process process in Process.GetProcessesByName("AirSync"))
            {
                try
                {
                    if (process.Id != self)
                    {
                        process.Kill();
                        process.WaitForExit(5000);
                    }
                }
                catch (InvalidOperationException)
                {
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
            }
        }
    }
}
