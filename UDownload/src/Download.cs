/*
 * Downloads one URL to a local file in the background and resumes from whatever the file already
 * holds by asking the server for the remaining byte range. OpenDownload opens the file, compares
 * its length with the server size, then writes 1024-byte chunks to disk. It reports through
 * DownloadStateChange and DownloadEveryFile, while a one-second timer reports speed through
 * SpeedBrushHandler. Suspended stops the loop from another caller through the shared State field
 * and the shared file stream.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Timers;

using U.Thread;
using U.LoggerService;
using U.Tool;
namespace U.Download
{
    public class Download
    {

        #region 属性


        private string downUrl;
        public string DownUrl
        {
            get { return downUrl; }
            set { downUrl = value; }
        }
        /// <summary>
        /// Ticks once a second while a transfer runs, and each tick reports the bytes gained since
        /// the previous tick.
        /// </summary>
        public System.Timers.Timer T_Download;
        public Action<int, long> DownloadEveryFile;
        public Action<long> SpeedBrushHandler;

        private DownloadState state = DownloadState.FailsToStart;//状态
        public DownloadState State
        {
            get { return state; }
            set { state = value; }
        }

        public Action<DownloadState, long, long> DownloadStateChange;

        private long theCurrentDownloadByte;//当前下载大小
        public long TheCurrentDownloadByte
        {
            get { return theCurrentDownloadByte; }
            set { theCurrentDownloadByte = value; }
        }


        private long theCurrentTotalByte;//当前总大小
        private long TheCurrentTotalByte
        {
            get { return theCurrentTotalByte; }
            set { theCurrentTotalByte = value; }
        }

        private int percentage;//百分比
        private int Percentage
        {
            get { return percentage; }
            set { percentage = value; }
        }

        private long lastbyte;

        private string dowFileName;
        public string DowFileName
        {
            get { return dowFileName; }
            set { dowFileName = value; }
        }
        FileStream so;
        #endregion
        public Download(string _downUrl, string _DowFileName)
        {
            DownUrl = _downUrl;
            DowFileName = _DowFileName;
            State = DownloadState.Suspended;
            T_Download = new System.Timers.Timer(1000);
            // Removing the handler before adding it keeps exactly one Elapsed handler.
            T_Download.Elapsed -= T_Download_Elapsed;
            T_Download.Elapsed += T_Download_Elapsed;


        }
        /// <summary>
        /// The counts given here are replaced when OpenDownload runs, because it rereads the file
        /// length and the server size.
        /// </summary>
        public Download(string _downUrl, long _TheCurrentDownloadByte, long _TheCurrentTotalByte, int _Percentage, string _DowFileName)
        {
            DownUrl = _downUrl;
            TheCurrentTotalByte = _TheCurrentDownloadByte;
            TheCurrentDownloadByte = _TheCurrentDownloadByte;
            DowFileName = _DowFileName;
            Percentage = _Percentage;
            State = DownloadState.Suspended;
            T_Download = new System.Timers.Timer(1000);
            T_Download.Elapsed -= T_Download_Elapsed;
            T_Download.Elapsed += T_Download_Elapsed;
        }
        /// <summary>
        /// Returns at once, and the work runs through ThreadService with this object and the URL.
        /// DownloadEveryFile is called without a null check, so it must be set first, as
        /// AppDownload.SetAction does.
        /// </summary>
        public void OpenDownload()
        {
            T_Download.Start();
            ThreadService<Download>.Instance((ar) =>
            {
                try
                {
                    HttpWebRequest q_HttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(DownUrl);
                    if (!Directory.Exists(Path.GetDirectoryName(DowFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(DowFileName));
                    }
                    // OpenOrCreate keeps a partial file, and its length becomes the resume offset.
                    so = new FileStream(DowFileName, System.IO.FileMode.OpenOrCreate);
                    TheCurrentDownloadByte = so.Length;

                    TheCurrentTotalByte = UTool.GetFileUrlSize(DownUrl);

                   // Requests bytes from the current file length onward, for example from 400000
                   // for a file holding 400000 bytes.
                   q_HttpWebRequest.AddRange(so.Length);

                   ULogger.Debug("-------------------- " + TheCurrentDownloadByte + " --- " + TheCurrentTotalByte + "----------" + DownUrl);

                    // A file at least as long as the server size, or a server size of 0, counts as
                    // already complete.
                    if (TheCurrentDownloadByte < TheCurrentTotalByte)
                    {

                        using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)(q_HttpWebRequest.GetResponse()))
                        {
                            State = DownloadState.BeganToDownload;
                            if (DownloadStateChange != null)
                            {
                                DownloadStateChange(State, TheCurrentDownloadByte, TheCurrentTotalByte);
                            }

                            // A newly opened stream is at position 0, so seeking by the current
                            // byte count from Current moves to the end of the existing data.
                            so.Seek(TheCurrentDownloadByte, SeekOrigin.Current);

                            State = DownloadState.Aredownload;
                            if (DownloadStateChange != null)
                            {
                                DownloadStateChange(State, 0, 0);
                            }



                            Stream receiveStream = myHttpWebResponse.GetResponseStream();
                            byte[] buf = new byte[1024];
                            // The speed baseline starts at the resume offset, so bytes already on
                            // disk are not counted as speed.
                            lastbyte = ((int)TheCurrentDownloadByte);

                            int i = receiveStream.Read(buf, 0, buf.Length);
                            while (i > 0)
                            {
                                // Suspended sets State from another thread. The loop checks it
                                // before each write, closes the stream and returns without raising
                                // any state change.
                                if (State != DownloadState.Suspended)
                                {
                                    TheCurrentDownloadByte = i + TheCurrentDownloadByte;
                                    so.Write(buf, 0, i);

                                    // The percent is truncated; for example, 512000 of 1024000
                                    // bytes gives 50.
                                    Percentage = (int)(((float)TheCurrentDownloadByte / (float)TheCurrentTotalByte) * 100);
                                    DownloadEveryFile(Percentage, TheCurrentDownloadByte);
                                    i = receiveStream.Read(buf, 0, buf.Length);
                                }
                                else
                                {
                                    so.Close();
                                    myHttpWebResponse.Close();
                                    so.Dispose();
                                    return;
                                }
                            }
                            State = DownloadState.Success;
                            T_Download.Stop();
                            so.Close();
                            myHttpWebResponse.Close();
                            so.Dispose();

                            if (DownloadStateChange != null)
                            {
                                // Here the total comes second and the downloaded count third, the
                                // reverse of the order in the other calls.
                                DownloadStateChange(State, TheCurrentTotalByte, TheCurrentDownloadByte);
                            }
                        }
                    }
                    else
                    {
                        T_Download.Stop();
                        ULogger.Debug("下载完成，当前总大小" + TheCurrentTotalByte.ToString());
                        so.Close();
                        so.Dispose();
                        State = DownloadState.Success;
                        if (DownloadStateChange != null)
                        {
                            DownloadStateChange(State, 0, 0);
                        }
                    }


                }
                catch (SystemException er)
                {
                    ULogger.Debug("OpenDownload方法出现错误" + er.Message);
                    // Closing the stream in Suspended can make a write throw. Because State is
                    // then Suspended, no Failure is reported.
                    if (State != DownloadState.Suspended)
                    {
                        State = DownloadState.Failure;
                        if (DownloadStateChange != null)
                        {
                            DownloadStateChange(State, TheCurrentDownloadByte, TheCurrentTotalByte);
                        }
                    }
                    if (so != null)
                    {
                        so.Close();
                        so.Dispose();
                    }
                }
                finally
                {
                    // Stops the timer on every exit, including the return on suspension.
                    T_Download.Stop();
                }
            },this,DownUrl);
        }

        /// <summary>
        /// Has no effect when already suspended. Closing the stream here makes the loop's next
        /// write fail if it has already passed the State check, and the catch then stays silent.
        /// </summary>
        public void Suspended()
        {
            if (State != DownloadState.Suspended)
            {
                State = DownloadState.Suspended;
                if (!T_Download.Enabled)
                {
                    T_Download.Enabled = true;

                }
                if (so != null)
                {

                    so.Close();
                    so.Dispose();
                }
            }
        }
        void T_Download_Elapsed(object o, ElapsedEventArgs e)
        {

            long s = TheCurrentDownloadByte - lastbyte;
            lastbyte = TheCurrentDownloadByte;
            if (SpeedBrushHandler != null)
            {
                // Divides the bytes since the previous tick by 1024 using integer division; for
                // example, 300000 bytes gives 292.
                SpeedBrushHandler((long)(((int)s) / 1024));
            }
        }

        /// <summary>
        /// The timer is disposed afterwards, so a later OpenDownload on this object fails at
        /// T_Download.Start.
        /// </summary>
        public void DeleteDownload()
        {
            Suspended();
            T_Download.Dispose();
        }
    }
    /// <summary>
    /// FailsToStart is only the field's initial value, and both constructors replace it with
    /// Suspended. AppDownload acts only on Failure, Success and BeganToDownload.
    /// </summary>
    public enum DownloadState
    {
        Failure = 0, Success = 1, Aredownload = 2, Suspended = 3, FailsToStart = 4, BeganToDownload = 5
    }
}
