/*
 * Note record whose constructor sets a random key of the form Note/n, creation and modification
 * times equal to the current UTC time cut to whole seconds, an HTML content type, a fixed author
 * and a fixed record entity name. Content and Subject stay null until set. The DateTime pair and
 * the double CreatedDate and ModifiedDate are separate fields. The constructor sets only the
 * DateTime pair, so both doubles start at zero. Every setter stores its value unchanged.
 */
namespace LormeMex.Parsers.Information.Model
{
    using System;
    using System.Security.Cryptography;

    public class Note
    {
        private string _author;
        private string _content;
        private string _contentType;
        private double _createdDate;
        private DateTime _dateCreated;
        private DateTime _dateModified;
        private double _modifiedDate;
        private string _noteKey;
        private string _recordEntityName;
        private string _subject;

        public Note()
        {
            // Draws four random bytes and reads them as an Int32 until the result is positive, so
            // the number lies between 1 and Int32.MaxValue. A draw of zero or a negative value,
            // such as bytes FF FF FF FF giving -1, starts another round.
            int databaseId = 0;
            while (databaseId <= 0)
            {
                RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
                byte[] data = new byte[4];
                provider.GetBytes(data);
                databaseId = BitConverter.ToInt32(data, 0);
            }
            // A draw of 42 gives the key Note/42.
            string str = string.Format("Note/{0}", databaseId);
            this.NoteKey = str;
            // Formatting UtcNow to seconds and parsing it back drops the fractional second, and
            // the parsed value has DateTimeKind Unspecified rather than Utc. Both dates get this
            // one value, so they start equal.
            DateTime time = Convert.ToDateTime(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            this.DateCreated = time;
            this.DateModified = time;
            this.RecordEntityName = "com.apple.notes.Note";
            this.ContentType = "text/html";
            this.Author = "calriVio";
        }

        public string Author
        {
            get
            {
                return this._author;
            }
            set
            {
                this._author = value;
            }
        }

        public string Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        public string ContentType
        {
            get
            {
                return this._contentType;
            }
            set
            {
                this._contentType = value;
            }
        }

        /// <summary>
        /// Not derived from DateCreated and not set by the constructor, so it stays 0 unless
        /// assigned; ModifiedDate behaves the same way.
        /// </summary>
        public double CreatedDate
        {
            get
            {
                return this._createdDate;
            }
            set
            {
                this._createdDate = value;
            }
        }

        public DateTime DateCreated
        {
            get
            {
                return this._dateCreated;
            }
            set
            {
                this._dateCreated = value;
            }
        }

        public DateTime DateModified
        {
            get
            {
                return this._dateModified;
            }
            set
            {
                this._dateModified = value;
            }
        }

        public double ModifiedDate
        {
            get
            {
                return this._modifiedDate;
            }
            set
            {
                this._modifiedDate = value;
            }
        }

        public string NoteKey
        {
            get
            {
                return this._noteKey;
            }
            set
            {
                this._noteKey = value;
            }
        }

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

        public string Subject
        {
            get
            {
                return this._subject;
            }
            set
            {
                this._subject = value;
            }
        }
    }
}
