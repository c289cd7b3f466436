/*
 * An exception whose only constructor supplies a fixed message about failing to listen for iPhone
 * connections.
 */
using System;

namespace IPhoneConnector
{
    public class IPhoneNotificationException : Exception
    {
        public IPhoneNotificationException()
            : base("Couldn't listen for iPhone connections. Please check that the Apple Mobile Device service is installed and running.")
        { }
    }
}
