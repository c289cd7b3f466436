/*
 * Holds one date item of a contact record as settable properties: a nullable date value, its
 * label, key and type, and the key of the owning contact. The category starts as Contact_Date and
 * the constructor sets the record entity name to "com.apple.contacts.Date", so a new instance is
 * already tagged as a contact date.
 */
using System;

using LormeMex.CommonEnum;

namespace LormeMex.Parsers.Information
{
    public class ContactDateEntity
    {
        /// <summary>
        /// Null until assigned, which lets a contact date with no value stay distinguishable from
        /// any real date.
        /// </summary>
        private DateTime? _value;
        private ContactInfoCategoryEnum _contactCategory = ContactInfoCategoryEnum.Contact_Date;
        private string _contactKey = "";
        private string _key = "";
        private string _label = "";
        private string _recordEntityName = "";
        private string _type = "";

        public ContactDateEntity()
        {
            // Goes through the property setter; callers may still overwrite it afterwards.
            RecordEntityName = "com.apple.contacts.Date";
        }

        public ContactInfoCategoryEnum ContactCategory
        {
            get { return _contactCategory; }
            set { _contactCategory = value; }
        }

        public string ContactKey
        {
            get { return _contactKey; }
            set { _contactKey = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public string RecordEntityName
        {
            get { return _recordEntityName; }
            set { _recordEntityName = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public DateTime? Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
