/*
 * Reads and writes rows of the SQLite table U_DownloadFile, kept in the db folder under the
 * application location, through one shared instance returned by Instance. Each method runs a
 * single statement, and SQLiteHelper fills its @ parameters in order from an object array. Times
 * are stored as 14-digit numbers in yyyyMMddHHmmss form. New ids are the current maximum plus one,
 * read and inserted under one static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using U.SQLLite;
using System.Data;

using U.Tool;
using System.Runtime.CompilerServices;
namespace U.Download
{
     public class SqlDownloadFileDataProvider
    {
         private string sql = "Data Source=" + U.Tool.UTool.GetLocation() + "\\db\\UPhone_Pc.db";

         /// <summary>
        /// 创建下载信息
        /// </summary>
        /// <returns></returns>
        public void DownloadFileCreate(AppDownload info)
        {
            // One lock covers both reading the maximum id and inserting, so two creates through
            // this class cannot take the same id. The nested lock in DownloadMaxId is on the same
            // object and re-enters.
            lock (obj)
            {
                info.DowId = DownloadMaxId();
                // The INSERT names no columns, so this order must match the table's column order.
                object[] parms =
                        {
                            info.DowId,info.DowUrl,info.DowIsEnd,info.DowFileName,long.Parse(info.DowAddtime.ToString("yyyyMMddHHmmss")),long.Parse(info.DowEndTime.ToString("yyyyMMddHHmmss")),info.DowName,
                            info.DowTypeId,info.DowImg,info.DowTotalBytes,info.DowPerCent,info.TotalDownloadedByte,info.DowSource
                        };
                SQLiteHelper.ExecuteNonQuery(sql, "INSERT INTO U_DownloadFile Values(@DowId,@DowUrl,@DowIsEnd,@DowFileName,@DowAddtime,@DowEndTime,@DowName,@DowTypeId,@DowImg,@DowTotalBytes,@DowPerCent,@TotalDownloadedByte,@DowSource)", parms);
            }
        }

        /// <summary>
        /// 更新是否结束
        /// </summary>
        /// <param name="DowId"></param>
        /// <param name="DowIsEnd"></param>
        public void DownloadFileUpdateIsEnd(int DowId, int DowIsEnd)
        {
            object[] parms =
                {
                    DowIsEnd,DowId
                };
            // Every update of the finished flag also stamps DowEndTime with the current time,
            // which the id list is sorted by. AppDownloadTool.SaveDownload reaches this for each
            // unfinished record.
            SQLiteHelper.ExecuteNonQuery(sql, "Update U_DownloadFile set DowIsEnd=@DowIsEnd,DowEndTime='" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "' where DowId=@DowId", parms);
        }

        /// <summary>
        /// 更新下载文件大小
        /// </summary>
        /// <param name="DowId"></param>
        /// <param name="DowTotalBytes"></param>
        public void DownloadFileUpdateTotalBytes(int DowId, double DowTotalBytes)
        {
            // Byte counts arrive as long values and are widened to double for the parameter.
            object[] parms =
                {
                    DowTotalBytes,DowId
                };
            SQLiteHelper.ExecuteNonQuery(sql, "Update U_DownloadFile set DowTotalBytes=@DowTotalBytes where DowId=@DowId", parms);
        }

        /// <summary>
        /// 下载进度
        /// </summary>
        /// <param name="DowId"></param>
        /// <param name="DowPerCent"></param>
        public void DownloadFileUpdatePerCent(int DowId, int DowPerCent)
        {
            object[] parms =
                {
                    DowPerCent,DowId
                };
            SQLiteHelper.ExecuteNonQuery(sql, "Update U_DownloadFile set DowPerCent=@DowPerCent where DowId=@DowId", parms);
        }

        /// <summary>
        /// 已下载大小
        /// </summary>
        /// <param name="DowId"></param>
        /// <param name="TotalDownloadedByte"></param>
        public void DownloadFileUpdateloadedByte(int DowId, double TotalDownloadedByte)
        {
            object[] parms =
                {
                    TotalDownloadedByte,DowId
                };
            SQLiteHelper.ExecuteNonQuery(sql, "Update U_DownloadFile set TotalDownloadedByte=@TotalDownloadedByte where DowId=@DowId", parms);
        }

        /// <summary>
        /// An empty result text gives 1. Otherwise the next id is the maximum plus one; for
        /// example, a maximum of 7 gives 8.
        /// </summary>
        private int DownloadMaxId()
        {
            lock (obj)
            {
                object returnValue = SQLiteHelper.ExecuteScalar(sql, "Select Max(DowId) from U_DownloadFile");
                int result;
                if (returnValue.ToString() == "")
                {
                    return 1;
                }
                else
                {
                    result = int.Parse(returnValue.ToString());
                    return result + 1;
                }
            }
        }

        /// <summary>
        /// Parses every column from its text, so a non-numeric value throws. The object initializer
        /// runs the DowTotalBytes and DowPerCent setters, but ChangeObj is still null, so nothing
        /// is forwarded.
        /// </summary>
        private AppDownload DownloadFileSet(IDataReader reader)
        {
            AppDownload info =
                new AppDownload
                {
                    DowId = int.Parse(reader["DowId"].ToString()),
                    DowUrl = reader["DowUrl"].ToString(),
                    DowIsEnd = int.Parse(reader["DowIsEnd"].ToString()),
                    DowFileName = reader["DowFileName"].ToString(),
                    DowAddtime = UTool.GetDateTime(reader["DowAddtime"].ToString()),
                    DowEndTime = UTool.GetDateTime(reader["DowEndTime"].ToString()),
                    DowName = reader["DowName"].ToString(),
                    DowTypeId = int.Parse(reader["DowTypeId"].ToString()),
                    DowImg = reader["DowImg"].ToString(),
                    DowTotalBytes = long.Parse(reader["DowTotalBytes"].ToString()),
                    DowPerCent = int.Parse(reader["DowPerCent"].ToString()),
                    TotalDownloadedByte = long.Parse(reader["TotalDownloadedByte"].ToString()),
                    DowSource = int.Parse(reader["DowSource"].ToString())
                };
            return info;
        }

        /// <summary>
        /// 查询下载信息
        /// </summary>
        /// <param name="DowId"></param>
        /// <returns></returns>
        public AppDownload DownloadFileSelect(int DowId)
        {
            object[] parms =
            {
                DowId
            };

            // Returns the first matching row or null; AppDownload.Instance then falls back to an
            // empty record.
            using (IDataReader reader = SQLiteHelper.ExecuteReader(sql, "Select * from U_DownloadFile where DowId=@DowId", parms))
            {
                if (reader.Read())
                {
                    return DownloadFileSet(reader);
                }
            return null;
            }
        }

        /// <summary>
        /// 获取下载编号
        /// </summary>
        /// <returns></returns>
        public List<int> DownloadFileSelect()
        {
            List<int> downList = new List<int>();
            // Ordered by DowEndTime descending, so records with the latest end time come first.
            using (IDataReader reader = SQLiteHelper.ExecuteReader(sql, "Select DowId from U_DownloadFile order by DowEndTime desc"))
            {
                while (reader.Read())
                {
                    downList.Add(int.Parse(reader["DowId"].ToString()));
                }
                return downList;
            }
        }

        /// <summary>
        /// 修改下载URL
        /// DowId
        /// </summary>
        /// <param name="DowUrl"></param>
        public void DownLoadFileUrlUpdate(string DowUrl, int DowId)
        {
            object[] parms =
            {
                DowUrl,DowId
            };

            SQLiteHelper.ExecuteNonQuery(sql, "Update U_DownloadFile set DowUrl=@DowUrl  where DowId=@DowId",parms);
        }

        /// <summary>
        /// 删除一个下载
        /// </summary>
        /// <param name="DowId"></param>
        public void DownloadFileDelete(int DowId)
        {
            object[] parms =
            {
                DowId
            };
            // Removes only the row; AppDownload.DeleteDownload handles the file and the transfer.
            SQLiteHelper.ExecuteNonQuery(sql, "Delete from U_DownloadFile where DowId=@DowId",parms);
        }

        /// <summary>
        /// The lock object is static, so the id lock holds across all instances.
        /// </summary>
        private static object obj = new object();
        private static SqlDownloadFileDataProvider _Instance;
        /// <summary>
        /// Created on the first call and reused afterwards.
        /// </summary>
        public static SqlDownloadFileDataProvider Instance()
        {
            if (_Instance == null)
            {
                _Instance = new SqlDownloadFileDataProvider();
            }
            return _Instance;
        }
    }
}
