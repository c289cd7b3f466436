using System;
using System.Collections.Generic;
using LormeMex.CommonEnum;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Information.Service
{
    /// <summary>
    /// The device's notes through mobilesync (com.apple.Notes): each note is a record keyed by its
    /// NoteKey with subject, content, content type, author and dates.
    /// </summary>
    public class Service_Note : MobieSyncBase, IServiceNote
    {
        public IPod devicePod
        {
            get { return ipod; }
            set { ipod = value; }
        }

        public bool CheckNoteValid()
        {
            return IsICloudOpen(ServiceType.Notes);
        }

        public bool DeleteNotes(List<Note> notes)
        {
            return SendChanges(notes, InformationOperationType.Delete);
        }

        public bool InsertNotes(List<Note> notes)
        {
            return SendChanges(notes, InformationOperationType.Insert);
        }

        public bool ModifyNotes(List<Note> notes)
        {
            return SendChanges(notes, InformationOperationType.Modify);
        }

        public List<Note> QueryNotes()
        {
            List<Note> notes = null;
            if (OpenMobileSync())
            {
                List<object> reply = StartQuerySession(ServiceParameter.NoteDomain);
                Dictionary<string, object> records = GetDictionaryFromReply(reply);
                do
                {
                    reply = SendMessageGetReply(mobieSync.SendMsg, true);
                    Dictionary<string, object> more = reply != null && reply[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges" ? GetDictionaryFromReply(reply) : null;
                    if (more != null)
                    {
                        records = records ?? new Dictionary<string, object>();
                        foreach (KeyValuePair<string, object> record in more)
                        {
                            records[record.Key] = record.Value;
                        }
                    }
                } while (reply != null && reply[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges");
                EndSession(ServiceParameter.NoteDomain);
                notes = ConvertDictionaryToNotes(records);
            }
            CloseMobileSync();
            return notes;
        }

        public int QueryNotesCount()
        {
            List<Note> notes = QueryNotes();
            return notes == null ? 0 : notes.Count;
        }

        private bool SendChanges(List<Note> notes, InformationOperationType operateType)
        {
            bool success = false;
            if (OpenMobileSync())
            {
                if (operateType == InformationOperationType.Insert)
                {
                    InsertSession(ServiceParameter.NoteDomain, ServiceParameter.NoteAnchor);
                }
                else if (operateType == InformationOperationType.Modify)
                {
                    ModifySession(ServiceParameter.NoteDomain, ServiceParameter.NoteAnchor);
                }
                else
                {
                    DeleteSession(ServiceParameter.NoteDomain, ServiceParameter.NoteAnchor);
                }
                Dictionary<string, object> body = new Dictionary<string, object>();
                foreach (Note note in notes)
                {
                    body.Add(note.NoteKey, operateType == InformationOperationType.Delete ? (object)"___EmptyParameterString___" : ConvertNoteToDictionary(note));
                }
                SendMessageGetReply(PListReadWrite.writeXml(new List<object> { "SDMessageProcessChanges", ServiceParameter.NoteDomain, body, false, "___EmptyParameterString___" }), true);
                EndSession(ServiceParameter.NoteDomain);
                success = true;
            }
            else
            {
                LogMessager.WriteInfo("Open Notes Mobile Sync Service Is Error.");
            }
            CloseMobileSync();
            return success;
        }

        private static Dictionary<string, object> ConvertNoteToDictionary(Note note)
        {
            return new Dictionary<string, object>
            {
                { "com.apple.syncservices.RecordEntityName", note.RecordEntityName },
                { "subject", note.Subject ?? "" },
                { "content", note.Content ?? "" },
                { "contentType", note.ContentType },
                { "author", note.Author },
                { "dateCreated", note.DateCreated },
                { "dateModified", note.DateModified }
            };
        }

        private static List<Note> ConvertDictionaryToNotes(Dictionary<string, object> records)
        {
            List<Note> notes = new List<Note>();
            if (records == null)
            {
                return notes;
            }
            foreach (KeyValuePair<string, object> record in records)
            {
                Dictionary<string, object> fields = record.Value as Dictionary<string, object>;
                if (fields == null)
                {
                    continue;
                }
                Note note = new Note { NoteKey = record.Key };
                object value;
                if (fields.TryGetValue("subject", out value)) note.Subject = value as string;
                if (fields.TryGetValue("content", out value)) note.Content = value as string;
                if (fields.TryGetValue("contentType", out value)) note.ContentType = value as string;
                if (fields.TryGetValue("author", out value)) note.Author = value as string;
                if (fields.TryGetValue("dateCreated", out value) && value is DateTime) note.DateCreated = (DateTime)value;
                if (fields.TryGetValue("dateModified", out value) && value is DateTime) note.DateModified = (DateTime)value;
                notes.Add(note);
            }
            return notes;
        }
    }
}
