/*
 * Transfer directions numbered 0 to 3, with Unknown as the default.
 */
namespace LormeMex.Transfer.MediaTrans
{
    public enum TransTypeEnum
    {
        Unknown = 0,
        Import = 1,
        Export = 2,
        ToDevice = 3
    }
}
