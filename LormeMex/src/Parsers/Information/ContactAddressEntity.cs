/*
 * Holds one contact's street address as a flat set of settable properties, with no validation or
 * behaviour beyond storage. Every string field starts as an empty string rather than null. The
 * category starts as street address, and the constructor fills in a fixed record entity name.
 * Callers can overwrite any value afterwards, including setting strings to null, since the setters
 * do not guard their input.
 */
using LormeMex.CommonEnum;

namespace LormeMex.Parsers.Information
{
    public class ContactAddressEntity
    {
        #region Private Properties

        /// <summary>
        /// These empty-string initialisers let readers use the text fields without null checks
        /// until a caller explicitly assigns null.
        /// </summary>
        private string _city = "";
        /// <summary>
        /// Defaults to the street-address category, so a new instance describes a street address
        /// unless the caller changes it.
        /// </summary>
        private ContactInfoCategoryEnum _contactCategory = ContactInfoCategoryEnum.Contact_StreetAddress;
        private string _contactKey = "";
        private string _country = "";
        private string _countryCode = "";
        private string _key = "";
        private string _label = "";
        private string _postalCode = "";
        private string _recordEntityName = "";
        private string _state = "";
        private string _street = "";
        private string _type = "";
        private string _uID = "";

        #endregion

        /// <summary>
        /// Sets the record entity name through the property; it is the only string with a non-empty
        /// starting value, and it can still be replaced later.
        /// </summary>
        public ContactAddressEntity()
        {
            RecordEntityName = "com.apple.contacts.Street Address";
        }

        #region Public Properties

        public string City
        {
            get { return _city; }
            set { _city = value; }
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

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        public string CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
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

        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        public string RecordEntityName
        {
            get { return _recordEntityName; }
            set { _recordEntityName = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Street
        {
            get { return _street; }
            set { _street = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string UID
        {
            get { return _uID; }
            set { _uID = value; }
        }

        #endregion
    }
}
