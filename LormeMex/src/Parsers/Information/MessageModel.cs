using System.Collections.Generic;

namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// One message of a chat, as sms.db holds it.
    /// </summary>
    public class MessageModel
    {
        public int RowId { get; set; }
        public string MsgText { get; set; }
        public string Subject { get; set; }
        public long MsgDate { get; set; }
        public long MsgReadDate { get; set; }
        public long MadridDateRead { get; set; }
        public long MadridDateDelivered { get; set; }
        public bool IsDelivered { get; set; }
        public bool IsFinished { get; set; }
        public bool IsAttachments { get; set; }
        public bool IsRead { get; set; }
        public bool IsSent { get; set; }
        public bool IsTextMedia { get; set; }
        public Dictionary<string, object> AttachmentInfoDic { get; set; }
        public List<AttachmentModel> AttachmentList { get; set; }
    }
}
