/*
 * Reads calendar entries from an SQLite calendar database and turns each row into a CalendarEvent.
 * A caller sets databasePath and iosVersion, then calls QueryCalendar, which takes the major part
 * of the version string and picks one of two queries: the older single "event" table, or the newer
 * "calendaritem" table joined with "location". Both query methods open the connection through the
 * base class, read every row into a new list, close the connection and return the list. A null
 * result means any of these: an unusable version string, a failed open, a missing table or an
 * empty table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Backup
{
    /// <summary>
    /// Connection handling comes from SqliteBase; the query methods rely on its OpenDBCon,
    /// CheckTableExist, CloseDBCon and dbConnection members.
    /// </summary>
    public class Backup_Calendar : SqliteBase, IBackupCalendar, ICalendarBase
    {
        /// <summary>
        /// Backing field for iosVersion; while it is null or empty, QueryCalendar returns null.
        /// </summary>
        private string _iosVersion;

        /// <summary>
        /// Maps the version string to three states: true when the part before the first dot parses
        /// to 5 or more, false when it is below 5, and null when the string is null, empty or not
        /// numeric. For example "4.3.1" splits to "4" and gives false, while "10.2" gives 10 and
        /// true. With "beta", int.Parse throws, the catch swallows it, and null comes back.
        /// </summary>
        private bool? CheckiosAbove4()
        {
            if (string.IsNullOrEmpty(iosVersion))
            {
                return null;
            }
            try
            {
                string major = iosVersion.Split('.')[0];
                if (int.Parse(major) < 5)
                {
                    return false;
                }
                return true;
            }
            catch
            {
            }
            return null;
        }

        public List<CalendarEvent> QueryCalendar()
        {
            // Each branch also tests HasValue, so a null flag matches neither branch and no
            // database connection is opened.
            bool? flag = CheckiosAbove4();
            if ((flag.GetValueOrDefault() == true) && flag.HasValue)
            {
                return QueryDataAbove4();
            }
            if ((flag.GetValueOrDefault() == false) && flag.HasValue)
            {
                return QueryData4();
            }
            return null;
        }

        /// <summary>
        /// Query for the older layout. All columns come from the single "event" table, including
        /// location as plain text, and every item is marked as not a reminder because this query
        /// reads no entity type.
        /// </summary>
        public List<CalendarEvent> QueryData4()
        {
            List<CalendarEvent> list = null;
            // If opening fails, null is returned without calling CloseDBCon.
            if (!OpenDBCon())
            {
                return null;
            }
            // With no "event" table the list stays null, but the connection is still closed below.
            if (CheckTableExist("event"))
            {
                string sqlStr = "select rowid,summary,location,description,start_date,end_date,all_day,url from event";
                using (var cmd = new System.Data.SQLite.SQLiteCommand(sqlStr, dbConnection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        // The list is created only when the result has rows, so an empty table
                        // yields null rather than an empty list.
                        if (reader.HasRows)
                        {
                            list = new List<CalendarEvent>();
                            while (reader.Read())
                            {
                                var item = new CalendarEvent();
                                // A database NULL comes back as DBNull, whose ToString gives an
                                // empty string, so a missing text column ends up as "".
                                item.Summary = (reader["summary"] == null) ? "" : reader["summary"].ToString();
                                item.Description = (reader["description"] == null) ? "" : reader["description"].ToString();
                                item.Location = (reader["location"] == null) ? "" : reader["location"].ToString();
                                item.Url = (reader["url"] == null) ? "" : reader["url"].ToString();
                                var item2 = item;
                                // Dates are stored as the raw numeric value with no unit
                                // conversion. A NULL or empty value skips the assignment, leaving
                                // StartTime or EndTime at 0.
                                if (reader["start_date"] != null && !string.IsNullOrEmpty(reader["start_date"].ToString()))
                                {
                                    item2.StartTime = Convert.ToDouble(reader["start_date"]);
                                }
                                if (reader["end_date"] != null && !string.IsNullOrEmpty(reader["end_date"].ToString()))
                                {
                                    item2.EndTime = Convert.ToDouble(reader["end_date"]);
                                }
                                // Any non-zero all_day counts as all-day, so a stored 1 gives
                                // true, while NULL, empty or 0 gives false.
                                if (reader["all_day"] != null && !string.IsNullOrEmpty(reader["all_day"].ToString()) && Convert.ToInt32(reader["all_day"]) != 0)
                                {
                                    item2.AllDay = true;
                                }
                                else
                                {
                                    item2.AllDay = false;
                                }

                                item2.IsReminder = false;
                                list.Add(item2);
                            }
                        }
                    }
                }
            }
            // Reached on every path that got past the open, including a missing table and an empty
            // result.
            CloseDBCon();
            return list;
        }

        /// <summary>
        /// Query for the newer layout. Items come from "calendaritem", and the location text is the
        /// title of the "location" row whose rowid matches the item's location_id.
        /// </summary>
        public List<CalendarEvent> QueryDataAbove4()
        {
            List<CalendarEvent> list = null;
            if (!OpenDBCon())
            {
                return null;
            }
            if (CheckTableExist("calendaritem"))
            {
                // The left join keeps items with no location_id or no matching location row; their
                // title is NULL, so Location becomes "".
                string sqlStr = "select ci.rowid,ci.summary,ci.description,ci.start_date,ci.end_date,ci.completion_date,ci.all_day,ci.url,ci.entity_type,l.title as location from calendaritem as ci left join location as l on ci.location_id=l.rowid";
                using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(sqlStr, dbConnection))
                {
                    using (System.Data.SQLite.SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            list = new List<CalendarEvent>();
                            while (reader.Read())
                            {
                                var item = new CalendarEvent();
                                item.Summary = (reader["summary"] == null) ? "" : reader["summary"].ToString();
                                item.Description = (reader["Description"] == null) ? "" : reader["Description"].ToString();
                                item.Location = (reader["location"] == null) ? "" : reader["location"].ToString();
                                item.Url = (reader["url"] == null) ? "" : reader["url"].ToString(); 
                                var item2 = item;
                                if (reader["start_date"] != null && !string.IsNullOrEmpty(reader["start_date"].ToString()))
                                {
                                    item2.StartTime = Convert.ToDouble(reader["start_date"]);
                                }
                                if (reader["end_date"] != null && !string.IsNullOrEmpty(reader["end_date"].ToString()))
                                {
                                    item2.EndTime = Convert.ToDouble(reader["end_date"]);
                                }
                                if (reader["all_day"] != null && !string.IsNullOrEmpty(reader["all_day"].ToString()) && Convert.ToInt32(reader["all_day"]) != 0)
                                {
                                    item2.AllDay = true;
                                }
                                else
                                {
                                    item2.AllDay = false;
                                }
                                // Rows whose entity_type converts to 3 are flagged as reminders.
                                // Every other value, and NULL or empty, gives false, so all kinds
                                // of item share the one list.
                                if (reader["entity_type"] != null && !string.IsNullOrEmpty(reader["entity_type"].ToString()) && Convert.ToInt32(reader["entity_type"]) == 3)
                                {
                                    item2.IsReminder = true;
                                }
                                else
                                {
                                    item2.IsReminder = false;
                                }

                                list.Add(item2);
                            }
                        }
                    }
                }
            }
            CloseDBCon();
            return list;
        }

        /// <summary>
        /// Reads and writes the base class's dbPath directly; nothing here checks the value.
        /// </summary>
        public string databasePath
        {
            get
            {
                return base.dbPath;
            }
            set
            {
                base.dbPath = value;
            }
        }

        /// <summary>
        /// Read by CheckiosAbove4 on each QueryCalendar call, so changing it between calls changes
        /// which table is queried.
        /// </summary>
        public string iosVersion
        {
            get
            {
                return _iosVersion;
            }
            set
            {
                _iosVersion = value;
            }
        }
    }
}
