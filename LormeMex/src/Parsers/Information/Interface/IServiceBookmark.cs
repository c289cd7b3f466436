/*
 * Bookmark operations against the device held in devicePod: a validity check, a count, and bulk
 * delete, insert and modify calls that each take a list and return one bool for the whole batch
 * rather than a result per item.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Interface
{
    public interface IServiceBookmark : IBookmarkBase
    {

        IPod devicePod { get; set; }
        bool CheckBookmarkValid();
        bool DeleteBookmarks(List<LormeMex.Parsers.Information.Model.Bookmark> bookmarks);
        bool InsertBookmarks(List<LormeMex.Parsers.Information.Model.Bookmark> bookmarks);
        bool ModifyBookmarks(List<LormeMex.Parsers.Information.Model.Bookmark> bookmarks);
        int QueryBookmarksCount();
    }
}
