using System;
using System.IO;
using U.Tool;

namespace U.LoggerService
{
    /// <summary>
    /// Appends debug lines, with their time, to log\U.log under the program folder.
    /// </summary>
    public static class ULogger
    {
        private static readonly object gate = new object();

        public static void Debug(string message)
        {
            lock (gate)
            {
                try
                {
                    string folder = Path.Combine(UTool.GetLocation(), "log");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "U.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
