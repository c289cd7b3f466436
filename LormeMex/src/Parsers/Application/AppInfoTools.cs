using System.Collections.Generic;
using IPhoneConnector;
using VelraLixTools.Plist;

namespace LormeMex.Parsers.Application
{
    /// <summary>
    /// The display names of the device's apps, as the home screen shows them.
    /// </summary>
    public class AppInfoTools
    {
        private const string BooksApp = "com.apple.iBooks";
        private readonly IPod _ipod;
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>();

        public AppInfoTools(IPod ipod)
        {
            _ipod = ipod;
        }

        /// <summary>
        /// Loads the names the apps are installed under and, with isLoadName, the names the home
        /// screen shows, which win.
        /// </summary>
        public void GetDeskTopAppNames(bool isLoadName)
        {
            _names.Clear();
            IPhone phone = _ipod.iPhoneObject;
            if (phone == null)
            {
                return;
            }
            Dictionary<string, object> apps = phone.AgentReadAppsInfo();
            if (apps != null)
            {
                foreach (KeyValuePair<string, object> app in apps)
                {
                    Dictionary<string, object> attributes = app.Value as Dictionary<string, object>;
                    object name = null;
                    if (attributes != null && (attributes.TryGetValue("CFBundleDisplayName", out name) || attributes.TryGetValue("CFBundleName", out name)))
                    {
                        _names[app.Key] = name as string;
                    }
                }
            }
            if (isLoadName && phone.InitAppIconSpringBoard())
            {
                string iconState = phone.GetAppSpringboardIconState(_ipod.Session.TempFilesPath);
                phone.CloseAppIconconnect();
                if (iconState != null)
                {
                    CollectIconNames(PListReadWrite.readPlist(iconState));
                }
            }
        }

        /// <summary>
        /// Icons are dictionaries with an identifier and a displayName, in pages, the dock and
        /// folders at any depth.
        /// </summary>
        private void CollectIconNames(object item)
        {
            List<object> list = item as List<object>;
            if (list != null)
            {
                foreach (object element in list)
                {
                    CollectIconNames(element);
                }
                return;
            }
            Dictionary<string, object> icon = item as Dictionary<string, object>;
            if (icon == null)
            {
                return;
            }
            string id = (icon.ContainsKey("displayIdentifier") ? icon["displayIdentifier"] : icon.ContainsKey("bundleIdentifier") ? icon["bundleIdentifier"] : null) as string;
            if (id != null && icon.ContainsKey("displayName"))
            {
                _names[id] = icon["displayName"] as string;
            }
            foreach (object value in icon.Values)
            {
                CollectIconNames(value);
            }
        }

        /// <summary>
        /// The app's display name; its bundle id when no name is known.
        /// </summary>
        public string GetAppDisplayName(string bundleId)
        {
            string name;
            return _names.TryGetValue(bundleId, out name) && !string.IsNullOrEmpty(name) ? name : bundleId;
        }

        public bool CheckInstalliBooksApp()
        {
            IPhone phone = _ipod.iPhoneObject;
            Dictionary<string, object> apps = phone == null ? null : phone.AgentReadAppsInfo();
            return apps != null && apps.ContainsKey(BooksApp);
        }
    }
}
