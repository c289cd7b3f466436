/*
 * Carries the data of one display alarm as settable properties: description, key, owner list,
 * record entity name and trigger duration, with no logic beyond storing them.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Model
{
    public class DisplayAlarm
    {
        /// <summary>
        /// Description and RecordEntityName start as empty strings and Owner as an empty list, so
        /// they read non-null until a caller assigns null; Key starts null.
        /// </summary>
        private string _description = "";
        private string _key;
        private List<string> _owner = new List<string>();
        private string _recordEntityName = "";
        private long _triggerDuration;

        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public string Key
        {
            get { return this._key; }
            set { this._key = value; }
        }

        public List<string> Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        public string RecordEntityName
        {
            get { return this._recordEntityName; }
            set { this._recordEntityName = value; }
        }

        public Int64 TriggerDuration
        {
            get { return this._triggerDuration; }
            set { this._triggerDuration = value; }
        }
    }
}
