/*
 * Reports an unsupported-device error: the message id and parameters go to the base exception, and
 * Category is set to a fixed text.
 */
namespace LormeMex.Exceptions
{
    public class UnsupportedIPodException : BaseCalrivioTransLibException
    {
        public UnsupportedIPodException(string msgId, params string[] msgParas)
            : base(msgId, msgParas)
        {
            Category = "iPod not fully supported";
        }
    }
}
