/*
 * Compatibility results with Unknown first at 0, so a default value reads as Unknown rather than
 * Compatible.
 */
namespace LormeMex.Parsers
{
    /// <summary>
    /// 兼容行
    /// </summary>
    public enum CompatibilityType
    {
        Unknown,
        Compatible,
        NotWritable,
        SourceDoesntMatchOutput,
        UnsupportedNewDeviceOrFirmware
    }
}
