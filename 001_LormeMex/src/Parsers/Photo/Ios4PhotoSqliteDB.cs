using System;

namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// The photo library of devices before iOS 5.
    /// </summary>
    public class Ios4PhotoSqliteDB : AbstractPhotoSqliteDB
    {
        public Ios4PhotoSqliteDB(string dbPath) : base(dbPath)
        {
        }

        protected override string CreateAllAlbumSql()
        {
            throw new NotImplementedException("[PHOTO]");
        }
    }
}
