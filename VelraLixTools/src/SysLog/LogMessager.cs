using System;
using System.IO;
using VelraLixTools.Tool;

namespace VelraLixTools.SysLog
{
    /// <summary>
    /// Appends timestamped lines to Log\yyyyMMdd.log under the program's data folder.
    /// </summary>
    public static class LogMessager
    {
        public enum LogMessageType
        {
            Debug,
            Error,
            Exception,
            ERROR = Error
        }

        private static readonly object gate = new object();

        public static void WriteInfo(string message)
        {
            Append("Info", message);
        }

        public static void WriteDebug(string message)
        {
            Append("Debug", message);
        }

        public static void Write(string message)
        {
            Append("Info", message);
        }

        public static void Write(string message, LogMessageType type)
        {
            Append(type.ToString(), message);
        }

        static void Append(string level, string message)
        {
            lock (gate)
            {
                try
                {
                    string folder = Path.Combine(CommonTools.GetAPPDATAPath(), "Log");
                    Directory.CreateDirectory(folder);
                    string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"), line);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
