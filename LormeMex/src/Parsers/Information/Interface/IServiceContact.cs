/*
 * Contact and group operations against the device held in devicePod, added on top of
 * IContactBase's query. Contact delete and modify return one bool per batch, while contact insert,
 * group insert and group update return lists, and group delete returns a bool. GroupList is a
 * settable list of groups, and getContactObject returns its result typed only as object, so
 * callers must cast it.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
    public interface IServiceContact : IContactBase
    {
        List<GroupInfo> GroupList { get; set; }
        IPod devicePod
        {
            get;
            set;
        }
        bool CheckIsIcloudOpen();
       bool DeleteContacts(List<ContactEntity> contacts);
       object getContactObject();
       List<ContactEntity> InsertContacts(List<ContactEntity> contacts);
        List<GroupInfo> InsertGroup(List<GroupInfo> contacts);
        List<GroupInfo> UpdateGroup(List<GroupInfo> contacts);
        bool DeleteGroup(List<GroupInfo> GroupList);
       bool ModifyContacts(List<ContactEntity> contacts);
       int QueryContactsCount();
    }
}
