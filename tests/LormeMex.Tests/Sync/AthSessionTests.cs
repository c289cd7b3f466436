using System.Collections.Generic;
using System.IO;
using System.Threading;
using LormeMex.Tests.Device;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Sync
{
    [Collection("Device")]
    public class AthSessionTests
    {
        [Fact]
        public void ASyncSessionOpensAndTheDeviceAllowsTheSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                int requests = 0;
                pod.SendSyncRequestEvent += () => Interlocked.Increment(ref requests) > 1;

                Assert.True(pod.CreateIOS5Service());
                Dictionary<string, object> hostInfo = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(device.Folder, "ath", "HostInfo.plist"));
                Assert.Equal(pod.AthServiceInfo.iTunesLibID, hostInfo["LibraryID"]);
                Assert.Empty((List<object>)hostInfo["SyncedDataclasses"]);

                pod.StartAthListenMessage();
                for (int i = 0; i < 50 && (requests < 2 || !pod.AllowAthSync); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.True(pod.AllowAthSync);
                Assert.Equal(2, requests);
                pod.NewsCloseSync();
                Assert.Null(pod.AthServiceInfo);
            }
        }
    }
}
