/*
 * Device models numbered 0 to 4; unknown is 0 and therefore the default.
 */
namespace LormeMex.IPodDevice.FileSystems
{
    public enum DeviceTypeEnum
    {
        unknown,
        iPhone,
        iPodTouch,
        iPod,
        iPad
    }
}
