/*
 * Plain data record summarising one registered device, filled from the device pool by
 * CIPodManager.GetIPodEntities.
 */
namespace LormeMex.CPod
{
    public class CIPodEntity
    {
        public string DeviceName;
        public string Indetify;
        public bool IsIosDevice;
        public bool IsMusicDBReady;
        public bool IsUIShow;
        public bool IsWifiConnection;
        public string SerialNumber;
    }
}
