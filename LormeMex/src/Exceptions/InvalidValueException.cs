/*
 * Exception for invalid values: it passes a message id with no arguments and sets a fixed
 * category.
 */
namespace LormeMex.Exceptions
{
	public class InvalidValueException : BaseCalrivioTransLibException
	{
		public InvalidValueException(string msgId) : base(msgId, new string[0])
		{
			this.Category = "Invalid Value Specified";
		}
	}
}
