using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.Parsers.Information;
using LormeMex.Tests.Device;
using Xunit;

namespace LormeMex.Tests.Information
{
    public class MessageTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sms-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// An iOS 6+ sms.db with one chat of three messages, one with a photo, and an address book
        /// that names the sender.
        /// </summary>
        MessageManager Messages(string readDate, string version = "8.1")
        {
            string sms = Path.Combine(folder, "sms.db");
            string contacts = Path.Combine(folder, "AddressBook.sqlitedb");
            TestDatabase.Create(sms, "create table chat (ROWID integer primary key, guid, service_name, chat_identifier); create table handle (ROWID integer primary key, id);"
                + "create table message (ROWID integer primary key, text, handle_id, subject, date, date_read, is_delivered, is_finished, cache_has_attachments, is_read, is_sent);"
                + "create table chat_message_join (chat_id, message_id); create table message_attachment_join (message_id, attachment_id);"
                + "create table attachment (ROWID integer primary key, guid, created_date, start_date, filename, uti, mime_type, transfer_state, is_outgoing);"
                + "insert into chat values (1, 'SMS;-;+4420', 'SMS', '+44 20 7946 0000'); insert into handle values (1, '+44 20 7946 0000');"
                + "insert into message values (1, 'first', 1, null, 100, 0, 1, 1, 0, 1, 0), (2, 'third', 1, null, 300, " + readDate + ", 1, 1, 1, 1, 1), (3, 'second', 1, null, 200, 0, 1, 1, 0, 1, 0);"
                + "insert into chat_message_join values (1, 1), (1, 2), (1, 3); insert into message_attachment_join values (2, 5);"
                + "insert into attachment values (5, 'at-5', 290, 290, '~/Library/SMS/Attachments/ab/IMG_0005.JPG', 'public.jpeg', 'image/jpeg', 5, 1);");
            TestDatabase.Create(contacts, "create table ABPersonFullTextSearch_content (docid, c0First, c1last, c2Middle, c15Phone); insert into ABPersonFullTextSearch_content values (1, 'Ada', 'Lovelace', null, '+44 20 7946 0000');");
            MessageManager manager = new MessageManager(sms, contacts, true, version);
            manager.ExtractMessageDataEvent += (id, parms) => { };
            return manager;
        }

        [Theory, InlineData("8.1"), InlineData("10.3")]
        public void ChatsAreReadWithNamesMessagesInOrderAndAttachments(string version)
        {
            SMSChatModel chat = Messages("350", version).QueryData().Single();

            Assert.Contains("Ada", chat.ContactName);
            Assert.Equal(new[] { "third", "second", "first" }, chat.MsgModelList.Select(m => m.MsgText).ToArray());
            Assert.Equal(300, chat.LastMsgDate);
            AttachmentModel photo = chat.MsgModelList[0].AttachmentList.Single();
            Assert.Equal("image/jpeg", photo.MimeType);
            Assert.EndsWith("IMG_0005.JPG", photo.FileName);
        }

        [Fact]
        public void ANullReadDateStopsTheQuery()
        {
            Assert.Throws<FormatException>(() => Messages("null").QueryData());
        }
    }
}
