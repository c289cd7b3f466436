/*
 * Tree categories numbered implicitly from 0 in declaration order, Category_Playlist as 0 through
 * Category_Sms as 22; inserting or reordering members shifts every later number and so changes any
 * value stored or compared as an integer.
 */
namespace LormeMex.CommonEnum
{
    public enum Nodes
    {
        Category_Playlist,
        Category_AllMedia,
        Category_iBooks,
        Category_Movies,
        Category_Music,
        Category_MusicVideo,
        Category_HomeVideo,
        Category_PodCasts,
        Category_Ringtone,
        Category_TVShow,
        Category_VoiceMemos,
        Category_Audiobook,
        Category_FileSystem,
        Category_Applications,
        Category_iTunesLib,
        Category_iTunesU,
        Category_Storage,
        Category_Photos,
        Category_Bookmark,
        Category_Note,
        Category_Contact,
        Category_Calendar,
        Category_Sms
    }
}
