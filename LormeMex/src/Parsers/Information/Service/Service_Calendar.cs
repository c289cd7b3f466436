/*
 * Reads, adds, changes and deletes calendar events on a connected device through its mobile sync
 * service, and converts between the device's nested plist dictionaries and the CalendarEvent,
 * DisplayAlarm and Recurrent models. QueryCalendar fills the shared AllCalendarsDic from a query
 * session's replies: each calendar gets its own entry, events are filed under their calendars, and
 * alarm and recurrence records are nested inside the event records.
 * ConvertDictionaryToEventCalenders then flattens that tree into a CalendarEvent list, keeping
 * only alarms and recurrences whose owner list names the event. The write methods go the other
 * way. They build a change message with PrepareCalendarPlist, serialize it with
 * PListReadWrite.writeXml, and send it between InsertSession and EndSession. Each public sync
 * method opens the service first and calls CloseMobileSync at the end, whether or not the open
 * succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using VelraLixTools.SysLog;
using VelraLixTools.Plist;
using System;
using VelraLixTools;
using ICSharpCode.SharpZipLib;
using Google.ProtocolBuffers;
using System.Data;
using LormeMex.CommonEnum;


namespace LormeMex.Parsers.Information.Service
{
    /// <summary>
    /// Session handling comes from MobieSyncBase: OpenMobileSync, InsertSession, StartQuerySession,
    /// SendMessageGetReply, EndSession, CloseMobileSync and the ipod and mobieSync members. This
    /// class supplies only the calendar message shapes and the conversion between dictionaries and
    /// models.
    /// </summary>
    public class Service_Calendar:MobieSyncBase, IServiceCalendar, ICalendarBase
    {
        #region Fields

        /// <summary>
        /// 存储所有日历API读取到的信息
        /// </summary>
        private Dictionary<string, object> AllCalendarsDic = new Dictionary<string, object>();

        #endregion

        #region Constants

        /// <summary>
        /// QueryCalendarsCount reads CALENDARS_ENTITY_NAME and DOMAIN_CALENDARS_EVENT. The rest of
        /// the class writes the same strings as literals, so changing a constant here does not
        /// change those keys.
        /// </summary>
        public const string CALENDARS_ENTITY_NAME = "com.apple.syncservices.RecordEntityName";

        public const string DOMAIN_CALENDAR = "com.apple.calendars.Calendar";

        public const string DOMAIN_CALENDARS_DISPLAYALARM = "com.apple.calendars.DisplayAlarm";

        public const string DOMAIN_CALENDARS_EVENT = "com.apple.calendars.Event";

        public const string DOMAIN_CALENDARS_RECURRENCE = "com.apple.calendars.Recurrence";

        public const string ITEM_CALENDAR_KEY = "calendar";

        public const string ITEM_OWNER_KEY = "owner";

        #endregion

        #region Public Methods

        /// <summary>
        /// 检查设备开启icloud的日历状态
        /// </summary>
        /// <returns></returns>
        public bool CheckCalendarValid()
        { 
            // Returns whatever the base IsICloudOpen reports for ServiceType.Calendars. It opens
            // no sync session of its own.
            bool flag = this.IsICloudOpen(ServiceType.Calendars);
            return flag;
        }

        /// <summary>
        /// Produces alarmKey → alarm record, the same shape ConvertDictionaryToAlarm reads back.
        /// Fields that are empty, or zero for the trigger duration, are left out of the record
        /// rather than written with a default value.
        /// </summary>
        public Dictionary<string, object> ConvertAlarmsToDictionary(List<DisplayAlarm> alarms)
        { 
            Dictionary<string, object> dictPlist = new Dictionary<string, object>();
            using (List<DisplayAlarm>.Enumerator enumerator = alarms.GetEnumerator())
            {
                while (enumerator.MoveNext())
                { 
                    DisplayAlarm displayAlarm = enumerator.Current;
                    Dictionary<string, object> dictPlist2 = new Dictionary<string, object>();
                    if (!string.IsNullOrEmpty(displayAlarm.RecordEntityName))
                    {
                        // The record entity name is written under the sync-services key.
                        // QueryCalendar uses that key to decide where a record belongs.
                        dictPlist2.Add("com.apple.syncservices.RecordEntityName", displayAlarm.RecordEntityName);
                    }
                    if (!string.IsNullOrEmpty(displayAlarm.Description))
                    {
                        dictPlist2.Add("description", displayAlarm.Description);
                    }
                    // A trigger duration of 0 is not written at all. On the way back,
                    // ConvertDictionaryToAlarm yields 0 for a missing key, so the value still
                    // round-trips as 0.
                    if (displayAlarm.TriggerDuration != 0L)
                    {
                        dictPlist2.Add("triggerduration", displayAlarm.TriggerDuration);
                    }
                    // Only the first owner is written, even if the alarm lists several. An alarm
                    // with no owners gets no "owner" key at all.
                    if (displayAlarm.Owner.Count > 0)
                    {
                        List<object> list = new List<object>();
                        list.Add(displayAlarm.Owner[0]);
                        List<object> listOwner = list;
                        dictPlist2.Add("owner", listOwner);
                    }
                    // Dictionary.Add throws on a repeated key, so every alarm in the list must
                    // have a distinct Key.
                    dictPlist.Add(displayAlarm.Key, dictPlist2);
                }
            }
            return dictPlist;
        }

        /// <summary>
        /// 将CalendarEvent模型转换为保存在Dictionary的数据
        /// </summary>
        /// <param name="calendarEvents"></param>
        /// <returns></returns>
        public Dictionary<string, object> ConvertCalendarEventToDictionary(List<CalendarEvent> calendarEvents)
        {
            // Builds eventKey → event record. Alarms and the recurrence are nested inside the
            // record under their domain names, mirroring the tree that QueryCalendar assembles
            // from device replies. PrepareCalendarPlist uses the result for both Insert and
            // Modify.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            using (List<CalendarEvent>.Enumerator enumerator = calendarEvents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CalendarEvent calendarEvent = enumerator.Current;
                    Dictionary<string, object> dictPlist = new Dictionary<string, object>();
                    if (!string.IsNullOrEmpty(calendarEvent.Description))
                    {
                        dictPlist.Add("description", calendarEvent.Description);
                    }
                    if (!string.IsNullOrEmpty(calendarEvent.Url))
                    {
                        dictPlist.Add("url", calendarEvent.Url);
                    }
                    DateTime timeStarted = calendarEvent.TimeStarted;
                    // Start and end dates are written unconditionally. An event whose dates were
                    // never set sends DateTime's default value rather than omitting the key.
                    dictPlist.Add("start date", calendarEvent.TimeStarted);
                    if (!string.IsNullOrEmpty(calendarEvent.RecordEntityName))
                    {
                        dictPlist.Add("com.apple.syncservices.RecordEntityName", calendarEvent.RecordEntityName);
                    }
                    if (!string.IsNullOrEmpty(calendarEvent.Summary))
                    {
                        dictPlist.Add("summary", calendarEvent.Summary);
                    }
                    if (!string.IsNullOrEmpty(calendarEvent.Location))
                    {
                        dictPlist.Add("location", calendarEvent.Location);
                    }
                    DateTime timeEnded = calendarEvent.TimeEnded;
                    dictPlist.Add("end date", calendarEvent.TimeEnded);
                    // Only the first calendar key is sent. An event filed under several calendars
                    // is written back with just CalendarBelong[0].
                    if (calendarEvent.CalendarBelong.Count > 0)
                    {
                        List<object> list = new List<object>();
                        list.Add(calendarEvent.CalendarBelong[0]);
                        List<object> list2 = list;
                        dictPlist.Add("calendar", list2);
                    }
                    if (calendarEvent.Alarms.Count > 0)
                    {
                        // The alarm group is added only when there is at least one alarm, so an
                        // event with an empty Alarms list carries no alarm key.
                        Dictionary<string, object> dictPlistAlarm = this.ConvertAlarmsToDictionary(calendarEvent.Alarms);
                        dictPlist.Add("com.apple.calendars.DisplayAlarm", dictPlistAlarm);
                    }
                    if (calendarEvent.Recurrence != null)
                    {
                        // ConvertRecurrentToDictionary reads Owner[0]. Any non-null Recurrence
                        // passed in here must therefore hold at least one owner.
                        Dictionary<string, object> dictPlistRecurrent = this.ConvertRecurrentToDictionary(calendarEvent.Recurrence);
                        dictPlist.Add("com.apple.calendars.Recurrence", dictPlistRecurrent);
                    }
                    // Event keys must be unique across the list, because Add throws on a
                    // duplicate.
                    dict.Add(calendarEvent.Key, dictPlist);
                }
            }
            return dict;
        }

        /// <summary>
        /// Turns alarmKey → alarm record back into DisplayAlarm objects, one per entry and in the
        /// dictionary's enumeration order. Keys it does not recognise are ignored.
        /// </summary>
        public List<DisplayAlarm> ConvertDictionaryToAlarm(Dictionary<string, object> dictConverted)
        {
            List<DisplayAlarm> results = new List<DisplayAlarm>();
            using (Dictionary<string, object>.Enumerator keyValuePair1 = dictConverted.GetEnumerator())
            {
                while (keyValuePair1.MoveNext())
                {
                    KeyValuePair<string, object> keyValuePair = keyValuePair1.Current;
                    DisplayAlarm displayAlarm = new DisplayAlarm
                    {
                        Key = keyValuePair.Key
                    };
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // flag1 is true when the value is null or not a dictionary. In that case the
                    // alarm keeps only its Key and is still added to the result.
                    bool flag1 = keyValuePair.Value != null ? !(keyValuePair.Value is Dictionary<string, object>) : true;
                    if (!flag1)
                    {
                        dic = (Dictionary<string, object>)keyValuePair.Value;
                        using (Dictionary<string, object>.KeyCollection.Enumerator enumerator = dic.Keys.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            { 
                                string str = enumerator.Current;
                                switch (str)
                                {
                                    case "com.apple.syncservices.RecordEntityName":
                                        // A null value becomes an empty string. A non-null value
                                        // that is not a string makes the cast throw.
                                        displayAlarm.RecordEntityName = ((dic[str] != null) ? (string)dic[str] : "");
                                        break;
                                    case "description":
                                        displayAlarm.Description = ((dic[str] != null) ? (string)dic[str] : "");
                                        break;
                                    case "triggerduration":
                                        // Unboxing needs a boxed long exactly. A boxed int from
                                        // the plist would fail here, and null maps to 0.
                                        displayAlarm.TriggerDuration = ((dic[str] != null) ? (long)dic[str] : 0L);
                                        break;
                                    case "owner":
                                        {
                                            // Every owner entry is cast to string, so each item in
                                            // the list must be a string. A null list leaves Owner
                                            // as it was on the new alarm.
                                            List<object> listOwner = (dic[str] != null) ? ((List<object>)dic[str]) : null;
                                            if (listOwner != null)
                                            {
                                                using (List<object>.Enumerator enumerator2 = listOwner.GetEnumerator())
                                                {
                                                    while (enumerator2.MoveNext())
                                                    {
                                                        object obj = enumerator2.Current;
                                                        string key = (string)obj;
                                                        displayAlarm.Owner.Add(key);
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    // The alarm is added even when its value was not a dictionary, so the list has
                    // one entry per input key.
                    results.Add(displayAlarm);
                }
            }
            return results;
        }

        /// <summary>
        /// 将保存在Dictionary的日历数据还原为CalendarEvent模型
        /// </summary>
        /// <param name="calendarConverted"></param>
        /// <returns></returns>
        public List<CalendarEvent> ConvertDictionaryToEventCalenders(Dictionary<string, object> calendarConverted)
        { 
            // Input is the AllCalendarsDic shape. Events are gathered from every calendar into one
            // map keyed by event key and then converted one by one; nested alarms and recurrences
            // are filtered by owner. Example: events E1 and E2 in calendar C1, and event E2 also
            // in C2, give two CalendarEvent objects.
            List<CalendarEvent> events = new List<CalendarEvent>();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            Dictionary<string, object> allCalendarEvents = new Dictionary<string, object>();
            using (Dictionary<string, object>.Enumerator enumerator = calendarConverted.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, object> item = enumerator.Current;
                    // Null calendar entries are skipped. Any non-null value must be a dictionary
                    // or the cast throws.
                    if (item.Value != null)
                    {
                        dictionary = (Dictionary<string, object>)item.Value; //取出Calendar的字典，继续深入解析
                        // A calendar with no event group adds nothing. Its value must be a
                        // dictionary when present.
                        Dictionary<string, object> calendarEvents = dictionary.ContainsKey("com.apple.calendars.Event") ? (Dictionary<string, object>)dictionary["com.apple.calendars.Event"] : null;
                        if (calendarEvents != null)
                        {
                            foreach (KeyValuePair<string, object> eventEntry in calendarEvents)
                            {
                                // Indexer assignment instead of Add means an event listed under
                                // two calendars is kept once. The record from the calendar
                                // enumerated last wins.
                                allCalendarEvents[eventEntry.Key] = eventEntry.Value;
                            }
                        }
                    }
                }
            }

            Dictionary<string, object> dictCalendarEvent = null;
            if (allCalendarEvents.Count > 0)
            {
                dictCalendarEvent = allCalendarEvents;
            }
            // When no calendar holds an event, this method returns null, not an empty list.
            // Callers have to check for null.
            bool flagNull = dictCalendarEvent != null ? dictCalendarEvent.Count != 0 : false;
            bool flag2 = !flagNull;
            List<CalendarEvent> result;
            if (flag2)
            {
                result = null;
            }
            else
            {
                using (Dictionary<string, object>.Enumerator enumerator2 = dictCalendarEvent.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        // Each event starts as a new CalendarEvent whose Key is the event key, and
                        // only the recognised fields present in its record are filled in.
                        CalendarEvent calendarEvent = new CalendarEvent();
                        KeyValuePair<string, object> item = enumerator2.Current;
                        calendarEvent.Key = item.Key;
                        Dictionary<string, object> calendarEventItemDict = new Dictionary<string, object>();
                        // A null or non-dictionary event value still produces an event that
                        // carries only its key.
                        if (item.Value != null ? item.Value is Dictionary<string, object> : false)
                        {
                            calendarEventItemDict = (Dictionary<string, object>)item.Value;
                            using (Dictionary<string, object>.KeyCollection.Enumerator enumerator3 = calendarEventItemDict.Keys.GetEnumerator())
                            {
                                while (enumerator3.MoveNext())
                                {
                                    string str = enumerator3.Current;
                                    switch (str)
                                    {
                                        case "description":
                                            calendarEvent.Description = ((calendarEventItemDict[str] != null) ? (string)calendarEventItemDict[str] : "");
                                            break;
                                        case "url":
                                            calendarEvent.Url = ((calendarEventItemDict[str] != null) ? (string)calendarEventItemDict[str] : "");
                                            break;
                                        case "start date":
                                            // A null start date becomes the current time, not the
                                            // default DateTime. A missing key leaves the model's
                                            // own initial value.
                                            calendarEvent.TimeStarted = ((calendarEventItemDict[str] != null) ? ((DateTime)calendarEventItemDict[str]) : DateTime.Now);
                                            break;
                                        case "com.apple.syncservices.RecordEntityName":
                                            calendarEvent.RecordEntityName = ((calendarEventItemDict[str] != null) ? (string)calendarEventItemDict[str] : "");
                                            break;
                                        case "summary":
                                            calendarEvent.Summary = ((calendarEventItemDict[str] != null) ? (string)calendarEventItemDict[str] : "");
                                            break;
                                        case "location":
                                            calendarEvent.Location = ((calendarEventItemDict[str] != null) ? (string)calendarEventItemDict[str] : "");
                                            break;
                                        case "end date":
                                            // The end date follows the same rule: null becomes
                                            // DateTime.Now.
                                            calendarEvent.TimeEnded = ((calendarEventItemDict[str] != null) ? ((DateTime)calendarEventItemDict[str]) : DateTime.Now);
                                            break;
                                        case "calendar":
                                            {
                                                // The calendar list is copied item by item, and
                                                // every item must be a string. These are the
                                                // calendar keys the event was filed under.
                                                List<object> calendarBelong = (calendarEventItemDict[str] != null) ? ((List<object>)calendarEventItemDict[str]) : null;
                                                if (calendarBelong != null)
                                                {
                                                    using (List<object>.Enumerator enumerator4 = calendarBelong.GetEnumerator())
                                                    {
                                                        while (enumerator4.MoveNext())
                                                        {
                                                            object obj = enumerator4.Current;
                                                            string key = (string)obj;
                                                            calendarEvent.CalendarBelong.Add(key);
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        case "com.apple.calendars.DisplayAlarm":
                                            {
                                                Dictionary<string, object> calendarEventAlarmsDict = (calendarEventItemDict[str] != null) ? ((Dictionary<string, object>)calendarEventItemDict[str]) : null;
                                                if (calendarEventAlarmsDict != null)
                                                {
                                                    // QueryCalendar may nest alarms of other events
                                                    // inside this record. The FindAll below keeps only
                                                    // alarms whose Owner contains this event's key.
                                                    // Example: an alarm owned by E1 nested in E2's
                                                    // record is dropped for E2 and kept for E1.
                                                    List<DisplayAlarm> calendarEventAlarms = this.ConvertDictionaryToAlarm(calendarEventAlarmsDict);
                                                    if (calendarEventAlarms != null)
                                                    {
                                                        // item is declared inside the loop, and FindAll runs
                                                        // at once, so the predicate compares against the
                                                        // current event's key.
                                                        calendarEvent.Alarms = calendarEventAlarms.FindAll((DisplayAlarm p) =>
                                                        {
                                                            return p.Owner.Contains(item.Key);
                                                        });
                                                    }
                                                }
                                                break;
                                            }
                                        case "com.apple.calendars.Recurrence":
                                            {
                                                // A recurrence key whose value is null leaves a
                                                // non-null Recurrent.
                                                // ConvertCalendarEventToDictionary will then
                                                // serialize it and needs an Owner entry to do so.
                                                calendarEvent.Recurrence = new Recurrent();
                                                // The recurrence group must be a dictionary when
                                                // non-null, or the cast throws.
                                                Dictionary<string, object> calendarEventRecurrentsDict = (calendarEventItemDict[str] != null) ? ((Dictionary<string, object>)calendarEventItemDict[str]) : null;
                                                if (calendarEventRecurrentsDict != null)
                                                {
                                                    Dictionary<string, object> ownedRecurrentsDict = new Dictionary<string, object>();
                                                    // Recurrence records are filtered the same way as
                                                    // alarms. An entry is kept only if its body is a
                                                    // dictionary whose "owner" list contains this
                                                    // event's key. A body without an owner list is not
                                                    // kept.
                                                    foreach (KeyValuePair<string, object> recurrentItem in calendarEventRecurrentsDict)
                                                    {
                                                        Dictionary<string, object> recurrentBody = recurrentItem.Value as Dictionary<string, object>;
                                                        List<object> recurrentOwner = (recurrentBody != null && recurrentBody.ContainsKey("owner")) ? recurrentBody["owner"] as List<object> : null;
                                                        if (recurrentOwner != null && recurrentOwner.Contains(item.Key))
                                                        {
                                                            ownedRecurrentsDict.Add(recurrentItem.Key, recurrentItem.Value);
                                                        }
                                                    }
                                                    // With no owned recurrence the field ends up null,
                                                    // so only events with an owned recurrence carry a
                                                    // Recurrence object.
                                                    calendarEvent.Recurrence = ownedRecurrentsDict.Count > 0 ? this.ConvertDictionaryToRecurrent(ownedRecurrentsDict) : null;
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                        events.Add(calendarEvent);
                    }
                    result = events;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills one Recurrent from recurrenceKey → recurrence record. Every entry writes into the
        /// same object.
        /// </summary>
        public Recurrent ConvertDictionaryToRecurrent(Dictionary<string, object> dictConverted)
        {
            Recurrent recurrent = new Recurrent();
            using (Dictionary<string, object>.Enumerator enumerator = dictConverted.GetEnumerator())
            { 
                while (enumerator.MoveNext())
                { 
                    KeyValuePair<string, object> keyValuePair = enumerator.Current;
                    // Key is reassigned for each entry, and later entries overwrite any field they
                    // share with earlier ones. With several entries the result therefore carries
                    // the last entry's key.
                    recurrent.Key = keyValuePair.Key;
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    if (keyValuePair.Value != null ? keyValuePair.Value is Dictionary<string, object> : false)
                    {
                        dict = (Dictionary<string, object>)keyValuePair.Value;
                        using (Dictionary<string, object>.KeyCollection.Enumerator enumerator2 = dict.Keys.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                string str = enumerator2.Current;
                                switch (str)
                                {
                                    case "frequency":
                                        recurrent.Frequency = ((dict[str] != null) ? (string)dict[str] : "");
                                        break;
                                    case "interval":
                                        // The interval must be a boxed long. Null gives 0.
                                        recurrent.Interval = ((dict[str] != null) ? (long)dict[str] : 0L);
                                        break;
                                    case "com.apple.syncservices.RecordEntityName":
                                        recurrent.RecordEntityName = ((dict[str] != null) ? (string)dict[str] : "");
                                        break;
                                    case "until":
                                        // A null end date becomes the current time.
                                        recurrent.Until = ((dict[str] != null) ? ((DateTime)dict[str]) : DateTime.Now);
                                        break;
                                    case "owner":
                                        {
                                            // Owner items must be strings. They are appended to
                                            // the Recurrent's existing Owner list.
                                            List<object> owner = (dict[str] != null) ? ((List<object>)dict[str]) : null;
                                            if (owner != null)
                                            {
                                                using (List<object>.Enumerator enumerator3 = owner.GetEnumerator())
                                                {
                                                    while (enumerator3.MoveNext())
                                                    { 
                                                        object obj = enumerator3.Current;
                                                        string key = (string)obj;
                                                        recurrent.Owner.Add(key);
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            return recurrent;
        }

        /// <summary>
        /// Wraps a single recurrence as { recurrence.Key → record }, the same shape
        /// ConvertDictionaryToRecurrent reads.
        /// </summary>
        public Dictionary<string, object> ConvertRecurrentToDictionary(Recurrent recurrent)
        {
            Dictionary<string, object> dictPlist = new Dictionary<string, object>();
            Dictionary<string, object> recurrentPlist = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(recurrent.Frequency))
            {
                recurrentPlist.Add("frequency", recurrent.Frequency);
            }
            if (recurrent.Interval != 0L)
            {
                recurrentPlist.Add("interval", recurrent.Interval);
            }
            if (!string.IsNullOrEmpty(recurrent.RecordEntityName))
            {
                recurrentPlist.Add("com.apple.syncservices.RecordEntityName", recurrent.RecordEntityName);
            }
            DateTime until = recurrent.Until;
            // "until" is written even if it was never set, in which case the default DateTime is
            // sent.
            recurrentPlist.Add("until", recurrent.Until);
            List<object> list = new List<object>();
                // Owner must hold at least one entry here, because indexing an empty list throws.
                // Only that first owner is sent.
                list.Add(recurrent.Owner[0]);
            List<object> listOwnder = list;
            recurrentPlist.Add("owner", listOwnder);
            // A null Key makes Dictionary.Add throw, so the recurrence must carry a key before it
            // is serialized.
            dictPlist.Add(recurrent.Key, recurrentPlist);
            return dictPlist;
        }

        /// <summary>
        /// 删除日历
        /// </summary>
        /// <param name="calendars"></param>
        /// <returns></returns>
        public bool DeleteCalendars(List<CalendarEvent> calendars)
        {
            // Sends one process-changes message that removes the given events by key. The return
            // value reports only whether the sync service opened; the device's reply is not
            // examined.
            string message = "";
            bool flag = this.OpenMobileSync();
            if (flag)
            {
                message = "";
                // The session must be open before the change message is sent and ended afterwards.
                // This is the same sequence used by insert and modify.
                this.InsertSession(ServiceParameter.CalendarsDomain, ServiceParameter.CalendarsAnchor);
                message = PListReadWrite.writeXml(PrepareCalendarPlist(calendars, InformationOperationType.Delete));
                // The reply to the change message is discarded, so a change the device rejects
                // still returns true.
                this.SendMessageGetReply(message, true);
                this.EndSession(ServiceParameter.CalendarsDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Calendars Mobile Sycn Service Is Error.");
            }
            // CloseMobileSync runs on both paths, including after a failed open.
            this.CloseMobileSync();
            bool result = flag;
            return result;
        }

        /// <summary>
        /// 添加日历
        /// </summary>
        /// <returns></returns>
        public bool InsertCalendars(List<CalendarEvent> calendars)
        {
            // Same sequence as DeleteCalendars, but the message carries full event records built
            // by ConvertCalendarEventToDictionary.
            string message = "";
            bool flag = this.OpenMobileSync();
            if (flag)
            {
                message =  "";
                this.InsertSession(ServiceParameter.CalendarsDomain, ServiceParameter.CalendarsAnchor);
                message = PListReadWrite.writeXml(PrepareCalendarPlist(calendars, InformationOperationType.Insert));
                // As with delete, the reply is not read, and the result depends only on whether
                // the service opened.
                this.SendMessageGetReply(message, true);
                this.EndSession(ServiceParameter.CalendarsDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Calendars Mobile Sycn Service Is Error.");
            }
            this.CloseMobileSync();
            bool result = flag;
            return result;
        }


        /// <summary>
        /// AllCalendars is expected to be the full list from QueryCalendar. The edit is applied to
        /// the stored copy so that dates, alarms, recurrence and calendar membership are resent as
        /// the device last reported them.
        /// </summary>
        public bool ModifyCalendars(List<CalendarEvent> calendars, List<CalendarEvent> AllCalendars)
        {
            string message = "";
            List<CalendarEvent> listCalendars = new List<CalendarEvent>();
            // This check runs before OpenMobileSync, so a null list opens no session.
            if (AllCalendars == null)
            {
                return false;
            }
            bool flag = this.OpenMobileSync();
            if (flag)
            {
                message = "";
                // Only calendars[0] is used, and its Key must match an event in AllCalendars;
                // otherwise indexing listCalendars[0] throws. Any further matches with the same
                // key are sent as well.
                listCalendars = AllCalendars.Where<CalendarEvent>(ca => ca.Key == calendars[0].Key).ToList<CalendarEvent>();
                // Only summary, description, url and location are taken from the edited event. Its
                // dates and other fields are not copied.
                listCalendars[0].Summary = calendars[0].Summary;
                listCalendars[0].Description = calendars[0].Description;
                listCalendars[0].Url = calendars[0].Url;
                listCalendars[0].Location = calendars[0].Location;

                this.InsertSession(ServiceParameter.CalendarsDomain, ServiceParameter.CalendarsAnchor);
                // Modify is serialized exactly like Insert, as full records keyed by event key.
                message = PListReadWrite.writeXml(PrepareCalendarPlist(listCalendars, InformationOperationType.Modify));
                this.SendMessageGetReply(message, true);
                this.EndSession(ServiceParameter.CalendarsDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Calendars Mobile Sycn Service Is Error.");
            }
            this.CloseMobileSync();
            // This method returns false when AllCalendars is null or the sync service failed to
            // open. Insert and delete likewise return whether the service opened.
            bool result = flag;
            return result;
        }



        /// <summary>
        /// Builds the five-element change message [ "SDMessageProcessChanges", calendars domain,
        /// changes, false, placeholder ]. Example: deleting E1 and E2 gives [
        /// "SDMessageProcessChanges", domain, {E1: "___EmptyParameterString___", E2:
        /// "___EmptyParameterString___"}, false, "___EmptyParameterString___" ].
        /// </summary>
        public List<object> PrepareCalendarPlist(List<CalendarEvent> calendarEvents, InformationOperationType operationType)
        {
            List<object> list = new List<object>();
            list.Add("SDMessageProcessChanges");
            list.Add(ServiceParameter.CalendarsDomain);
            List<object> listOjb = list;
            Dictionary<string, object> calendarDict = new Dictionary<string, object>();
            // Insert and Modify produce identical dictionaries. Any other operation type leaves
            // the changes dictionary empty.
            switch (operationType)
            {
                case InformationOperationType.Insert:
                    calendarDict = this.ConvertCalendarEventToDictionary(calendarEvents);
                    break;
                case InformationOperationType.Modify:
                    calendarDict = this.ConvertCalendarEventToDictionary(calendarEvents);
                    break;
                case InformationOperationType.Delete:
                    using (List<CalendarEvent>.Enumerator enumerator = calendarEvents.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            CalendarEvent calendarEvent = enumerator.Current;
                            // A delete sends only keys, with the placeholder string as each value.
                            // Repeated keys make Add throw.
                            calendarDict.Add(calendarEvent.Key, "___EmptyParameterString___");
                        }
                    }
                    break;
            }
            listOjb.Add(calendarDict);
            listOjb.Add(false);
            listOjb.Add("___EmptyParameterString___");
            return listOjb;
        }

        /// <summary>
        /// 查询设备上的所有日历事件
        /// </summary>
        /// <returns></returns>
        public List<CalendarEvent> QueryCalendar()
        {
            // Reads every calendar record and its events, alarms and recurrences through a query
            // session, builds the tree in AllCalendarsDic, and converts it into CalendarEvent
            // objects. Returns null when the service fails to open or when no event is found.
            List<CalendarEvent> result = null;
            bool flag = this.AllCalendarsDic.Keys.Count > 0;
            if (flag)
            {
                // The shared tree is reset so that results from an earlier query do not mix with
                // this one.
                this.AllCalendarsDic.Clear();
            }
            if (this.OpenMobileSync())
            {
                // The first reply is expected to hold calendar records keyed by calendar key, and
                // each one becomes a root entry in AllCalendarsDic.
                List<object> obj = this.StartQuerySession(ServiceParameter.CalendarsDomain);
                Dictionary<string, object> dictCalendars = this.GetDictionaryFromReply(obj);
                bool flagCalendarsCount = dictCalendars != null ? dictCalendars != null && dictCalendars.Keys.Count<string>() > 0 : false;
                flag = flagCalendarsCount;
                Dictionary<string, object> subCalendarsItemDict = null;
                if (flag)
                {
                    Dictionary<string, object> dictDevicesSecond = null;
                    using (Dictionary<string, object>.Enumerator enumerator = dictCalendars.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, object> keyValuePair = enumerator.Current;
                            dictDevicesSecond = new Dictionary<string, object>();
                            // Each record value must be a dictionary. The calendar record is
                            // stored by reference, not copied.
                            subCalendarsItemDict = (Dictionary<string, object>)keyValuePair.Value;
                            dictDevicesSecond["com.apple.calendars.Calendar"] = subCalendarsItemDict;
                            this.AllCalendarsDic[keyValuePair.Key] = dictDevicesSecond;
                        }
                    }
                }
                // Each round sends the base class's pending message and reads the next change
                // batch. It stops on a null reply or when the device answers
                // "SDMessageDeviceReadyToReceiveChanges".
                while (true)
                {
                    obj = this.SendMessageGetReply(this.mobieSync.SendMsg, true);
                    if (!(obj != null && obj[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges"))
                    {
                        break;
                    }
                    Dictionary<string, object> dictReply = this.GetDictionaryFromReply(obj);
                    bool flagTop = dictReply == null;
                    if (!flagTop)
                    {
                        using (Dictionary<string, object>.Enumerator enumerator2 = dictReply.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                KeyValuePair<string, object> keyValuePair = enumerator2.Current;
                                // Every record in a batch must be a dictionary or this cast
                                // throws.
                                Dictionary<string, object> dictEvent = (Dictionary<string, object>)keyValuePair.Value;
                                string recordEntityName = null;
                                var checkEntity = dictEvent.ContainsKey("com.apple.syncservices.RecordEntityName");
                                if (checkEntity)
                                {
                                    recordEntityName = dictEvent["com.apple.syncservices.RecordEntityName"].ToString();
                                }
                                // Event records are filed under every listed calendar that is
                                // already known. All other record types go to the else branch and
                                // are nested inside events.
                                if (recordEntityName == "com.apple.calendars.Event")
                                {
                                    List<object> calendarNames = null;
                                    var checkName = dictEvent.ContainsKey("calendar");
                                    if (checkName)
                                    {
                                        // The "calendar" value must be a list whose items are
                                        // strings, because the foreach below casts each one.
                                        calendarNames = (List<object>)dictEvent["calendar"];
                                    }
                                    // An event with no "calendar" key is not filed, and a calendar
                                    // name that is not a key of AllCalendarsDic from the first
                                    // reply is skipped.
                                    foreach (string calendarName in calendarNames ?? new List<object>())
                                    {
                                        if (!this.AllCalendarsDic.ContainsKey(calendarName))
                                        {
                                            continue;
                                        }
                                        Dictionary<string, object> dictCalendarRoot = (Dictionary<string, object>)this.AllCalendarsDic[calendarName];
                                        if (dictCalendarRoot.ContainsKey(recordEntityName))
                                        {
                                            // The first event filed under a calendar creates that
                                            // calendar's event group, and later events reuse it.
                                            subCalendarsItemDict = (Dictionary<string, object>)dictCalendarRoot[recordEntityName];
                                        }
                                        else
                                        {
                                            subCalendarsItemDict = new Dictionary<string, object>();
                                            dictCalendarRoot[recordEntityName] = subCalendarsItemDict;
                                        }
                                        // The stored value is the reply's own record object. The
                                        // else branch later adds alarm and recurrence groups into
                                        // this same object.
                                        subCalendarsItemDict[keyValuePair.Key] = dictReply[keyValuePair.Key];
                                    }
                                }
                                else
                                {
                                    var checkOwner = dictEvent.ContainsKey("owner");
                                    if (checkOwner)
                                    {
                                        var owneres = (List<object>)dictEvent["owner"];
                                    }
                                    // Alarms and recurrences are not routed by owner here. Each
                                    // one is copied into every event already filed under any
                                    // calendar, and ConvertDictionaryToEventCalenders filters them
                                    // by owner afterwards. Only events filed by an earlier record
                                    // or batch receive it.
                                    using (Dictionary<string, object>.KeyCollection.Enumerator enumerator4 = this.AllCalendarsDic.Keys.GetEnumerator())
                                    {
                                        while (enumerator4.MoveNext())
                                        {
                                            string str = enumerator4.Current;
                                            Dictionary<string, object> calendarRootDict = (Dictionary<string, object>)this.AllCalendarsDic[str];
                                            Dictionary<string, object> calendarMarkCurrentRootDict = null;
                                            try
                                            {
                                                // A calendar without an event group throws
                                                // KeyNotFoundException from the indexer. The catch
                                                // turns that into null.
                                                calendarMarkCurrentRootDict = (Dictionary<string, object>)calendarRootDict["com.apple.calendars.Event"];
                                            }
                                            catch (System.Exception)
                                            {
                                                calendarMarkCurrentRootDict = null;
                                            }
                                            // A calendar without an event group is skipped, and the
                                            // scan goes on with the calendars that follow it.
                                            if (calendarMarkCurrentRootDict == null)
                                            {
                                                continue;
                                            }
                                            // The event keys of this calendar are collected first,
                                            // and then each event record is visited through the
                                            // list.
                                            List<string> calendarNames = new List<string>();
                                            using (Dictionary<string, object>.Enumerator enumerator5 = calendarMarkCurrentRootDict.GetEnumerator())
                                            {
                                                while (enumerator5.MoveNext())
                                                {
                                                    KeyValuePair<string, object> eventItem = enumerator5.Current;
                                                    calendarNames.Add(eventItem.Key);
                                                }
                                            }
                                            using (List<string>.Enumerator enumerator6 = calendarNames.GetEnumerator())
                                            {
                                                while (enumerator6.MoveNext())
                                                {
                                                    string calendarBookMark = enumerator6.Current;
                                                    // calendarTempDict is the event record itself. A
                                                    // null record is skipped, and a non-dictionary
                                                    // record makes the cast throw.
                                                    Dictionary<string, object> calendarTempDict = (Dictionary<string, object>)calendarMarkCurrentRootDict[calendarBookMark];
                                                    if (calendarTempDict != null)
                                                    {
                                                        // The entity name, such as the display-alarm or
                                                        // recurrence domain, becomes a group inside the
                                                        // event record, with each record stored under its
                                                        // own key. A repeated key replaces the earlier
                                                        // value.
                                                        if (calendarTempDict.ContainsKey(recordEntityName))
                                                        {
                                                            Dictionary<string, object> entityItemsDict = (Dictionary<string, object>)calendarTempDict[recordEntityName];
                                                            if (!entityItemsDict.ContainsKey(keyValuePair.Key))
                                                            {
                                                                entityItemsDict.Add(keyValuePair.Key, dictReply[keyValuePair.Key]);
                                                            }
                                                            else
                                                            {
                                                                entityItemsDict[keyValuePair.Key] = dictReply[keyValuePair.Key];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The first record of a given type for this event
                                                            // creates its group.
                                                            Dictionary<string, object> newEntityItemsDict = new Dictionary<string, object>();
                                                            newEntityItemsDict.Add(keyValuePair.Key, dictReply[keyValuePair.Key]);
                                                            calendarTempDict.Add(recordEntityName, newEntityItemsDict);
                                                        }
                                                    }
                                                }
                                            }
                                            calendarNames.Clear();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The session is ended only after the batch loop exits. One further exchange
                // follows before conversion.
                this.EndSession(ServiceParameter.CalendarsDomain);
                // Its reply is not read, and the tree is already complete at this point.
                obj = this.SendMessageGetReply(this.mobieSync.SendMsg, false);
                // ConvertDictionaryToEventCalenders reads every calendar in AllCalendarsDic and
                // returns each event once.
                result = this.ConvertDictionaryToEventCalenders(this.AllCalendarsDic);
            }
            else
            {
                LogMessager.WriteInfo("Open Calendars Mobile Sycn Service Is Error.");
            }
            this.CloseMobileSync();
            return result;
        }

        /// <summary>
        /// 查询日历的条数
        /// </summary>
        /// <returns></returns>
        public int QueryCalendarsCount()
        {
            // Counts event records over a full query session without storing anything. Returns 0
            // when the service fails to open.
            int count = 0;
            if (this.OpenMobileSync())
            {
                List<object> obj = this.StartQuerySession(ServiceParameter.CalendarsDomain);
                if (obj != null)
                {
                    foreach (object replyItem in obj)
                    {
                        if (typeof(Dictionary<string, object>).IsAssignableFrom(replyItem.GetType()))
                        {
                            continue;
                        }
                    }
                }
                // The count covers every change batch, and only event records are counted, not
                // alarms or recurrences.
                while (true)
                {
                    // Same batch loop and stop condition as QueryCalendar.
                    obj = this.SendMessageGetReply(this.mobieSync.SendMsg, true);
                    if (!(obj != null && obj[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges"))
                    {
                        break;
                    }
                    Dictionary<string, object> dictReply = this.GetDictionaryFromReply(obj);
                    if (dictReply != null)
                    {
                        foreach (KeyValuePair<string, object> record in dictReply)
                        {
                            Dictionary<string, object> recordDict = record.Value as Dictionary<string, object>;
                            // A record counts only if it is a dictionary whose entity name equals
                            // the event domain. Non-dictionary values are skipped rather than
                            // cast.
                            if (recordDict != null && recordDict.ContainsKey(CALENDARS_ENTITY_NAME) && Convert.ToString(recordDict[CALENDARS_ENTITY_NAME]) == DOMAIN_CALENDARS_EVENT)
                            {
                                count++;
                            }
                        }
                    }
                }
                // Only records from the batch loop are counted. The first reply from
                // StartQuerySession adds nothing to count.
                this.EndSession(ServiceParameter.CalendarsDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Calendars Mobile Sycn Service Is Error.");
            }
            this.CloseMobileSync();
            return count;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the base class's ipod member directly, with no extra logic.
        /// </summary>
        public IPod devicePod
        { 
            get
            {
                IPod ipod = this.ipod;
                IPod result = ipod;
                return result;
            }
            set { ipod = value; }
        }

        #endregion
    }
}
