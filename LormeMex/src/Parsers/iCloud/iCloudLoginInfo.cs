/*
 * Carries the values of one iCloud sign-in between callers. Its string fields start empty rather
 * than null, the login flag starts false, and it holds a list of iCloudBackup entries found for
 * the account.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.iCloud
{
    public class iCloudLoginInfo
    {
        string _appleID = "";
        string _password = "";
        string _pNum = "";
        string _dsPrsID = "";
        string _mmeAuth = "";
        bool _loginStatus = false;

        public string AppleID
        {
            get { return _appleID; }
            set { _appleID = value; }
        }
        /// <summary>
        /// Created with the object so callers can add backups at once. The setter replaces the
        /// whole list, so references held to the old list stop reflecting this object.
        /// </summary>
        private List<iCloudBackup> _backupList = new List<iCloudBackup>();
        public List<iCloudBackup> BackupList
        {
            get { return _backupList; }
            set { _backupList = value; }
        }
        public string DsPrsID
        {
            get { return _dsPrsID; }
            set { _dsPrsID = value; }
        }
        public bool LoginStatus
        {
            get { return _loginStatus; }
            set { _loginStatus = value; }
        }
        public string MmeAuth
        {
            get { return _mmeAuth; }
            set { _mmeAuth = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public string PNum
        {
            get { return _pNum; }
            set { _pNum = value; }
        }
    }
}
