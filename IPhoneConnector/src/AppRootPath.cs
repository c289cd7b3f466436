/*
 * Mutable holder for three strings about an app, its artwork, name and plist, each kept in a
 * private field and returned unchanged by a get/set property.
 */
namespace IPhoneConnector
{
    public class AppRootPath
    {
        private string appArtwork;
        private string appName;
        private string appPlist;

        public string AppArtwork
        {
            get { return appArtwork; }
            set { appArtwork = value; }
        }
        

        public string AppName
        {
            get { return appName; }
            set { appName = value; }
        }
        

        public string AppPlist
        {
            get { return appPlist; }
            set { appPlist = value; }
        }
    }
}
