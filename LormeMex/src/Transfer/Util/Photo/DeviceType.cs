/*
 * Device kinds with iPad at 0, a different order from DeviceTypeEnum, so a value cannot be cast
 * between the two.
 */
namespace LormeMex.Transfer.Util.Photo
{
    public enum DeviceType
    {
        iPad,
        iPhone,
        iPod,
    }
}
