/*
 * Holds one connection's type (-1 until set), device info and an untyped object.
 */
namespace LormeMex
{
    public class ConnDeviceCache
    {

        public int ConnType = -1;
        public LormeMex.CPod.DeviceBaseInfo BaseInfo = null;
        public object fsObject = null;
    }

}
