using System;
using LormeMex;
using LormeMex.CPod;
using LormeMex.Entity;

namespace Example
{
    /// <summary>
    /// Lists the connected devices: each one's name, family, iOS version, free space and the entries
    /// at the top of its media folder.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            CIPodConnect connector = CIPodConnect.GetInstance();
            connector.ListenForDeviceChanges(IntPtr.Zero);
            foreach (IPod pod in IPod.GetAllConnectedIPods(IPodLoadAction.NoSync))
            {
                Console.WriteLine("{0}: {1}, iOS {2}, {3:N0} bytes free", pod.DeviceInfo.DeviceName, pod.DeviceInfo.Family, pod.DeviceInfo.Version, pod.DeviceInfo.TotalDataAvailable);
                foreach (FileInfoEntity folder in pod.FileSystem.GetAllFolders("/"))
                {
                    Console.WriteLine("  " + folder.FileName + "/");
                }
                foreach (FileInfoEntity file in pod.FileSystem.GetAllFiles("/"))
                {
                    Console.WriteLine("  " + file.FileName);
                }
            }
            connector.StopListeningForDeviceChanges();
        }
    }
}
