using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using LormeMex.Parsers;
using LormeMex.Parsers.iTunesCDB.Sync;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Tests.Device;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Transfer.Util;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Books
{
    [Collection("Device")]
    public class BookTests
    {
        static Dictionary<string, object> Book(string name, string pid, string path)
        {
            return new Dictionary<string, object> { { "Name", name }, { "Artist", "Thoreau" }, { "Persistent ID", pid }, { "Path", path } };
        }

        /// <summary>
        /// A device with the iBooks app, an EPUB and a PDF listed in Books.plist, and the app's
        /// collections.
        /// </summary>
        static void Library(DeviceFolder device)
        {
            PListReadWrite.writeXml(new Dictionary<string, object> { { "com.apple.iBooks", new Dictionary<string, object> { { "CFBundleIdentifier", "com.apple.iBooks" }, { "ApplicationType", "User" }, { "CFBundleDisplayName", "iBooks" } } } }, Path.Combine(device.Folder, "apps.plist"));
            device.Write("media/Books/walden.epub/META-INF/container.xml", "<container><rootfiles><rootfile full-path=\"content.opf\"/></rootfiles></container>");
            device.Write("media/Books/walden.epub/content.opf", "<package/>");
            device.Write("media/Books/manual.pdf", "%PDF-1.4 manual");
            device.Write("media/Books/Purchases/bought.epub/mimetype", "application/epub+zip");
            device.Write("media/Books/Purchases/bought.epub/OEBPS/Chapter1.xhtml", "<html><body>Call me Ishmael.</body></html>");
            PListReadWrite.writeBinary(new Dictionary<string, object> { { "Books", new List<object> { Book("Walden", "AAA1", "walden.epub"), Book("Manual", "BBB2", "manual.pdf") } } }, Path.Combine(device.Folder, "media", "Books", "Books.plist"));
            PListReadWrite.writeBinary(new Dictionary<string, object> { { "Books", new List<object> { Book("Bought", "EEE5", "bought.epub") } } }, Path.Combine(device.Folder, "media", "Books", "Purchases", "Purchases.plist"));
            TestDatabase.Create(Path.Combine(device.Folder, "media", "Books", "Sync", "Database", "OutstandingAssets_4.sqlite"), "create table ZBCINSTALLEDASSET (ZCOMPUTEDSIZE, zpersistentid); insert into ZBCINSTALLEDASSET values (5000, 'AAA1');");
            TestDatabase.Create(Path.Combine(device.Folder, "containers", "com.apple.iBooks", "Documents", "BKLibrary_database", "iBooks_v10252011_2152.sqlite"),
                "create table ZBKCOLLECTION (Z_PK integer primary key, ZTITLE, ZSERVERSYNCUNIQUEID, ZSORTKEY); create table ZBKBOOKINFO (ZTEMPORARYITEMIDENTIFIER, ZPLUGINASSETID, ZDATABASEKEY); create table ZBKCOLLECTIONMEMBER (ZDATABASEKEY, ZCOLLECTION);"
                + "insert into ZBKCOLLECTION values (1, 'Books', 'com.apple.ibooks.collection.books', 1), (2, 'Holiday', 'x-holiday', 5); insert into ZBKBOOKINFO values ('AAA1', 'asset-1', 10); insert into ZBKCOLLECTIONMEMBER values (10, 2);");
        }

        [Fact]
        public void CollectionsAndBooksAreReadAndACollectionIsDeleted()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                Library(device);
                IBookManager books = new IBookManager(IPod.GetConnectedIPod());

                books.RefreshBooksData();

                Assert.Equal(new[] { "All Books", "Books", "Purchased Books", "Holiday" }, books.BookCollectionList.Select(c => c.CollectionName).ToArray());
                Track walden = books.BookTracks.Single(t => t.Title == "Walden");
                Assert.Equal(5000, walden.BookSize);
                Assert.Equal(2, walden.CollectionKey);
                Assert.Equal("/Books/walden.epub", walden.FilePath);
                Track manual = books.BookTracks.Single(t => t.Title == "Manual");
                Assert.Equal(MediaType.PDFBooks, manual.MediaType);
                Assert.Equal(15, manual.BookSize);
                Assert.Equal(20 + 42, books.BookTracks.Single(t => t.Title == "Bought").BookSize);

                Assert.True(books.DeleteCollectionItem(2));
                Assert.False(books.DeleteCollectionItem(99));
                books.RefreshBooksData();
                Assert.DoesNotContain("Holiday", books.BookCollectionList.Select(c => c.CollectionName));
            }
        }

        [Fact]
        public void ABookIsRemovedFromBooksPlist()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                Library(device);
                IPod pod = IPod.GetConnectedIPod();

                new DeleteBookPlist(pod).DeletePlistItem(new List<string> { "AAA1" });

                Dictionary<string, object> saved = new iBookPlistParse().ParsePlist(pod);
                Assert.Equal(new object[] { "BBB2" }, ((List<object>)saved["Books"]).Select(b => ((Dictionary<string, object>)b)["Persistent ID"]).ToArray());
                Assert.False(File.Exists(Path.Combine(device.Folder, "media", "Books", "Books.plist_Backup")));
            }
        }

        [Fact]
        public void TheBookSyncListHashesTheLibrarysBooks()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                string pdf = Path.Combine(device.Root, "guide.pdf");
                File.WriteAllText(pdf, "%PDF-1.4 guide");
                Track guide = pod.Tracks.Add(new NewTrack { FilePath = pdf, Title = "Guide", Length = 1, DBMediaType = MediaType.PDFBooks }, false, 20);
                pod.FileSystem.CopyFileToDevice(pdf, guide.FilePath);
                pod.SaveChanges();

                Dictionary<string, object> books = new SyncBookPlistBuilder(pod).LoadBookDataToDictionary();

                Dictionary<string, object> entry = (Dictionary<string, object>)((List<object>)books["Books"]).Single();
                Assert.Equal("Guide", entry["Name"]);
                using (MD5 md5 = MD5.Create())
                {
                    Assert.Equal(BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(pdf))).Replace("-", ""), entry["Package Hash"]);
                }
            }
        }

        [Fact]
        public void ABookIsCopiedToAnotherDeviceAndListedThere()
        {
            using (DeviceFolder source = new DeviceFolder("1111111111111111111111111111111111111111"))
            using (DeviceFolder target = new DeviceFolder("2222222222222222222222222222222222222222", null, source.Root))
            using (DeviceFolder.Listen())
            {
                Library(source);
                PListReadWrite.writeBinary(new Dictionary<string, object> { { "Books", new List<object> { Book("Kept", "CCC3", "kept.epub") } } }, Path.Combine(target.Folder, "media", "Books", "Books.plist"));
                List<IPod> pods = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync);
                IPod from = pods.Single(p => p.DeviceInfo.SerialNumber == "SERIAL111111");
                IPod to = pods.Single(p => p.DeviceInfo.SerialNumber == "SERIAL222222");
                IBookManager fromBooks = new IBookManager(from);
                fromBooks.RefreshBooksData();
                List<Track> chosen = fromBooks.BookTracks.Where(t => t.Title == "Walden" || t.Title == "Bought").ToList();

                new BooksToDevice(from, to, chosen).startProgress();

                Assert.Equal("<package/>", File.ReadAllText(Path.Combine(target.Folder, "media", "Books", "walden.epub", "content.opf")));
                Dictionary<string, object> listed = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(target.Folder, "media", "Books", "Books.plist"));
                Assert.Equal(new object[] { "CCC3", "AAA1", "EEE5" }, ((List<object>)listed["Books"]).Select(b => ((Dictionary<string, object>)b)["Persistent ID"]).ToArray());
                IBookManager toBooks = new IBookManager(IPod.GetAllConnectedIPods(IPodLoadAction.NoSync).Single(p => p.DeviceInfo.SerialNumber == "SERIAL222222"));
                toBooks.RefreshBooksData();
                Assert.True(toBooks.BookTracks.Single(t => t.Title == "Bought").FileIsExist);
            }
        }
    }
}
