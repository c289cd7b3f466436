/*
 * Reads, adds, changes and deletes bookmarks on a connected device through the mobile sync session
 * methods inherited from MobieSyncBase. Every public operation follows the same order:
 * OpenMobileSync, start a session for the bookmark domain, exchange plist messages, EndSession,
 * and finally CloseMobileSync, which is called even when opening failed. Writes serialise an
 * SDMessageProcessChanges array built by PrepareBookmarkPlist to XML and send it. Reads keep
 * requesting replies until the device answers SDMessageDeviceReadyToReceiveChanges, merging the
 * record dictionaries, which are keyed by record id, and converting them into Bookmark objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using VelraLixTools.Plist;
using System.Data.SQLite;
using VelraLixTools.SysLog;
using LormeMex.CommonEnum;


namespace LormeMex.Parsers.Information.Service
{
    /// <summary>
    /// 书签管理
    /// </summary>
    public class Service_Bookmark : MobieSyncBase, IServiceBookmark
    {
        //{
        //             "SDMessageProcessChanges" =     (
        //                        "com.apple.bookmarks.MobileSafari",
        //{
        //                                 3F0272AD-848B-49AF-927F-52E6A370D5B7 =              {
        //                                         "com.apple.syncservices.RecordEntityName" = "com.apple.bookmarks.Bookmark";
        //                                         "com.apple.syncservices.RecordSyncAnchor" = 2;
        //                                         "sync_anchor" = 2;
        //                                         position = 9;
        //                                         url = "http://www.baidu.com/";
        //                                     };
        //                                 A24E6D23-8576-4F4D-85C9-6E7401B98182 =              {
        //                                         name = "\U6587\U4ef6\U5939";
        //                                         "com.apple.syncservices.RecordEntityName" = "com.apple.bookmarks.BookmarkFolder";
        //                                         "com.apple.syncservices.RecordSyncAnchor" = 3;
        //                                         "sync_anchor" = 3;
        //                                     };
        //                                 root =              {
        //                                         name = com.apple.syncservices.BookmarkDomain;
        //                                         "com.apple.syncservices.RecordEntityName" = "com.apple.bookmarks.SharedWebBookmarks";
        //                                         "com.apple.syncservices.RecordSyncAnchor" = 1;
        //                                         "sync_anchor" = 1;
        //                                     };
        //                             },
        //                         false,
        //                         ___EmptyParameterString___,
        //                         0,
        //                         2
        //             );
        //         }
        private IPod _ipod = null;

        /// <summary>
        /// Holds the merged record dictionary from the latest QueryBookmarks call; within this
        /// class nothing else assigns it.
        /// </summary>
        private Dictionary<string, object> AllBookmarksDict;

        public IPod devicePod
        {
            get { return ipod; }
            set { ipod = value; }
        }


        #region 书签的公共方法：CheckBookmarkValid，DeleteBookmarks，InsertBookmarks，ModifyBookmarks，QueryBookmarks，QueryBookmarksCount
        /// <summary>
        /// 检查书签是否可用（iCloud书签未开启）
        /// </summary>
        /// <returns></returns>
        public bool CheckBookmarkValid()
        {
            return IsICloudOpen(ServiceType.Bookmarks);
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        /// <param name="bookmarks"></param>
        /// <returns></returns>
        public bool DeleteBookmarks(List<Bookmark> bookmarks)
        {
            // Becomes true as soon as the session steps run without throwing; the device's reply
            // is not examined, so true means "sent", not "deleted".
            bool success = false;

            if (OpenMobileSync())
            {
                string scriptReply = "";

                //一定要注意这个anchor的值。              +---一次同步完成后iPhone是会返回客户端书签的anchor值的  
                //                                       V              
                //                                    【只有这里的值跟iPhone中的值一样了】，
                //                                    【才能对iPhone执行Anchor值为2的删除操作】，
                //                                    【所以这里定死了=2，】
                ModifySession(ServiceParameter.BookmarkDomain, ServiceParameter.BookmarkAnchor);

                // The array is made of the message name, the bookmark domain, a dictionary of
                // record keys to placeholder strings, false, and the empty-parameter marker; it is
                // written as XML text for sending.
                scriptReply = PListReadWrite.writeXml(PrepareBookmarkPlist(bookmarks, InformationOperationType.Delete));


                // The reply is discarded here; only the exchange itself matters for this call.
                SendMessageGetReply(scriptReply, true);

                // The session is ended before the service is closed; the same order appears in
                // every operation here.
                EndSession(ServiceParameter.BookmarkDomain);

                success = true;
            }
            else
            {
                LogMessager.WriteInfo("Open Bookmarks Mobile Sycn Service Is Error.");
            }

            // Runs on both paths, so a failed open is still followed by a close.
            CloseMobileSync();

            return success;
        }

        /// <summary>
        /// 插入书签
        /// </summary>
        /// <param name="bookmarks"></param>
        /// <returns></returns>
        public bool InsertBookmarks(List<Bookmark> bookmarks)
        {
            bool success = false;

            if (OpenMobileSync())
            {
                string scriptReply = "";

                // Insert differs from modify and delete only in starting an insert session; it
                // uses the same domain and anchor.
                InsertSession(ServiceParameter.BookmarkDomain, ServiceParameter.BookmarkAnchor);

                scriptReply = PListReadWrite.writeXml(PrepareBookmarkPlist(bookmarks, InformationOperationType.Insert));

                SendMessageGetReply(scriptReply, true);

                EndSession(ServiceParameter.BookmarkDomain);

                success = true;
            }
            else
            {
                LogMessager.WriteInfo("Open Bookmarks Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();

            return success;
        }

        /// <summary>
        /// 修改书签
        /// </summary>
        /// <param name="bookmarks"></param>
        /// <returns></returns>
        public bool ModifyBookmarks(List<Bookmark> bookmarks)
        {
            bool success = false;

            if (OpenMobileSync())
            {
                string scriptReply = "";

                // Same sequence as DeleteBookmarks, except the body carries full record
                // dictionaries instead of bare keys.
                ModifySession(ServiceParameter.BookmarkDomain, ServiceParameter.BookmarkAnchor);

                scriptReply = PListReadWrite.writeXml(PrepareBookmarkPlist(bookmarks, InformationOperationType.Modify));

                SendMessageGetReply(scriptReply, true);

                EndSession(ServiceParameter.BookmarkDomain);

                success = true;
            }
            else
            {
                LogMessager.WriteInfo("Open Bookmarks Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();

            return success;
        }


        /// <summary>
        /// 查询所有的书签
        /// </summary>
        /// <returns></returns>
        public List<Bookmark> QueryBookmarks()
        {
            // Stays null when the service cannot be opened, whereas a successful query with no
            // records yields an empty list.
            List<Bookmark> books = null;

            if (OpenMobileSync())
            {
                // The first reply already carries records; later replies in the loop below add to
                // them.
                List<object> dictFromPhone = StartQuerySession(ServiceParameter.BookmarkDomain);

                Dictionary<string, object> dictConverted = GetDictionaryFromReply(dictFromPhone);
                AllBookmarksDict = dictConverted;

                do
                {
                    // Each request returns either another batch of records or the device's
                    // ready-to-receive message; a null reply also ends the loop.
                    dictFromPhone = SendMessageGetReply(mobieSync.SendMsg, true);
                    // Element 0 of a reply is the message name, which is how the final "ready to
                    // receive" reply is recognised and kept out of the records.
                    if (dictFromPhone != null && dictFromPhone[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges")
                    {
                        Dictionary<string, object> moreRecords = GetDictionaryFromReply(dictFromPhone);
                        if (moreRecords != null)
                        {
                            if (dictConverted == null)
                            {
                                dictConverted = new Dictionary<string, object>();
                            }
                            foreach (KeyValuePair<string, object> kvp in moreRecords)
                            {
                                // Indexer assignment lets a record id seen in an earlier reply be
                                // replaced by the later one instead of throwing on a duplicate
                                // key.
                                dictConverted[kvp.Key] = kvp.Value;
                            }
                            AllBookmarksDict = dictConverted;
                        }
                    }
                } while (dictFromPhone != null && dictFromPhone[0].ToString().Trim() != "SDMessageDeviceReadyToReceiveChanges");

                EndSession(ServiceParameter.BookmarkDomain);

                // Records from the first reply and from later replies in the loop are converted
                // together.
                books = ConvertDictionaryToBookmarks(dictConverted);
            }
            CloseMobileSync();

            return books;
        }

        /// <summary>
        /// 查询书签总数。
        /// </summary>
        /// <returns></returns>
        public int QueryBookmarksCount()
        {
            // Stays 0 both when there are no bookmarks and when the service cannot be opened.
            int counts = 0;
            if (OpenMobileSync())
            {
                // Only this first reply is counted; unlike QueryBookmarks, no further batches are
                // requested.
                List<object> dictFromPhone = StartQuerySession(ServiceParameter.BookmarkDomain);

                Dictionary<string, object> dict = null;

                if (dictFromPhone != null)
                {
                    // When the reply holds several dictionaries, the last one found wins, because
                    // each match overwrites `dict`.
                    foreach (object one in dictFromPhone)
                    {
                        if (typeof(Dictionary<string, object>).IsAssignableFrom(one.GetType()))
                        {
                            dict = (Dictionary<string, object>)one;
                        }
                    }
                }

                if (dict != null)
                {
                    IEnumerator<string> BookmarkEnumerator;
                    foreach (object bookmarkObj in dict.Values)
                    {
                        Dictionary<string, object> bookmarkDict = bookmarkObj as Dictionary<string, object>;

                        BookmarkEnumerator = bookmarkDict.Keys.GetEnumerator();
                        string keyString;
                        while (BookmarkEnumerator.MoveNext())
                        {
                            keyString = (string)BookmarkEnumerator.Current;
                            // Counts keys that contain "url" anywhere, so folders and the root
                            // record, which carry only a name, are not counted; the sample reply
                            // above gives 1.
                            if (keyString.Contains("url"))
                            {
                                counts++;
                            }
                        }
                    }
                }
                EndSession(ServiceParameter.BookmarkDomain);
            }
            else
            {
                LogMessager.WriteInfo("Open Bookmarks Mobile Sycn Service Is Error.");
            }
            CloseMobileSync();

            return counts;
        }
        #endregion

        #region 私有协议转换处理方法
        /// <summary>
        /// 把iPhone原有的Dictionary转化为用户可见的List<Bookmark>
        /// </summary>
        /// <param name="dictConverted"></param>
        /// <returns></returns>
        private List<Bookmark> ConvertDictionaryToBookmarks(Dictionary<string, object> dictConverted)
        {
            // A null dictionary yields an empty list, never null.
            List<Bookmark> records = new List<Bookmark>();
            if (dictConverted != null)
            {
                foreach (KeyValuePair<string, object> kvp in dictConverted)
                {
                    // The record id (for example "root" or a GUID) becomes the bookmark's Key,
                    // which later updates and deletes send back.
                    Bookmark record = new Bookmark() { Key = kvp.Key };
                    Bookmark bookmark = record;
                    Dictionary<string, object> eachBookmarkInfo = new Dictionary<string, object>();
                    // Each record value is cast straight to a dictionary; keys not handled by the
                    // switch, such as sync_anchor, are ignored.
                    eachBookmarkInfo = (Dictionary<string, object>)kvp.Value;
                    foreach (string eachBookmarkInfoKey in eachBookmarkInfo.Keys)
                    {
                        string containBookmarkKey = eachBookmarkInfoKey;

                        if (containBookmarkKey != null)
                        {
                            switch (containBookmarkKey)
                            {
                                case "name":
                                    // A null name or url is stored as an empty string instead of
                                    // null.
                                    bookmark.Name = eachBookmarkInfo[eachBookmarkInfoKey] == null ? "" : (string)eachBookmarkInfo[eachBookmarkInfoKey];
                                    break;
                                case "com.apple.syncservices.RecordEntityName":
                                    bookmark.RecordEntityName = (string)eachBookmarkInfo[eachBookmarkInfoKey];
                                    // The folder test is a case-insensitive substring match:
                                    // "com.apple.bookmarks.BookmarkFolder" sets IsFolder, while
                                    // "com.apple.bookmarks.Bookmark" leaves it unchanged.
                                    if (bookmark.RecordEntityName.ToLower().Contains("folder"))
                                    {
                                        bookmark.IsFolder = true;
                                    }
                                    break;
                                case "url":
                                    bookmark.Url = eachBookmarkInfo[eachBookmarkInfoKey] == null ? "" : (string)eachBookmarkInfo[eachBookmarkInfoKey];
                                    break;
                                case "parent":
                                    // Parent is a list of record ids; every entry is appended to
                                    // ParentKeys in order.
                                    List<object> ray = eachBookmarkInfo[eachBookmarkInfoKey] == null ? null : (List<object>)eachBookmarkInfo[eachBookmarkInfoKey];
                                    if (ray != null)
                                    {
                                        foreach (object one in ray)
                                        {
                                            string single = (string)one;
                                            bookmark.ParentKeys.Add(single);
                                        }
                                    }
                                    break;
                                case "position":
                                    // Unboxing requires the plist integer to arrive as a long; any
                                    // other boxed type throws here.
                                    bookmark.Position = (long)eachBookmarkInfo[eachBookmarkInfoKey];
                                    break;
                            }
                        }
                    }
                    records.Add(bookmark);
                }
            }
            return records;
        }

        /// <summary>
        /// 把用户可见的对象转化为iPhone认识的Dictionary
        /// </summary>
        /// <param name="bookmarks"></param>
        /// <returns></returns>
        private Dictionary<string, object> ConvertBookmarksToDictionary(List<Bookmark> bookmarks)
        {
            // The reverse of ConvertDictionaryToBookmarks: each bookmark becomes one entry keyed
            // by its Key.
            Dictionary<string, object> targetDict = new Dictionary<string, object>();

            foreach (Bookmark one in bookmarks)
            {
                Dictionary<string, object> convertedSingleDict = new Dictionary<string, object>();
                // Empty names and URLs are left out of the record instead of being sent as empty
                // strings.
                if (!string.IsNullOrEmpty(one.Name))
                {
                    convertedSingleDict.Add("name", one.Name);
                }
                // The entity name is always written, since it tells the device whether the record
                // is a bookmark or a folder.
                convertedSingleDict.Add("com.apple.syncservices.RecordEntityName", one.RecordEntityName);
                if (!string.IsNullOrEmpty(one.Url))
                {
                    convertedSingleDict.Add("url", one.Url);
                }
                if (one.ParentKeys != null && one.ParentKeys.Count > 0)
                {
                    List<object> orayForParents = new List<object>();
                    // Only the first parent key is sent, even if ParentKeys holds more.
                    orayForParents.Add(one.ParentKeys[0]); ;
                    convertedSingleDict.Add("parent", orayForParents);
                }
                if (!string.IsNullOrEmpty(one.Position.ToString()))
                {
                    convertedSingleDict.Add("position", one.Position);
                }
                // Dictionary.Add throws if two bookmarks share the same Key.
                targetDict.Add(one.Key, convertedSingleDict);
            }

            return targetDict;
        }

        /// <summary>
        /// 依据用户操作类别得到要发送的plist内容
        /// </summary>
        /// <param name="bookmarks"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        private List<object> PrepareBookmarkPlist(List<Bookmark> bookmarks, InformationOperationType operateType)
        {
            // The result is an array of five elements, in order: the message name, the bookmark
            // domain, the body dictionary, false, and the empty-parameter marker.
            List<object> eachBackObj;

            eachBackObj = new List<object>();
            eachBackObj.Add("SDMessageProcessChanges");
            eachBackObj.Add(ServiceParameter.BookmarkDomain);

            #region Construct The Bookmark Real Content
            Dictionary<string, object> bodydict = new Dictionary<string, object>();

            // Insert and Modify produce the same body; any other operation type leaves it empty.
            switch (operateType)
            {
                case InformationOperationType.Insert:
                    bodydict = ConvertBookmarksToDictionary(bookmarks);
                    break;
                case InformationOperationType.Modify:
                    bodydict = ConvertBookmarksToDictionary(bookmarks);
                    break;
                case InformationOperationType.Delete:
                    foreach (Bookmark one in bookmarks)
                    {
                        // A delete needs only the record ids, so each key maps to the placeholder
                        // string; duplicate keys make Add throw.
                        bodydict.Add(one.Key, "___EmptyParameterString___");
                    }
                    break;
            }
            #endregion Construct The Bookmark Real Content

            eachBackObj.Add(bodydict);
            eachBackObj.Add(false);
            eachBackObj.Add("___EmptyParameterString___");


            return eachBackObj;
        }
        #endregion
    }

}
