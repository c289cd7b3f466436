using System;
using System.IO;
using System.Linq;
using System.Threading;
using U.Download;
using U.Tool;
using Xunit;

namespace LormeMex.Tests.UDownload
{
    public class AppDownloadToolTests : IDisposable
    {
        readonly byte[] served = new byte[300000];
        readonly LocalHttpServer server;
        readonly string appsFile = Path.GetTempFileName();

        public AppDownloadToolTests()
        {
            new Random(4).NextBytes(served);
            server = new LocalHttpServer(served);
            File.WriteAllText(appsFile,
                "<apps imgDomain='" + server.BaseUrl + "img/'>" +
                "<app id='7001' name='Fresh' ios='" + server.BaseUrl + "fresh.ipa' poto='fresh.png' />" +
                "<app id='7002' name='Resumed' ios='" + server.BaseUrl + "resumed.ipa' poto='resumed.png' />" +
                "</apps>");
            Environment.SetEnvironmentVariable("WEBSERVICE_STANDIN", appsFile);
            File.Delete(Path.Combine(UTool.GetLocation(), "db", "UPhone_Pc.db"));
            Directory.CreateDirectory(UTool.GetDownloadPath());
            File.Delete(UTool.GetDownloadPath() + "fresh.ipa");
            File.Delete(UTool.GetDownloadPath() + "resumed.ipa");
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(appsFile);
        }

        static void Run(AppDownloadTool tool, AppDownload download, ManualResetEventSlim ended)
        {
            tool.OpenDownload(download.DowName);
            Assert.True(ended.Wait(TimeSpan.FromSeconds(30)), "the download did not end");
        }

        [Fact]
        public void FreshDownloadEndsWithTheServedBytesAndAFinishedRecord()
        {
            ManualResetEventSlim ended = new ManualResetEventSlim();
            AppDownloadTool tool = new AppDownloadTool();
            AppDownload download = tool.CreateAppDownload(7001, d => ended.Set());
            Run(tool, download, ended);

            Assert.Equal(served, File.ReadAllBytes(download.DowFileName));
            AppDownloadTool reloaded = new AppDownloadTool();
            reloaded.IniDownload();
            AppDownload record = reloaded.List.Single(d => d.DowId == download.DowId);
            Assert.Equal(1, record.DowIsEnd);
            Assert.Equal(7001, record.DowSource);
            Assert.Equal("Fresh", record.DowName);
            Assert.Equal(served.Length, record.DowTotalBytes);
            Assert.Equal(server.BaseUrl + "img/fresh_60x60.png", record.DowImg);

            reloaded.DeleteDownload("Fresh");
            Assert.False(File.Exists(download.DowFileName));
            AppDownloadTool again = new AppDownloadTool();
            again.IniDownload();
            Assert.Empty(again.List);
        }

        [Fact]
        public void StoredDownloadResumesFromItsPartialFile()
        {
            AppDownload stored = new AppDownloadTool().CreateAppDownload(7002, null);
            File.WriteAllBytes(stored.DowFileName, served.Take(120000).ToArray());

            ManualResetEventSlim ended = new ManualResetEventSlim();
            AppDownloadTool tool = new AppDownloadTool();
            tool.IniDownload();
            AppDownload download = tool.CreateAppDownload(7002, d => ended.Set());
            Assert.Equal(stored.DowId, download.DowId);
            Assert.Equal(served.Length, download.DowTotalBytes);
            Assert.Equal(0, download.DowPerCent);
            Run(tool, download, ended);

            Assert.Equal(served, File.ReadAllBytes(download.DowFileName));
        }

        [Fact]
        public void AFailedDownloadIsKeptUnfinishedToBeResumed()
        {
            AppDownload download = new AppDownloadTool().CreateAppDownload(7001, null);
            download.DowPerCent = 40;
            download.DownloadModule.DownloadStateChange(DownloadState.Failure, 120000, served.Length);

            AppDownloadTool reloaded = new AppDownloadTool();
            reloaded.IniDownload();
            AppDownload record = reloaded.List.Single(d => d.DowId == download.DowId);
            Assert.Equal(0, record.DowIsEnd);
            Assert.Equal(40, record.DowPerCent);
            Assert.Equal(120000, record.TotalDownloadedByte);
        }

        [Fact]
        public void UnknownAppIdStartsNothingAndStoresNothing()
        {
            AppDownloadTool tool = new AppDownloadTool();
            AppDownload download = tool.CreateAppDownload(7999, d => { throw new InvalidOperationException(); });
            Assert.Equal(0, download.DowId);
            Assert.Null(download.DownloadModule);
            tool.OpenDownload(download.DowName);

            AppDownloadTool reloaded = new AppDownloadTool();
            reloaded.IniDownload();
            Assert.Empty(reloaded.List);
        }
    }
}
