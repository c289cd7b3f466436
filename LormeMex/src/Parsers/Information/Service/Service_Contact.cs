/*
 * Reads and writes device contacts and groups as plist sync messages, converting between
 * string-keyed record dictionaries and ContactEntity, GroupInfo and their sub-entities.
 * QueryContacts takes the top-level records from a query session, pulls further replies, and files
 * each sub-record under its owning contact in AllPersionDic before converting it all into entities
 * and GroupList. Writes go through PostSingleDomainPlistInContact, one entity domain per call;
 * InsertContacts sends the contact first, takes its key from the reply, then sends each sub-list
 * under that key. The insert, modify, delete and query methods send only after OpenMobileSync
 * succeeds and a session call, and finish with EndSession and CloseMobileSync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeMex;
using LormeMex.Parsers.Information.Service;
using System.Threading;
using VelraLixTools;
using VelraLixTools.SysLog;
using LormeMex.Parsers.Information.Model;
using LormeMex.Parsers.Information.Interface;
using VelraLixTools.Plist;

namespace LormeMex.Parsers.Information.Service
{
    /// <summary>
    /// Implements IServiceContact and IContactBase on top of MobieSyncBase, whose session, send and
    /// reply helpers every device call here uses. One instance keeps the state of its last query
    /// (AllPersionDic and GroupList) between calls, so one instance serves one sequence of
    /// operations at a time.
    /// </summary>
    public class Service_Contact:MobieSyncBase,IServiceContact,IContactBase
    {
        /// <summary>
        /// Record entity names. They appear as the RECORD_ENTITY_NAME value of device records, as
        /// the sub-dictionary keys inside each AllPersionDic wrapper, and as the domain argument of
        /// PostSingleDomainPlistInContact. The group entity name is written as a literal wherever
        /// it is used.
        /// </summary>
        public const string DOMAIN_CONTACT = "com.apple.contacts.Contact";
        public const string DOMAIN_DATE = "com.apple.contacts.Date";
        public const string DOMAIN_EMAIL_ADDRESS = "com.apple.contacts.Email Address";
        public const string DOMAIN_IM = "com.apple.contacts.IM";
        public const string DOMAIN_PHONE_NUMBER = "com.apple.contacts.Phone Number";
        public const string DOMAIN_RELATED_NAME = "com.apple.contacts.Related Name";
        public const string DOMAIN_STREET_ADDRESS = "com.apple.contacts.Street Address";
        public const string DOMAIN_URL = "com.apple.contacts.URL";
        /// <summary>
        /// Field keys inside sub-records such as phone numbers or addresses. ITEM_CONTACT_KEY holds
        /// a list of owning contact keys rather than a single string, both when parsed and when
        /// written.
        /// </summary>
        public const string ITEM_CITY_KEY = "city";
        public const string ITEM_CONTACT_KEY = "contact";
        public const string ITEM_COUNTRY_CODE_KEY = "country code";
        public const string ITEM_COUNTRY_KEY = "country";
        public const string ITEM_LABEL_KEY = "label";
        public const string ITEM_POSTAL_CODE_KEY = "postal code";
        public const string ITEM_SERVICE_KEY = "service";
        public const string ITEM_STATE_KEY = "state";
        public const string ITEM_STREET_KEY = "street";
        public const string ITEM_TYPE_KEY = "type";
        public const string ITEM_USER_KEY = "user";
        public const string ITEM_VALUE_KEY = "value";
        /// <summary>
        /// Field keys of the Contact record itself, matched in ConvertDictionaryToContactEntity and
        /// written by ConvertContactEntityToDictionary. RECORD_JOB_NAME maps to the JobTitle field.
        /// </summary>
        public const string RECORD_BIRTHDAY = "birthday";
        public const string RECORD_COMPANY_NAME = "company name";
        public const string RECORD_DEPARTMENT = "department";
        public const string RECORD_DISPLAY_AS_COMPANY = "display as company";
        /// <summary>
        /// Key carrying a record's entity name; QueryContacts reads it to decide whether a record
        /// in a later reply is a contact, a group or a sub-record.
        /// </summary>
        public const string RECORD_ENTITY_NAME = "com.apple.syncservices.RecordEntityName";
        public const string RECORD_FIRST_NAME = "first name";
        public const string RECORD_FIRST_NAME_YOMI = "first name yomi";
        public const string RECORD_IMAGE = "image";
        public const string RECORD_JOB_NAME = "job title";
        public const string RECORD_LAST_NAME = "last name";
        public const string RECORD_LAST_NAME_YOMI = "last name yomi";
        public const string RECORD_MIDDLE_NAME = "middle name";
        public const string RECORD_NICK_NAME = "nickname";
        public const string RECORD_NOTES = "notes";
        public const string RECORD_SUFFIX = "suffix";
        public const string RECORD_TITLE = "title";

        /// <summary>
        /// True only while ModifyContacts is sending; PostSingleDomainPlistInContact then turns an
        /// empty sub-list into one placeholder item instead of sending no records for that domain.
        /// </summary>
        private bool _isModify;
        /// <summary>
        /// Name passed to AddContactEvent. InsertContacts sets it to first name plus last name; the
        /// group methods pass whatever value it last held, which is empty until a contact has been
        /// inserted through this instance.
        /// </summary>
        private string _currContactName = "";
        /// <summary>
        /// Working set built by QueryContacts: record key to a wrapper dictionary that maps an
        /// entity name either to the record itself (Contact or Group) or to a dictionary of that
        /// contact's sub-records keyed by their own record keys. It is cleared at the start of each
        /// query and read by ConvertDictionaryToContactEntityList.
        /// </summary>
        private Dictionary<String, Object> AllPersionDic = new Dictionary<string, object>();

        /// <summary>
        /// Raised once per item before InsertContacts, InsertGroup or UpdateGroup sends it,
        /// carrying _currContactName; handlers run synchronously on the calling thread before the
        /// send.
        /// </summary>
        public delegate void AddContactHandler(String message);
        public event AddContactHandler AddContactEvent;
        /// <summary>
        /// Returns the base IsICloudOpen result for ServiceType.Contacts; nothing else is checked
        /// here.
        /// </summary>
        public bool CheckIsIcloudOpen()
        {
            return IsICloudOpen(ServiceType.Contacts);
        }
        /// <summary>
        /// Builds the records dictionary for a street-address send: one entry per address, keyed by
        /// its Key, whose value holds only the fields that are non-null and non-empty.
        /// PostSingleDomainPlistInContact renumbers Key to 0, 1, 2... before calling this, so keys
        /// are distinct; a repeated Key would make the final Add throw ArgumentException.
        /// </summary>
        private Dictionary<String, Object> ConvertContactAddressToDictionary(List<ContactAddressEntity> list)
        {
            var res = new Dictionary<String, Object>();
            
            foreach (ContactAddressEntity address in list)
            {
                Dictionary<String, Object> dict = new Dictionary<String, Object>();
                if (!string.IsNullOrEmpty(address.PostalCode))
                {
                    dict.Add(Service_Contact.ITEM_POSTAL_CODE_KEY, address.PostalCode);
                }
                if (!string.IsNullOrEmpty(address.Type))
                {
                    dict.Add(Service_Contact.ITEM_TYPE_KEY, address.Type);

                }
                if (!string.IsNullOrEmpty(address.Label))
                {
                    dict.Add(Service_Contact.ITEM_LABEL_KEY, address.Label);

                }
                if (!string.IsNullOrEmpty(address.City))
                {
                    dict.Add(Service_Contact.ITEM_CITY_KEY, address.City);

                }
                if (!string.IsNullOrEmpty(address.RecordEntityName))
                {
                    dict.Add(Service_Contact.RECORD_ENTITY_NAME, address.RecordEntityName);

                }
                if (!string.IsNullOrEmpty(address.State))
                {
                    dict.Add(Service_Contact.ITEM_STATE_KEY, address.State);

                }
                // The owning contact key is written as a one-element list, the same shape the
                // reader methods parse by taking the list's first item.
                if (!string.IsNullOrEmpty(address.ContactKey))
                {
                    List<Object> contactKeyLit = new List<Object>();
                    contactKeyLit.Add(address.ContactKey);
                    
                    dict.Add(Service_Contact.ITEM_CONTACT_KEY,contactKeyLit);

                }
                if (!string.IsNullOrEmpty(address.Country))
                {
                    dict.Add(Service_Contact.ITEM_COUNTRY_KEY,address.Country);

                }
                if (!string.IsNullOrEmpty(address.Street))
                {
                    dict.Add(Service_Contact.ITEM_STREET_KEY, address.Street);

                }
                res.Add(address.Key, dict);
            }
            return res;
        }
        /// <summary>
        /// Wraps one group as a single record keyed by GroupId.ToString(), with a fixed group
        /// entity name plus name and members. Name and members are added even when null, unlike the
        /// contact writers, which skip empty fields.
        /// </summary>
        private Dictionary<String, Object> ConvertGroupInfoEntityToDictionary(GroupInfo info)
        {
            var res = new Dictionary<String, Object>();
            Dictionary<String, Object> contextDict = null;
            contextDict = new Dictionary<string, object>();
                contextDict.Add(Service_Contact.RECORD_ENTITY_NAME,"com.apple.contacts.Group");
                contextDict.Add("name", info.GroupName);
                contextDict.Add("members",info.members);
                res.Add(info.GroupId.ToString(), contextDict);
            
            return res;
        }
        /// <summary>
        /// Builds the single Contact record for a send. Only non-empty strings and non-null
        /// Birthday and Image are included, so an empty string in the entity produces no entry for
        /// that field. The result has exactly one entry, keyed as chosen at the end.
        /// </summary>
        private Dictionary<String, Object> ConvertContactEntityToDictionary(ContactEntity contactEntity)
        {
            var res = new Dictionary<String, Object>();
            Dictionary<String, Object> valueDict = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(contactEntity.DisplayAsCompany))
            {
                valueDict.Add(Service_Contact.RECORD_DISPLAY_AS_COMPANY,contactEntity.DisplayAsCompany);
            }
            if (!string.IsNullOrEmpty(contactEntity.CompanyName))
            {
                valueDict.Add(Service_Contact.RECORD_COMPANY_NAME,contactEntity.CompanyName);
            }
            if (!string.IsNullOrEmpty(contactEntity.Notes))
            {
                valueDict.Add(Service_Contact.RECORD_NOTES, contactEntity.Notes);
    
            }
            if (!string.IsNullOrEmpty(contactEntity.RecordEntityName))
            {
                valueDict.Add(Service_Contact.RECORD_ENTITY_NAME, contactEntity.RecordEntityName);
    
            }
            if (!string.IsNullOrEmpty(contactEntity.LastName))
            {
                valueDict.Add(Service_Contact.RECORD_LAST_NAME, contactEntity.LastName);

            }
            // Birthday and Image are tested for null rather than emptiness, since they are not
            // strings.
            if (contactEntity.Birthday != null)
            {
                valueDict.Add(Service_Contact.RECORD_BIRTHDAY,contactEntity.Birthday);

            }
            if (!string.IsNullOrEmpty(contactEntity.FirstName))
            {
                valueDict.Add(Service_Contact.RECORD_FIRST_NAME, contactEntity.FirstName);

            }
            if (contactEntity.Image != null)
            {
                valueDict.Add(Service_Contact.RECORD_IMAGE,contactEntity.Image);

            }
            if (!string.IsNullOrEmpty(contactEntity.JobTitle))
            {
                valueDict.Add(Service_Contact.RECORD_JOB_NAME, contactEntity.JobTitle);

            }
            if (!string.IsNullOrEmpty(contactEntity.Department))
            {
                valueDict.Add(Service_Contact.RECORD_DEPARTMENT, contactEntity.Department);

            }
            if (!string.IsNullOrEmpty(contactEntity.LastNameYomi))
            {
                valueDict.Add(Service_Contact.RECORD_LAST_NAME_YOMI, contactEntity.LastNameYomi);

            }
            if (!string.IsNullOrEmpty(contactEntity.Title))
            {
                valueDict.Add(Service_Contact.RECORD_TITLE, contactEntity.Title);

            }
            if (!string.IsNullOrEmpty(contactEntity.FirstNameYomi))
            {
                valueDict.Add(Service_Contact.RECORD_FIRST_NAME_YOMI, contactEntity.FirstNameYomi);

            }
            if (!string.IsNullOrEmpty(contactEntity.MiddleName))
            {
                valueDict.Add(Service_Contact.RECORD_MIDDLE_NAME, contactEntity.MiddleName);

            }
            if (!string.IsNullOrEmpty(contactEntity.Nickname))
            {
                valueDict.Add(Service_Contact.RECORD_NICK_NAME, contactEntity.Nickname);

            }
            if (!string.IsNullOrEmpty(contactEntity.Suffix))
            {
                valueDict.Add(Service_Contact.RECORD_SUFFIX, contactEntity.Suffix);

            }
            // With no Key the record is keyed by the DOMAIN_CONTACT string itself. InsertContacts
            // sets a temporary Key before sending so this fallback is not used there;
            // ModifyContacts sends the Key the contact already has.
            if (!string.IsNullOrEmpty(contactEntity.Key))
            {
                res.Add(contactEntity.Key, valueDict);
            }
            else
            {
                res.Add(Service_Contact.DOMAIN_CONTACT, valueDict);
            }
            return res;
        }

        /// <summary>
        /// Writer for phone, email, URL and related-name items: each item becomes a record of its
        /// non-empty type, value, entity name, label and owning contact key, keyed by the item's
        /// Key.
        /// </summary>
        private Dictionary<String, Object> ConvertContactKeyValueEntityToDictionary(List<ContactKeyValueEntity> list)
        {
            var res = new Dictionary<String, Object>();
            foreach (ContactKeyValueEntity contactKeyValue in list)
            {
                Dictionary<String, Object> contactKeyValueDict = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(contactKeyValue.Type))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_TYPE_KEY,contactKeyValue.Type);
                }
                if (!string.IsNullOrEmpty(contactKeyValue.Value))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_VALUE_KEY,contactKeyValue.Value);

                }
                if (!string.IsNullOrEmpty(contactKeyValue.RecordEntityName))
                {
                    contactKeyValueDict.Add(Service_Contact.RECORD_ENTITY_NAME,contactKeyValue.RecordEntityName);

                }
                if (!string.IsNullOrEmpty(contactKeyValue.Label))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_LABEL_KEY,contactKeyValue.Label);

                }
                if (!string.IsNullOrEmpty(contactKeyValue.ContactKey))
                {

                    List<Object> contactKeyLit = new List<Object>();
                    contactKeyLit.Add(contactKeyValue.ContactKey);

                    contactKeyValueDict.Add(Service_Contact.ITEM_CONTACT_KEY,contactKeyLit);

                }
                // Add throws on a repeated Key; PostSingleDomainPlistInContact sets each Key to
                // the item's list index before calling this, which keeps them distinct.
                res.Add(contactKeyValue.Key, contactKeyValueDict);
            }
            return res;
        }

        /// <summary>
        /// Same pattern as the key-value writer, except that Value is added when non-null rather
        /// than non-empty, since it is not a string; the reader parses it back as a DateTime.
        /// </summary>
        private Dictionary<String, Object> ConvertDateToDictionary(List<ContactDateEntity> list)
        {
            var res = new Dictionary<String, Object>();
            foreach (var dateEntity in list)
            {
                Dictionary<String, Object> contactKeyValueDict = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(dateEntity.Type))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_TYPE_KEY,dateEntity.Type);

                }
                if (!string.IsNullOrEmpty(dateEntity.Label))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_LABEL_KEY,dateEntity.Label);

                }
                if (dateEntity.Value !=null)
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_VALUE_KEY,dateEntity.Value);

                }
                if (!string.IsNullOrEmpty(dateEntity.RecordEntityName))
                {
                    contactKeyValueDict.Add(Service_Contact.RECORD_ENTITY_NAME,dateEntity.RecordEntityName);

                }
                if (!string.IsNullOrEmpty(dateEntity.ContactKey))
                {
                    List<Object> contactKeyLit = new List<Object>();
                    contactKeyLit.Add(dateEntity.ContactKey);
                    contactKeyValueDict.Add(Service_Contact.ITEM_CONTACT_KEY,contactKeyLit);

                }
                res.Add(dateEntity.Key, contactKeyValueDict);
            }
            return res;
        }
        /// <summary>
        /// 转换联系人
        /// </summary>
        /// <param name="contactDict">联系人</param>
        public ContactEntity ConvertDictionaryToContactEntity(Dictionary<String, Object> contactDict)
        {
            // Reads one Contact record into a ContactEntity; a null dictionary gives null. Unknown
            // keys are ignored, a null value becomes an empty string, and a non-string value in a
            // string field throws InvalidCastException, which this method does not catch.
            ContactEntity contactEntity = new ContactEntity();
            if (contactDict == null)
            {
                return null;
            }
            foreach (String key in contactDict.Keys)
	        {
                switch (key)
                {
                    case RECORD_DISPLAY_AS_COMPANY:
                        contactEntity.DisplayAsCompany = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_COMPANY_NAME:
                        contactEntity.CompanyName = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_NOTES:
                        contactEntity.Notes = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_ENTITY_NAME:
                        // The entity name is set to DOMAIN_CONTACT whatever value the record
                        // holds, so any record reaching here is labelled a contact.
                        contactEntity.RecordEntityName = DOMAIN_CONTACT;
                        break;
                    case RECORD_LAST_NAME:
                        contactEntity.LastName = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_BIRTHDAY:
                        try
                        {
                            // A null birthday becomes DateTime.Now; a value that is not a boxed
                            // DateTime makes the cast fail, the exception is swallowed, and
                            // Birthday keeps whatever the new entity started with.
                            contactEntity.Birthday = contactDict[key] == null ? DateTime.Now :(DateTime)contactDict[key];
                        }
                        catch
                        {
                        }
                        break;
                    case RECORD_DEPARTMENT:
                        contactEntity.Department = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_LAST_NAME_YOMI:
                        contactEntity.LastNameYomi = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_JOB_NAME:
                        contactEntity.JobTitle = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_TITLE:
                        contactEntity.Title = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_FIRST_NAME_YOMI:
                        contactEntity.FirstNameYomi = contactDict[key] == null ? "" : (String) contactDict[key];
                        break;
                    case RECORD_MIDDLE_NAME:
                        contactEntity.MiddleName = contactDict[key] == null ? "" : (String)contactDict[key];
                        break;
                    case RECORD_NICK_NAME:
                        contactEntity.Nickname = contactDict[key] == null ? "" : (String)contactDict[key];
                        break;
                    case RECORD_SUFFIX:
                        contactEntity.Suffix = contactDict[key] == null ? "" : (String)contactDict[key];
                        break;
                    case RECORD_FIRST_NAME:
                        contactEntity.FirstName = contactDict[key] == null ? "" : (String)contactDict[key];
                        break;
                    case RECORD_IMAGE:
                        try
                        {
                            // An image that is not a byte array is dropped the same way, leaving
                            // Image as the new entity started.
                            contactEntity.Image = contactDict[key] == null ? null : (byte[]) contactDict[key];
                        }
                        catch
                        {
                        }
                        break;
                }
	        }
            return contactEntity;
        }

        /// <summary>
        /// 转换多个联系人
        /// </summary>
        /// <param name="contactDict">联系人</param>
        public List<ContactEntity> ConvertDictionaryToContactEntityList(Dictionary<String, Object> contactDict)
        {
            // Turns the AllPersionDic shape (record key to a wrapper of entity-name dictionaries)
            // into ContactEntity objects, then builds GroupInfo objects from the keys containing
            // "Group" and links their members to contacts. Null input gives null; otherwise the
            // result holds one entity per non-group key.
            if (contactDict == null)
            {
                return null;
            }
            List<ContactEntity> res = new List<ContactEntity>();
            List<KeyValuePair<String, Object>> groupLit = new List<KeyValuePair<string, object>>();
            foreach (var itemDic in contactDict)
            {
                // Group detection is a case-sensitive substring test on the record key, not on the
                // entity name. Groups are set aside and handled after the loop, so every contact
                // is already in res when members are matched.
                if (itemDic.Key.IndexOf("Group") != -1)
                {//“分组”联系人，不做解析 
                    groupLit.Add(itemDic);
                }
                else
                {//解析真正联系人
                    ContactEntity contactEntity = new ContactEntity();
                    Dictionary<String, Object> tempDic = new Dictionary<string, object>();
                    // A value that is not a dictionary is treated as empty, producing an entity
                    // with no fields that is still added to the result.
                    if (itemDic.Value != null && itemDic.Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断（因为以前的版本如果下面一个字典没有值，那么Value为空，而不是空字典）
                    {
                        tempDic = (Dictionary<String, Object>)itemDic.Value;
                    }
                    foreach (String key in tempDic.Keys)
                    {
                        Dictionary<String, Object> value = null;
                        if (tempDic[key] != null && tempDic[key] is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                        {
                            value = (Dictionary<String, Object>)tempDic[key];
                        }
                        if (value != null)
                        {
                            // Only entries whose value is a dictionary are dispatched, and entity
                            // names not listed here are skipped.
                            switch (key)
                            {
                                case DOMAIN_PHONE_NUMBER:
                                    contactEntity.PhoneNumberList = ConvertDictionaryToContactKeyValueEntity(value);
                                    break;
                                case DOMAIN_CONTACT:
                                    // This case replaces contactEntity with a fresh object, so
                                    // lists already assigned from entries enumerated before it are
                                    // not kept. The wrappers QueryContacts builds receive their
                                    // Contact entry before any sub-record dictionary.
                                    contactEntity = ConvertDictionaryToContactEntity(value);
                                    if (contactEntity != null)
                                    {
                                        // The record key becomes the contact's Key only here; an
                                        // entity with no Contact entry keeps the Key the new
                                        // entity started with and cannot be matched to a group
                                        // below.
                                        contactEntity.Key = itemDic.Key;
                                    }
                                    break;
                                case DOMAIN_EMAIL_ADDRESS:
                                    contactEntity.EmailAddressList = ConvertDictionaryToContactKeyValueEntity(value);
                                    break;
                                case DOMAIN_STREET_ADDRESS:
                                    contactEntity.AddressLit = ConvertDictionaryToStreetAddress(value);
                                    break;
                                case DOMAIN_URL:
                                    contactEntity.UrlList = ConvertDictionaryToContactKeyValueEntity(value);
                                    break;
                                case DOMAIN_RELATED_NAME:
                                    contactEntity.RelatedNameList = ConvertDictionaryToContactKeyValueEntity(value);
                                    break;
                                case DOMAIN_IM:
                                    contactEntity.IMList = ConvertDictionaryToIM(value);
                                    break;
                                case DOMAIN_DATE:
                                    contactEntity.DateList = ConvertDictionaryToDates(value);
                                    break;
                            }
                        }
                    }
                    res.Add(contactEntity);
                }
            }
            //解析分组信息
            for (int i = 0; i < groupLit.Count; i++)
            {
                // GroupList is created on first use and appended to, not replaced; QueryContacts
                // clears it before each query, and it is not created at all when no group key is
                // present.
                if (GroupList == null)
                {
                    GroupList = new List<GroupInfo>();
                }
                
                Dictionary<String, Object> tempDic = new Dictionary<string, object>();
                if (groupLit[i].Value != null && groupLit[i].Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                { 
                    tempDic = (Dictionary<String, Object>)groupLit[i].Value;
                }
                foreach (String key in tempDic.Keys)
                {
                    Dictionary<String, Object> value = null;
                    if (tempDic[key] != null && tempDic[key] is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                    {
                        value = (Dictionary<String, Object>)tempDic[key];
                    }
                    // One GroupInfo is built per dictionary entry in the group wrapper, all
                    // sharing the outer record key as GroupId; the wrappers QueryContacts builds
                    // for groups start with a single Group entry, giving one GroupInfo per group
                    // record.
                    GroupInfo groupInfo = ConvertDictionaryToGroupInfo(groupLit[i].Key, value);
                    GroupList.Add(groupInfo);
                    // Each member id is compared as a string with every contact Key and the first
                    // match gets this group as GInfo; a contact listed in several groups ends up
                    // with the last group processed. Example: members [12, 40] sets GInfo on the
                    // contacts keyed "12" and "40".
                    for (int j = 0; j < groupInfo.members.Count;j++ )
                    {
                        for (int k = 0; k < res.Count;k++ )
                        {
                            if (groupInfo.members[j].ToString() == res[k].Key)
                            {
                                res[k].GInfo = groupInfo;
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Groups found by the last ConvertDictionaryToContactEntityList call; QueryContacts clears
        /// it and DeleteGroup removes deleted entries, while InsertGroup and UpdateGroup take a
        /// parameter with the same name and do not touch this property.
        /// </summary>
        public List<GroupInfo> GroupList { get; set; }
        /// <summary>
        /// Builds a GroupInfo from one group record keyed by key. tempDict must be non-null and
        /// contain "name", whose ToString() becomes GroupName. A missing members entry leaves the
        /// default, and a value that is not a List&lt;object&gt; sets members to null through the
        /// as-cast.
        /// </summary>
        public GroupInfo ConvertDictionaryToGroupInfo(String key, Dictionary<string, Object> tempDict)
        {
            GroupInfo info = new GroupInfo();
            info.GroupId = key;
            info.GroupName = tempDict["name"].ToString();
            if (tempDict.ContainsKey("members"))
            {
                info.members = tempDict["members"] as List<object>;
            }

            return info;
        }
        /// <summary>
        /// Reads phone, email, URL or related-name sub-records: each entry becomes one
        /// ContactKeyValueEntity keyed by its record key. Null input gives null; unlike the date,
        /// IM and address readers, an entry whose value is missing or not a dictionary still yields
        /// an item with only Key set.
        /// </summary>
        private List<ContactKeyValueEntity> ConvertDictionaryToContactKeyValueEntity(Dictionary<string, object> tempDict)
        {
            if (tempDict == null)
            {
                return null;
            }

            List<ContactKeyValueEntity> res = new List<ContactKeyValueEntity>();
            foreach (KeyValuePair<String, Object> itemKeyValue in tempDict)
            {
                ContactKeyValueEntity contactKeyValue = new ContactKeyValueEntity() { Key = itemKeyValue.Key };
                Dictionary<String, Object> valueDic = new Dictionary<string, object>();
                if (itemKeyValue.Value != null && itemKeyValue.Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                {
                    valueDic = (Dictionary<String, Object>)itemKeyValue.Value;
                }
                foreach (String key in valueDic.Keys)
                {
                    switch (key)
                    {
                        case ITEM_TYPE_KEY:
                            contactKeyValue.Type = valueDic[key] == null ? "" : (string) valueDic[key];
                            break;
                        case ITEM_VALUE_KEY:
                            contactKeyValue.Value = valueDic[key] == null ? "" : (string)valueDic[key];
                            break;
                        case RECORD_ENTITY_NAME:
                            contactKeyValue.RecordEntityName = valueDic[key] == null ? "" : (string)valueDic[key];
                            break;
                        case ITEM_LABEL_KEY:
                            contactKeyValue.Label = valueDic[key] == null ? "" : (string)valueDic[key];
                            break;
                        case ITEM_CONTACT_KEY:
                            List<object> lit = new List<object>();
                            // The contact field must be a List<object> or null here; any other
                            // type throws InvalidCastException, while the date and IM readers use
                            // an as-cast and ignore it.
                            lit = valueDic[key] == null ? null : (List<object>)valueDic[key];
                            if (lit != null && lit.Count > 0)
                            {
                                // Only the first owning contact key is kept; later ones are
                                // ignored, and a null first element becomes an empty string.
                                foreach (Object contactObj in lit)
                                {
                                    string contactString = contactObj == null ? "" : (String) contactObj;
                                    contactKeyValue.ContactKey = contactString;
                                    break;
                                }
                            }
                            break;
                    }
                }
                // A custom label replaces the generic type: {type: "other", label: "Gym"} gives
                // Type "Gym", while {type: "home", label: "Gym"} keeps "home" and an "other" with
                // an empty label stays "other".
                if (contactKeyValue.Type == "other" && !string.IsNullOrEmpty(contactKeyValue.Label))
                {
                    contactKeyValue.Type = contactKeyValue.Label;
                }
                res.Add(contactKeyValue);
            }
            return res;
        }

        /// <summary>
        /// Reads date sub-records; entries whose value is missing or not a dictionary are skipped.
        /// tempDict itself must be non-null, which holds for the only caller, since it passes
        /// dictionaries it has already type-checked.
        /// </summary>
        private List<ContactDateEntity> ConvertDictionaryToDates(Dictionary<string, object> tempDict)
        {
            List<ContactDateEntity> res = new List<ContactDateEntity>();
            foreach (KeyValuePair<String, Object> itemKeyValue in tempDict)
            {
                ContactDateEntity contactKeyValue = new ContactDateEntity() { Key = itemKeyValue.Key };
                Dictionary<String, Object> valueDic = null;
                if (itemKeyValue.Value != null && itemKeyValue.Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                {
                    valueDic = (Dictionary<String, Object>)itemKeyValue.Value;
                }
                if (valueDic != null)
                {
                    foreach (String key in valueDic.Keys)
                    {
                        switch (key)
                        {
                            case ITEM_TYPE_KEY:
                                contactKeyValue.Type = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_VALUE_KEY:
                                try
                                {
                                    // A null date becomes DateTime.Now, and a value that is not a
                                    // boxed DateTime is ignored, leaving Value as the new entity
                                    // started.
                                    contactKeyValue.Value = valueDic[key] == null ? DateTime.Now : (DateTime) valueDic[key];
                                }
                                catch
                                {
                                }
                                break;
                            case RECORD_ENTITY_NAME:
                                contactKeyValue.RecordEntityName = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_CONTACT_KEY:
                                List<object> lit = new List<object>();
                                // With the as-cast, a contact field that is not a List<object> is
                                // ignored instead of throwing.
                                lit = valueDic[key] as List<object>;
                                if (lit != null && lit.Count > 0)
                                {
                                    foreach (Object contactObj in lit)
                                    {
                                        string contactString = contactObj == null ? "" : (string) contactObj;
                                        contactKeyValue.ContactKey = contactString;
                                        break;
                                    }
                                }
                                break;
                            case ITEM_LABEL_KEY:
                                contactKeyValue.Label = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                        }
                    }
                    if (contactKeyValue.Type == "other" && !string.IsNullOrEmpty(contactKeyValue.Label))
                    {
                        contactKeyValue.Type = contactKeyValue.Label;
                    }
                    res.Add(contactKeyValue);
                }

            }
            return res;
        }

        /// <summary>
        /// Reads IM sub-records with the same rules as the date reader, adding the service and user
        /// fields; entries that are not dictionaries are skipped.
        /// </summary>
        private List<ContactIMEntity> ConvertDictionaryToIM(Dictionary<string, object> tempDict)
        {

            List<ContactIMEntity> res = new List<ContactIMEntity>();
            foreach (KeyValuePair<String, Object> itemKeyValue in tempDict)
            {
                ContactIMEntity contactKeyValue = new ContactIMEntity() { Key = itemKeyValue.Key };
                Dictionary<String, Object> valueDic = null;
                if (itemKeyValue.Value != null && itemKeyValue.Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                {
                    valueDic = (Dictionary<String, Object>)itemKeyValue.Value;
                }
                if (valueDic != null)
                {
                    foreach (String key in valueDic.Keys)
                    {
                        switch (key)
                        {
                            case ITEM_SERVICE_KEY:
                                contactKeyValue.Service = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_TYPE_KEY:
                                contactKeyValue.Type = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case RECORD_ENTITY_NAME:
                                contactKeyValue.RecordEntityName = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_USER_KEY:
                                contactKeyValue.User = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_CONTACT_KEY:
                                // No count check is needed: an empty list runs the loop zero
                                // times, and a non-list becomes null through the as-cast.
                                List<object> lit = valueDic[key] as List<object>;
                                if (lit != null)
                                {
                                    foreach (Object contactObj in lit)
                                    {
                                        string contactString = contactObj == null ? "" : (string) contactObj;
                                        contactKeyValue.ContactKey = contactString;
                                        break;
                                    }
                                }
                                break;
                            case ITEM_LABEL_KEY:
                                contactKeyValue.Label = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                        }
                    }
                    if (contactKeyValue.Type == "other" && !string.IsNullOrEmpty(contactKeyValue.Label))
                    {
                        contactKeyValue.Type = contactKeyValue.Label;
                    }
                    res.Add(contactKeyValue);
                }
            }

            return res;
        }

        /// <summary>
        /// Reads street-address sub-records; entries whose value is missing, not a dictionary, or
        /// an empty dictionary are skipped.
        /// </summary>
        private List<ContactAddressEntity> ConvertDictionaryToStreetAddress(Dictionary<string, object> tempDict)
        {

            List<ContactAddressEntity> res = new List<ContactAddressEntity>();
            foreach (KeyValuePair<String, Object> itemKeyValue in tempDict)
            {
                ContactAddressEntity contactKeyValue = new ContactAddressEntity() { Key = itemKeyValue.Key };
                Dictionary<String, Object> valueDic = new Dictionary<string, object>();
                if (itemKeyValue.Value != null && itemKeyValue.Value is Dictionary<String, Object>)//为了兼容以前版本手机，增加此判断
                {
                    valueDic = (Dictionary<String, Object>)itemKeyValue.Value;
                }
                // valueDic starts as an empty dictionary, so this one test skips both
                // non-dictionary values and records with no fields.
                if (valueDic.Count != 0)
                {
                    foreach (String key in valueDic.Keys)
                    {
                        switch (key)
                        {
                            case ITEM_POSTAL_CODE_KEY:
                                contactKeyValue.PostalCode = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_TYPE_KEY:
                                contactKeyValue.Type = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_CITY_KEY:
                                contactKeyValue.City = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case RECORD_ENTITY_NAME:
                                contactKeyValue.RecordEntityName = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_STATE_KEY:
                                contactKeyValue.State = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_CONTACT_KEY:
                                List<object> lit = new List<object>();
                                // A non-list value leaves lit as the empty list created above, so
                                // the first-key loop does nothing.
                                if (valueDic[key] != null && valueDic[key] is List<object>)//兼容以前的版本
                                {
                                    lit = (List<object>)valueDic[key];
                                }
                                if (lit != null && lit.Count > 0)
                                {
                                    foreach (Object contactObj in lit)
                                    {
                                        string contactString = contactObj == null ? "" : (string) contactObj;
                                        contactKeyValue.ContactKey = contactString;
                                        break;
                                    }
                                }
                                break;
                            case ITEM_LABEL_KEY:
                                contactKeyValue.Label = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_COUNTRY_KEY:
                                contactKeyValue.Country = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                            case ITEM_STREET_KEY:
                                contactKeyValue.Street = valueDic[key] == null ? "" : (string) valueDic[key];
                                break;
                        }
                    }
                    if (contactKeyValue.Type == "other" && !string.IsNullOrEmpty(contactKeyValue.Label))
                    {
                        contactKeyValue.Type = contactKeyValue.Label;
                    }
                    res.Add(contactKeyValue);
                }
            }
            return res;
        }

        /// <summary>
        /// Builds IM records for a send with the same non-empty-field rule as the other writers;
        /// service and user are the IM-specific fields.
        /// </summary>
        private Dictionary<String, Object> ConvertIMToDictionary(List<ContactIMEntity> list)
        {
            var res = new Dictionary<String, Object>();
            foreach (ContactIMEntity contactIM in list)
            {
                Dictionary<String, Object> contactKeyValueDict = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(contactIM.Service))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_SERVICE_KEY, contactIM.Service);
                }
                if (!string.IsNullOrEmpty(contactIM.Type))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_TYPE_KEY, contactIM.Type);
                }
                if (!string.IsNullOrEmpty(contactIM.Label))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_LABEL_KEY, contactIM.Label);
                }
                if (!string.IsNullOrEmpty(contactIM.RecordEntityName))
                {
                    contactKeyValueDict.Add(Service_Contact.RECORD_ENTITY_NAME, contactIM.RecordEntityName);
                }
                if (!string.IsNullOrEmpty(contactIM.User))
                {
                    contactKeyValueDict.Add(Service_Contact.ITEM_USER_KEY, contactIM.User);
                }
                if (!string.IsNullOrEmpty(contactIM.ContactKey))
                {
                    List<Object> contactKeyLit = new List<Object>() { contactIM.ContactKey };
                    contactKeyValueDict.Add(Service_Contact.ITEM_CONTACT_KEY, contactKeyLit);
                }
                res.Add(contactIM.Key, contactKeyValueDict);
            }
            return res;
        }

        /// <summary>
        /// Deletes contacts by sending one change message in which each contact Key maps to the
        /// ___EmptyParameterString___ marker. It returns true whether or not OpenMobileSync
        /// succeeds, and the device reply is not read.
        /// </summary>
        public bool DeleteContacts(List<ContactEntity> contacts)
        {
            string request = "";
            if (OpenMobileSync())
            {
                DeleteSession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);
                // Message layout: command name, contact domain, record dictionary, a true flag,
                // then the options dictionary; a Contact send from PostSingleDomainPlistInContact
                // uses the same order.
                List<object> prArr = new List<object>();
                prArr.Add("SDMessageProcessChanges");
                prArr.Add(ServiceParameter.ContactDomain);
                Dictionary<String, object> contactDic = new Dictionary<string, object>();
                foreach (var item in contacts)
                {
                    // Indexer assignment rather than Add, so a contact listed twice yields one
                    // entry instead of an exception; each Key must be non-null.
                    contactDic[item.Key] = "___EmptyParameterString___";
                }

                prArr.Add(contactDic);
                prArr.Add(true);
                Dictionary<String, object> opinfo = new Dictionary<string, object>();
                opinfo["SyncDeviceLinkAllRecordsOfPulledEntityTypeSentKey"] = true;

                // Both Contact and Group entity names are listed, as in a Contact send from
                // PostSingleDomainPlistInContact.
                List<object> sub_prlist = new List<object>() { DOMAIN_CONTACT ,"com.apple.contacts.Group"};
                opinfo["SyncDeviceLinkEntityNamesKey"] = sub_prlist;
                prArr.Add(opinfo);
                request = PListReadWrite.writeXml(prArr);
                SendMessageGetReply(request, false);
                // Blocks the calling thread for one second after the send, before the session is
                // ended.
                Thread.Sleep(1000);
                EndSession(ServiceParameter.ContactDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Contacts Mobile Sycn Service Is Error.");
            }
            // CloseMobileSync runs on both branches, including after a failed open.
            CloseMobileSync();
            return true;
        }
 

        /// <summary>
        /// Returns this instance itself, typed as object.
        /// </summary>
        public object getContactObject()
        {
            return this;
        }


        /// <summary>
        /// Same message as DeleteContacts, keyed by GroupId and naming only the Group entity; after
        /// a successful open the listed groups are also removed from the GroupList property.
        /// </summary>
        public bool DeleteGroup(List<GroupInfo> GroupLista)
        {
            string request = "";
            if (OpenMobileSync())
            {
                DeleteSession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);
                List<object> prArr = new List<object>();
                prArr.Add("SDMessageProcessChanges");
                prArr.Add(ServiceParameter.ContactDomain);
                Dictionary<String, object> contactDic = new Dictionary<string, object>();
                foreach (var item in GroupLista)
                {
                    contactDic[item.GroupId] = "___EmptyParameterString___";
                }

                prArr.Add(contactDic);
                prArr.Add(true);
                Dictionary<String, object> opinfo = new Dictionary<string, object>();
                opinfo["SyncDeviceLinkAllRecordsOfPulledEntityTypeSentKey"] = true;

                List<object> sub_prlist = new List<object>() { "com.apple.contacts.Group" };
                opinfo["SyncDeviceLinkEntityNamesKey"] = sub_prlist;
                prArr.Add(opinfo);
                request = PListReadWrite.writeXml(prArr);
                SendMessageGetReply(request, false);
                Thread.Sleep(1000);
                EndSession(ServiceParameter.ContactDomain);
                // List.Remove matches through GroupInfo's Equals. GroupList must be non-null here;
                // ConvertDictionaryToContactEntityList creates it when it meets a group key.
                for (int i = 0; i < GroupLista.Count; i++)
                {
                    GroupList.Remove(GroupLista[i]);
                }
               
                
            }
            else
            {
                LogMessager.WriteInfo("Open Contacts Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();
            return true;
        }


        /// <summary>
        /// Sends each group in its own open, InsertSession, send, EndSession and close cycle, step
        /// for step like InsertGroup, and writes the key found in the reply into GroupId. Returns
        /// the same list object, or null for a null or empty list; the parameter hides the
        /// GroupList property.
        /// </summary>
        public List<GroupInfo> UpdateGroup(List<GroupInfo> GroupList)
        {
            if (GroupList == null || GroupList.Count == 0)
            {
                return null;
            }
           
            Dictionary<String, Object> contactCloudNumber = null;
            
            for (int i = 0; i < GroupList.Count; i++)
			{
                // The service is opened and closed per group, so one failed open only skips that
                // group, with a log line.
                if (OpenMobileSync())//检查同步服务是否是开启状态
                {
                    InsertSession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);//插入会话通道
                    if (AddContactEvent != null)
                    {
                        // Passes _currContactName, which only InsertContacts sets, so the event
                        // does not carry the group's name.
                        AddContactEvent.Invoke(_currContactName);
                    }
                    List<Object> reply = PostSingleDomainPlistInContact("com.apple.contacts.Group", null, GroupList[i]);//发送数据
                    if (reply != null)
                    {
                        contactCloudNumber = GetDictionaryFromReply(reply);
                        if (contactCloudNumber != null && contactCloudNumber.Count > 0)
                        {
                            // Every value in the reply dictionary is written to GroupId in turn,
                            // so with several entries the last one enumerated wins; a null or
                            // empty reply leaves GroupId unchanged.
                            foreach (var item in contactCloudNumber)
                            {
                                var key = contactCloudNumber[item.Key].ToString();
                                GroupList[i].GroupId = key;
                            }
                        }
                    }
                    EndSession(ServiceParameter.ContactDomain);//结束同步会话
                }
                else
                {
                    LogMessager.WriteInfo("insert contact open service fail");
                }
                CloseMobileSync();//关闭同步服务
			}
            return GroupList;
            
        }

        /// <summary>
        /// Same steps as UpdateGroup; both send the group through InsertSession and
        /// PostSingleDomainPlistInContact and take GroupId from the reply.
        /// </summary>
        public List<GroupInfo> InsertGroup(List<GroupInfo> GroupList)
        {
            if (GroupList == null || GroupList.Count == 0)
            {
                return null;
            }

            Dictionary<String, Object> contactCloudNumber = null;

            for (int i = 0; i < GroupList.Count; i++)
            {
                if (OpenMobileSync())//检查同步服务是否是开启状态
                {
                    InsertSession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);//插入会话通道
                    if (AddContactEvent != null)
                    {
                        AddContactEvent.Invoke(_currContactName);
                    }
                    // Groups are sent with a null relatedContactKey; only the contact sub-domains
                    // use that argument.
                    List<Object> reply = PostSingleDomainPlistInContact("com.apple.contacts.Group", null, GroupList[i]);//发送数据
                    if (reply != null)
                    {
                        contactCloudNumber = GetDictionaryFromReply(reply);
                        if (contactCloudNumber != null && contactCloudNumber.Count > 0)
                        {
                            foreach (var item in contactCloudNumber)
                            {
                                var key = contactCloudNumber[item.Key].ToString();
                                GroupList[i].GroupId = key;
                               
                            }
                        }
                    }
                    EndSession(ServiceParameter.ContactDomain);//结束同步会话
                }
                else
                {
                    LogMessager.WriteInfo("insert contact open service fail");
                }
                CloseMobileSync();//关闭同步服务
            }
            return GroupList;

        }
        /// <summary>
        /// 批量插入联系人
        /// </summary>
        public List<ContactEntity> InsertContacts(List<ContactEntity> contacts)
        {
            // Inserts each contact in its own session: the Contact record goes out under a
            // temporary key, the key from the reply becomes the contact's Key, and each non-empty
            // sub-list is then sent under that key in the same session. All seven sub-lists must
            // be non-null because their Count is read. Returns the same list, updated in place, or
            // null for a null or empty list.
            if (contacts == null || contacts.Count == 0)
            {
                return null;
            }

            Dictionary<String, Object> contactCloudNumber = null;

            for(int i=0; i<contacts.Count; i++)
            {
                if(OpenMobileSync())//检查同步服务是否是开启状态
                {
                    InsertSession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);//插入会话通道
                    // String concatenation treats null as empty, so a contact with only a last
                    // name reports just that name.
                    _currContactName = contacts[i].FirstName + contacts[i].LastName;
                    if(AddContactEvent!=null)
                    {
                        AddContactEvent.Invoke(_currContactName);
                    }
                    string originalKey = contacts[i].Key;
                    // The record is keyed by "2147483647" (int.MaxValue) for this send, so
                    // ConvertContactEntityToDictionary never falls back to the DOMAIN_CONTACT key,
                    // whatever the caller's Key was.
                    contacts[i].Key = int.MaxValue.ToString();
                    List<Object> reply = PostSingleDomainPlistInContact(DOMAIN_CONTACT,null,contacts[i]);//发送数据
                    // The caller's key is kept unless the reply below supplies the real one.
                    contacts[i].Key = originalKey;
                           
                    if (reply != null)
                    {
                        contactCloudNumber = GetDictionaryFromReply(reply);
                        if (contactCloudNumber != null && contactCloudNumber.Count > 0)
                        {
                            foreach( var item in contactCloudNumber)
                            {
                                // Each reply value is taken as the new contact key, and the
                                // sub-lists below are sent once per reply entry.
                                var key = contactCloudNumber[item.Key].ToString();
                            
                                contacts[i].Key = key;
                                // Each list is renumbered 0, 1, 2... before sending;
                                // PostSingleDomainPlistInContact renumbers again and sets
                                // ContactKey on every item, so the values it sends match.
                                if (contacts[i].EmailAddressList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].EmailAddressList.Count; j++)
                                    {
                                        contacts[i].EmailAddressList[j].Key = j.ToString();
                                        contacts[i].EmailAddressList[j].ContactKey = key;
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_EMAIL_ADDRESS, key, contacts[i].EmailAddressList);
                                }
                                if (contacts[i].PhoneNumberList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].PhoneNumberList.Count; j++)
                                    {
                                        contacts[i].PhoneNumberList[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_PHONE_NUMBER, key, contacts[i].PhoneNumberList);
                                }
                                if (contacts[i].AddressLit.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].AddressLit.Count; j++)
                                    {
                                        contacts[i].AddressLit[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_STREET_ADDRESS, key, contacts[i].AddressLit);
                                }

                                if (contacts[i].RelatedNameList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].RelatedNameList.Count; j++)
                                    {
                                        contacts[i].RelatedNameList[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_RELATED_NAME, key, contacts[i].RelatedNameList);
                                }
                                if (contacts[i].IMList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].IMList.Count; j++)
                                    {
                                        contacts[i].IMList[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_IM, key, contacts[i].IMList);
                                }
                                if (contacts[i].DateList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].DateList.Count; j++)
                                    {
                                        contacts[i].DateList[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_DATE, key, contacts[i].DateList);
                                }
                                if (contacts[i].UrlList.Count > 0)
                                {
                                    for (int j = 0; j < contacts[i].UrlList.Count; j++)
                                    {
                                        contacts[i].UrlList[j].Key = j.ToString();
                                    }
                                    PostSingleDomainPlistInContact(DOMAIN_URL, key, contacts[i].UrlList);
                                }
                                contacts[i].Key = key;
                            }
                        }
                    }
                    // EndSession comes only after all of this contact's sub-lists, so the contact
                    // and its details are sent in one session.
                    EndSession(ServiceParameter.ContactDomain);//结束同步会话
                }
                else
                {
                    LogMessager.WriteInfo("insert contact open service fail");
                }
                CloseMobileSync();//关闭同步服务
            }
            // Contacts whose open failed or whose reply held no keys keep the Key they had on
            // entry.
            return contacts;
        }

        /// <summary>
        /// 批量修改联系人
        /// </summary>
        public bool ModifyContacts(List<ContactEntity> contacts)
        {
            // Sends the first contact of the list as a modification in one session: the Contact
            // record under its existing Key, then all seven sub-lists with _isModify set. Returns
            // false only for a null or empty list and true otherwise, including when the open
            // fails.
            if (contacts == null || contacts.Count <= 0)
            {
                return false;
            }

            if (OpenMobileSync())
            {
                _isModify = true;
                // Only contacts[0] is sent; further items in the list are not used.
                ContactEntity contact = contacts[0];
                ModifySession(ServiceParameter.ContactDomain, ServiceParameter.ContactAnchor);

                // The record is keyed by the contact's current Key, so it has to hold the device
                // key, as set by QueryContacts or InsertContacts; an empty Key falls back to the
                // DOMAIN_CONTACT string.
                PostSingleDomainPlistInContact(DOMAIN_CONTACT, null, contact);
                // Each sub-domain is sent even when its list is empty: with _isModify true, an
                // empty list gets one placeholder item, so the send carries a record for that
                // domain. The lists are changed in place.
                PostSingleDomainPlistInContact(DOMAIN_EMAIL_ADDRESS, contact.Key, contact.EmailAddressList);
                PostSingleDomainPlistInContact(DOMAIN_PHONE_NUMBER, contact.Key, contact.PhoneNumberList);
                PostSingleDomainPlistInContact(DOMAIN_STREET_ADDRESS, contact.Key, contact.AddressLit);
                PostSingleDomainPlistInContact(DOMAIN_RELATED_NAME, contact.Key, contact.RelatedNameList);
                PostSingleDomainPlistInContact(DOMAIN_IM, contact.Key, contact.IMList);
                PostSingleDomainPlistInContact(DOMAIN_DATE, contact.Key, contact.DateList);
                PostSingleDomainPlistInContact(DOMAIN_URL, contact.Key, contact.UrlList);
                EndSession(ServiceParameter.ContactDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Contacts Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();
            // Reset after closing on both branches, so later inserts see false.
            _isModify = false;
            return true;
        }

        /// <summary>
        /// Sends one entity domain for one contact and returns the reply to the last message.
        /// Contact and Group sends are one message; sub-domain sends are two: first a message
        /// listing 100 generated record keys for this contact and domain, then the real records.
        /// The object must be of the domain's expected type, since it is read with as-casts.
        /// </summary>
        public List<Object> PostSingleDomainPlistInContact(String domainName, String relatedContactKey, Object domainObjectInContact)
        {
            String request = null;
            // prlistBase becomes the first, generated-key message of a sub-domain send; prlist
            // carries the real records in every case.
            List<Object> prlistBase = new List<Object>() { "SDMessageProcessChanges", ServiceParameter.ContactDomain };
            List<Object> prlist = new List<Object>() { "SDMessageProcessChanges", ServiceParameter.ContactDomain };
            Dictionary<String, Object> record = new Dictionary<string, object>();
            List<object> reply = new List<object>();
            string recordPrefix = "";
            switch (domainName)
            {
                case Service_Contact.DOMAIN_CONTACT:
                    ContactEntity contactEntitytmp = domainObjectInContact as ContactEntity;
                    Dictionary<String, Object> contactDict = ConvertContactEntityToDictionary(contactEntitytmp);
                    prlist.Add(contactDict);
                    // Contact sends put true after the records, the same position DeleteContacts
                    // uses.
                    prlist.Add(true);
                    break;
                case "com.apple.contacts.Group":
                    GroupInfo gitmp = domainObjectInContact as GroupInfo;
                    Dictionary<String, Object> groupDict = ConvertGroupInfoEntityToDictionary(gitmp);
                    // Group sends have no flag after the records; the options dictionary follows
                    // directly.
                    prlist.Add(groupDict);
                    break;
                case Service_Contact.DOMAIN_EMAIL_ADDRESS:
                    // Sub-record keys take the form prefix/contactKey/index, with a numeric prefix
                    // per domain: 4 here, 3 for phone, 5 for address, 23 for related name, 13 for
                    // IM, 12 for date and 22 for URL. Example: contact "57" gives "4/57/0" through
                    // "4/57/99".
                    recordPrefix = "4/" + relatedContactKey + "/{0}";
                    List<ContactKeyValueEntity> contactKeyValueList = domainObjectInContact as List<ContactKeyValueEntity>;
                    // During a modify an empty list gets one placeholder item carrying the contact
                    // key, so this domain is still sent with one record, keyed "0" by the loop
                    // below. The item is added to the caller's list.
                    if (_isModify && contactKeyValueList != null && contactKeyValueList.Count == 0)
                    {
                        ContactKeyValueEntity curr = new ContactKeyValueEntity(Service_Contact.DOMAIN_EMAIL_ADDRESS);
                        curr.ContactKey = relatedContactKey;
                        contactKeyValueList.Add(curr);
                    }
                    if (contactKeyValueList != null && contactKeyValueList.Count > 0)
                    {
                        // Every item is rewritten in place: ContactKey becomes relatedContactKey
                        // and Key becomes its index, so items land on record keys 0, 1, 2... in
                        // list order.
                        for (int i = 0; i < contactKeyValueList.Count; i++)
                        {
                            contactKeyValueList[i].ContactKey = relatedContactKey;
                            contactKeyValueList[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertContactKeyValueEntityToDictionary(contactKeyValueList);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_PHONE_NUMBER:
                    recordPrefix = "3/" + relatedContactKey + "/{0}";
                    List<ContactKeyValueEntity> contactKeyValueLista = domainObjectInContact as List<ContactKeyValueEntity>;
                    if (_isModify && contactKeyValueLista != null && contactKeyValueLista.Count == 0)
                    {
                        ContactKeyValueEntity curr = new ContactKeyValueEntity(Service_Contact.DOMAIN_PHONE_NUMBER);
                        curr.ContactKey = relatedContactKey;
                        contactKeyValueLista.Add(curr);
                    }
                    if (contactKeyValueLista != null && contactKeyValueLista.Count > 0)
                    {
                        for (int i = 0; i < contactKeyValueLista.Count; i++)
                        {
                            contactKeyValueLista[i].ContactKey = relatedContactKey;
                            contactKeyValueLista[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertContactKeyValueEntityToDictionary(contactKeyValueLista);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_STREET_ADDRESS:
                    // Addresses, IMs and dates build their placeholder with the parameterless
                    // constructor; the key-value domains pass their entity name to the
                    // constructor.
                    recordPrefix = "5/" + relatedContactKey + "/{0}";
                    List<ContactAddressEntity> contactAddressEntityLit = domainObjectInContact as List<ContactAddressEntity>;
                    if (_isModify && contactAddressEntityLit != null && contactAddressEntityLit.Count == 0)
                    {
                        ContactAddressEntity curr = new ContactAddressEntity();
                        curr.ContactKey = relatedContactKey;
                        contactAddressEntityLit.Add(curr);
                    }
                    if (contactAddressEntityLit != null && contactAddressEntityLit.Count > 0)
                    {
                        for (int i = 0; i < contactAddressEntityLit.Count; i++)
                        {
                            contactAddressEntityLit[i].ContactKey = relatedContactKey;
                            contactAddressEntityLit[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertContactAddressToDictionary(contactAddressEntityLit);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_RELATED_NAME:
                    recordPrefix = "23/" + relatedContactKey + "/{0}";
                    List<ContactKeyValueEntity> contactKeyValueListb = domainObjectInContact as List<ContactKeyValueEntity>;
                    if (_isModify && contactKeyValueListb != null && contactKeyValueListb.Count == 0)
                    {
                        ContactKeyValueEntity curr = new ContactKeyValueEntity(Service_Contact.DOMAIN_RELATED_NAME);
                        curr.ContactKey = relatedContactKey;
                        contactKeyValueListb.Add(curr);
                    }
                    if (contactKeyValueListb != null && contactKeyValueListb.Count > 0)
                    {
                        for (int i = 0; i < contactKeyValueListb.Count; i++)
                        {
                            contactKeyValueListb[i].ContactKey = relatedContactKey;
                            contactKeyValueListb[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertContactKeyValueEntityToDictionary(contactKeyValueListb);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_IM:
                    recordPrefix = "13/" + relatedContactKey + "/{0}";
                    List<ContactIMEntity> contactIMEntityLit = domainObjectInContact as List<ContactIMEntity>;
                    if (_isModify && contactIMEntityLit != null && contactIMEntityLit.Count == 0)
                    {
                        ContactIMEntity curr = new ContactIMEntity();
                        curr.ContactKey = relatedContactKey;
                        contactIMEntityLit.Add(curr);
                    }
                    if (contactIMEntityLit != null && contactIMEntityLit.Count > 0)
                    {
                        for (int i = 0; i < contactIMEntityLit.Count; i++)
                        {
                            contactIMEntityLit[i].ContactKey = relatedContactKey;
                            contactIMEntityLit[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertIMToDictionary(contactIMEntityLit);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_DATE:
                    recordPrefix = "12/" + relatedContactKey + "/{0}";
                    List<ContactDateEntity> contactDateEntityLit = domainObjectInContact as List<ContactDateEntity>;
                    if (_isModify && contactDateEntityLit != null && contactDateEntityLit.Count == 0)
                    {
                        ContactDateEntity curr = new ContactDateEntity();
                        curr.ContactKey = relatedContactKey;
                        contactDateEntityLit.Add(curr);
                    }
                    if (contactDateEntityLit != null && contactDateEntityLit.Count > 0)
                    {
                        for (int i = 0; i < contactDateEntityLit.Count; i++)
                        {
                            contactDateEntityLit[i].ContactKey = relatedContactKey;
                            contactDateEntityLit[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertDateToDictionary(contactDateEntityLit);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
                case Service_Contact.DOMAIN_URL:
                    recordPrefix = "22/" + relatedContactKey + "/{0}";
                    List<ContactKeyValueEntity> contactKeyValueListc = domainObjectInContact as List<ContactKeyValueEntity>;
                    if (_isModify && contactKeyValueListc != null && contactKeyValueListc.Count == 0)
                    {
                        ContactKeyValueEntity curr = new ContactKeyValueEntity(Service_Contact.DOMAIN_URL);
                        curr.ContactKey = relatedContactKey;
                        contactKeyValueListc.Add(curr);
                    }
                    if (contactKeyValueListc != null && contactKeyValueListc.Count > 0)
                    {
                        for (int i = 0; i < contactKeyValueListc.Count; i++)
                        {
                            contactKeyValueListc[i].ContactKey = relatedContactKey;
                            contactKeyValueListc[i].Key = i.ToString();
                        }
                        Dictionary<String, Object> contactKeyValueDict = ConvertContactKeyValueEntityToDictionary(contactKeyValueListc);
                        prlist.Add(contactKeyValueDict);
                    }
                    break;
            }
            // DeleteBool is the flag written after the records of both sub-domain messages: true
            // for every sub-domain except dates, which get false.
            bool DeleteBool = false;
            if (domainName != Service_Contact.DOMAIN_CONTACT && domainName != "com.apple.contacts.Group")
            {
                // Fills one generated record per index 0 to 99, each key mapped to itself; the
                // range is fixed and does not depend on the list's length.
                for (int j = 0; j < 100; j++)
                {
                    var recordKey = string.Format(recordPrefix, j);
                    record.Add(recordKey, recordKey);
                }
                prlistBase.Add(record);
                DeleteBool = domainName == Service_Contact.DOMAIN_DATE ? false : true;
                prlistBase.Add(DeleteBool);
                // prlist receives the flag here, after its records, and again after the options
                // below, so a sub-domain's second message reads: command, domain, records (when
                // any), flag, options, flag.
                prlist.Add(DeleteBool);
            }
            Dictionary<String, object> opinfo = new Dictionary<string, object>();
            opinfo["SyncDeviceLinkAllRecordsOfPulledEntityTypeSentKey"] = true;
            // SyncDeviceLinkEntityNamesKey lists the domain being sent; Contact sends add the
            // Group name, and Group sends list Contact then Group.
            List<object> sub_prlist = new List<object>() { domainName };
            if (domainName == Service_Contact.DOMAIN_CONTACT)
            {
                sub_prlist.Add("com.apple.contacts.Group");
            }
            else
            {
                if (domainName == "com.apple.contacts.Group")
                {
                    sub_prlist = new List<object>() { Service_Contact.DOMAIN_CONTACT, "com.apple.contacts.Group" };
                }
            }
            opinfo["SyncDeviceLinkEntityNamesKey"] = sub_prlist;
            prlist.Add(opinfo);
            // The generated-key message goes first; its reply is stored in reply but not returned,
            // so the caller only sees the reply to the real records.
            if (domainName != Service_Contact.DOMAIN_CONTACT && domainName != "com.apple.contacts.Group")
            {
                prlist.Add(DeleteBool);
                prlistBase.Add(opinfo);
                request = PListReadWrite.writeXml(prlistBase);
                reply = SendMessageGetReply(request, true);
            }
            // prlist is serialized and sent last in every case, and its reply is what the caller
            // receives.
            request = PListReadWrite.writeXml(prlist);
            List<Object> iphonereply = SendMessageGetReply(request, true);
            return iphonereply;
        }


        /// <summary>
        /// 查询所有联系人(含分组)
        /// </summary>
        public List<ContactEntity> QueryContacts()
        {
            // Reads every contact and group from the device: the first query-session reply gives
            // the top-level records, then further replies are pulled until
            // SDMessageDeviceReadyToReceiveChanges arrives, with each sub-record attached to its
            // owning contact. Returns null when OpenMobileSync fails; otherwise whatever was
            // collected is converted, even after an exception.
            List<ContactEntity> contactList = null;
            // AllPersionDic and GroupList are instance state, so both are emptied first and
            // nothing from an earlier call carries over.
            if (AllPersionDic.Keys.Count > 0)
            {
                AllPersionDic.Clear();
            }
            if (GroupList != null)
            {
                if (GroupList.Count > 0)
                {
                    GroupList.Clear();
                }
            }

            if (!OpenMobileSync())
            {
                LogMessager.WriteInfo("Open Contacts Mobile Sycn Service Is Error.");
            }
            else
            {
                try
                {
                    List<Object> reply = StartQuerySession(ServiceParameter.ContactDomain);
                    LogMessager.WriteInfo("Save AllContacts DOMAIN_CONTACT Data");
                    Dictionary<String, Object> allContractDomain = GetDictionaryFromReply(reply);
                    if (allContractDomain != null && allContractDomain.Count > 0)
                    {
                        // Every entry of the first reply's dictionary is stored as a top-level
                        // record, whatever its entity name.
                        foreach (var item in allContractDomain)
                        {
                            Dictionary<String, Object> tmp = new Dictionary<string, object>();
                            // This split uses the record key, as
                            // ConvertDictionaryToContactEntityList does; records in later replies
                            // are split by entity name instead.
                            if (item.Key.IndexOf("Group") == -1)
                            {
                                tmp[DOMAIN_CONTACT] = allContractDomain[item.Key];
                            }
                            else
                            {
                                tmp["com.apple.contacts.Group"] = allContractDomain[item.Key];
                            }
                            // Each record is wrapped so later sub-records can sit beside it under
                            // their entity name. Example: key "57" becomes {Contact: record} and
                            // may later grow to {Contact: record, Phone Number: {phoneRecordKey:
                            // phoneRecord}}.
                            AllPersionDic[item.Key] = tmp;
                        }
                    }

                    LogMessager.WriteInfo("Save AllContacts Other Data");
                    //收集联系人数据
                    if (AllPersionDic != null && AllPersionDic.Count > 0)
                    {
                        // Further replies are pulled only when the first reply produced at least
                        // one record; count tallies replies that came back null or empty.
                        int count = 0;
                        while (true)
                        {
                            // mobieSync.SendMsg is sent as the request for each further reply.
                            reply = SendMessageGetReply(mobieSync.SendMsg, true);
                            if (reply != null && reply.Count > 0)
                            {
                                // This message ends the loop and is not parsed for records.
                                if (reply[0].ToString().Trim() == "SDMessageDeviceReadyToReceiveChanges")
                                {
                                    break;
                                }
                                Dictionary<String, Object> allContractOther = GetDictionaryFromReply(reply);
                                if (allContractOther != null && allContractOther.Keys.Count() > 0)
                                {
                                    foreach (var curr in allContractOther)
                                    {
                                        // Each value must be a dictionary; anything else throws
                                        // and ends collection through the outer catch.
                                        Dictionary<String, Object> tmpDict = ((Dictionary<String, Object>)allContractOther[curr.Key]);
                                        string parentKey = null;
                                        if (tmpDict.ContainsKey(RECORD_ENTITY_NAME))
                                        {
                                            parentKey = tmpDict[RECORD_ENTITY_NAME] == null ? "" : (String)tmpDict[RECORD_ENTITY_NAME];
                                        }
                                        Dictionary<String, Object> tmp = new Dictionary<string, object>();
                                        // A record whose entity name is Contact or Group replaces
                                        // any wrapper already stored under its key, dropping
                                        // sub-records attached to that wrapper earlier.
                                        if (parentKey == DOMAIN_CONTACT)
                                        {
                                            tmp[DOMAIN_CONTACT] = allContractOther[curr.Key];
                                            AllPersionDic[curr.Key] = tmp;
                                        }
                                        else
                                        {
                                            if (parentKey == "com.apple.contacts.Group")
                                            {
                                                tmp["com.apple.contacts.Group"] = allContractOther[curr.Key];
                                                AllPersionDic[curr.Key] = tmp;
                                            }
                                            else
                                            {
                                                // Any other entity is a sub-record: it is filed
                                                // under every owning contact key in its contact
                                                // field, inside a per-entity dictionary created on
                                                // first use. That field must be a List<object> when
                                                // present.
                                                List<object> relatedKeyLit = null;
                                                if (tmpDict.ContainsKey(ITEM_CONTACT_KEY))
                                                {
                                                    relatedKeyLit = (List<object>)tmpDict[ITEM_CONTACT_KEY];
                                                }
                                                if (relatedKeyLit != null && relatedKeyLit.Count > 0)
                                                {
                                                    foreach (var relatedKey in relatedKeyLit)
                                                    {
                                                        // An owning key not yet in AllPersionDic is only
                                                        // logged; the sub-record is not held for later
                                                        // replies.
                                                        if (AllPersionDic.ContainsKey(relatedKey.ToString()))
                                                        {
                                                            Dictionary<String, Object> tmpDictAll = ((Dictionary<String, Object>)AllPersionDic[relatedKey.ToString()]);
                                                            if (tmpDictAll.ContainsKey(parentKey))
                                                            {
                                                                tmp = (Dictionary<String, Object>)tmpDictAll[parentKey];
                                                            }
                                                            else
                                                            {
                                                                tmp = new Dictionary<string, object>();
                                                                tmpDictAll[parentKey] = tmp;
                                                            }
                                                            tmp[curr.Key] = allContractOther[curr.Key];
                                                        }
                                                        else
                                                        {
                                                            LogMessager.WriteInfo(curr.Key + " 's parent key doesn't not exist in contact set.");
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // count is never reset, so the 22nd null or empty reply in total,
                                // consecutive or not, ends the loop: after 21 such replies count
                                // is 21 and the test count > 20 first holds.
                                if (count > 20)
                                {
                                    break;
                                }
                                count++;
                            }
                        }
                    }

                }
                catch (Exception ep)
                {
                    // Any exception during collection is logged and swallowed; the session is
                    // still ended and the records gathered so far are converted and returned.
                    LogMessager.WriteInfo("get contact exception:" + ep.StackTrace.ToString());
                }
                EndSession(ServiceParameter.ContactDomain);
                LogMessager.WriteInfo("Convert Contact Dictionary To Contact Entity");
                contactList = ConvertDictionaryToContactEntityList(AllPersionDic);
                if (contactList != null)
                {
                    LogMessager.WriteInfo(string.Format("there are {0} contacts", contactList.Count));
                }

                else
                {
                    LogMessager.WriteInfo("contact is zero");
                }
                CloseMobileSync();
            }
            LogMessager.WriteInfo("Close Mobile Sync.");
            // contactList stays null when the open failed; CloseMobileSync is only called on the
            // path where the open succeeded.
            return contactList;
        }
       
        /// <summary>
        /// 获取联系人的数量
        /// </summary>
        public int QueryContactsCount()
        {
            // Counts the entries of the last dictionary in the first query-session reply, without
            // pulling further replies; returns 0 when the open fails or the reply holds no
            // dictionary.
            int count = 0;
            if (OpenMobileSync())
            {
                // StartMobileSyncService is called on mobieSync here in addition to
                // OpenMobileSync; QueryContacts does not make this call.
                mobieSync.StartMobileSyncService();
                List<object> reply = StartQuerySession(ServiceParameter.ContactDomain);
             
                Dictionary<String, Object> allContractDomain = null;
                if (reply != null && reply.Count > 0)
                {
                    foreach (var item in reply)
                    {
                        // Later dictionaries overwrite earlier ones, so only the last dictionary
                        // item is counted, and its keys are not split into contacts and groups, so
                        // entries whose key contains "Group" are counted too.
                        if (typeof(Dictionary<String, Object>).IsAssignableFrom(item.GetType()))
                        {
                            allContractDomain = (Dictionary<String, Object>)item;
                        }
                    }
                }
                else
                {
                    LogMessager.WriteInfo("Start Query Session Is Error.");
                }
                count = allContractDomain == null ? 0 : allContractDomain.Count;
                EndSession(ServiceParameter.ContactDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Contacts Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();
            return count;
        }

        /// <summary>
        /// Exposes the base class's ipod field for both get and set.
        /// </summary>
        public IPod devicePod
        {
            get { return ipod; }
            set { ipod = value; }
        }
    }
}
