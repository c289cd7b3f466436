using Microsoft.Win32;

namespace VelraLixTools.Tool
{
    public static class GlobalTools
    {
        /// <summary>
        /// The installed iTunes version from the registry, or "" when it is not installed.
        /// </summary>
        public static string GetiTunesVersion()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apple Computer, Inc.\iTunes"))
                {
                    return key == null ? "" : (key.GetValue("Version") as string ?? "");
                }
            }
            catch (System.Exception)
            {
                return "";
            }
        }
    }
}
