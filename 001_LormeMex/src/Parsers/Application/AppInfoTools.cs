using System;

namespace LormeMex.Parsers.Application
{
    /// <summary>
    /// The display names of the device's apps, as the home screen shows them.
    /// </summary>
    public class AppInfoTools
    {
        public AppInfoTools(IPod ipod)
        {
            throw new NotImplementedException("[APPS]");
        }

        public void GetDeskTopAppNames(bool isLoadName)
        {
            throw new NotImplementedException("[APPS]");
        }

        public string GetAppDisplayName(string bundleId)
        {
            throw new NotImplementedException("[APPS]");
        }

        public bool CheckInstalliBooksApp()
        {
            throw new NotImplementedException("[APPS]");
        }
    }
}
