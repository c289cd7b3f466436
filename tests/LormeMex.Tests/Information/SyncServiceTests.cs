using System.Collections.Generic;
using System.Linq;
using LormeMex.Parsers.Information;
using LormeMex.Parsers.Information.Factory;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using LormeMex.Parsers.Information.Service;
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
                Bookmark work = new Bookmark(true) { Key = "folder", Name = "Work" };
                Bookmark site = new Bookmark { Key = "site", Name = "Example", Url = "https://example.org/", RecordEntityName = "com.apple.bookmarks.Bookmark", ParentKeys = new List<string> { "folder" } };

                Assert.True(bookmarks.InsertBookmarks(new List<Bookmark> { work, site }));
                List<Bookmark> read = bookmarks.QueryBookmarks();
                Bookmark folder = read.Single(b => b.Name == "Work");
                site = read.Single(b => b.Name == "Example");
                Assert.Equal(new[] { folder.Key }, site.ParentKeys.ToArray());
                Assert.NotEqual("folder", folder.Key);
                site.Url = "https://example.com/";
                Assert.True(bookmarks.ModifyBookmarks(new List<Bookmark> { site }));
                Assert.Equal("https://example.com/", bookmarks.QueryBookmarks().Single(b => b.Name == "Example").Url);
                Assert.True(bookmarks.DeleteBookmarks(new List<Bookmark> { folder }));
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
                list = notes.QueryNotes().Single();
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
                ada.PhoneNumberList.Add(new ContactKeyValueEntity(Service_Contact.DOMAIN_PHONE_NUMBER) { Type = "mobile", Value = "+44 20 7946 0018" });
                ada.EmailAddressList.Add(new ContactKeyValueEntity(Service_Contact.DOMAIN_EMAIL_ADDRESS) { Type = "home", Value = "ada@example.org" });
                ContactEntity charles = new ContactEntity { FirstName = "Charles", LastName = "Babbage" };
                charles.PhoneNumberList.Add(new ContactKeyValueEntity(Service_Contact.DOMAIN_PHONE_NUMBER) { Type = "work", Value = "+1 408 555 1234" });

                List<ContactEntity> stored = contacts.InsertContacts(new List<ContactEntity> { ada, charles });
                Assert.NotEqual(stored[0].Key, stored[1].Key);
                List<ContactEntity> read = contacts.QueryContacts();
                Assert.Equal(2, read.Count);
                ContactEntity readAda = read.Single(c => c.FirstName == "Ada");
                Assert.Equal("+44 20 7946 0018", readAda.PhoneNumberList.Single().Value);
                Assert.Equal("ada@example.org", readAda.EmailAddressList.Single().Value);
                Assert.Equal("+1 408 555 1234", read.Single(c => c.FirstName == "Charles").PhoneNumberList.Single().Value);

                readAda.FirstName = "Augusta";
                readAda.PhoneNumberList.Single().Value = "+44 20 7946 0999";
                Assert.True(contacts.ModifyContacts(new List<ContactEntity> { readAda }));
                ContactEntity augusta = contacts.QueryContacts().Single(c => c.LastName == "Lovelace");
                Assert.Equal("Augusta", augusta.FirstName);
                Assert.Equal("+44 20 7946 0999", augusta.PhoneNumberList.Single().Value);
                Assert.Equal("ada@example.org", augusta.EmailAddressList.Single().Value);
                Assert.True(contacts.DeleteContacts(stored));
                Assert.Equal(0, contacts.QueryContactsCount());
            }
        }

        [Fact]
        public void CalendarEventsAreInsertedAndDeletedThroughMobileSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                VelraLixTools.Plist.PListReadWrite.writeXml(new Dictionary<string, object> { { "cal-0", new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.calendars.Calendar" }, { "title", "Work" } } },
                    { "cal-1", new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.calendars.Calendar" }, { "title", "Home" } } } }, device.Write("mobilesync/com.apple.Calendars.plist", ""));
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
                    "create table voicemail (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, remote_uid INTEGER, date INTEGER, token TEXT, sender TEXT, callback_num TEXT, duration INTEGER, expiration INTEGER, trashed_date INTEGER, flags INTEGER);"
                    + "insert into voicemail values (1, 12, 400000000, 'tok', '+14085551234', '+14085551234', 31, 0, 0, 3);");
                device.Write("root/var/mobile/Library/Voicemail/12.amr", "#!AMR audio");
                IVoiceMail voicemail = InformationFactory.CreateVoiceMail();
                voicemail.devicePod = IPod.GetConnectedIPod();

                VoiceMail message = voicemail.GetVoicemail(0).Single();

                Assert.Equal("+14085551234", message.CallbackNum);
                Assert.Equal(31, message.Duration);
                Assert.Equal(11, message.FileSize);
            }
        }
    }
}
