/*
 * Plain data holder for one instant-messaging entry of a contact. Every string property starts as
 * an empty string rather than null, and the constructor stamps the record entity name, so a
 * freshly built instance already carries its record type and category.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Xsl;
using System.Xml.XPath;
using LormeMex;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;
using LormeMex.Parsers.Information;
using System.Data.SQLite;
using LormeMex.CommonEnum;

namespace LormeMex.Parsers.Information
{
    public class ContactIMEntity
    {
        public ContactIMEntity()
        {
            // Field initializers run before this body, so this value replaces the empty-string
            // initializer of _recordEntityName. Callers may still overwrite it afterwards.
            RecordEntityName = "com.apple.contacts.IM";
        }

        /// <summary>
        /// Defaults to Contact_IM. It is settable, so a caller can relabel the entry with another
        /// category value.
        /// </summary>
        LormeMex.CommonEnum.ContactInfoCategoryEnum _contactCategory = LormeMex.CommonEnum.ContactInfoCategoryEnum.Contact_IM;
        public LormeMex.CommonEnum.ContactInfoCategoryEnum ContactCategory
        {
            get { return _contactCategory; }
            set { _contactCategory = value; }
        }

        /// <summary>
        /// The empty-string defaults here and below let callers compare or concatenate these values
        /// without null checks, unless a caller assigns null.
        /// </summary>
        string _contactKey = "";
        public string ContactKey
        {
            get { return _contactKey; }
            set { _contactKey = value; }
        }
        string _key = "";
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        string _label = "";
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }
        string _recordEntityName = "";
        public string RecordEntityName
        {
            get { return _recordEntityName; }
            set { _recordEntityName = value; }
        }
        string _service = "";
        public string Service
        {
            get { return _service; }
            set { _service = value; }
        }
        string _type = "";
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        string _uID = "";
        public string UID
        {
            get { return _uID; }
            set { _uID = value; }
        }
        string _user = "";
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
