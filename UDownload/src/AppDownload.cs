/*
 * Represents one app download as a stored record together with its live transfer. It loads a row
 * of U_DownloadFile into its fields, starts or resumes a Download for an app looked up by source
 * id, and writes progress back to the database. BeganAppDownload must run before OpenDownload or
 * Suspended, because only it creates DownloadModule and, through SetAction, connects that module's
 * callbacks to this object's setters. The size, percent and speed setters also push each value by
 * reflection into ChangeObj, so a bound view object sees progress. Start, finish and failure
 * events are saved through the SqlDownloadFileDataProvider singleton, and finish and failure also
 * raise DownloadEnd.
 */
using System;
using U.Tool;
using U.LoggerService;
using System.IO;
using System.Reflection;

namespace U.Download
{
    public class AppDownload
    {
        /// <summary>
        /// Raised by the module's state callback when a transfer ends in Success or Failure.
        /// AppDownloadTool.CreateAppDownload replaces it on every call.
        /// </summary>
        public Action<AppDownload> DownloadEnd;

        #region Instance根据编号获取Instance

        /// <summary>
        /// Returns the stored record when the id is nonzero and its row exists. Otherwise it
        /// returns a fresh object with DowId 0 and DowTotalBytes 0, which sends BeganAppDownload
        /// into its new-download branch. A loaded record has no DownloadModule yet.
        /// </summary>
        public static AppDownload Instance(int DowId)
        {
            if (DowId != 0)
            {
                AppDownload download = SqlDownloadFileDataProvider.Instance().DownloadFileSelect(DowId);
                if (download != null)
                {
                    return download;
                }
            }

            AppDownload down = new AppDownload();
            return down;
        }
        #endregion



    
        /// <summary>
        /// Each backing field except downloadModule is read from or written to a column of
        /// U_DownloadFile; downloadModule holds the live transfer and is not stored.
        /// </summary>
        int dowId;
        string dowUrl;
        int dowIsEnd;
        string dowFileName;
        DateTime dowAddtime;
        DateTime dowEndTime;
        string dowName;
        int dowTypeId;
        string dowImg;
        long dowTotalBytes;
        int dowPerCent;
        long totalDownloadedByte;
        int dowSource;
        Download downloadModule;

        public int DowId
        {
            get { return dowId; }
            set { dowId = value; }
        }

        /// <summary>
        /// 下载地址
        /// </summary>
        public string DowUrl
        {
            get { return dowUrl; }
            set { dowUrl = value; }
        }

        /// <summary>
        /// 是否下载完
        /// </summary>
        public int DowIsEnd
        {
            get { return dowIsEnd; }
            set { dowIsEnd = value; }
        }
        /// <summary>
        /// 本地存储的位置
        /// </summary>
        public string DowFileName
        {
            get { return dowFileName; }
            set { dowFileName = value; }
        }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime DowAddtime
        {
            get { return dowAddtime; }
            set { dowAddtime = value; }
        }

        public DateTime DowEndTime
        {
            get { return dowEndTime; }
            set { dowEndTime = value; }
        }
        /// <summary>
        /// 下载名称
        /// </summary>
        public string DowName
        {
            get { return dowName; }
            set { dowName = value; }
        }
        /// <summary>
        /// 分类
        /// </summary>
        public int DowTypeId
        {
            get { return dowTypeId; }
            set { dowTypeId = value; }
        }
        /// <summary>
        /// 图片
        /// </summary>
        public string DowImg
        {
            get { return dowImg; }
            set { dowImg = value; }
        }
        /// <summary>
        /// 大小
        /// </summary>
        public long DowTotalBytes
        {
            get { return dowTotalBytes; }
            // Forwarded to ChangeObj under the name TaskSize, not DowTotalBytes.
            set { dowTotalBytes = value;
            SetValue("TaskSize", value); }
        }
        /// <summary>
        /// 下载百分比
        /// </summary>
        public int DowPerCent
        {
            get { return dowPerCent; }
            // Set for every 1024-byte chunk through DownloadEveryFile, so ChangeObj is notified at
            // that rate.
            set { dowPerCent = value;
            SetValue("DowPerCent", value); }
        }

