
namespace LormeMex.Exceptions
{
    /// <summary>
    /// Class DeviceQueryException.
    /// </summary>
    public class DeviceQueryException : BaseCalrivioTransLibException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceQueryException"/> class.
        /// </summary>
        public DeviceQueryException()
            : base("Ex_DeviceQuery", new string[0])
        {
            // The message uses resource key Ex_DeviceQuery with no format arguments. Category is
            // fixed English text.
            Category = "Calrivio Transfer requires administrator rights.";
        }
    }
}
