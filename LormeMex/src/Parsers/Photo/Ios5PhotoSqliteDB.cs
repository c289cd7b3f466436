/*
 * Gives the base reader its album-and-photo query for this library layout. The query returns album
 * columns first, then photo columns, in the order the base reads them.
 */
using System.Text;

namespace LormeMex.Parsers.Photo
{
    public class Ios5PhotoSqliteDB : AbstractPhotoSqliteDB
    {
        public Ios5PhotoSqliteDB(string dbPath)
            : base(dbPath)
        {
        }

        protected override string CreateAllAlbumSql()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select a.Z_PK,a.ZKIND,a.ZTITLE,");
            builder.Append("p.ZKIND,p.ZTITLE,p.ZDATECREATED,");
            builder.Append("p.ZWIDTH,p.ZHEIGHT,p.ZTHUMBNAILINDEX,");
            builder.Append("p.ZORIENTATION,p.ZDIRECTORY,p.ZFILENAME,");
            // The constant 1 makes IsZDB true for every photo this query returns.
            builder.Append("p.ZDURATION,p.ZMODIFICATIONDATE,p.ZORIGINALFILESIZE,1 as IsZDB ");
            // The left outer join keeps albums that have no assets; their photo columns come back
            // NULL and the base reader skips them.
            builder.Append("from ZGENERICALBUM a left outer join ");
            builder.Append("(select b.Z_6ALBUMS, ");
            builder.Append("    c.ZKIND,c.ZTITLE,c.ZDATECREATED, ");
            builder.Append("    c.ZWIDTH,c.ZHEIGHT,c.ZTHUMBNAILINDEX, ");
            builder.Append("    c.ZORIENTATION,c.ZDIRECTORY,c.ZFILENAME, ");
            builder.Append("    D.ZDURATION,c.ZMODIFICATIONDATE,d.ZORIGINALFILESIZE ");
            builder.Append("  from Z_6ASSETS b, ");
            // The comma joins are inner joins, so an asset with no matching additional-attributes
            // row is left out.
            builder.Append("      ZGENERICASSET c, ZADDITIONALASSETATTRIBUTES d ");
            builder.Append("   where ");
            builder.Append("       b.Z_11ASSETS = c.Z_PK AND ");
            builder.Append("  c.ZADDITIONALATTRIBUTES = d.Z_PK) p ");
            builder.Append("on a.Z_PK = p.Z_6ALBUMS ");
            builder.Append("where ");
            // Albums whose kind is in this list are not returned at all.
            builder.Append("a.ZKIND NOT IN (1501,1503,1552,1600,1601,1602,3571,3572,3573) ");
            // Sorting by album key is what the base reader's grouping relies on; thumbnail index
            // then sets the photo order within each album.
            builder.Append("order by a.Z_PK,p.ZthumbnailIndex");
            return builder.ToString();
        }
    }
}
