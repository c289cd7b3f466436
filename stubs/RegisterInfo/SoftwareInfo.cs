// Stand-in for the maker's registration service, which can't be had here. Like a licence server
// that always refuses, it always reports the unregistered, limited edition.
namespace VelraLixTools.RegisterInfo
{
    public class SoftwareInfo
    {
        private static readonly SoftwareInfo instence = new SoftwareInfo();

        public static SoftwareInfo getInstence()
        {
            return instence;
        }

        public static bool IsDownloadCig { get; set; }

        public bool IsSupportMultiDevice
        {
            get { return false; }
        }

        public bool IsSupportIPod
        {
            get { return false; }
        }

        public static bool IsFreeProgram()
        {
            return true;
        }

        public bool CheckSoftwareIsNotSupportiTunes()
        {
            return true;
        }
    }
}
