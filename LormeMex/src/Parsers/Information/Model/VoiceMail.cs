/*
 * Plain data holder for one voicemail record. Each property reads and writes only its own backing
 * field, with no validation, conversion or link to any other property, so callers fill it field by
 * field and nothing checks that the values agree.
 */
using System;

namespace LormeMex.Parsers.Information.Model
{
    public class VoiceMail
    {
        /// <summary>
        /// The string fields start as empty strings, so an instance that was never filled returns
        /// "" rather than null. The setters do not guard against null, so a caller can still store
        /// null.
        /// </summary>
        private string _fileName = "";
        private string _filePath = "";
        private string _flags = "";
        private string _remoteUid = "";
        private string _sender = "";
        private string _token = "";
        private string _callbackNum = "";
        /// <summary>
        /// The date, duration, expiration and trashed-date values are kept as raw doubles. No unit
        /// or epoch is applied here, and each reads 0 until it is set.
        /// </summary>
        private double _date;
        private double _duration;
        private double _expiration;
        /// <summary>
        /// The size is a long, so values above the int range fit. It reads 0 until set.
        /// </summary>
        private long _fileSize;
        private double _trashedDate;

        public string CallbackNum
        {


            get
            {
                return _callbackNum;
            }
            set
            {
                _callbackNum = value;
            }
        }

        public double Date
        {


            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public double Duration
        {


            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
            }
        }

        public double Expiration
        {


            get
            {
                return _expiration;
            }
            set
            {
                _expiration = value;
            }
        }

        public string FileName
        {


            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        public string FilePath
        {


            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        public long FileSize
        {


            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }

        public string Flags
        {


            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }

        public string RemoteUid
        {


            get
            {
                return _remoteUid;
            }
            set
            {
                _remoteUid = value;
            }
        }

        public string Sender
        {


            get
            {
                return _sender;
            }
            set
            {
                _sender = value;
            }
        }

        public string Token
        {


            get
            {
                return _token;
            }
            set
            {
                _token = value;
            }
        }

        /// <summary>
        /// Zero is the default here, so this class does not tell a record that was never trashed
        /// apart from one whose stored value is 0.
        /// </summary>
        public double TrashedDate
        {


            get
            {
                return _trashedDate;
            }
            set
            {
                _trashedDate = value;
            }
        }
    }
}
