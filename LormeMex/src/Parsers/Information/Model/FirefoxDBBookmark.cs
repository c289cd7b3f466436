/*
 * Describes one bookmark or folder entry by key, name and URL.
 */
namespace LormeMex.Parsers.Information.Model
{
    public class FirefoxDBBookmark
    {
        // Fields
        private bool _isFolder = false;
        private int _key;
        private string _name;
        private string _url;

        // Properties
        public bool IsFolder
        {
            // False by default, so an entry counts as a bookmark unless marked; Name and Url stay
            // null until set.
            get  { return  _isFolder; }
            set { _isFolder = value; }
        }

        public int Key
        {
            get  { return  _key; }
            set { _key = value; }
        }

        public string Name
        {
            get  { return  _name; }
            set { _name = value; }
        }

        public string Url
        {
            get  { return  _url; }
            set { _url = value; }
        }
    }
}
