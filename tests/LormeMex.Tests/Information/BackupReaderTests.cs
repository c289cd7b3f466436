using System;
using System.IO;
using System.Linq;
using LormeMex.Parsers.Information;
using LormeMex.Parsers.Information.Factory;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using LormeMex.Tests.Device;
using Xunit;

namespace LormeMex.Tests.Information
{
    public class BackupReaderTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "backup-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        string Database(string name, string sql)
        {
            string path = Path.Combine(folder, name);
            TestDatabase.Create(path, sql);
            return path;
        }

        string AddressBook()
        {
            return Database("AddressBook.sqlitedb", "create table ABPerson (rowid integer primary key, displayname, first, last, middle, nickname, organization, department, jobtitle, note, birthday);"
                + "create table ABMultiValue (uid, record_id, property, identifier, label, value); create table ABMultiValueLabel (value); create table ABMultiValueEntry (parent_id, key, value);"
                + "create table ABPersonFullTextSearch_content (docid, c0First, c1last, c2Middle, c15Phone);"
                + "insert into ABPerson (rowid, first, last) values (1, 'Ada', 'Lovelace'); insert into ABMultiValueLabel values ('_$!<Mobile>!$_');"
                + "insert into ABMultiValue values (1, 1, 3, 0, 1, '+44 20 7946 0000'); insert into ABPersonFullTextSearch_content values (1, 'Ada', 'Lovelace', null, '+44 20 7946 0000');");
        }

        [Fact]
        public void ContactsAreReadFromABackup()
        {
            IBackupContact contacts = InformationFactory.CreateBackupContact();
            contacts.databasePath = AddressBook();
            contacts.ImageDataPath = Database("AddressBookImages.sqlitedb", "create table ABFullSizeImage (record_id, data)");

            ContactEntity ada = contacts.QueryContacts().Single();

            Assert.Equal("Ada", ada.FirstName);
            Assert.Equal("+44 20 7946 0000", ada.PhoneNumberList.Single().Value);
            Assert.Equal("Mobile", ada.PhoneNumberList.Single().Label);
        }

        [Fact]
        public void CallsAreReadWithTheCallersNames()
        {
            IBackupCallHistory calls = InformationFactory.CreateBackupCallHistory();
            calls.databasePath = Database("call_history.db", "create table call (ROWID integer primary key, address, date, duration, flags, id); insert into call values (1, '+44 20 7946 0000', 400000000, 61, 5, 1), (2, '555', null, null, null, null);");
            calls.contactDataPath = AddressBook();

            CallHistory[] history = calls.QueryCallHistory("7").OrderBy(c => c.RowID).ToArray();

            Assert.Equal(61, history[0].Duration);
            Assert.Contains("Ada", history[0].Name);
            Assert.Equal(0, history[1].Duration);
        }

        [Fact]
        public void CalendarEventsAreReadWithTheirLocation()
        {
            IBackupCalendar calendar = InformationFactory.CreateBackupCalendar();
            calendar.databasePath = Database("Calendar.sqlitedb", "create table CalendarItem (rowid integer primary key, summary, description, start_date, end_date, completion_date, all_day, url, entity_type, location_id); create table Location (ROWID integer primary key, title);"
                + "insert into Location values (3, 'Kew'); insert into CalendarItem values (1, 'Walk', null, 400000000, 400003600, null, 0, null, 2, 3);");
            calendar.iosVersion = "8.1";

            CalendarEvent walk = calendar.QueryCalendar().Single();

            Assert.Equal("Walk", walk.Summary);
            Assert.Equal("Kew", walk.Location);
            Assert.Equal(400003600, walk.EndTime);
        }

        [Fact]
        public void BrowserHistoryIsReadAndANullVisitCountCountsAsNone()
        {
            IBackupSafariHistory history = InformationFactory.CreateBackupSafariHistory();
            history.databasePath = Database("History.db", "create table history_items (id integer primary key, url, visit_count); create table history_visits (history_item, visit_time, title);"
                + "insert into history_items values (1, 'https://example.org/', 4); insert into history_visits values (1, 400000000.5, 'Example');");

            SafariHistory visit = history.QuerySafariHistory(true).Single();

            Assert.Equal("https://example.org/", visit.Url);
            Assert.Equal(4, visit.VisitCount);
            TestDatabase.Create(history.databasePath, "update history_items set visit_count = null");
            Assert.Equal(0, history.QuerySafariHistory(true).Single().VisitCount);
        }

        [Fact]
        public void BookmarksAndNotesAreReadAndAMissingTableGivesNone()
        {
            IBackupBookmark bookmarks = InformationFactory.CreateBackupBookmark();
            bookmarks.databasePath = Database("Bookmarks.db", "create table bookmarks (id integer primary key, parent, type, title, url, order_index); insert into bookmarks values (1, 0, 1, 'Reading', null, 0), (2, 1, 0, 'Example', 'https://example.org/', 0);");
            IBackupNote notes = InformationFactory.CreateBackupNote();
            notes.databasePath = Database("notes.sqlite", "create table ZNOTE (Z_PK INTEGER PRIMARY KEY, ZTITLE VARCHAR, ZAUTHOR VARCHAR, ZCREATIONDATE TIMESTAMP, ZMODIFICATIONDATE TIMESTAMP); create table ZNOTEBODY (Z_PK INTEGER PRIMARY KEY, ZOWNER INTEGER, ZCONTENT VARCHAR);"
                + "insert into ZNOTE values (7, 'List', null, 400000000.25, 400000060.5); insert into ZNOTEBODY values (1, 7, 'milk');");

            Bookmark[] read = bookmarks.QueryBookmarks().ToArray();
            Note note = notes.QueryNotes().Single();

            Assert.True(read[0].IsFolder);
            Assert.Equal(new object[] { 1, "https://example.org/" }, new object[] { read[1].Parent, read[1].Url });
            Assert.Equal("milk", note.Content);
            Assert.Equal(new DateTime(2013, 9, 4), note.DateCreated.Date);
            notes.databasePath = Database("empty.sqlite", "create table other (x)");
            Assert.Null(notes.QueryNotes());
        }

        [Fact]
        public void FirefoxBookmarksAreReadByFolder()
        {
            string places = Database("places.sqlite", "create table moz_places (id integer primary key, url); create table moz_bookmarks (id integer primary key, title, type, parent, fk, position);"
                + "insert into moz_places values (9, 'https://example.org/'); insert into moz_bookmarks values (1, 'root', 2, 0, null, 0), (2, 'Menu', 2, 1, null, 0), (3, 'Example', 1, 2, 9, 0);");
            FirefoxBookmarkDbReader reader = new FirefoxBookmarkDbReader(places);

            Assert.Equal(new[] { "Menu" }, reader.GetRootBookmarks().Select(b => b.Name).ToArray());
            Assert.Equal(new[] { "https://example.org/" }, reader.GetFolderBookmarks(2).Select(b => b.Url).ToArray());
        }
    }
}
