/*
 * Runs a mobilesync session with a device. StartMobileSyncService connects, pairs or validates
 * pairing, starts a session and the secure mobilesync service, and leaves the connection handle in
 * socket_fd. The Start...SessionWithDomain methods then exchange a fixed sequence of array-shaped
 * plist messages for one data class; each message has a four-byte big-endian length prefix, and
 * the answer is a length-prefixed plist read by ReadXMLReply. EndSessionWidthDomain sends the
 * finish and disconnect messages without reading replies. StopMobileSyncService releases the
 * connection and tears down the device session.
 */
using System;
using System.Collections.Generic;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace IPhoneConnector
{
    public class MobileSyncService
    {
        #region 内部变量

        // 设备信息
        private IPhone _iphone;
        /// <summary>
        /// Starts true and is set false only by a failed step in StartMobileSyncService, so it
        /// reads true until start fails.
        /// </summary>
        private bool _mobileSyncStatus = true;
        // 发送的消息
        private string _sendMessage;
        #endregion

        public MobileSyncService(IPhone iphone)
        {
            _iphone = iphone;
            // The device handle is copied once here; all connect, session and teardown calls use
            // deviceHanlde.
            deviceHanlde = iphone.DeviceHandle;
        }


        #region 公有方法

        #region 结束同步

        /// <summary>
        /// Sends three messages in order: finish on device, device finished, then disconnect. All
        /// use waitingReply false, so nothing is read back and the send results are discarded. The
        /// service connection itself stays open until StopMobileSyncService.
        /// </summary>
        public void EndSessionWidthDomain(string domainName)
        {
            
            var message = "";

            #region 退出数据域

            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageFinishSessionOnDevice",
                domainName
            });
            SendMessageGetReply(message, false);

            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageDeviceFinishedSession",
                domainName
            });
            SendMessageGetReply(message, false);

            #endregion

            #region 断开电脑与设备同步

            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessageDisconnect",
                "So long and thanks for all the fish"
            });
            SendMessageGetReply(message, false);

            #endregion
        }

        #endregion

        #region 获取返回的词典

        /// <summary>
        /// Returns the last dictionary element in the reply list, because each later match
        /// overwrites retDic. It returns null for a null list or a list with no dictionary.
        /// </summary>
        private Dictionary<string, object> GetDictionaryFromReply(List<object> replyMessage)
        {
            Dictionary<string, object> retDic = null;
            if (replyMessage != null)
            {
                foreach (var m in replyMessage) //获取内部数据
                {
                    if (typeof (Dictionary<string, object>).IsAssignableFrom(m.GetType()))
                    {
                        retDic = (Dictionary<string, object>) m;
                    }
                }
            }
            return retDic;
        }

        #endregion

        #region 读消息

        /// <summary>
        /// Filled by the secure start-service call in StartMobileSyncService; it is 0 until then.
        /// </summary>
        protected int socket_fd; // 设备套接子
        private readonly object readReply = new object(); // 读取锁
        private readonly object sendReques = new object(); // 写发送抢

        // 读取返回设置
        protected byte[] ReadXMLReply()
        {
            {
                // Replies are framed as a four-byte big-endian length followed by the body. A
                // failed header read or a non-positive length returns null.
                byte[] message = null;
                byte[] msgLengthArray = new byte[4];
                if (AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, msgLengthArray, 4) != 4
                    )
                {
                    return message;
                }
                // The unconditional reversal reads a big-endian header correctly on a
                // little-endian host; 00 00 00 64 becomes 100.
                var msgLength = BitConverter.ToInt32(ReByte(msgLengthArray), 0);
                //使用默认整型转换为大端反地址转换
                var length = 0;
                if (msgLength <= 0)
                {
                    return message;
                }

                message = null;
                // An exception from the allocation or the receive yields null.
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
                if (length == msgLength)
                {
                    return message;
                }
                var messageList = new List<byte>();
                // Partial reads are accumulated, and a zero-byte read stops early and returns only
                // what arrived, so the result can be shorter than the header announced. Example:
                // header 300, reads of 200 then 0 return 200 bytes. If the first read returns 0,
                // an empty array comes back, and SendMessageGetReply turns that into null.
                while (true)
                {
                    for (var count = 0; count < length; count++)
                    {
                        messageList.Add(message[count]);
                    }
                    if (length > 0 && length != msgLength)
                    {
                        msgLength -= length;
                        message = new byte[msgLength];
                        length = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, message, msgLength);
                        if (length == 0)
                        {
                            break;
                        }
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
        ///     字节数组倒叙排列(数组首尾转换)
        /// </summary>
        /// <param name="SourceByte"></param>
        /// <returns></returns>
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

        /// <summary>
        /// With waitingReply true, parses the reply as a plist whose root must be an array. A
        /// missing or empty reply, a parse error, or a non-array root gives null; the
        /// InvalidCastException is caught by the same handler, and parse errors are logged. With
        /// waitingReply false the result is always null.
        /// </summary>
        private List<object> SendMessageGetReply(string SendMsg, bool waitingReply = true)
        {
            List<object> dict = null;
            Byte[] result = null;
            result = SendReciveMessage(SendMsg, waitingReply);
            if (result != null && result.Length > 0)
            {
                try
                {
                    dict = (List<object>)PListReadWrite.readPlist(result);
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("SendMessageGetReply readPlist Exception:" + ex.Message);
                }
            }
            return dict;
        }

        /// <summary>
        /// The send always runs first; &amp;&amp; short-circuits, so a reply is read only when the
        /// send fully succeeded and waitingReply is true. Otherwise the result is null.
        /// </summary>
        public byte[] SendReciveMessage(string message, bool waitingReply)
        {
            byte[] Reply = null;
            if (SendXMLReques(message) &&
                waitingReply)
            {
                Reply = ReadXMLReply();
            }
            return Reply;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected bool SendXMLReques(string message)
        {
            // A 100-byte UTF-8 body is preceded by 00 00 00 64 on a little-endian host. The result
            // is true only when both the prefix and the body report their full size.
            var sendBytes = System.Text.Encoding.UTF8.GetBytes(message);
            var lengOfStr = sendBytes.Length;
            var sendStrLen = BigEndianBitConverter.ReverseBytes(BitConverter.GetBytes(lengOfStr), 0, 4);

            return
                (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, sendStrLen, 4) == 4) &&
                (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, sendBytes, sendBytes.Length) ==
                 lengOfStr);
        }

        #endregion

        #region 开始删除相关文件

        /// <summary>
        /// Runs the change-sync exchange for domainName with the caller's anchor. The steps are
        /// version exchange, sync data class, and get changes. Acknowledge is then repeated until a
        /// reply holds false, and a ping and a second get-changes follow. Each reply is read, so
        /// the next reply lines up with the next request. Only the acknowledge loop inspects reply
        /// contents.
        /// </summary>
        public void StartDeleteSessionWithDomain(string domainName, string anchor)
        {
            List<object> replyDictionary = null;
            string message = "";

            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessageVersionExchange",
                "DLVersionsOk",
                100
            });
            replyDictionary = SendMessageGetReply(message);

            // The current local time is sent as a 24-hour "yyyy-MM-dd HH:mm:ss" string next to the
            // caller's anchor.
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageSyncDataClassWithDevice",
                domainName,
                anchor,
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                106,
                "___EmptyParameterString___"
            });
            replyDictionary = SendMessageGetReply(message);

            //添加发送完成同步请求命令  2016.11.21
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageGetChangesFromDevice",
                domainName
            });
            // The get-changes reply is read into replyDictionary and then overwritten, so its
            // records are not returned to the caller.
            replyDictionary = SendMessageGetReply(message);

            //同步过程需特别注意 主要确认“SDMessageAcknowledgeChangesFromDevice”，没有返回false前会一直重复此步骤
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageAcknowledgeChangesFromDevice",
                domainName
            });
            var IsListContainsFalse = false;
            // This loops with no limit. If the device never sends false, the loop never ends; a
            // null reply ends it.
            while (!IsListContainsFalse)
            {
                replyDictionary = SendMessageGetReply(message);
                if (replyDictionary == null)
                {
                    break;
                }

                // The loop ends when any element of the reply list is a boolean false; other
                // element types are ignored. Example: a reply of a string and false stops the
                // loop, while a string and true sends acknowledge again.
                if ((replyDictionary != null))
                {
                    foreach (var item in replyDictionary)
                    {
                        if (
                            (typeof (bool).IsAssignableFrom(item.GetType())) &&
                            !(bool) (item))
                        {
                            IsListContainsFalse = true;
                        }
                    }
                }
            }
            // After the acknowledge loop, a ping and then get-changes are sent; both replies are
            // read and dropped.
            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessagePing",
                "Preparing to get changes for device"
            });
            replyDictionary = SendMessageGetReply(message);

            //添加发送完成同步请求命令  2016.11.21
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageGetChangesFromDevice",
                domainName
            });
            replyDictionary = SendMessageGetReply(message);
        }

        #endregion
        /// <summary>
        /// Same exchange as StartDeleteSessionWithDomain, except that it returns the last reply
        /// list, which may be null. For com.apple.Contacts the final get-changes request is
        /// skipped, so the caller receives the ping's reply instead.
        /// </summary>
        public List<object> StartInsertSessionWithDomain(string domainName, string anchor)
        {
                List<object> replyDictionary = null;
                string message = "";

                message = PListReadWrite.writeXml(new List<object>
                {
                    "DLMessageVersionExchange",
                    "DLVersionsOk",
                    100
                });
                replyDictionary = SendMessageGetReply(message);

                message = PListReadWrite.writeXml(new List<object>
                {
                    "SDMessageSyncDataClassWithDevice",
                    domainName,
                    anchor,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    106,
                    "___EmptyParameterString___"
                });
                replyDictionary = SendMessageGetReply(message);

                //添加发送完成同步请求命令  2016.11.21
                message = PListReadWrite.writeXml(new List<object>
                {
                    "SDMessageGetChangesFromDevice",
                    domainName
                });
                replyDictionary = SendMessageGetReply(message);

                //同步过程需特别注意 主要确认“SDMessageAcknowledgeChangesFromDevice”，没有返回false前会一直重复此步骤
                message = PListReadWrite.writeXml(new List<object>
                {
                    "SDMessageAcknowledgeChangesFromDevice",
                    domainName
                });
                var IsListContainsFalse = false;
                while (!IsListContainsFalse)
                {
                    replyDictionary = SendMessageGetReply(message);
                    if (replyDictionary == null)
                    {
                        break;
                    }

                    if ((replyDictionary != null))
                    {
                        foreach (var item in replyDictionary)
                        {
                            if (
                                (typeof (bool).IsAssignableFrom(item.GetType())) &&
                                !(bool) (item))
                            {
                                IsListContainsFalse = true;
                            }
                        }
                    }
                }
                message = PListReadWrite.writeXml(new List<object>
                {
                    "DLMessagePing",
                    "Preparing to get changes for device"
                });
                replyDictionary = SendMessageGetReply(message);

            // This is an exact, case-sensitive comparison; any other domain, including a
            // differently cased one, sends the extra request.
            if (domainName != "com.apple.Contacts")
            {
                //添加发送完成同步请求命令  2016.11.21
                //根据域名
                message = PListReadWrite.writeXml(new List<object>
                {
                    "SDMessageGetChangesFromDevice",
                    domainName
                });
                replyDictionary = SendMessageGetReply(message);
                }
                return replyDictionary;
        }

        /// <summary>
        /// Sends exactly the same message sequence as StartDeleteSessionWithDomain and discards
        /// every reply. A change to the exchange has to be repeated here and in the delete and
        /// insert variants to keep them in step.
        /// </summary>
        public void StartModifySessionWithDomain(string domainName, string anchor)
        {
            List<object> replyDictionary = null;
            string message = "";

            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessageVersionExchange",
                "DLVersionsOk",
                100
            });
            replyDictionary = SendMessageGetReply(message);

            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageSyncDataClassWithDevice",
                domainName,
                anchor,
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                106,
                "___EmptyParameterString___"
            });
            replyDictionary = SendMessageGetReply(message);

            //添加发送完成同步请求命令  2016.11.21
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageGetChangesFromDevice",
                domainName
            });
            replyDictionary = SendMessageGetReply(message);

            //同步过程需特别注意 主要确认“SDMessageAcknowledgeChangesFromDevice”，没有返回false前会一直重复此步骤
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageAcknowledgeChangesFromDevice",
                domainName
            });
            var IsListContainsFalse = false;
            // As in the other variants, this loop stops on a boolean false in the reply or on a
            // null reply: a failed send, a failed read, or a reply that would not parse.
            while (!IsListContainsFalse)
            {
                replyDictionary = SendMessageGetReply(message);
                if (replyDictionary == null)
                {
                    break;
                }

                if ((replyDictionary != null))
                {
                    foreach (var item in replyDictionary)
                    {
                        if (
                            (typeof (bool).IsAssignableFrom(item.GetType())) &&
                            !(bool) (item))
                        {
                            IsListContainsFalse = true;
                        }
                    }
                }
            }
            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessagePing",
                "Preparing to get changes for device"
            });
            replyDictionary = SendMessageGetReply(message);

            //添加发送完成同步请求命令  2016.11.21
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageGetChangesFromDevice",
                domainName
            });
            replyDictionary = SendMessageGetReply(message);
        }

        #region 开始查询

        /// <summary>
        /// Fetches every record of domainName rather than only the changes. The sync request
        /// carries the fixed anchor "---" instead of a caller anchor, then get-all-records and a
        /// single acknowledge are sent. The method returns the reply to the acknowledge, not to
        /// get-all-records, and stores the acknowledge plist text in SendMsg.
        /// </summary>
        public List<object> StartQuerySessionWithDomain(string domainName)
        {
            List<object> replyDictionary = null;
            var message = "";
            message = PListReadWrite.writeXml(new List<object>
            {
                "DLMessageVersionExchange",
                "DLVersionsOk",
                100
            });
            replyDictionary = SendMessageGetReply(message);

            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageSyncDataClassWithDevice",
                domainName,
                "---",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                106,
                "___EmptyParameterString___"
            });
            replyDictionary = SendMessageGetReply(message);


            //发送同步内容报文
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageGetAllRecordsFromDevice",
                domainName
            });
            replyDictionary = SendMessageGetReply(message);

            //完成同步报文
            message = PListReadWrite.writeXml(new List<object>
            {
                "SDMessageAcknowledgeChangesFromDevice",
                domainName
            });
            replyDictionary = SendMessageGetReply(message);
        
            // SendMsg now holds the XML of the acknowledge request, as written by PListReadWrite.
            SendMsg = message;
          

            return replyDictionary;
        }

        #endregion

        #region 停止同步服务

        /// <summary>
        /// Both branches release socket_fd when it is non-zero, then stop the session and
        /// disconnect. Only when MobileSyncStatus is true is the connection invalidated first, and
        /// the result then reflects that invalidation (0 means true). When MobileSyncStatus is
        /// false the result is always false.
        /// </summary>
        public bool StopMobileSyncService()
        {
            if (MobileSyncStatus)
            {
                var result = AppleMobileDeviceAPI.AMDServiceConnectionInvalidate(new IntPtr(socket_fd));
                if (socket_fd != 0)
                {
                    AppleMobileDeviceAPI.CFRelease(socket_fd);
                }
                AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                return result == 0;
            }

            if (socket_fd != 0)
            {
                AppleMobileDeviceAPI.CFRelease(socket_fd);
            }
            AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
            AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
            return false;
        }

        #endregion

        #region 开始同步服务

        /// <summary>
        /// Each step runs only after the previous one succeeded. Each failure path disconnects (and
        /// stops the session once a session start was attempted), sets MobileSyncStatus false and
        /// returns. Success leaves MobileSyncStatus untouched, so it keeps its initial true.
        /// </summary>
        public void StartMobileSyncService()
        {
            if (AppleMobileDeviceAPI.AMDeviceConnect(deviceHanlde) != 0)
            {
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                LogMessager.WriteInfo("device connect failed.");
                MobileSyncStatus = false;
                return;
            }

            // Pairing is attempted only when the paired check does not return 1. Start gives up
            // here only if that check and the pair call both fail.
            if ((AppleMobileDeviceAPI.AMDeviceIsPaired(deviceHanlde) !=
                 1
                 && AppleMobileDeviceAPI.AMDevicePair(deviceHanlde) != 0))
            {
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                MobileSyncStatus = false;
                return;
            }

            // A pairing that does not validate gets one more pair attempt, so AMDevicePair can run
            // twice in one start. Start gives up only if that second attempt also fails.
            if (AppleMobileDeviceAPI.AMDeviceValidatePairing(deviceHanlde) != 0
                && AppleMobileDeviceAPI.AMDevicePair(deviceHanlde) != 0)
            {
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                MobileSyncStatus = false;
                return;
            }

            if (AppleMobileDeviceAPI.AMDeviceStartSession(deviceHanlde) != 0)
            {
                AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                LogMessager.WriteInfo("device start session failed.");
                MobileSyncStatus = false;
                return;
            }

            // On success socket_fd holds the service connection handle that every later send and
            // receive uses.
            if (AppleMobileDeviceAPI.AMDeviceSecureStartService(deviceHanlde, "com.apple.mobilesync", 0, ref socket_fd) !=
                0)
            {
                AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                LogMessager.WriteInfo("device secure start session failed.");
                MobileSyncStatus = false;
                return;
            }

            // Zero from either getter counts as failure. socket_fd keeps its value, and
            // StopMobileSyncService still releases it through its non-zero check.
            if (AppleMobileDeviceAPI.AMDServiceConnectionGetSocket(socket_fd) == 0)
            {
                AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                LogMessager.WriteInfo("device service connection get socket failed.");
                MobileSyncStatus = false;
                return;
            }

            if (AppleMobileDeviceAPI.AMDServiceConnectionGetSecureIOContext(socket_fd) == 0)
            {
                AppleMobileDeviceAPI.AMDeviceStopSession(deviceHanlde);
                AppleMobileDeviceAPI.AMDeviceDisconnect(deviceHanlde);
                LogMessager.WriteInfo("device service connection get socket failed.");
                MobileSyncStatus = false;
                return;
            }
        }

        #endregion

        #endregion

        #region 属性

        /// <summary>
        /// StopMobileSyncService picks its branch from this flag, and the public setter can change
        /// that choice.
        /// </summary>
        public bool MobileSyncStatus
        {
            get { return _mobileSyncStatus; }
            set { _mobileSyncStatus = value; }
        }

        /// <summary>
        /// Within this class only StartQuerySessionWithDomain writes it.
        /// </summary>
        public string SendMsg
        {
            get { return _sendMessage; }
            set { _sendMessage = value; }
        }

        #endregion

        #region 设备操作

        private IntPtr _service = IntPtr.Zero; // 设备服务
        private IntPtr deviceHanlde = IntPtr.Zero; // 设备属性

        #endregion
    }
}
