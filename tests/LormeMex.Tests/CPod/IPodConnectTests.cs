using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.CPod;
using LormeMex.Exceptions;
using LormeMex.Tests.Device;
using LormeMex.Transfer.MediaOperate;
using Xunit;

namespace LormeMex.Tests.CPod
{
    [Collection("Device")]
    public class IPodConnectTests
    {
        [Fact]
        public void ConnectedDeviceComesWithItsDeviceInfo()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync).Single();

                Assert.Equal(IPodFamily.iPhone_5S, pod.DeviceInfo.Family);
                Assert.Equal("8.1.2", pod.DeviceInfo.Version);
                Assert.Equal("SERIAL012345", pod.DeviceInfo.SerialNumber);
                Assert.Equal("Test Phone", pod.DeviceInfo.DeviceName);
                Assert.Equal(14000000000L, pod.DeviceInfo.TotalDataCapacity);
                Assert.Equal(9000000000L, pod.DeviceInfo.TotalDataAvailable);
                Assert.True(pod.DeviceInfo.IsAirSync);
                Assert.True(Directory.Exists(pod.Session.TempFilesPath));
            }
        }

        [Fact]
        public void RefreshReadsTheDeviceAgain()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Dictionary<string, object> lockdown = DeviceFolder.Lockdown("SERIAL012345");
                ((Dictionary<string, object>)lockdown["com.apple.disk_usage"])["TotalDataAvailable"] = 38000000000L;
                lockdown["com.apple.mobile.battery"] = new Dictionary<string, object> { { "BatteryCurrentCapacity", 54L }, { "BatteryIsCharging", false } };
                VelraLixTools.Plist.PListReadWrite.writeXml(lockdown, Path.Combine(device.Folder, "lockdown.plist"));

                Assert.Equal(38000000000L, pod.RefreshTotalDataAvailable());
                pod.Refresh();
                Assert.Equal(54L, pod.DeviceInfo.CurrentCapacity);
                Assert.False(pod.DeviceInfo.BarreyCharging);
            }
        }

        [Fact]
        public void UnreadableLockdownBesideAGoodDeviceLeavesTheGoodOneConnected()
        {
            using (DeviceFolder good = new DeviceFolder())
            using (new DeviceFolder("fedcba9876543210fedcba9876543210fedcba98", root: good.Root))
            {
                File.WriteAllText(Path.Combine(good.Root, "fedcba9876543210fedcba9876543210fedcba98", "lockdown.plist"), "<?xml version=\"1.0\"?><plist><dict><key>DeviceName</key><str");
                using (DeviceFolder.Listen())
                {
                    Assert.Contains(IPod.GetAllConnectedIPods(IPodLoadAction.NoSync), pod => pod.DeviceInfo.SerialNumber == "SERIAL012345");
                }
            }
        }

        [Fact]
        public void ConnectorReportsTheDeviceAndKeysItBySerial()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                List<object> connected = new List<object>();
                CIPodConnect connector = CIPodConnect.GetInstance();
                connector.OnIPodConnected += (sender, e) => connected.Add(sender);
                connector.StartListen();
                using (DeviceFolder.Listen())
                {
                    Assert.Equal(device.Udid, ((DeviceBaseInfo)connected.Single()).Udid);
                    Dictionary<string, IPod> pods = connector.GetAllConnectedIPods(IPodLoadAction.NoSync);
                    Assert.Equal("SERIAL012345", pods.Single().Key);
                }
                connector.StopListen();
            }
        }

        [Fact]
        public void WithNoDeviceThereIsNoConnectedIPod()
        {
            using (DeviceFolder.Listen())
            {
                Assert.Empty(IPod.GetAllConnectedIPods(IPodLoadAction.NoSync));
                Assert.Equal("E508001", Assert.Throws<IPodNotFoundException>(() => IPod.GetConnectedIPod()).MessageId);
            }
        }

        [Fact]
        public void LimitedEditionProbesNoDrivesAndProceduresStopAtTheLimit()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                CIPodConnect.GetInstance().ConnectedAllIPod(IPodLoadAction.NoSync);
                Assert.Equal(1, LormeMex.CPod.Device.DeviceCount);

                IPod pod = IPod.GetConnectedIPod();
                CIPodManager.getInstence().AddCIPodToPool(pod.DeviceInfo.SerialNumber, pod);
                NewFolderFileSystem procedure = new NewFolderFileSystem(pod.DeviceInfo.SerialNumber, "/", "Made", false);
                string limit = null;
                procedure.ProductLimitShowEvent += (limitedPod, dialog) => limit = dialog;
                procedure.StartProcedure();

                Assert.Equal("UpdateProduct", limit);
                Assert.False(pod.FileSystem.DirectoryExists("/Made"));
                CIPodManager.getInstence().DestoryAllCIPod();
            }
        }
    }
}
