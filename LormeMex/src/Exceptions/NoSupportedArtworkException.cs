namespace LormeMex.Exceptions
{
    /// <summary>
    /// Thrown if an album art format is not supported
    /// for a given device.
    /// </summary>
    public class NoSupportedArtworkException : BaseCalrivioTransLibException
    {
        public NoSupportedArtworkException(string msgId)
            : base(msgId)
            {
                // Category gives this error its heading; msgId goes to the base unchanged.
                Category = "Album art could not be added";
            }
    }
}
