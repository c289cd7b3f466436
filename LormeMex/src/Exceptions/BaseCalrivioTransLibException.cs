/*
 * Carries a message ID, its parameter strings and a category label instead of a finished message.
 * Both constructors set a default category, which subclasses replace through the setter after the
 * base constructor runs.
 */
using System;

namespace LormeMex.Exceptions
{
    public class BaseCalrivioTransLibException : Exception
    {
        #region Class Members
        private string _category;
        private string _messageId;
        private string[] _msgParas;
        #endregion

        public BaseCalrivioTransLibException(string messageId, params string[] msgParas)
        {
            this._category = "LormeMex Exception";
            this._messageId = messageId;
            this._msgParas = msgParas;
        }

        /// <summary>
        /// Message becomes fixed type-name text and is not built from messageId, so readers must
        /// use MessageId and MsgParas for details.
        /// </summary>
        public BaseCalrivioTransLibException(Exception innerException, string messageId, params string[] msgParas)
            : base("BaseCalrivioTransLibException", innerException)
        {
            this._category = "LormeMex Exception";
            this._messageId = messageId;
            this._msgParas = msgParas;
        }

        public string Category
        {
            get
            {
                return this._category;
            }
            set
            {
                this._category = value;
            }
        }

        public string MessageId
        {
            get
            {
                return this._messageId;
            }
            set
            {
                this._messageId = value;
            }
        }

        /// <summary>
        /// Empty array when no parameters are passed, but null if the caller passes an explicit
        /// null for the params argument.
        /// </summary>
        public string[] MsgParas
        {
            get
            {
                return this._msgParas;
            }
            set
            {
                this._msgParas = value;
            }
        }
    }
}
