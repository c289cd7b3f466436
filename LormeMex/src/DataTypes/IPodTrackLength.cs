namespace LormeMex.DataTypes
{
    /// <summary>
    /// A track's length in milliseconds.
    /// </summary>
    public class IPodTrackLength
    {
        public IPodTrackLength(uint milliSeconds)
        {
            MilliSeconds = milliSeconds;
        }

        public uint MilliSeconds { get; private set; }
    }
}
