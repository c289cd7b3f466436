/*
 * Wraps one MobileSync connection to a device, kept in mobieSync: OpenMobileSync creates it from
 * ipod.iPhoneObject and CloseMobileSync stops and clears it. IsICloudOpen opens the connection,
 * reads a property-list value from the device and reports whether the given service lists "iCloud"
 * among its AccountNames or Sources, then closes the connection on every path after the ipod
 * check. The session methods, SendMessageGetReply and StartQuerySession all use the currently open
 * connection, so OpenMobileSync must succeed before them. GetDictionaryFromReply pulls a
 * dictionary out of a decoded reply list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LormeMex.Parsers.Information
{
    public class MobieSyncBase
    {
        /// <summary>
        /// Filled from ipod.iPhoneObject on the first IsICloudOpen call that gets past
        /// OpenMobileSync, then reused even if ipod is later replaced.
        /// </summary>
        private IPhoneConnector.IPhone iphone = null;
        /// <summary>
        /// Null while no connection is open; set by OpenMobileSync and cleared by CloseMobileSync.
        /// </summary>
        public IPhoneConnector.MobileSyncService mobieSync;
        public IPod ipod;
        private Object lockMsg = new Object();
        #region 公共方法
        /// <summary>
        /// 获取接收的消息中的内容
        /// </summary>
        /// <param name="replyMessage"></param>
        /// <returns></returns>
        public Dictionary<String, object> GetDictionaryFromReply(List<Object> replyMessage)
        {
            Dictionary<String, object> dicRtn = null;
            if (replyMessage != null && replyMessage.Count > 0)
            {
                // Every element is checked and a later match overwrites an earlier one, so for
                // [text, dictA, dictB] the result is dictB; a null or empty list, or one holding
                // no dictionary, returns null.
                foreach (var reply in replyMessage)
                {
                    if (typeof(Dictionary<String, object>).IsAssignableFrom(reply.GetType()))
                    {
                        dicRtn = (Dictionary<String, object>)reply;
                    }
                }
            }

            return dicRtn;
        }

        /// <summary>
        /// 判断iCloud是否已经开启
        /// </summary>
        public bool IsICloudOpen(ServiceType serviceType)
        {
            if (ipod == null)
            {
                // Returns before CloseMobileSync and the log line, so this case is not logged.
                return false;
            }
            bool rtnBool = false;
            // When opening fails, the checks are skipped and the method logs and returns false.
            if (OpenMobileSync())
            {
                object parserObj = null;
                Dictionary<String, object> dicByName = null;
                try
                {
                    if (iphone == null)
                    {
                        iphone = ipod.iPhoneObject;
                    }
                    // Any exception while reading or parsing the value leaves parserObj null,
                    // which ends in false instead of an exception.
                    String result = iphone.CopyValueForStr(null, ServiceParameter.iCloudService);
                    parserObj = VelraLixTools.Plist.PListReadWrite.readPlist(Encoding.UTF8.GetBytes(result));
                }
                catch
                {
                    parserObj = null;
                }
                if (parserObj != null)
                {
                    dicByName = parserObj as Dictionary<String, object>;
                }
                // The parsed value must be a dictionary keyed by the service type's name, whose
                // entry is itself a dictionary that may hold AccountNames and Sources lists.
                if (dicByName != null && dicByName.Keys.Count() > 0)
                {
                    if (dicByName.ContainsKey(serviceType.ToString()))
                    {
                        Dictionary<String, object> dicContactInfo = (Dictionary<String, object>)dicByName[serviceType.ToString()];
                        if (dicContactInfo != null && dicContactInfo.Count > 0)
                        {
                            List<Object> lstObj = null;
                            if (dicContactInfo.ContainsKey("AccountNames"))
                            {
                                lstObj = (List<Object>)dicContactInfo["AccountNames"];
                            }
                            // List.Contains uses Equals, so only an element equal to the string
                            // "iCloud" counts as a match.
                            if (lstObj != null && lstObj.Contains("iCloud"))
                            {
                                rtnBool = true;
                            }
                            // Sources is consulted only when AccountNames is missing or lacks
                            // "iCloud".
                            if (!rtnBool)
                            {
                                List<Object> lstSource = null;
                                if (dicContactInfo.ContainsKey("Sources"))
                                {
                                    lstSource = (List<Object>)dicContactInfo["Sources"];
                                }
                                if (lstSource != null && lstSource.Contains("iCloud"))
                                {
                                    rtnBool = true;
                                }
                            }
                        }
                    }
                }
            }
            // Reached on both outcomes of the checks, so the connection opened above does not stay
            // open after this method.
            CloseMobileSync();
            VelraLixTools.SysLog.LogMessager.WriteInfo(serviceType.ToString() + "iCloud Is Open:" + rtnBool);
            return rtnBool;
        }

        /// <summary>
        /// 打开MobileSync服务
        /// </summary>
        /// <returns></returns>
        public bool OpenMobileSync()
        {
            bool rtnBool = false;

            if (ipod == null)
            {
                return rtnBool;
            }
            // The result is false when there is no iPhoneObject, when CreateMobileSync throws, or
            // when it returns null.
            var iPhoneObj = ipod.iPhoneObject;
            if (iPhoneObj != null)
            {
                try
                {
                    // Assigns the new connection over whatever mobieSync held before.
                    mobieSync = iPhoneObj.CreateMobileSync();
                }
                catch
                {
                    mobieSync = null;
                    VelraLixTools.SysLog.LogMessager.WriteInfo("Open Mobile Sync Is Error.");
                }
                rtnBool = (mobieSync != null);
            }
            else
            {
                rtnBool = false;
            }

            return rtnBool;
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void CloseMobileSync()
        {
            if (mobieSync != null)
            {
                mobieSync.StopMobileSyncService();
                // Clearing the field makes a second CloseMobileSync call do nothing.
                mobieSync = null;
            }
        }
        #endregion
        #region MobileSync相关
        /// <summary>
        /// 插入会话但不输出一个anchors
        /// </summary>
        /// <param name="domainName">同步的名称</param>
        /// <param name="anchor"></param>
        public void InsertSession(String domainName, String anchor)
        {
            // Without an open connection or with an empty domain or anchor, nothing is sent and
            // the caller is not told.
            if (mobieSync != null && !string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(anchor))
            {
                mobieSync.StartInsertSessionWithDomain(domainName, anchor);
            }
        }

        public void ModifySession(String domainName, String anchor)
        {
            if (mobieSync != null && !string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(anchor))
            {
                mobieSync.StartModifySessionWithDomain(domainName, anchor);
            }
        }

        public void DeleteSession(String domainName, String anchor)
        {
            if (mobieSync != null && !string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(anchor))
            {
                mobieSync.StartDeleteSessionWithDomain(domainName, anchor);
            }
        }

        public void EndSession(String domain)
        {
            if (mobieSync != null)
            {
                // Unlike the start methods, the domain is passed on without an empty check.
                mobieSync.EndSessionWidthDomain(domain);
            }
        }

        /// <summary>
        /// 发送消息获取返回值
        /// </summary>
        /// <param name="SendMsg"></param>
        /// <returns></returns>
        public List<Object> SendMessageGetReply(String SendMsg, Boolean waitingReply)
        {
            List<Object> objrtn = null;
            byte[] buffer = null;
            // Requires an open connection from OpenMobileSync; mobieSync is used here without a
            // null check.
            buffer = mobieSync.SendReciveMessage(SendMsg, waitingReply);
            if (buffer != null)
            {
                try
                {
                    // The reply must decode to a plist array; a parse error or any other root type
                    // throws, and that exception is caught, logged and turned into null.
                    objrtn = (List<Object>)VelraLixTools.Plist.PListReadWrite.readPlist(buffer);
                }
                catch (Exception ex)
                {
                    objrtn = null;
                    VelraLixTools.SysLog.LogMessager.WriteInfo("Send Message Get Rely Is Error. Exception:" + ex.Message);
                }
            }
            else
            {
                // When no bytes arrive, the method waits 100 ms before returning null, so each
                // empty read takes at least that long.
                System.Threading.Thread.Sleep(100);
            }
            return objrtn;
        }


        /// <summary>
        /// 开始查询是否存在改会话
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public List<Object> StartQuerySession(String domain)
        {
            // Returns null when no connection is open.
            if (mobieSync == null)
            {
                return null;
            }
            return mobieSync.StartQuerySessionWithDomain(domain);
        }
        #endregion
    }
}
