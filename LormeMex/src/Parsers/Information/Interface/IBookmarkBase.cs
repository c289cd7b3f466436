/*
 * Base bookmark contract: one parameterless query that returns a list of Bookmark.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
   public interface IBookmarkBase
    {
       List<Bookmark> QueryBookmarks();
    }
}
