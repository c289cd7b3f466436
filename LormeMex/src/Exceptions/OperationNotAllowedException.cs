namespace LormeMex.Exceptions
{
    /// <summary>
    /// The device does not allow the operation (for example a media kind it does not take).
    /// </summary>
    public class OperationNotAllowedException : BaseCalrivioTransLibException
    {
        public OperationNotAllowedException(string messageId, params string[] msgParas) : base(messageId, msgParas)
        {
        }
    }
}
