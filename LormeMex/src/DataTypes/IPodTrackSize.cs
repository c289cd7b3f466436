namespace LormeMex.DataTypes
{
    /// <summary>
    /// A track's file size in bytes.
    /// </summary>
    public class IPodTrackSize
    {
        public IPodTrackSize(uint bytes)
        {
            ByteCount = bytes;
        }

        public uint ByteCount { get; private set; }
    }
}
