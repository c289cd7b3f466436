/*
 * Exception for a duplicate track: it sets a fixed user-facing category and keeps the Track
 * already present, readable through ExistingTrack.
 */
namespace LormeMex.Exceptions
{
    using LormeMex.Parsers.iTunesDB;

    public class TrackAlreadyExistsException : BaseCalrivioTransLibException
    {
        private Track _existingTrack;

        public TrackAlreadyExistsException(string messageId, Track existingTrack, params string[] msgParas) : base(messageId, msgParas)
        {
            base.Category = "This track already exists on your iPod";
            this._existingTrack = existingTrack;
        }

        /// <summary>
        /// May be null, since the constructor stores whatever it is given without a check.
        /// </summary>
        public Track ExistingTrack
        {
            get
            {
                return this._existingTrack;
            }
        }
    }
}
