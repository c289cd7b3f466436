/*
 * Removes books from a device's book plist by their persistent IDs. DeletePlistItem loads the
 * plist root through iBookPlistParse and passes its Books list to SearchDictionary, which deletes
 * matching entries in place. The whole root is then saved back for the same pod.
 */
using System.Collections.Generic;
using LormeMex.Parsers;
using System.Data.SQLite;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.Util
{
    public class DeleteBookPlist
    {
        IPod pod;
        public DeleteBookPlist(IPod ipod)
        {
            this.pod = ipod;
        }
        /// <summary>
        /// 删除iTunes里的图书的plist记录
        /// </summary>
        public void DeletePlistItem(List<string> DBIdList)
        {
            iBookPlistParse plistParse = new iBookPlistParse();
            Dictionary<string, object> root = plistParse.ParsePlist(pod);
            object listObject;
            List<object> listItem;
            if (root != null && root.Count > 0)
            {
                // The indexer throws if the root has no Books key, and the cast throws if that
                // value is not a List<object>.
                listObject = root["Books"];
                listItem = (List<object>)listObject;
                if (listItem != null && listItem.Count > 0)
                {                
                    SearchDictionary(listItem, DBIdList);
                }

                // The save runs whenever the root is non-empty, even if no book matched.
                plistParse.SaveiBookPlist(pod, ref root);
            }
        }

        /// <summary>
        /// 寻找需要删除的图书
        /// </summary>
        private void SearchDictionary(List<object> booklist, List<string> DBIdList)
        {
            if (booklist != null && booklist.Count > 0)
            {
                // Matches are collected first and removed afterwards, because removing from
                // booklist inside its own foreach would break the enumeration.
                List<object> deletelist = new List<object>();
                Dictionary<string, object> itemDict;
                foreach (object item in booklist)
                {
                    if (item is Dictionary<string, object>)
                    {
                        BookMatcher matcher = new BookMatcher();
                        itemDict = item as Dictionary<string, object>;
                        // The indexer throws when an entry lacks the Persistent ID key, and a null
                        // value becomes an empty string.
                        matcher.PerId = itemDict["Persistent ID"] == null ? "" : itemDict["Persistent ID"].ToString();
                        // An empty Find result counts as no match, so an entry with an empty
                        // Persistent ID is never deleted, even if DBIdList holds an empty string.
                        if (!string.IsNullOrEmpty(DBIdList.Find(matcher.IsMatch)))
                        {
                            deletelist.Add(item);
                        }
                    }
                   
                }
                if (deletelist != null && deletelist.Count > 0)
                {
                    foreach (object item in deletelist)
                    {
                        booklist.Remove(item);
                    }
                }
            }
        }







        
        private sealed class BookMatcher
        {
            public string PerId;

            public bool IsMatch(string d)
            {
                bool result = d == this.PerId;
                return result;
            }
        }
    }
}
