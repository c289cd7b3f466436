/*
 * Ringtone lengths whose values equal the number in their names, 25 and 40; SecRest uses -1, a
 * value outside that range.
 */
namespace LormeMex.Converter.DeviceConfig
{
    public enum RingtoneSizeEnum
    {
        Sec25 = 25,
        Sec40 = 40,
        SecRest = -1
    }
}
