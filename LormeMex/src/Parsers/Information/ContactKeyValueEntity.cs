/*
 * Holds one contact detail as mutable string fields plus a category. Every string starts empty
 * rather than null, and the single-argument constructor sets only RecordEntityName.
 */
using System;
using LormeMex.CommonEnum;

namespace LormeMex.Parsers.Information
{
	public class ContactKeyValueEntity
	{
		
		/// <summary>
		/// Stays at the enum's default value until ContactCategory is assigned.
		/// </summary>
		private ContactInfoCategoryEnum _contactCategory;
		/// <summary>
		/// The empty defaults mean unset fields read as empty strings, though any setter can still
		/// store null.
		/// </summary>
		private string _contactKey 	= "";
		private string _key 		= "";
		private string _type 		= "";
		private string _label 		= "";
		private string _value 		= "";
		private string _recordEntityName = "";
		
		public ContactKeyValueEntity ()
		{
		}

		public ContactKeyValueEntity (string recordName)
		{
			RecordEntityName = recordName;
		}

		public ContactInfoCategoryEnum ContactCategory {
			get{return _contactCategory;}set{_contactCategory=value;}
		}

		public string ContactKey {
			get {return _contactKey;}set{_contactKey=value;}
		}
		public string Key {
			get {return _key;}set{_key=value;}
		}
		
		public string Label {
			get {return _label;}set{_label=value;}
		}
		
		public string RecordEntityName{
			get{return _recordEntityName;}set{_recordEntityName=value;}
		}
		
		public string Type {
			get {return _type;}set{_type=value;}
		}
		
		public string Value {
			get {return _value;}set{_value=value;}
		}
	}
}
