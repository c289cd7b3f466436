namespace LormeMex.Exceptions
{
    /// <summary>
    /// msgId and msgParas go to the base exception, which carries the message id and its
    /// parameters.
    /// </summary>
    public class UnsupportedArtworkFormatException : BaseCalrivioTransLibException
    {
        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedArtworkFormatException"/> class.
        /// </summary>
        /// <param name="msgId">The msg id.</param>
        /// <param name="msgParas">The MSG paras.</param>
        public UnsupportedArtworkFormatException(string msgId, params string[] msgParas) : base(msgId, msgParas)
        {
            // The category is fixed text, shared by every instance whatever the msgId.
            Category = "Unsupported Artwork format.";
        }

        #endregion
    }
}
