using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;

namespace VelraLixTools.Plist
{
    /// <summary>
    /// Reads XML and binary property lists into plain values and writes them back: a dict is a
    /// Dictionary&lt;string,object&gt; in document order, an array a List&lt;object&gt;, an integer a
    /// long, a real a double, and bool, string, DateTime and byte[] as themselves. Null values are
    /// left out when writing, as a plist has no null.
    /// </summary>
    public static class PListReadWrite
    {
        public static object readPlist(string path)
        {
            return ToValue(PropertyListParser.Parse(new FileInfo(path)));
        }

        public static object readPlist(byte[] data)
        {
            return ToValue(PropertyListParser.Parse(data));
        }

        public static string writeXml(object root)
        {
            return ToPlist(root).ToXmlPropertyList();
        }

        /// <summary>
        /// Replaces the file: the plist library writes over an existing file without shortening it.
        /// </summary>
        public static void writeXml(object root, string path)
        {
            File.Delete(path);
            PropertyListParser.SaveAsXml(ToPlist(root), new FileInfo(path));
        }

        public static void writeBinary(object root, string path)
        {
            File.Delete(path);
            PropertyListParser.SaveAsBinary(ToPlist(root), new FileInfo(path));
        }

        static object ToValue(NSObject item)
        {
            if (item is NSDictionary)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (KeyValuePair<string, NSObject> pair in (NSDictionary)item)
                {
                    dict[pair.Key] = ToValue(pair.Value);
                }
                return dict;
            }
            if (item is NSArray)
            {
                List<object> list = new List<object>();
                foreach (NSObject element in (NSArray)item)
                {
                    list.Add(ToValue(element));
                }
                return list;
            }
            if (item is NSSet)
            {
                List<object> list = new List<object>();
                foreach (NSObject element in ((NSSet)item).AllObjects())
                {
                    list.Add(ToValue(element));
                }
                return list;
            }
            if (item is NSNumber)
            {
                NSNumber number = (NSNumber)item;
                if (number.isBoolean())
                {
                    return number.ToBool();
                }
                if (number.isInteger())
                {
                    return number.ToLong();
                }
                return number.ToDouble();
            }
            if (item is NSString)
            {
                return ((NSString)item).Content;
            }
            if (item is NSDate)
            {
                return ((NSDate)item).Date;
            }
            if (item is NSData)
            {
                return ((NSData)item).Bytes;
            }
            if (item is UID)
            {
                return ((UID)item).Bytes;
            }
            return null;
        }

        static NSObject ToPlist(object value)
        {
            if (value is NSObject)
            {
                return (NSObject)value;
            }
            if (value is string)
            {
                return new NSString((string)value);
            }
            if (value is bool)
            {
                return new NSNumber((bool)value);
            }
            if (value is double || value is float || value is decimal)
            {
                return new NSNumber(Convert.ToDouble(value));
            }
            if (value is int || value is uint || value is long || value is short || value is ushort || value is byte || value is sbyte)
            {
                return new NSNumber(Convert.ToInt64(value));
            }
            if (value is ulong)
            {
                return new NSNumber(unchecked((long)(ulong)value));
            }
            if (value is DateTime)
            {
                return new NSDate((DateTime)value);
            }
            if (value is byte[])
            {
                return new NSData((byte[])value);
            }
            if (value is IDictionary)
            {
                NSDictionary dict = new NSDictionary();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (entry.Value != null)
                    {
                        dict.Add(entry.Key.ToString(), ToPlist(entry.Value));
                    }
                }
                return dict;
            }
            if (value is IEnumerable)
            {
                NSArray array = new NSArray();
                foreach (object element in (IEnumerable)value)
                {
                    if (element != null)
                    {
                        array.Add(ToPlist(element));
                    }
                }
                return array;
            }
            throw new ArgumentException("Not a plist value: " + (value == null ? "null" : value.GetType().FullName));
        }
    }
}