        /// <summary>
        /// 已下载大小(总量)
        /// </summary>
        public long TotalDownloadedByte
        {
            get { return totalDownloadedByte; }
            set { totalDownloadedByte = value; }
        }
        /// <summary>
        /// 来源0 主应用/ 1 在线应用
        /// </summary>
        public int DowSource
        {
            get { return dowSource; }
            set { dowSource = value; }
        }

        public Download DownloadModule
        {
            get { return downloadModule; }
            set { downloadModule = value; }
        }
    
        long speed;

        public long Speed
        {
            get { return speed; }
            set { speed = value;
            SetValue("Speed", value);
            }
        }



        /// <summary>
        /// Optional view object that receives progress; when it is null, SetValue forwards nothing.
        /// </summary>
        object changeObj;

        public object ChangeObj
        {
            get { return changeObj; }
            set { changeObj = value; }
        }


        /// <summary>
        /// Finds the public property of that name on ChangeObj by reflection, sets it, and then
        /// calls OnNotifyPropertyChanged with the name if the type has that method. ChangeObj must
        /// expose TaskSize, DowPerCent and Speed, because GetProperty returns null for a missing
        /// name. If ChangeObj is an Enum, the value replaces ChangeObj itself.
        /// </summary>
        void SetValue(string name, object Value)
        {
            if (ChangeObj != null)
            {
                if (ChangeObj is Enum)
                {
                    ChangeObj = Value;
                }
                else
                {
                    Type t = ChangeObj.GetType();

                    PropertyInfo info = t.GetProperty(name);
                    info.SetValue(ChangeObj, Value, null);

                    MethodInfo mido = t.GetMethod("OnNotifyPropertyChanged");
                    if (mido != null) { mido.Invoke(ChangeObj, new object[] { name }); }
                }
            }


        }

        /// <summary>
        /// Assigns the three module callbacks rather than adding them, so repeated calls leave one
        /// handler each. DownloadModule must already be set.
        /// </summary>
        void SetAction()
        {


            DownloadModule.DownloadEveryFile =
                (Percentage, TheCurrentDownloadByte) =>
                {
                    TotalDownloadedByte = TheCurrentDownloadByte;
                    DowPerCent = Percentage;
                };

            DownloadModule.DownloadStateChange = (ar, TheCurrentDownloadByte, TheCurrentTotalByte) =>
            {
                // Failure and Success both raise DownloadEnd; only Success counts as finished and
                // stores percent 100, so a failed download keeps its place and can be resumed.
                if (ar == DownloadState.Failure || ar == DownloadState.Success)
                {
                    DowIsEnd = ar == DownloadState.Success ? 1 : 0;
                    SqlDownloadFileDataProvider.Instance().DownloadFileUpdateIsEnd(DowId, DowIsEnd);
                    SqlDownloadFileDataProvider.Instance().DownloadFileUpdatePerCent(DowId, DowIsEnd == 1 ? 100 : DowPerCent);
                    // On Success the Download passes the total size as this argument. In its
                    // already-complete branch it passes 0, so 0 is stored as the loaded byte
                    // count.
                    SqlDownloadFileDataProvider.Instance().DownloadFileUpdateloadedByte(DowId, TheCurrentDownloadByte);
                    if (DownloadEnd != null)
                    {
                        DownloadEnd(this);
                    }
                }
                // Saves the resume offset and the server size. For example, with 400000 of 1000000
                // bytes already on disk, 400000 and 1000000 are written.
                if (ar == DownloadState.BeganToDownload)
                {
                    TotalDownloadedByte = TheCurrentDownloadByte;
                    DowTotalBytes = TheCurrentTotalByte;
                    SqlDownloadFileDataProvider.Instance().DownloadFileUpdateloadedByte(DowId, TheCurrentDownloadByte);
                    SqlDownloadFileDataProvider.Instance().DownloadFileUpdateTotalBytes(DowId, TheCurrentTotalByte);
                }

            };
            downloadModule.SpeedBrushHandler = (ar) =>
                {
                    Speed = ar;
                };
        }

