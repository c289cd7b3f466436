using System.Collections.Generic;
using System.Linq;
using LormeMex.Parsers.Information;
using LormeMex.Parsers.Information.Factory;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using LormeMex.Tests.Device;
using Xunit;

namespace LormeMex.Tests.Information
{
    [Collection("Device")]
    public class SyncServiceTests
    {
        [Fact]
        public void BookmarksAreInsertedModifiedAndDeletedThroughMobileSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IServiceBookmark bookmarks = InformationFactory.CreateServiceBookmark();
                bookmarks.devicePod = IPod.GetConnectedIPod();
                Bookmark site = new Bookmark { Name = "Example", Url = "https://example.org/", RecordEntityName = "com.apple.bookmarks.Bookmark" };

                Assert.True(bookmarks.InsertBookmarks(new List<Bookmark> { site }));
                Assert.Equal("https://example.org/", bookmarks.QueryBookmarks().Single().Url);
                site.Url = "https://example.com/";
                Assert.True(bookmarks.ModifyBookmarks(new List<Bookmark> { site }));
                Assert.Equal("https://example.com/", bookmarks.QueryBookmarks().Single().Url);
                Assert.True(bookmarks.DeleteBookmarks(new List<Bookmark> { site }));
                Assert.Empty(bookmarks.QueryBookmarks());
            }
        }

        [Fact]
        public void NotesAreInsertedModifiedAndDeletedThroughMobileSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IServiceNote notes = InformationFactory.CreateServiceNote();
                notes.devicePod = IPod.GetConnectedIPod();
                Note list = new Note { Subject = "List", Content = "milk" };

                Assert.True(notes.InsertNotes(new List<Note> { list }));
                Assert.Equal(new[] { "milk" }, notes.QueryNotes().Select(n => n.Content).ToArray());
                list.Content = "bread";
                Assert.True(notes.ModifyNotes(new List<Note> { list }));
                Assert.Equal(list.DateCreated, notes.QueryNotes().Single().DateCreated);
                Assert.Equal("bread", notes.QueryNotes().Single().Content);
                Assert.True(notes.DeleteNotes(new List<Note> { list }));
                Assert.Equal(0, notes.QueryNotesCount());
            }
        }

        [Fact]
        public void ContactsAreInsertedModifiedAndDeletedThroughMobileSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IServiceContact contacts = InformationFactory.CreateServiceContact();
                contacts.devicePod = IPod.GetConnectedIPod();
                ContactEntity ada = new ContactEntity { FirstName = "Ada", LastName = "Lovelace" };

                ContactEntity stored = contacts.InsertContacts(new List<ContactEntity> { ada }).Single();
                Assert.Equal("Ada", contacts.QueryContacts().Single().FirstName);
                stored.FirstName = "Augusta";
                Assert.True(contacts.ModifyContacts(new List<ContactEntity> { stored }));
                System.IO.File.Copy(System.IO.Path.Combine(device.Folder, "mobilesync", "com.apple.Contacts.plist"), "/tmp/contacts-debug.plist", true);
                Assert.Equal("Augusta", contacts.QueryContacts().Single().FirstName);
                Assert.True(contacts.DeleteContacts(new List<ContactEntity> { stored }));
                Assert.Equal(0, contacts.QueryContactsCount());
            }
        }

        [Fact]
        public void CalendarEventsAreInsertedAndDeletedThroughMobileSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                VelraLixTools.Plist.PListReadWrite.writeXml(new Dictionary<string, object> { { "cal-1", new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.calendars.Calendar" }, { "title", "Home" } } } }, device.Write("mobilesync/com.apple.Calendars.plist", ""));
                IServiceCalendar calendars = InformationFactory.CreateServiceCalendar();
                calendars.devicePod = IPod.GetConnectedIPod();
                CalendarEvent walk = new CalendarEvent { Key = "Event/1", RecordEntityName = "com.apple.calendars.Event", Summary = "Walk", Location = "Kew", CalendarBelong = new List<string> { "cal-1" } };

                Assert.True(calendars.InsertCalendars(new List<CalendarEvent> { walk }));
                CalendarEvent read = calendars.QueryCalendar().Single();
                Assert.Equal("Kew", read.Location);
                Assert.True(calendars.DeleteCalendars(new List<CalendarEvent> { read }));
                Assert.Null(calendars.QueryCalendar());
            }
        }

        [Fact]
        public void ICloudSyncIsReadFromTheDevicesDataSyncValues()
        {
            Dictionary<string, object> lockdown = DeviceFolder.Lockdown("CLOUD1");
            lockdown["com.apple.mobile.data_sync"] = new Dictionary<string, object>
            {
                { "Bookmarks", new Dictionary<string, object> { { "AccountNames", new List<object> { "iCloud" } } } },
                { "Notes", new Dictionary<string, object> { { "Sources", new List<object> { "Gmail" } } } }
            };
            using (DeviceFolder device = new DeviceFolder(lockdown: lockdown))
            using (DeviceFolder.Listen())
            {
                MobieSyncBase sync = new MobieSyncBase { ipod = IPod.GetConnectedIPod() };

                Assert.True(sync.IsICloudOpen(ServiceType.Bookmarks));
                Assert.False(sync.IsICloudOpen(ServiceType.Notes));
                Assert.False(sync.IsICloudOpen(ServiceType.Calendars));
            }
        }

        [Fact]
        public void VoicemailIsReadThroughFileRelay()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                TestDatabase.Create(System.IO.Path.Combine(device.Folder, "root", "var", "mobile", "Library", "Voicemail", "voicemail.db"),
                    "create table voicemail (ROWID integer primary key, remote_uid, date, token, sender, callback_num, duration, expiration, trashed_date, flags); insert into voicemail values (1, 12, 400000000, 'tok', '+4420', 5550, 31, 0, 0, 3);");
                device.Write("root/var/mobile/Library/Voicemail/12.amr", "#!AMR audio");
                IVoiceMail voicemail = InformationFactory.CreateVoiceMail();
                voicemail.devicePod = IPod.GetConnectedIPod();

                VoiceMail message = voicemail.GetVoicemail(0).Single();

                Assert.Equal("+4420", message.Sender);
                Assert.Equal(31, message.Duration);
                Assert.Equal(11, message.FileSize);
            }
        }
    }
}
