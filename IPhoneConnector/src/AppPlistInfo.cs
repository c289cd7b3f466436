using VelraLixTools.Plist;

namespace IPhoneConnector
{
    public class AppPlistInfo
    {
        private string _appleId;
        private string _copyright;
        private string _purchasedate;

        public string AppleID
        {
            get { return _appleId; }
            set { _appleId = value; }
        }

        public string Copyright
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        public string PurchaseDate
        {
            get { return _purchasedate; }
            set { _purchasedate = value; }
        }
    }
}
