/*
 * Internal menu index kinds with the values 3, 4, 5 and 7; no member has the value 6.
 */
namespace LormeMex.Parsers.iTunesDB
{
    enum MenuIndexType
    {
        Title = 3,
        Album_Track_Title = 4,
        Artist_Album_Track_Title = 5,
        Genre_Artist_Album_Track_Title = 7,
    }
}
