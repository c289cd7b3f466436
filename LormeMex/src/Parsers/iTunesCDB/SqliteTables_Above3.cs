/*
 * Specializes SqliteTables by overriding only the item-delete command, built on the inherited
 * library connection.
 */
using System.Linq;
using System.Data.SQLite;

namespace LormeMex.Parsers.iTunesCDB
{
    class SqliteTables_Above3 : SqliteTables
    {
        public SqliteTables_Above3(IPod iPod)
            : base(iPod)
        {
            return;
        }

        protected override SQLiteCommand CreateDeleteItemCommand()
        {
            // One batch deletes the item row and its rows in four linked tables, all matched by
            // the single @pid parameter.
            SQLiteCommand command = new SQLiteCommand("delete from item where pid=@pid;delete from item_to_container where item_pid=@pid;delete from avformat_info where item_pid=@pid;delete from video_characteristics where item_pid=@pid;delete from video_info where item_pid=@pid", this._libraryConnection);
            return command;
        }

    }
}
