/*
 * Opens the device's installation proxy service and asks it to browse installed apps, keeping only
 * third-party ("user") apps keyed by bundle id. The constructor connects, starts a session, starts
 * the service and creates a service connection whose handle stays in socket_fd; the session and
 * device connection it opened are closed again before it returns. AppInstallProxyStatus records
 * whether that connection handle was obtained. GetAppDetailInfo builds a Browse request in the
 * shared message dictionary and sends it with a four-byte big-endian length prefix. It then reads
 * length-prefixed plist replies until one reports Complete, passing each batch through
 * FilterSystemAppsInfo.
 */
using System;
using System.Collections.Generic;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace IPhoneConnector
{
    public class AppInstallProxyService
    {
        #region 内部变量

        /// <summary>
        /// True only when the constructor got a non-zero connection handle. It is false by default,
        /// so it also stays false when the service fails to start. StopAppInstallProxyService does
        /// nothing while it is false.
        /// </summary>
        private bool _appInstallProxyStatus;
        // 是否被使用了标识
        private bool _used;

        #endregion

        /// <summary>
        /// Every device API call here counts 0 as success, and the steps are strictly nested: the
        /// service is started only after connect and session both succeed. A failure at any step
        /// leaves AppInstallProxyStatus false. The session is stopped only if it was started, and
        /// the device is disconnected only if it was connected.
        /// </summary>
        public AppInstallProxyService(IPhone iphone)
        {
            IntPtr deviceHandle = iphone.DeviceHandle;
            if (AppleMobileDeviceAPI.AMDeviceConnect(deviceHandle) == 0)
            {
                if (AppleMobileDeviceAPI.AMDeviceStartSession(deviceHandle) == 0)
                {
                    // _service receives the service handle through ref and is used only to create
                    // the connection on the next step.
                    if (AppleMobileDeviceAPI.AMDeviceStartService(deviceHandle,
                        "com.apple.mobile.installation_proxy",
                        ref _service,
                        IntPtr.Zero) == 0)
                    {
                        socket_fd = AppleMobileDeviceAPI.AMDServiceConnectionCreate(_service, IntPtr.Zero, IntPtr.Zero);
                        // A zero handle means no connection. SendXMLReques and ReadXMLReply use
                        // socket_fd as it is, so AppInstallProxyStatus is the flag to check before
                        // browsing.
                        if (socket_fd != 0)
                        {
                            AppInstallProxyStatus = true;
                        }
                        else
                        {
                            AppInstallProxyStatus = false;
                        }
                    }
                    AppleMobileDeviceAPI.AMDeviceStopSession(deviceHandle);
                    // Used is reset only on the path where a session was started; GetAppDetailInfo
                    // refuses to run while it is true.
                    Used = false;
                }
                else
                {
                    AppInstallProxyStatus = false;
                }
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHandle);
            }
            else
            {
                AppInstallProxyStatus = false;
            }
        }

        #region 公有方法

        //过滤系统应用信息/目前为排除系统应用，获取所有安装应用
        private void FilterSystemAppsInfo(List<object> AppList, Dictionary<string, object> appsInfoDict)
        {
            // A null or empty AppList adds nothing. Each entry must be a non-empty dictionary that
            // has ApplicationType; entries of any other shape are skipped without error. Example:
            // a batch with {ApplicationType: User, CFBundleIdentifier: a.b} and {ApplicationType:
            // System, ...} adds only key a.b, mapped to the whole attribute dictionary.
            if (AppList != null && AppList.Count > 0)
            {
                foreach (var item in AppList)
                {
                    var itemDict = item as Dictionary<string, object>;
                    if (itemDict != null && itemDict.Count > 0 && itemDict.ContainsKey("ApplicationType"))
                    {
                        var appType = itemDict["ApplicationType"] != null ? itemDict["ApplicationType"].ToString() : ""; //APP 标识
                        //此处要取出systemapp，参看value中字段，user为三方应用
                        if (!string.IsNullOrEmpty(appType) && appType.ToLower() == "user")
                        {
                            var appBundle = "";
                            if (itemDict.ContainsKey("CFBundleIdentifier"))
                            {
                                appBundle = itemDict["CFBundleIdentifier"] != null ? itemDict["CFBundleIdentifier"].ToString() : ""; //Bundle id
                            }
                            // Entries without a bundle id are dropped. A bundle id already present
                            // keeps its first dictionary, so a duplicate across reply batches
                            // never reaches Add, which would throw.
                            if (!(string.IsNullOrEmpty(appBundle) || appsInfoDict.ContainsKey(appBundle)))
                            {
                                appsInfoDict.Add(appBundle, itemDict);
                            }
                        }
                    }
                }
            }
        }

        #region 获取设备的应用基础信息

        /// <summary>
        /// Returns null without sending anything when Used is already true; otherwise it sets Used,
        /// so each instance browses once unless a caller clears Used through its public setter. On
        /// a failed send or a broken read it returns the apps collected so far. An empty dictionary
        /// therefore does not tell a failure apart from a device with no user apps.
        /// </summary>
        public Dictionary<string, object> GetAppDetailInfo()
        {
            var result = new Dictionary<string, object>(); //按bundle id,应用信息存储
            if (Used)
            {
                return null;
            }
            Used = true;
            #region 获取设备的应用程序Bundle Id、名称、版本号

            // message is an instance field kept between calls, so it is cleared before refilling.
            // Without the clear, Dictionary.Add would throw on the existing ClientOptions or
            // Command keys.
            if (message.Count > 0)
            {
                message.Clear();
            }
            // ReturnAttributes limits each app record to these keys. FilterSystemAppsInfo depends
            // on ApplicationType and CFBundleIdentifier being in this list.
            var returnAttributes = new List<object>
            {
                "CFBundleIdentifier",
                "ApplicationType",
                "CFBundleDisplayName",
                "CFBundleName",
                "CFBundleVersion",
                "MinimumOSVersion",
                "UIDeviceFamily",
                "DynamicDiskUsage",
                "StaticDiskUsage"
            };

            var cientOption = new Dictionary<string, object>();
            cientOption.Add("ReturnAttributes", returnAttributes);
            message.Add("ClientOptions", cientOption);
            message.Add("Command", "Browse");

            var appRequesXmlPlist = "";
            try
            {
                // A serialization failure is logged and becomes an empty string, which the check
                // below handles the same way as a failed send.
                appRequesXmlPlist = PListReadWrite.writeXml(message);
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message),
                    LogMessager.LogMessageType.Error);
                appRequesXmlPlist = "";
            }
            // Returns the empty result when the plist text is empty or when either the length
            // prefix or the body is not fully sent.
            if (!(!string.IsNullOrEmpty(appRequesXmlPlist) && SendXMLReques(appRequesXmlPlist)))
            {
                return result;
            }

            //接受内容
            while (true)
            {
                // A null reply (short header, non-positive length, or a failed allocation or
                // receive) ends the browse with whatever has been gathered.
                var replyXmlPlist = ReadXMLReply();
                if (replyXmlPlist == null)
                {
                    return result;
                }
                // The reply root is cast straight to a dictionary; any other root type raises
                // InvalidCastException out of this method.
                var rcvReplyDic =
                    (Dictionary<string, object>) PListReadWrite.readPlist(replyXmlPlist);
                if (rcvReplyDic != null && rcvReplyDic.Count > 0)
                {
                    var status = "";
                    if (rcvReplyDic.ContainsKey("Status"))
                    {
                        status = rcvReplyDic["Status"] != null ? rcvReplyDic["Status"].ToString() : "";
                    }
                    // A Complete status (any case) is the final message, and any CurrentList in
                    // that same reply is not read. Batches come in earlier replies, and the loop
                    // keeps reading until Complete arrives or a read fails.
                    if (!string.IsNullOrEmpty(status) && status.ToLower() == "complete")
                    {
                        return result;
                    }
                    if (rcvReplyDic.ContainsKey("CurrentList"))
                    {
                        var cuArray = (List<object>) rcvReplyDic["CurrentList"];
                        FilterSystemAppsInfo(cuArray, result);
                    }
                }
            }

            #endregion
        }

        #endregion

        #region 发送消息及读消息

        /// <summary>
        /// Request dictionary reused across calls; GetAppDetailInfo clears it and refills it each
        /// time.
        /// </summary>
        private Dictionary<string, object> message = new Dictionary<string, object>(); // 发送配置文件
        /// <summary>
        /// The read and send locks are separate, so one thread can send while another reads. Two
        /// reads, or two sends, on this instance cannot interleave their length prefix and body.
        /// </summary>
        private readonly object readReply = new object(); // 读取锁
        private readonly object sendReques = new object(); // 写发送抢

        // 读取返回设置
        protected byte[] ReadXMLReply()
        {
            // Each reply is framed as a four-byte big-endian length followed by that many bytes of
            // plist data.
            lock (readReply)
            {
                byte[] msgLengthArray = new byte[4];
                if (AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, msgLengthArray, 4) != 4
                    )
                {
                    return null;
                }
                // ReByte reverses the bytes every time, so this matches big-endian order on a
                // little-endian host. Example: header 00 00 01 2C becomes 2C 01 00 00, which reads
                // as 300.
                var msgLength = BitConverter.ToInt32(ReByte(msgLengthArray), 0); //使用默认整型转换为大端反地址转换  
                var length = 0;
                // A zero or negative length returns null instead of allocating a buffer.
                if (msgLength <= 0)
                {
                    return null;
                }

                var messageList = new List<byte>();
                byte[] message = null;

                // A huge announced length can make the allocation throw, and the receive can throw
                // too; the catch turns either case into a null reply.
                try
                {
                    message = new byte[msgLength];
                    length = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, message, msgLength);
                }
                catch
                {
                    message = null;
                }
                if (message == null)
                {
                    return null;
                }
                // Fast path: the whole body arrived in a single receive.
                if (length == msgLength)
                {
                    return message;
                }
                // Otherwise the body is gathered in pieces: each pass appends the bytes just read
                // and asks only for the remainder. Example: msgLength 300, first read 200; append
                // 200 and ask for 100. A read of 100 then equals the remaining 100, so the loop
                // ends with 300 bytes.
                while (true)
                {
                    for (int count = 0; count < length; count++)
                    {
                        messageList.Add(message[count]);
                    }
                    if (length != msgLength)
                    {
                        msgLength -= length;
                        message = new byte[msgLength];
                        length = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, message, msgLength);
                    }
                    else
                    {
                        break;
                    }
                }
                return messageList.ToArray();
            }
        }

        /// <summary>
        /// Returns a new array in reverse order and leaves the input unchanged; {1,2,3,4} gives
        /// {4,3,2,1}.
        /// </summary>
        private byte[] ReByte(byte[] SourceByte)
        {
            var getByte = new byte[SourceByte.Length];
            if (SourceByte != null && SourceByte.Length > 0)
            {
                for (int i = (SourceByte.Length - 1), j = 0; j < SourceByte.Length; i--, j++)
                {
                    getByte[j] = SourceByte[i];
                }
            }
            return getByte;
        }

        //发送请求
        protected bool SendXMLReques(string message)
        {
            // The prefix is the UTF-8 byte count, not the character count, reversed from
            // BitConverter's host order. On a little-endian host a 300-byte body is preceded by 00
            // 00 01 2C.
            lock (sendReques)
            {
                var sendBytes = System.Text.Encoding.UTF8.GetBytes(message);
                var lengOfStr = sendBytes.Length;
                var sendStrLen = BigEndianBitConverter.ReverseBytes(BitConverter.GetBytes(lengOfStr), 0, 4);

                // && short-circuits, so the body is not sent when the prefix falls short. The
                // result is true only when both sends report their full size.
                return
                    (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, sendStrLen, 4) == 4) &&
                    (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, sendBytes, sendBytes.Length) ==
                     lengOfStr);
            }
        }

        #endregion

        #region 停掉应用服务

        /// <summary>
        /// Returns false without touching the device when the constructor never got a connection.
        /// Otherwise it returns true when invalidating the connection handle reports 0.
        /// </summary>
        public bool StopAppInstallProxyService()
        {
            if (!AppInstallProxyStatus)
            {
                return false;
            }
            return AppleMobileDeviceAPI.AMDServiceConnectionInvalidate(new IntPtr(socket_fd)) == 0;
        }

        #endregion

        #endregion

        #region 属性

        private IntPtr _service = IntPtr.Zero;

        /// <summary>
        /// Service connection handle kept as an int; it is wrapped in an IntPtr only for
        /// invalidation.
        /// </summary>
        protected int socket_fd;

        #endregion

        #region 属性

        public bool AppInstallProxyStatus
        {
            get { return _appInstallProxyStatus; }
            set { _appInstallProxyStatus = value; }
        }

        /// <summary>
        /// Because of the public setter, a caller can clear Used to allow another GetAppDetailInfo
        /// call on the same connection.
        /// </summary>
        public bool Used
        {
            get { return _used; }
            set { _used = value; }
        }

        #endregion
    }
}
