/*
 * Exception that passes the fixed message id Message_Ex_NeedInputPasscode, with no parameters, to
 * its base.
 */
namespace IPhoneConnector.Exceptions
{
    public class IPhoneNeedInputPasscodeException : BaseIPhoneConnectorException
    {
        public IPhoneNeedInputPasscodeException()
            : base("Message_Ex_NeedInputPasscode")
        {
        }
    }
}
