/*
 * Prepares an app sync for a connected device. It writes a binary plist listing each app's
 * identifier, name, operation and version, then merges the same apps into a copy of the device's
 * icon layout plist, and finally copies each app's local cache files into a per-app staging folder
 * on the device. CreateAppSyncPlist is the entry point: it stores the device handle in _ipod,
 * which the later steps use, and fetches the layout into a local file whose path lives in
 * SbIconStatePath. Each later step runs only if the previous write succeeded, and SbIconStatePath
 * is cleared after every run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


using VelraLixTools.Plist;
using VelraLixTools.SysLog;
using VelraLixTools.Tool;
using IPhoneConnector;



namespace LormeMex.Parsers.Application
{
    public class SyncAppBuilder
    {
        /// <summary>
        /// Device-side root for staged app files; the identifier is appended directly, so the
        /// trailing slash is needed to form a subfolder.
        /// </summary>
        private string _appSyncPath = "/PublicStaging/ApplicationSync/";
        private IPod _ipod;
        private AppOperation _operation;
        private string _sbIconStatePath = "";
        /// <summary>
        /// Single shared instance handed out by getInstence; callers that share it also share _ipod
        /// and SbIconStatePath.
        /// </summary>
        private static SyncAppBuilder _instence;
        /// <summary>
        /// 向plist文件中添加应用记录
        /// </summary>
        /// <param name="AppSyncs"></param>
        /// <param name="AppIconStatePath"></param>
        /// <returns></returns>
        private bool AppendAppIconStatePlist(List<AppSyncModel> AppSyncs, string AppIconStatePath)
        {
            bool flag = false;
            // Reads the layout from SbIconStatePath, not from AppIconStatePath, which is only the
            // output path; a root that is not a list leaves flag false, so nothing is written or
            // copied.
            object List = PListReadWrite.readPlist(this.SbIconStatePath);
            if (List != null && (List as List<object>) != null )
            {
              

              List<object> list = List as List<object>;
                if (list != null && list.Count > 0)
                {
                   
                   
                   // Takes the last element of the root list and then the last element inside
                   // that, so new apps are only ever placed at the end of this nesting.
                   List<object> list2 = list[list.Count - 1] as List<object>;
                    if (list2 != null && list2.Count > 0)
                    {
                    
                        List<object> list3 = list2.Last<object>() as List<object>;
                        //需要判断最后一页是否足够，并且至少有空余一栏。
                        
                        if (list3 != null && list3.Count > 0)
                        {
                           
                            // A group that already holds more than four entries gets a new sibling
                            // group holding all the new apps; otherwise the apps are appended to
                            // it. Example: a group of 5 gains a sibling containing every app,
                            // while a group of 3 grows to 3 plus the app count, with no cap.
                            if (list3.Count > 4)
                            {
                               
                                List<object> list4 = new List<object>();
                                foreach (var app in AppSyncs)
                                {
                                    Dictionary<string, object> Apps = new Dictionary<string, object>();
                                    Apps.Add("displayIdentifier", app.Identifier);
                                    Apps.Add("displayName", app.AppName);
                                    list4.Add(Apps);
                                }
                                list2.Add(list4);

                            }
                            else
                            {
                               
                                foreach (var app in AppSyncs)
                                {
                                    Dictionary<string, object> Apps = new Dictionary<string, object>();
                                    Apps.Add("displayIdentifier", app.Identifier);
                                    Apps.Add("displayName", app.AppName);
                                    list3.Add(Apps);
                                }
                            }
                        }
                    }
                }

                try
                {
                 
                    // The whole root list is rewritten even when the nested lists were empty or
                    // not lists and no app was added; an existing output file is deleted first,
                    // and any failure in the delete or the write just yields false.
                    if (File.Exists(AppIconStatePath))
                    {
                        File.Delete(AppIconStatePath);//比如已经传输过卡顿App
                    }
                    PListReadWrite.writeBinary(list, AppIconStatePath);
                    flag = true;
                }
                catch 
                {
                    flag = false;
                }
            }

            if (flag)
                CopyAppFileToDevice(AppSyncs);

            return flag;
        }


        /// <summary>
        /// 将应用缓存文件复制到设备
        /// </summary>
        private void CopyAppFileToDevice(List<AppSyncModel> AppSyncs)
        {
        

            // Uses _ipod as set by CreateAppSyncPlist; the device folder is created for every app,
            // even when the app has no local cache to copy.
            foreach (var app in AppSyncs)
            {
                
                string appHomeBundle = _appSyncPath + app.Identifier;
                if (!_ipod.FileSystem.DirectoryExists(appHomeBundle)) {
                    _ipod.FileSystem.CreateDirectory(appHomeBundle);
                }
                if (!Directory.Exists(app.AppCachePath)) continue;
                // Only files directly inside the cache folder are copied, flat into the app's
                // device folder under their own names; subfolders are not walked.
                string[] appCacheFiles = Directory.GetFiles(app.AppCachePath);
                if (appCacheFiles == null || appCacheFiles.Count() <= 0) continue;
               
                foreach (string CacheFile in appCacheFiles)
                {
                   
                    string fileName = System.IO.Path.GetFileName(CacheFile);
                    string dtNewPath = appHomeBundle + "/" + fileName;
                    _ipod.FileSystem.CopyFileToDevice(CacheFile, dtNewPath);
                }
            }
        }







        /// <summary>
        /// 创建iTunes要传输的Plist文件
        /// </summary>
        /// <param name="AppSyncs">应用信息</param>
        /// <param name="AppSyncPath">ApplicationSync.plist存放路径</param>
        /// <param name="AppIconStatePath">AppIconState文件路径</param>
        /// <returns></returns>
        public bool CreateAppSyncPlist(IPod ipod,List<AppSyncModel> AppSyncs,string AppSyncPath,string AppIconStatePath)
        {
             _ipod= ipod;
            bool flag = false;
            // One dictionary per app, in input order; an empty app list still writes a plist
            // holding an empty array.
            List<object> list = new List<object>();
            foreach (var item in AppSyncs)
            {
                Dictionary<string, object> i  = new Dictionary<string, object>();
                i.Add("identifier", item.Identifier);
                i.Add("name", item.AppName);
                i.Add("operation", this._operation.ToString());
                i.Add("version", item.AppVersion);
                list.Add(i);
            }
            // The delete sits outside the try, so an exception here reaches the caller instead of
            // returning false.
            if (File.Exists(AppSyncPath))
            {
                File.Delete(AppSyncPath);//比如已经传输过卡顿App
            }
            try
            {
                PListReadWrite.writeBinary(list, AppSyncPath);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            if (flag)
            {
                // The icon state is fetched from the device only when SbIconStatePath does not
                // name an existing local file, so a caller can preset the path to reuse a file.
                if (string.IsNullOrEmpty(this.SbIconStatePath) || (this.SbIconStatePath != null && !File.Exists(this.SbIconStatePath)))
                {
                    IPhone iphone = _ipod.iPhoneObject;
                    if (iphone.InitAppIconSpringBoard())
                    {
                        string AppCachePath = this.GetAppCachePath();
                        // The springboard connection is opened and closed around the fetch; if
                        // opening fails, SbIconStatePath keeps its old value and the append step
                        // reads from it anyway.
                        this.SbIconStatePath = iphone.GetAppSpringboardIconState(AppCachePath);
                        iphone.CloseAppIconconnect();
                    }
                }
                try
                {
                    return AppendAppIconStatePlist(AppSyncs, AppIconStatePath);
                }
                finally
                {
                    // Cleared even if the append throws, so the next call fetches a fresh layout
                    // from the device.
                    this.SbIconStatePath = "";
                }
            }
            else
            {
                LogMessager.WriteInfo("Create AppSync Plist Error.");

                return flag;
            }
        }


      

        /// <summary>
        /// 获取App在本地的缓存
        /// </summary>
        /// <returns></returns>
        private string GetAppCachePath()
        {
            // Without device info, a random GUID with its dashes removed (32 hex characters) names
            // the temp folder, so each such call gets a new folder.
            string deviceSerial = "";
            if(_ipod == null || _ipod.DeviceInfo == null){
                Guid UUID = Guid.NewGuid();
                deviceSerial = UUID.ToString().Replace("-","");
            }else{
                deviceSerial = _ipod.DeviceInfo.SerialNumber;
            }
            string ProgramPath = CommonTools.GetProgramTempPath(deviceSerial);
            if (!Directory.Exists(ProgramPath))
            {
                Directory.CreateDirectory(ProgramPath);
            }
            string AppCacheTempPath = Path.Combine(ProgramPath, "Application");
            if (!Directory.Exists(AppCacheTempPath))
            {
                Directory.CreateDirectory(AppCacheTempPath);
            }
            return AppCacheTempPath;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static SyncAppBuilder getInstence()
        {
            // Created lazily on the first call; the constructor is public, so separate instances
            // can still exist.
            if (_instence == null) {
                _instence = new SyncAppBuilder();
                return _instence;
            }
            return _instence;
        }
       


        /// <summary>
        /// A path set here before CreateAppSyncPlist is used instead of a device fetch, provided
        /// the file exists.
        /// </summary>
        public string SbIconStatePath
        {
            get { return _sbIconStatePath; }
            set { _sbIconStatePath = value; }
        }


    }
}
