/*
 * Serializable contact record holding names, job and company details, notes, a photo as bytes, a
 * nullable birthday, and separate lists of addresses, dates, email addresses, IM entries, phone
 * numbers, related names and URLs. Every string field starts as an empty string and every list as
 * an empty list, so a new instance has no null members except Image, Birthday and GInfo. Only
 * FirstName, MiddleName and LastName trim their input, and every other setter stores the value as
 * given, including null. The constructor sets the record entity name, and callers can overwrite it
 * later.
 */
namespace LormeMex.Parsers.Information
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class ContactEntity
    {
        /// <summary>
        /// Entity-name constants for the kinds of child entries; each shares its prefix with the
        /// record entity name set in the constructor.
        /// </summary>
        private const string DATE_ENTITY_NAME = "com.apple.contacts.Date";
        private const string EMAIL_ADDRESS_ENTITY_NAME = "com.apple.contacts.Email Address";
        private const string IM_ENTITY_NAME = "com.apple.contacts.IM";
        private const string PHONE_NUMBER_ENTITY_NAME = "com.apple.contacts.Phone Number";
        private const string RELATED_NAME_ENTITY_NAME = "com.apple.contacts.Related Name";
        private const string STREET_ADDRESS_ENTITY_NAME = "com.apple.contacts.Street Address";
        private const string URL_ENTITY_NAME = "com.apple.contacts.Url";
        /// <summary>
        /// Lists are created here so callers can Add to them without a null check. A list setter
        /// replaces the reference, so assigning null makes a later Add through the getter throw
        /// NullReferenceException.
        /// </summary>
        private List<ContactAddressEntity> _addressList = new List<ContactAddressEntity>();
        /// <summary>
        /// Null means no birthday is known; there is no default date.
        /// </summary>
        private DateTime? _birthday;
        private string _companyName = "";
        private List<ContactDateEntity> _dateList = new List<ContactDateEntity>();
        private string _department = "";
        private string _displayAsCompany = "";
        private List<ContactKeyValueEntity> _emailAddressList = new List<ContactKeyValueEntity>();
        private string _firstName = "";
        private string _firstNameYomi = "";
        /// <summary>
        /// Photo bytes stay null until set, and no format is checked here.
        /// </summary>
        private byte[] _image;
        private List<ContactIMEntity> _imList = new List<ContactIMEntity>();
        private string _jobTitle = "";
        private string _key = "";
        private string _lastName = "";
        private string _lastNameYomi = "";
        private string _middleName = "";
        private string _nickname = "";
        private string _notes = "";
        private List<ContactKeyValueEntity> _phoneNumberList = new List<ContactKeyValueEntity>();
        private string _recordEntityName = "";
        private List<ContactKeyValueEntity> _relatedNameList = new List<ContactKeyValueEntity>();
        /// <summary>
        /// Zero until assigned; nothing in this class gives it a value.
        /// </summary>
        private int _rowID;
        private string _suffix = "";
        private string _title = "";
        private List<ContactKeyValueEntity> _urlList = new List<ContactKeyValueEntity>();
        /// <summary>
        /// Public field rather than a property, left null until a caller assigns group details.
        /// </summary>
        public GroupInfo GInfo;

        /// <summary>
        /// Only the record entity name is set here; every other member keeps its field initialiser.
        /// </summary>
        public ContactEntity()
        {
            this.RecordEntityName = "com.apple.contacts.Contact";
        }

        /// <summary>
        /// Holds the street addresses; serializers and callers see the property under the name
        /// AddressLit.
        /// </summary>
        public List<ContactAddressEntity> AddressLit
        {
            get
            {
                return this._addressList;
            }
            set
            {
                this._addressList = value;
            }
        }

        public DateTime? Birthday
        {
            get
            {
                return this._birthday;
            }
            set
            {
                this._birthday = value;
            }
        }

        /// <summary>
        /// Only this property is marked XmlAttribute, so XmlSerializer writes CompanyName as an
        /// attribute of the contact element while the other properties become child elements.
        /// </summary>
        [XmlAttribute]
        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                this._companyName = value;
            }
        }

        public List<ContactDateEntity> DateList
        {
            get
            {
                return this._dateList;
            }
            set
            {
                this._dateList = value;
            }
        }

        public string Department
        {
            get
            {
                return this._department;
            }
            set
            {
                this._department = value;
            }
        }

        public string DisplayAsCompany
        {
            get
            {
                return this._displayAsCompany;
            }
            set
            {
                this._displayAsCompany = value;
            }
        }

        public List<ContactKeyValueEntity> EmailAddressList
        {
            get
            {
                return this._emailAddressList;
            }
            set
            {
                this._emailAddressList = value;
            }
        }

        /// <summary>
        /// The setter trims surrounding whitespace, so "  text " is stored as "text". Null skips
        /// the trim and is stored as null, because Trim would throw on it.
        /// </summary>
        public string FirstName
        {
            get
            {
                return this._firstName;
            }
            set
            {
                this._firstName = value;
                if (this._firstName != null)
                {
                    this._firstName = this._firstName.Trim();
                }
            }
        }

        /// <summary>
        /// Stored exactly as given, without the trimming that FirstName applies.
        /// </summary>
        public string FirstNameYomi
        {
            get
            {
                return this._firstNameYomi;
            }
            set
            {
                this._firstNameYomi = value;
            }
        }

        public byte[] Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
            }
        }

        public List<ContactIMEntity> IMList
        {
            get
            {
                return this._imList;
            }
            set
            {
                this._imList = value;
            }
        }

        public string JobTitle
        {
            get
            {
                return this._jobTitle;
            }
            set
            {
                this._jobTitle = value;
            }
        }

        /// <summary>
        /// Starts as an empty string; nothing here makes it unique or non-empty.
        /// </summary>
        public string Key
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;
            }
        }

        /// <summary>
        /// Trimmed like FirstName, and XmlSerializer also goes through this setter, so deserialized
        /// values are trimmed too.
        /// </summary>
        public string LastName
        {
            get
            {
                return this._lastName;
            }
            set
            {
                this._lastName = value;
                if (this._lastName != null)
                {
                    this._lastName = this._lastName.Trim();
                }
            }
        }

        public string LastNameYomi
        {
            get
            {
                return this._lastNameYomi;
            }
            set
            {
                this._lastNameYomi = value;
            }
        }

        /// <summary>
        /// Trimmed like FirstName, unlike Nickname, Suffix and the Yomi names, which are stored
        /// untrimmed.
        /// </summary>
        public string MiddleName
        {
            get
            {
                return this._middleName;
            }
            set
            {
                this._middleName = value;
                if (this._middleName != null)
                {
                    this._middleName = this._middleName.Trim();
                }
            }
        }

        public string Nickname
        {
            get
            {
                return this._nickname;
            }
            set
            {
                this._nickname = value;
            }
        }

        public string Notes
        {
            get
            {
                return this._notes;
            }
            set
            {
                this._notes = value;
            }
        }

        public List<ContactKeyValueEntity> PhoneNumberList
        {
            get
            {
                return this._phoneNumberList;
            }
            set
            {
                this._phoneNumberList = value;
            }
        }

        /// <summary>
        /// The constructor fills this with the contact entity name, and callers can replace it with
        /// any string.
        /// </summary>
        public string RecordEntityName
        {
            get
            {
                return this._recordEntityName;
            }
            set
            {
                this._recordEntityName = value;
            }
        }

        public List<ContactKeyValueEntity> RelatedNameList
        {
            get
            {
                return this._relatedNameList;
            }
            set
            {
                this._relatedNameList = value;
            }
        }

        public int RowID
        {
            get
            {
                return this._rowID;
            }
            set
            {
                this._rowID = value;
            }
        }

        public string Suffix
        {
            get
            {
                return this._suffix;
            }
            set
            {
                this._suffix = value;
            }
        }

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
            }
        }

        public List<ContactKeyValueEntity> UrlList
        {
            get
            {
                return this._urlList;
            }
            set
            {
                this._urlList = value;
            }
        }
    }
}
