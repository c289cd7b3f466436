/*
 * Plain data holders for calendar entries: CalendarEvent describes one entry and Recurrent
 * describes a repeat rule, and neither type does more than store values. Backup_Calendar fills
 * Summary, Description, Location, Url, StartTime, EndTime, AllDay and IsReminder. The remaining
 * members keep their initial values, so a reader sees empty strings, empty lists, a null
 * Recurrence and DateTime's default for them. Setters store whatever they are given, including
 * null, without any check.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Model
{
    /// <summary>
    /// Repeat rule that can be attached through CalendarEvent.Recurrence. Unlike CalendarEvent's
    /// string fields, its strings start out null, and Until starts at DateTime's default.
    /// </summary>
    public class Recurrent
    {
        /// <summary>
        /// Starts as an empty list so entries can be added to Owner right away; the setter can
        /// still replace it, even with null.
        /// </summary>
        private List<string> _owner = new List<string>();
        private string _frequency;
        private long _interval;
        private string _key;
        private string _recordEntityName;
        private DateTime _until;

        public string Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _frequency = value;
            }
        }

        public long Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public List<string> Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        public string RecordEntityName
        {
            get
            {
                return _recordEntityName;
            }
            set
            {
                _recordEntityName = value;
            }
        }

        public DateTime Until
        {
            get
            {
                return _until;
            }
            set
            {
                _until = value;
            }
        }
    }

    /// <summary>
    /// One calendar entry. String fields start as "" and list fields as empty lists, so a new
    /// instance has no null strings or lists until a setter puts one there.
    /// </summary>
    public class CalendarEvent
    {
        /// <summary>
        /// List of DisplayAlarm entries; it starts empty and Backup_Calendar does not fill it.
        /// </summary>
        private List<DisplayAlarm> _alarms = new List<DisplayAlarm>();
        private bool _allDay;
        private List<string> _calendarBelong = new List<string>();
        private string _description = "";
        /// <summary>
        /// StartTime and EndTime hold the raw number read from the database, or 0 when that column
        /// was NULL or empty; nothing here converts them into TimeStarted or TimeEnded.
        /// </summary>
        private double _endTime;
        private DateTime _exceptionDates;
        private string _frequency = "";
        /// <summary>
        /// Backup_Calendar sets this to true only for rows from the newer layout whose entity_type
        /// is 3.
        /// </summary>
        private bool _isReminder;
        private string _key = "";
        private string _location = "";
        private string _recordEntityName = "";
        /// <summary>
        /// Null until assigned; it is the only reference-type field here without an initializer.
        /// </summary>
        private Recurrent _recurrent;
        private double _startTime;
        private string _summary = "";
        private DateTime _timeEnded;
        /// <summary>
        /// Separate from StartTime and EndTime; TimeStarted and TimeEnded stay at DateTime's
        /// default unless a caller sets them.
        /// </summary>
        private DateTime _timeStarted;
        private string _url = "";

        /// <summary>
        /// The getter returns the list itself, so adding to the returned list changes this event.
        /// </summary>
        public List<DisplayAlarm> Alarms
        {
            get
            {
                return _alarms;
            }
            set
            {
                _alarms = value;
            }
        }

        public bool AllDay
        {
            get
            {
                return _allDay;
            }
            set
            {
                _allDay = value;
            }
        }

        public List<string> CalendarBelong
        {
            get
            {
                return _calendarBelong;
            }
            set
            {
                _calendarBelong = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public double EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }

        public DateTime ExceptionDates
        {
            get
            {
                return _exceptionDates;
            }
            set
            {
                _exceptionDates = value;
            }
        }

        public string Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _frequency = value;
            }
        }

        public bool IsReminder
        {
            get
            {
                return _isReminder;
            }
            set
            {
                _isReminder = value;
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        public string RecordEntityName
        {
            get
            {
                return _recordEntityName;
            }
            set
            {
                _recordEntityName = value;
            }
        }

        public Recurrent Recurrence
        {
            get
            {
                return _recurrent;
            }
            set
            {
                _recurrent = value;
            }
        }

        public double StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        public string Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
            }
        }

        public DateTime TimeEnded
        {
            get
            {
                return _timeEnded;
            }
            set
            {
                _timeEnded = value;
            }
        }

        public DateTime TimeStarted
        {
            get
            {
                return _timeStarted;
            }
            set
            {
                _timeStarted = value;
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
    }
}
