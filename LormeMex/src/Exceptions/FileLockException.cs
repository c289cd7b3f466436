/*
 * An exception that passes the key "Ex_FileLock" to its base and sets a fixed Category text.
 */
namespace LormeMex.Exceptions
{
    public class FileLockException : BaseCalrivioTransLibException
    {
        public FileLockException()
            : base("Ex_FileLock")
        {
            Category = "File could not be locked";
        }
    }
}
