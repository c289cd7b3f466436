namespace LormeMex.Exceptions
{
    /// <summary>
    /// The drive given is not a device, or its device files are damaged.
    /// </summary>
    public class InvalidIPodDriveException : BaseCalrivioTransLibException
    {
        public InvalidIPodDriveException(string messageId, string[] args) : base(messageId, args)
        {
        }
    }
}
