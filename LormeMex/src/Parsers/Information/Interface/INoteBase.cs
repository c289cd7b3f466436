/*
 * Base note contract: one parameterless query that returns a list of Note.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;


namespace LormeMex.Parsers.Information.Interface
{
   public interface INoteBase
    {
      List<Note> QueryNotes();
    }
}
