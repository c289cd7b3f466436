/*
 * Carries one message thread as a plain data holder: chat keys (ChatGuid, ChatIdentifier, RowId,
 * HandleId, HandleService), the contact's name parts and picture, the time of the last message, a
 * deletion flag for syncing and the list of MessageModel entries. Every property is a plain
 * get/set over a private field with no checks, so all defaults come from the field initializers.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// 聊天记录模型
    /// </summary>
    public class SMSChatModel
    {
        /// <summary>
        /// 聊天Guid
        /// </summary>
        public string ChatGuid
        {
            get { return _chatGuid; }
            set { _chatGuid = value; }
        }

        /// <summary>
        /// 聊天Identifier
        /// </summary>
        public string ChatIdentifier
        {
            get { return _chatIdentifier; }
            set { _chatIdentifier = value; }
        }

        /// <summary>
        /// 联系人图片uri
        /// </summary>
        public string ContactImageUri
        {
            get { return _contactImageUri; }
            set { _contactImageUri = value; }
        }

        /// <summary>
        /// 联系人全名
        /// </summary>
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        /// <summary>
        /// 联系人名字
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        /// <summary>
        /// 聊天HandleId
        /// </summary>
        public string HandleId
        {
            get { return _handleId; }
            set { _handleId = value; }
        }

        /// <summary>
        /// 聊天HandleService
        /// </summary>
        public string HandleService
        {
            get { return _handleService; }
            set { _handleService = value; }
        }

        /// <summary>
        /// 聊天图片数据
        /// </summary>
        public byte[] ImageBytes
        {
            // The setter stores the caller's array reference, so later changes to that array show
            // through this property.
            get { return _imageBytes; }
            set { _imageBytes = value; }
        }

        /// <summary>
        /// 同步是否删除
        /// </summary>
        public bool IsDeleteData
        {
            get { return _isDeleteData; }
            set { _isDeleteData = value; }
        }

        /// <summary>
        /// 最后一条消息得时间
        /// </summary>
        public long LastMsgDate
        {
            get { return _lastMsgDate; }
            set { _lastMsgDate = value; }
        }

        /// <summary>
        /// 联系人姓
        /// </summary>
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        /// <summary>
        /// 联系人中间名
        /// </summary>
        public string MiddName
        {
            get { return _middName; }
            set { _middName = value; }
        }

        /// <summary>
        /// 消息列表
        /// </summary>
        public List<MessageModel> MsgModelList
        {
            // Starts as an empty list so entries can be added directly, but the setter accepts any
            // value, including null.
            get { return _msgModelList; }
            set { _msgModelList = value; }
        }

        /// <summary>
        /// 聊天RowId
        /// </summary>
        public int RowId
        {
            get { return _rowId; }
            set { _rowId = value; }
        }

        #region 内部变量

        /// <summary>
        /// Most string fields start as empty strings; _chatIdentifier and _contactImageUri have no
        /// initializer and start as null, as does _imageBytes, so those need a null check before
        /// use.
        /// </summary>
        private string _chatGuid = "";
        private string _chatIdentifier;
        private string _contactImageUri;
        private string _contactName = "";
        private string _firstName = "";
        private string _handleId = "";
        private string _handleService = "";
        private byte[] _imageBytes;
        /// <summary>
        /// _isDeleteData and _lastMsgDate have no initializers, so they start as false and 0.
        /// </summary>
        private bool _isDeleteData;
        private long _lastMsgDate;
        private string _lastName = "";
        private string _middName = "";
        private List<MessageModel> _msgModelList = new List<MessageModel>();
        /// <summary>
        /// Stays -1 until a row id is assigned, which sets it apart from the 0 an int field would
        /// otherwise start with.
        /// </summary>
        private int _rowId = -1;

        #endregion
    }
}
