namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// The photo library of devices before iOS 5: the PhotoAlbum and Photo tables joined through
    /// PhotoAlbumToPhotoJoin (left = album, right = photo), as PhotoManager reads them.
    /// </summary>
    public class Ios4PhotoSqliteDB : AbstractPhotoSqliteDB
    {
        public Ios4PhotoSqliteDB(string dbPath) : base(dbPath)
        {
        }

        /// <summary>
        /// The same 16 columns as the iOS 5 query, one row per album and photo, albums together;
        /// the schema keeps no file size, so it reads 0.
        /// </summary>
        protected override string CreateAllAlbumSql()
        {
            return "select a.primaryKey, a.kind, a.title, p.type, p.title, p.captureTime, p.width, p.height, p.thumbnailIndex, "
                + "p.orientation, p.directory, p.filename, p.duration, p.recordModDate, 0, 0 as IsZDB "
                + "from PhotoAlbum a left outer join (select j.\"left\" as album, ph.* from PhotoAlbumToPhotoJoin j, Photo ph where j.\"right\" = ph.primaryKey) p "
                + "on a.primaryKey = p.album order by a.primaryKey, p.thumbnailIndex";
        }
    }
}
