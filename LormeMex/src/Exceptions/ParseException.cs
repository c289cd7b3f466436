/*
 * Exception for failures reading the device database; it wraps the inner exception and sets a
 * fixed user-facing category.
 */
namespace LormeMex.Exceptions
{
    using System;

    public class ParseException : BaseCalrivioTransLibException
    {
        public ParseException(Exception innerException, string msgId, params string[] msgParas) : base(innerException, msgId, msgParas)
        {
            base.Category = "Your iPod database could not be read";
        }
    }
}
