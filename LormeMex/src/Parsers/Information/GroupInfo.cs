/*
 * Data holder for one contact group: name, id and a loosely typed member list created with the
 * object, plus a constructor-set record entity name.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information
{
    public class GroupInfo
    {
        public GroupInfo() 
        {
            _recordEntityName = "com.apple.contacts.Group";
        }
        string _recordEntityName;
        public string RecordEntityName
        {
            get { return _recordEntityName; }
            set { _recordEntityName = value; }
        }
        public string GroupName;
        public string GroupId;
        public List<object> members = new List<object>();
    }
}
