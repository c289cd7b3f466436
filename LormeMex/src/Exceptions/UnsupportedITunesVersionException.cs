/*
 * An exception that carries a CompatibilityType along with the message id and parameters it passes
 * to the base class. Both constructors set the same fixed Category text and store the
 * compatibility value, which is exposed read-only.
 */
using LormeMex.Parsers;
namespace LormeMex.Exceptions
{
    public class UnsupportedITunesVersionException
        :
        BaseCalrivioTransLibException
    {
        #region Constructors

        public UnsupportedITunesVersionException(string msgId, CompatibilityType compatibility)
            : base(msgId, new string[0])
        {
            this.Category = "iPod database not supported";
            this._compatibility = compatibility;
        }
        public UnsupportedITunesVersionException(string msgId, CompatibilityType compatibility, params string[] msgParas)
            : base(msgId, msgParas)
        {
            this.Category = "iPod database not supported";

            this._compatibility = compatibility;
        }
        #endregion

        #region Properties
        CompatibilityType _compatibility;
        public CompatibilityType Compatibility
        {
            get { return _compatibility; }
        }
        #endregion

    }
}
