/*
 * Names the two connection kinds, wired and wireless; WiredConn is 0, so an unset value reads as
 * wired.
 */
namespace LormeMex.CPod
{
    public enum ConnectType
    {
        WiredConn,
        WirelessConn
    }
}
