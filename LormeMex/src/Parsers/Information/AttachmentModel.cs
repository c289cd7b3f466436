/*
 * Carries one attachment's details as settable properties with no logic of its own. AttachmentType
 * defaults to File, AttGUID and CreateDateText to empty strings, while FileName, MimeType, UtiName
 * and AttachDetailList stay null until they are assigned. Numeric fields start at zero and flags
 * start false.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.Information
{
    public class AttachmentModel
    {
        // Fields
        private List<AttachDetailModel> _attachDetailList;
        /// <summary>
        /// Defaults to File, so an attachment whose type is never set reads as a file.
        /// </summary>
        private AttachmentType _attachmentType = LormeMex.Parsers.Information.AttachmentType.File;
        private string _attGUID = "";
        private Int64 _createDate;
        private string _createDateText = "";
        private string _fileName;
        private bool _isFile;
        private bool _isFromBackup;
        private bool _isOutgoing;
        private string _mimeType;
        private Int32 _msgID;
        private Int32 _rowID;
        private Int64 _startDate;
        private Int32 _transferState;
        private string _utiName;

        // Properties
        public List<AttachDetailModel> AttachDetailList
        {
            // Returns the stored list itself, which is null until a list is assigned, because the
            // field has no initializer.
            get { return  _attachDetailList; }
            set { _attachDetailList = value; }
        }

        public AttachmentType AttachmentType
        {
            get { return  _attachmentType; }
            set { _attachmentType = value; }
        }

        public string AttGUID
        {
            get { return  _attGUID; }
            set { _attGUID = value; }
        }

        public Int64 CreateDate
        {
            // CreateDate and CreateDateText are stored independently; setting one does not update
            // the other.
            get { return  _createDate; }
            set { _createDate = value; }
        }

        public string CreateDateText
        {
            get { return  _createDateText; }
            set { _createDateText = value; }
        }

        public string FileName
        {
            get { return  _fileName; }
            set { _fileName = value; }
        }

        public Boolean IsFile
        {
            // Nothing here keeps IsFile consistent with AttachmentType; each holds whatever was
            // last assigned.
            get { return  _isFile; }
            set { _isFile = value; }
        }

        public Boolean IsFromBackup
        {
            get { return  _isFromBackup; }
            set { _isFromBackup = value; }
        }

        public Boolean IsOutgoing
        {
            get { return  _isOutgoing; }
            set { _isOutgoing = value; }
        }

        public string MimeType
        {
            get { return  _mimeType; }
            set { _mimeType = value; }
        }

        public Int32 MsgID
        {
            get { return  _msgID; }
            set { _msgID = value; }
        }

        public Int32 RowID
        {
            get { return  _rowID; }
            set { _rowID = value; }
        }

        public Int64 StartDate
        {
            // StartDate is kept as the raw Int64 it was given, with no conversion.
            get { return  _startDate; }
            set { _startDate = value; }
        }

        public Int32 TransferState
        {
            // TransferState holds whatever integer the caller supplies; this class applies no
            // range check.
            get { return  _transferState; }
            set { _transferState = value; }
        }

        public string UtiName
        {
            get { return  _utiName; }
            set { _utiName = value; }
        }
    }
}