        /// <summary>
        /// Does nothing when the web service finds no app for the source id. A nonzero
        /// DowTotalBytes takes the resume path under the existing DowId; zero resets the fields and
        /// creates a new row.
        /// </summary>
        public void BeganAppDownload(int _DowSource)
        {
            U.Tool.SysWebServices.AppInfo app = U.Tool.WebServiceProvider.AppSelect(_DowSource);
            if (app != null)
            {

                if (DowTotalBytes != 0)
                {
                    // The size is refreshed from the stored URL before DowUrl is refreshed below.
                    DowTotalBytes = UTool.GetFileUrlSize(DowUrl);

                    // An existing module is kept, so a repeated call only reconnects the
                    // callbacks.
                    if (DownloadModule == null)
                    {
                        DowUrl = app.AppIos;
                        DownloadModule = new Download(DowUrl, DowTotalBytes, TotalDownloadedByte, DowPerCent, DowFileName);
                    }
                    SetAction();
                }
                else
                {
                    DowUrl = app.AppIos;
                    TotalDownloadedByte = 0;
                    DowTotalBytes = UTool.GetFileUrlSize(DowUrl);
                    DowPerCent = 0;
                    DowIsEnd = 0;
                    // The local path is the download folder plus the file name taken from the app
                    // URL.
                    DowFileName = UTool.GetDownloadPath() + UTool.GetFileName(app.AppIos);
                    DownloadModule = new Download(DowUrl, DowFileName);

                    DowSource = _DowSource;
                    DowAddtime = DateTime.Now;
                    DowEndTime = DateTime.Now;
                    DowName = app.AppName;
                    DowTypeId = 2;
                    DowImg = WebServiceProvider.baseinfo.BaseImgDomain+ UpFileLoad.GetImagesThumbs( app.AppPoto,60);
                    // DownloadFileCreate assigns DowId, so it must run before SetAction, whose
                    // handlers write rows by DowId.
                    SqlDownloadFileDataProvider.Instance().DownloadFileCreate(this);
                    SetAction();
                }
            }
        }
        #region 定义对象方法



        /// <summary>
        /// 打开下载
        /// </summary>
        public void OpenDownload()
        {
            // DownloadModule is null until BeganAppDownload has run; any exception here is only
            // logged with DowName. Errors during the transfer arrive through DownloadStateChange
            // instead.
            try
            {
                DownloadModule.OpenDownload();
            }
            catch
            {
                ULogger.Debug(DowName);
            }
        }
        /// <summary>
        /// 暂停下载
        /// </summary>
        public void Suspended()
        {
            // There is no catch here, unlike OpenDownload, so a null DownloadModule throws.
            DownloadModule.Suspended();
        }

        /// <summary>
        /// 删除下载
        /// </summary>
        public void DeleteDownload()
        {
            // The row is deleted first, then a running download is stopped (a stored record has
            // none) and the file deleted; errors are swallowed.
            try
            {
                SqlDownloadFileDataProvider.Instance().DownloadFileDelete(DowId);
                DownloadModule?.DeleteDownload();
                DeleteFile();
            }
            catch
            { }
        }

        /// <summary>
        /// tries counts attempts including this one, so the default 10 allows nine waits of 100 ms,
        /// about 0.9 seconds in all.
        /// </summary>
        void DeleteFile(int tries = 10)
        {
            if (File.Exists(DowFileName))
            {
                try
                {
                    File.Delete(DowFileName);
                }
                catch
                {
                    // Retries a few times, a tenth of a second apart, while the file stays locked;
                    // then the file is left.
                    if (tries > 1)
                    {
                        System.Threading.Thread.Sleep(100);
                        DeleteFile(tries - 1);
                    }
                }
            }
        }


        /// <summary>
        /// 保存下载
        /// </summary>
        public void SaveDownload()
        {
            // Marks the download finished when the loaded count reaches the size. With both at 0,
            // the test 0 >= 0 also marks it finished; DowIsEnd is never set back to 0 here.
            if (TotalDownloadedByte >= DowTotalBytes)
            {
                DowIsEnd = 1;
            }

            // Each field is written by a separate statement, and DownloadFileUpdateIsEnd also
            // stamps DowEndTime with the current time.
            SqlDownloadFileDataProvider.Instance().DownloadFileUpdateIsEnd(DowId, DowIsEnd);
            SqlDownloadFileDataProvider.Instance().DownloadFileUpdatePerCent(DowId, DowPerCent);
            SqlDownloadFileDataProvider.Instance().DownloadFileUpdateloadedByte(DowId, TotalDownloadedByte);

        }

        #endregion
    }
}
