/*
 * Signals a failed hash generation, replacing the base default category while passing message ID
 * and parameters through unchanged.
 */
namespace LormeMex.Exceptions
{
    public class HashGenerationException : BaseCalrivioTransLibException
    {
        #region Constructors
    	public HashGenerationException(string msgID, params string[] msgParas) : base(msgID, msgParas)
    	{
    		this.Category = "iPod database hash generation failed";
    	}
        #endregion Constructors

    }

}
