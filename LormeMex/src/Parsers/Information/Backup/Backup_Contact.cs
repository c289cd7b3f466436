/*
 * Reads contacts from an SQLite contact database and, if available, a separate SQLite image
 * database, and builds a list of ContactEntity objects. QueryContacts is the entry point. It opens
 * the main connection inherited from SqliteBase and reads one entity per abperson row.
 * QueryAllValue then fills each contact's phone, email, address, date, IM, URL and related-name
 * lists from abmultivalue, resolving label indexes through abmultivaluelabel and address or IM
 * parts through abmultivalueentry. The main connection must still be open during that step. After
 * it closes, QueryImage opens the image database through ImageDataPath and attaches photos by
 * matching record_id to the contact's RowID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LormeMex.CommonEnum;
using LormeMex.Parsers.Information.Interface;
using VelraLixTools.SysLog;
using System.Data.SQLite;
namespace LormeMex.Parsers.Information.Backup
{
    public class Backup_Contact : SqliteBase, IBackupContact
    {
        /// <summary>
        /// Path of the image database file. It is only checked when QueryImage runs, so it must be
        /// set before QueryContacts is called for photos to load.
        /// </summary>
        private string _imageDataPath;
        /// <summary>
        /// Exposes the base class's dbPath field, which is the main contact database that OpenDBCon
        /// opens.
        /// </summary>
        public string databasePath
        {
            get { return this.dbPath; }
            set { this.dbPath = value; }
        }

        public string ImageDataPath
        {
            get { return this._imageDataPath; }
            set { this._imageDataPath = value; }
        }


        /// <summary>
        /// Second connection, used only for the image database and separate from the inherited
        /// dbConnection. OpenImageDBCon sets it, and CloseImageDBCon closes it inside QueryImage.
        /// </summary>
        private SQLiteConnection imagedbConnection;
        /// <summary>
        /// Label names in the row order returned from abmultivaluelabel. QueryAllValue refills it
        /// on each call and indexes into it with the 1-based label column of abmultivalue.
        /// </summary>
        private List<string> labelList;
        /// <summary>
        /// Looks for a table in the image database by substring, because the LIKE pattern wraps the
        /// name in '%'. Any table whose name contains tableName counts as a match, and
        /// ExecuteScalar returns non-null only when at least one row matches. Returns false without
        /// querying when no image connection is open.
        /// </summary>
        private Boolean CheckImageTableExist(string tableName)
        {
            Boolean result;

            if (this.imagedbConnection == null)
                return false;

            result = false;
            // The name is concatenated into the SQL text rather than bound as a parameter. Callers
            // pass only a fixed literal.
            StringBuilder queryTable = new StringBuilder("SELECT tbl_name FROM sqlite_master WHERE type='table' and tbl_name like '%");
            queryTable.Append(tableName);
            queryTable.Append("%'");

            SQLiteCommand cmd = new SQLiteCommand(queryTable.ToString(), this.imagedbConnection);
            try
            {
                if (cmd.ExecuteScalar() != null)
                {
                    result = true;
                }
            }
            finally
            {
                // The command is disposed in finally so it is released even when ExecuteScalar
                // throws. The exception still propagates to the caller.
                if (cmd != null)
                    cmd.Dispose();
            }

            return result;
        }
        /// <summary>
        /// 获取所有标签
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllLabel()
        {
            List<string> labelList = new List<string>();

            if (!this.CheckTableExist("abmultivaluelabel"))
                return labelList;

            string label = "";
            SQLiteCommand cmd = new SQLiteCommand("select * from abmultivaluelabel ", this.dbConnection);
            try
            {
                using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                {
                    if (var_Reader.HasRows)
                    {
                        while (var_Reader.Read())
                        {
                            label = var_Reader["value"] == null ? "Other" : var_Reader["value"].ToString();
                            // Strips the wrapper markers around built-in label names. For example
                            // "_$!<Home>!$_" becomes "Home", while a custom label without the
                            // markers passes through unchanged.
                            label = label.Replace("_$!<", "").Replace(">!$_", "");
                            labelList.Add(label);
                        }
                    }
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return labelList;
        }
        /// <summary>
        /// 查询联系人地址详细
        /// </summary>
        /// <param name="entity"></param>
        private void QueryAddressDetail(ContactAddressEntity entity)
        {
            if (entity == null || !this.CheckTableExist("abmultivalueentry"))
                return;
            SQLiteCommand cmd = new SQLiteCommand("select key,value from abmultivalueentry where parent_id=@parentId", this.dbConnection);
            cmd.Parameters.AddWithValue("@parentId", entity.UID);
            try
            {
                using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                {
                    if (var_Reader.HasRows)
                    {
                        while (var_Reader.Read())
                        {
                            int key = var_Reader["key"] == null ? 0 : Convert.ToInt32(var_Reader["key"]);
                            string value = var_Reader["value"] == null ? "" : var_Reader["value"].ToString();
                            // Keys without a case here are ignored and leave the matching field
                            // unset. If two rows share a key, the later row overwrites the earlier
                            // value.
                            switch (key)
                            {
                                case 1:
                                    entity.Country = value;
                                    break;
                                case 2:
                                    entity.Street = value;
                                    break;
                                case 3:
                                    entity.PostalCode = value;
                                    break;
                                case 4:
                                    entity.City = value;
                                    break;
                                case 5:
                                    entity.State = value;
                                    break;
                                case 9:
                                    entity.CountryCode = value;
                                    break;
                            }

                        }
                    }
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }
        /// <summary>
        /// 查询其他详细信息
        /// </summary>
        /// <param name="modelList"></param>
        private void QueryAllValue(List<ContactEntity> modelList)
        {
            if (modelList == null || modelList.Count <= 0)
                return;

            //标签
            labelList = this.GetAllLabel();
            int rowID = 0;
            foreach (ContactEntity var_OneEntity in modelList)
            {
                rowID = var_OneEntity.RowID;
                // RowID is an int, so formatting it into the SQL text only ever inserts digits.
                SQLiteCommand cmd = new SQLiteCommand(string.Format("select uid, property,identifier,label,value from abmultivalue where record_id={0}", rowID), this.dbConnection);
                try
                {
                    using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                    {
                        if (var_Reader.HasRows)
                        {
                            while (var_Reader.Read())
                            {
                                string uid = var_Reader["uid"] == null ? "" : var_Reader["uid"].ToString();
                                // Defaults to "Other" when the label column is empty or its index
                                // falls outside labelList. For example, label 3 with five loaded
                                // labels gives labelList[2], while label 0 or 6 keeps "Other".
                                string label = "Other";
                                if (var_Reader["label"] != null && !string.IsNullOrEmpty(var_Reader["label"].ToString()))//索引
                                {
                                    int row = Convert.ToInt32(var_Reader["label"].ToString());//得到具体值 
                                    if (labelList != null && row > 0 && row <= labelList.Count)
                                        label = labelList[row - 1];//得到标签 
                                }

                                string strValue = var_Reader["value"] == null ? "" : var_Reader["value"].ToString();
                                int property = var_Reader["property"] == null ? 0 : Convert.ToInt32(var_Reader["property"]);
                                // The property code selects the target list. Property 5 (address)
                                // and 13 (IM) also trigger a follow-up query on abmultivalueentry
                                // using the row's uid. Every code without its own case falls to
                                // default and is added to the phone list.
                                switch (property)
                                {
                                    //电话
                                    case 3:
                                        ContactKeyValueEntity phoneEntity = new ContactKeyValueEntity
                                        {
                                            Type = label,
                                            Value = strValue,
                                            ContactKey = rowID.ToString(),
                                            Label = label,
                                            RecordEntityName = "com.apple.contacts.PhoneNumber",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_PhoneNumber
                                        };
                                        var_OneEntity.PhoneNumberList.Add(phoneEntity);
                                        break;
                                    //邮件地址
                                    case 4:
                                        ContactKeyValueEntity emailEntity = new ContactKeyValueEntity
                                        {
                                            Type = label,
                                            Value = strValue,
                                            ContactKey = rowID.ToString(),
                                            Label = label,
                                            RecordEntityName = "com.apple.contacts.EmailAddressNumber",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_EmailAddressNumber
                                        };
                                        var_OneEntity.EmailAddressList.Add(emailEntity);
                                        break;
                                    //地址
                                    case 5:
                                        // The address entity has no Value. Its content comes from
                                        // QueryAddressDetail, which must run before the entity is
                                        // added so that the parts are filled from this row's uid.
                                        ContactAddressEntity addEntity = new ContactAddressEntity
                                        {
                                            UID = uid,
                                            Type = label,
                                            Label = label,
                                            ContactKey = var_OneEntity.RowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.StreetAddress",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_StreetAddress
                                        };
                                        QueryAddressDetail(addEntity);
                                        var_OneEntity.AddressLit.Add(addEntity);
                                        break;
                                    //日期
                                    case 12:
                                        ContactDateEntity dateEntity = new ContactDateEntity
                                        {
                                            Type = label,
                                            Label = label,
                                            ContactKey = var_OneEntity.RowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.Date",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_Date
                                        };
                                        // The date is converted only for non-DBNull values and is
                                        // read as a double offset handed to
                                        // GetDateTimeFromTimeStamp2001. For a DBNull value the
                                        // entity is still added, with Value left unset.
                                        if (var_Reader["value"] != DBNull.Value)
                                        {
                                            Double timestamp2001 = Convert.ToDouble(var_Reader["value"]);
                                            dateEntity.Value = this.GetDateTimeFromTimeStamp2001(timestamp2001);
                                        }
                                        var_OneEntity.DateList.Add(dateEntity);
                                        break;
                                    //网络即时聊天
                                    case 13:
                                        ContactIMEntity imEntity = new ContactIMEntity
                                        {
                                            UID = uid,
                                            Type = label,
                                            Label = label,
                                            ContactKey = var_OneEntity.RowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.IM",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_IM
                                        };
                                        // Fills User and Service from abmultivalueentry using the
                                        // uid taken from this abmultivalue row.
                                        QueryIMService(imEntity);
                                        var_OneEntity.IMList.Add(imEntity);
                                        break;
                                    //URL
                                    case 22:
                                        ContactKeyValueEntity urlEntity = new ContactKeyValueEntity
                                        {
                                            Type = label,
                                            Value = strValue,
                                            Label = label,
                                            ContactKey = rowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.URL",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_URL
                                        };
                                        var_OneEntity.UrlList.Add(urlEntity);
                                        break;
                                    //RelatedNames
                                    case 23:
                                        ContactKeyValueEntity relatedNameEntity = new ContactKeyValueEntity
                                        {
                                            Type = label,
                                            Value = strValue,
                                            Label = label,
                                            ContactKey = rowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.RelatedName",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_RelatedName
                                        };
                                        var_OneEntity.RelatedNameList.Add(relatedNameEntity);
                                        break;
                                    default:
                                        ContactKeyValueEntity var_OtherOne = new ContactKeyValueEntity
                                        {
                                            Type = label,
                                            Value = strValue,
                                            Label = label,
                                            ContactKey = rowID.ToString(),
                                            RecordEntityName = "com.apple.contacts.PhoneNumber",
                                            ContactCategory = ContactInfoCategoryEnum.Contact_PhoneNumber
                                        };
                                        var_OneEntity.PhoneNumberList.Add(var_OtherOne);
                                        break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Each contact's command is disposed before the next contact's command is
                    // created, so only one command is alive at a time.
                    if (cmd != null)
                        cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the main database cannot be opened, when ABPerson
        /// is absent, or when it has no rows. Images are attempted only when at least one contact
        /// was read. The summary log line is written on every path.
        /// </summary>
        public List<ContactEntity> QueryContacts()
        {
            List<ContactEntity> result = null;

            if (this.OpenDBCon())
            {
                if (this.CheckTableExist("ABPerson"))
                {
                    // The existence check uses "ABPerson" while the query uses "abperson". This
                    // works because SQLite table names are case-insensitive.
                    string query = "select rowid,displayname,first,last,middle,nickname,organization,department,jobtitle,note,birthday from abperson";
                    SQLiteCommand cmd = new SQLiteCommand(query, this.dbConnection);
                    try
                    {
                        using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                        {
                            if (var_Reader.HasRows)
                            {
                                // The list is created only once the reader reports rows, which is
                                // why result stays null for an empty table.
                                result = new List<ContactEntity>();
                                while (var_Reader.Read())
                                {
                                    ContactEntity entity = new ContactEntity()
                                    {
                                        RowID = var_Reader["rowid"] == null ? 0 : Convert.ToInt32(var_Reader["rowid"]),
                                        DisplayAsCompany = var_Reader["displayname"] == null ? "" : var_Reader["displayname"].ToString(),
                                        FirstName = var_Reader["first"] == null ? "" : var_Reader["first"].ToString(),
                                        MiddleName = var_Reader["middle"] == null ? "" : var_Reader["middle"].ToString(),
                                        LastName = var_Reader["last"] == null ? "" : var_Reader["last"].ToString(),
                                        Nickname = var_Reader["nickname"] == null ? "" : var_Reader["nickname"].ToString(),
                                        CompanyName = var_Reader["organization"] == null ? "" : var_Reader["organization"].ToString(),
                                        Department = var_Reader["department"] == null ? "" : var_Reader["department"].ToString(),
                                        JobTitle = var_Reader["jobtitle"] == null ? "" : var_Reader["jobtitle"].ToString(),
                                        Notes = var_Reader["note"] == null ? "" : var_Reader["note"].ToString(),
                                    };
                                    // Birthday stays null when the column is empty. Otherwise the
                                    // value is read as a double and passed to
                                    // GetDateTimeFromTimeStamp2001, the same conversion used for
                                    // date entries.
                                    if (var_Reader["birthday"] != null && !string.IsNullOrEmpty(var_Reader["birthday"].ToString()))
                                    {
                                        Double timestamp2001 = Convert.ToDouble(var_Reader["birthday"]);
                                        entity.Birthday = (DateTime?)this.GetDateTimeFromTimeStamp2001(timestamp2001);
                                    }
                                    result.Add(entity);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }
                }
                // The detail lookups run before CloseDBCon because QueryAllValue and its helpers
                // all use the inherited dbConnection.
                if (result != null && result.Count > 0)
                    this.QueryAllValue(result);
                this.CloseDBCon();
            }

            // Runs after the main connection is closed. It uses its own connection, so only one
            // database is open at a time.
            if (result != null && result.Count > 0)
                this.QueryImage(result);
            LogMessager.WriteInfo("---------Query Contact Datas End----------");
            return result;
        }
        /// <summary>
        /// 关闭图片数据库连接
        /// </summary>
        private void CloseImageDBCon()
        {
            if (this.imagedbConnection != null)
            {
                this.imagedbConnection.Close();
                this.imagedbConnection.Dispose();
            }
        }

        /// <summary>
        /// 打开图片数据库连接
        /// </summary>
        /// <returns></returns>
        private Boolean OpenImageDBCon()
        {
            if (string.IsNullOrEmpty(this.ImageDataPath))
                return false;

            if (!File.Exists(this.ImageDataPath))
                return false;

            try
            {
                // "Version=3" selects the SQLite 3 file format in the System.Data.SQLite
                // connection string.
                this.imagedbConnection = new SQLiteConnection("Data Source=" + this.ImageDataPath + ";Version=3;");
                this.imagedbConnection.Open();
                return true;
            }
            catch
            {
                this.imagedbConnection.Dispose();
                this.imagedbConnection = null;
                return false;
            }
        }
        /// <summary>
        /// 查询头像图片
        /// </summary>
        /// <param name="contactList"></param>
        private void QueryImage(List<ContactEntity> contactList)
        {
            if (contactList == null || contactList.Count() <= 0)
                return;
            Dictionary<string, byte[]> imageDictionary = new Dictionary<string, byte[]>();
            if (this.OpenImageDBCon())
            {
                if (this.CheckImageTableExist("abfullsizeimage"))
                {
                    string query = "select record_id, data from abfullsizeimage";
                    SQLiteCommand cmd = new SQLiteCommand(query, this.imagedbConnection);
                    try
                    {
                        using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                        {
                            if (var_Reader.HasRows)
                            {
                                while (var_Reader.Read())
                                {
                                    // Unlike the main-database readers, this reader compares
                                    // against DBNull.Value. That lets a NULL record_id or NULL
                                    // data be skipped rather than turned into text or cast to a
                                    // byte array.
                                    string record_id = var_Reader["record_id"] == DBNull.Value ? "" : var_Reader["record_id"].ToString();
                                    Byte[] image = var_Reader["data"] == DBNull.Value ? null : (Byte[])var_Reader["data"];
                                    // Rows with an empty key or no data are skipped. For duplicate
                                    // record_ids only the first row read is kept, so Add never
                                    // throws on a repeated key.
                                    if (!string.IsNullOrEmpty(record_id) && image != null && !imageDictionary.ContainsKey(record_id))
                                    {
                                        imageDictionary.Add(record_id, image);
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }
                }
                // Closed inside the success branch only. When opening fails there is nothing to
                // close and the dictionary stays empty.
                this.CloseImageDBCon();
            }

            if (imageDictionary != null && imageDictionary.Count > 0)
            {
                foreach (ContactEntity var_Oneentity in contactList)
                {
                    if (imageDictionary.ContainsKey(var_Oneentity.RowID.ToString()))
                    {
                        var_Oneentity.Image = imageDictionary[var_Oneentity.RowID.ToString()];
                    }
                }
            }
        }

        /// <summary>
        /// 查询服务
        /// </summary>
        /// <param name="entity"></param>
        private void QueryIMService(ContactIMEntity entity)
        {
            if (entity == null || !this.CheckTableExist("abmultivalueentry"))
                return;
            SQLiteCommand cmd = new SQLiteCommand("select key,value from abmultivalueentry where parent_id=@parentId", this.dbConnection);
            cmd.Parameters.AddWithValue("@parentId", entity.UID);
            try
            {
                using (SQLiteDataReader var_Reader = cmd.ExecuteReader())
                {
                    if (var_Reader.HasRows)
                    {
                        while (var_Reader.Read())
                        {
                            int key = var_Reader["key"] == null ? 0 : Convert.ToInt32(var_Reader["key"]);
                            string value = var_Reader["value"] == null ? "" : var_Reader["value"].ToString();
                            //用户
                            if (key == 6)
                            {
                                entity.User = value;
                            }
                            //服务
                            else
                            {
                                entity.Service = value;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }
    }
}
