/*
 * Note operations against the device held in devicePod: a validity check, a count, and list-based
 * delete, insert and modify that each return a single bool.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
    public interface IServiceNote : INoteBase
    {
        bool CheckNoteValid();
        bool DeleteNotes(List<Note> notes);
        bool InsertNotes(List<Note> notes);
        bool ModifyNotes(List<Note> notes);
        int QueryNotesCount();
        IPod devicePod
        {
            get;
            set;
        }
    }
}
