/*
 * Holds the in-memory list of AppDownload records and routes start, pause, resume, delete and save
 * requests to them. A record is found by DowName or DowSource, and the first match wins.
 * IniDownload fills the list from the database; CreateAppDownload reuses or creates the record for
 * a source and starts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using U.Thread;
namespace U.Download
{
    public class AppDownloadTool
    {
        List<AppDownload> list;
        public List<AppDownload> List
        {
            // Created on first access, so reading List never gives null.
            get { if (list == null) { list = new List<AppDownload>(); } return list; }
            set { list = value; }
        }

        public void IniDownload()
        {
            // Ids come newest end time first, and the list keeps that order. An id whose row has
            // gone yields an empty record.
            List<int> dows = SqlDownloadFileDataProvider.Instance().DownloadFileSelect();
            for (int i = 0; i < dows.Count; i++)
            {
                List.Add(AppDownload.Instance(dows[i]));
            }
        }
         /// <summary>
         /// Returns the first record with that name, or null.
         /// </summary>
         AppDownload DownloadSelect(string DowName)
        {
            AppDownload download = (from com in List
                          where com.DowName == DowName
                          select com).FirstOrDefault();
            return download;
        }

        #region 操作下载

        public void DeleteDownload(string DowName)
        {
            AsyncConrdinator ac = new AsyncConrdinator();
            AppDownload download = DownloadSelect(DowName);

            if (download != null)
            {
                download.DeleteDownload();
            }
            ac.Enter();
            // Runs even when no record matched; removing null then leaves the list unchanged.
            list.Remove(download);
            ac.Leave();

        }
        public void SuspendedDownload(string DowName)
        {
            AppDownload download = DownloadSelect(DowName);
            if (download != null)
            {
                download.Suspended();
            }
        }
        public void OpenDownload(string DowName)
        {
            AppDownload download = DownloadSelect(DowName);
            if (download != null)
            {
                download.OpenDownload();
            }
        }
        #endregion

        /// <summary>
        /// Only looks up the record for a source and returns null if none exists; nothing is
        /// started.
        /// </summary>
        public AppDownload SetAppDownload(int _DowSource)
        {
            AppDownload download = (from com in List
                                    where com.DowSource == _DowSource
                                    select com).FirstOrDefault();
            return download;
        }
        public AppDownload CreateAppDownload(int _DowSource, Action<AppDownload> ar)
        {
            AppDownload download = (from com in List
                                    where com.DowSource == _DowSource
                                    select com).FirstOrDefault();
            // A new record is added to the list before BeganAppDownload creates its row. Both
            // branches replace DownloadEnd and call BeganAppDownload, which resumes an existing
            // record.
            if (download == null)
            {
                AsyncConrdinator ac = new AsyncConrdinator();
                download = AppDownload.Instance(0);
                ac.Enter();
                List.Add(download);
                ac.Leave();
                download.DownloadEnd = ar;
                download.BeganAppDownload(_DowSource);
            }
            else {
                download.DownloadEnd = ar;
                download.BeganAppDownload(_DowSource);
            }
            return download;
        }



        public void SaveDownload()
        {
            // Finished records are skipped, and the loop runs over a copied list.
            List<AppDownload> downList = (from com in List where com.DowIsEnd == 0 select com).ToList();
            for (int i = 0; i < downList.Count; i++)
            {
                downList[i].SaveDownload();
            }
        }
    }
}
