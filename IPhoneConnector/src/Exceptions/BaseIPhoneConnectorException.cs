/*
 * Base exception that carries a message identifier and its format parameters rather than ready
 * message text. Both constructors set the same fixed category and store the id and parameters;
 * only the second also passes an inner exception, together with a fixed base message string. The
 * id and the parameter array stay settable after construction through their properties.
 */
using System;

namespace IPhoneConnector.Exceptions
{
    public class BaseIPhoneConnectorException : Exception
    {
        private string _category;
        private string _messageId;
        private string[] _msgParas;     

        /// <summary>
        /// The parameterless Exception constructor runs here, so Message holds the framework
        /// default text rather than the id.
        /// </summary>
        public BaseIPhoneConnectorException(string messageId, params string[] msgParas)
        {
            this._category = "IPhoneConnector Exception";
            this._messageId = messageId;
            this._msgParas = msgParas;
        }

        public BaseIPhoneConnectorException(
            Exception innerException,
            string messageId,
            params string[] msgParas)
            : base("BaseIPhoneConnectorException", innerException)
        {
            this._category = "IPhoneConnector Exception";
            this._messageId = messageId;
            this._msgParas = msgParas;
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
