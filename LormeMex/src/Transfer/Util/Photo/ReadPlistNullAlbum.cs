/*
 * Finds photo albums that have no pictures by reading the device's last-synced photo library
 * plist. CheckLastsyncedPlist copies that plist from the device into the session temp folder,
 * reads its updates list and passes it to CheckAlbumIsNull. For each qualifying entry,
 * CheckAlbumIsNull appends one PhotoAlbum built by CreateNullAlbum to the caller's list. Errors
 * are logged and do not stop the scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Parsers.Photo;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.Util.Photo
{
    public class ReadPlistNullAlbum
    {
        private IPod _ipod;
        private string _photoSyncplist = "/Photos/Sync/PhotoLibrary.plist.lastsynced";
        public ReadPlistNullAlbum(IPod ipod)
        {
            this._ipod = ipod;
        }

        /// <summary>
        /// An entry counts as empty when assetUUIDs is missing, null, not a List&lt;object&gt;, or
        /// a list with zero items. Entries named my pictures in any letter case are skipped, and a
        /// null albumName becomes unknown Name.
        /// </summary>
        private void CheckAlbumIsNull(List<object> ObjList, List<PhotoAlbum> Albumlist)
        {
            if (ObjList != null && ObjList.Count > 0)
            {
                string name = "";
                // Every album built here gets key 0.
                int key = 0;
                foreach (object dictObj in ObjList)
                {
                    if (dictObj != null)
                    {
                        try
                        {
                            // A non-dictionary item makes dict null, so the ContainsKey call
                            // throws; the catch logs it and the loop moves on to the next item.
                            Dictionary<string, object> dict = dictObj as Dictionary<string, object>;
                            if (dict.ContainsKey("albumName"))
                            {
                                name = dict["albumName"] == null ? "unknown Name" : dict["albumName"].ToString();
                                if (name.ToLower() != "my pictures")
                                {
                                    if (dict.ContainsKey("assetUUIDs"))
                                    {
                                        var uuidObj = dict["assetUUIDs"];
                                        if (uuidObj == null)
                                        {
                                            var curAlbum = CreateNullAlbum(name, key);
                                            Albumlist.Add(curAlbum);
                                        }
                                        else 
                                        {
                                            List<object> UuidList = uuidObj as List<object>;
                                            if (UuidList == null || UuidList.Count == 0)
                                            {
                                                var curAlbum = CreateNullAlbum(name, key);
                                                Albumlist.Add(curAlbum);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var curAlbum = CreateNullAlbum(name, key);
                                        Albumlist.Add(curAlbum);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMessager.Write(String.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Albums are appended to the caller's list without clearing it or checking for duplicates;
        /// nothing is added if the device file or the temp folder is missing.
        /// </summary>
        public void CheckLastsyncedPlist(List<PhotoAlbum> Albumlist)
        {
            if (_ipod != null && _ipod.FileSystem.FileExists(_photoSyncplist))
            {
                string localPlist = "";
                if (Directory.Exists(_ipod.Session.TempFilesPath))
                {
                    // Any earlier local copy is deleted before copying; a failed delete or copy
                    // clears localPlist, so the parse step below is skipped.
                    localPlist = Path.Combine(_ipod.Session.TempFilesPath, "PhotoLibrary.plist");
                    try
                    {
                        if (File.Exists(localPlist))
                        {
                            File.Delete(localPlist);
                        }
                        _ipod.FileSystem.CopyFileFromDevice(_photoSyncplist, localPlist);
                    }
                    catch (System.Exception e)
                    {
                        localPlist = "";
                        LogMessager.Write(String.Format("StackTrace:{0}---Message:{1}", e.StackTrace, e.Message), LogMessager.LogMessageType.Error);
                    }
                }

                if (!String.IsNullOrEmpty(localPlist) && File.Exists(localPlist))
                {
                    object obj = null;
                    try
                    {
                        obj = VelraLixTools.Plist.PListReadWrite.readPlist(localPlist);
                        if (obj != null)
                        {
                            // A root that is not a dictionary throws InvalidCastException, which
                            // is logged. A missing or non-list updates value reaches
                            // CheckAlbumIsNull as null and adds nothing.
                            var PlistDict = (Dictionary<string, object>)obj;
                            if (PlistDict != null && PlistDict.Count > 0 && PlistDict.ContainsKey("updates"))
                            {
                                var UpdateObjlist = PlistDict["updates"] as List<object>;
                                CheckAlbumIsNull(UpdateObjlist, Albumlist);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        LogMessager.Write(String.Format("StackTrace:{0}---Message:{1}", e.StackTrace, e.Message), LogMessager.LogMessageType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Albums made here are typed Others and carry only a title and a key.
        /// </summary>
        private PhotoAlbum CreateNullAlbum(string AlbumName,int AlbumKey)
        {
            PhotoAlbum album = new PhotoAlbum() { 
                Key = AlbumKey,
                Type = PhotoAlbumType.Others,
                Title = AlbumName
            };
            return album;
        }
    }
}
