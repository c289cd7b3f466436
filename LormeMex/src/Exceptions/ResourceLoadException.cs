/*
 * Defines an exception for resource loading failures that passes a message ID and its parameters
 * to the base class and always sets Category to one fixed text.
 */
namespace LormeMex.Exceptions
{
    public class ResourceLoadException : BaseCalrivioTransLibException
    {
        public ResourceLoadException(string msgID, params string[] msgParas)
            : base(msgID, msgParas)
        {
            Category = "Not support itunes version";
        }
    }
}
