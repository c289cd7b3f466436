using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IPhoneConnector
{
    public class FileRelayService
    {
        #region Field
        private IntPtr _service = IntPtr.Zero;

        private bool _fileRelayStatus = false;
        //文件是否正在传输中.如果正在传输.不可以重复传文件.
        private bool _used = false;
        protected int socket_fd;
        private object readReply = new object();
        private object sendReques = new object();
        #endregion
        #region properties

        #region FileRelayStatus
        /// <summary>
        /// 当前FileRelay服务是否已开启.
        /// </summary>
        public bool FileRelayStatus
        {
            get
            {
                return _fileRelayStatus;
            }
            set
            {
                _fileRelayStatus = value;
            }
        }
        #endregion

        //文件是否正在传输中.如果正在传输.不可以重复传文件.
        public bool Used
        {
            get { return _used; }
            set { _used = value; }
        }
        #endregion
        public FileRelayService(IPhone iphone)
        {
            IntPtr phone = iphone.DeviceHandle;
            if (AppleMobileDeviceAPI.AMDeviceConnect(phone) == 0)
            {
                if (AppleMobileDeviceAPI.AMDeviceStartSession(phone) == 0)
                {
                    // The session is stopped and the device disconnected after this block. Only
                    // the service connection created here is used afterwards.
                    if (AppleMobileDeviceAPI.AMDeviceStartService(phone, "com.apple.mobile.file_relay", ref _service, IntPtr.Zero) == 0)
                    {
                        socket_fd = AppleMobileDeviceAPI.AMDServiceConnectionCreate(_service, IntPtr.Zero, IntPtr.Zero);

                        // A zero connection handle means the service could not be used, so the
                        // status stays false.
                        if (socket_fd != 0)
                        {
                            FileRelayStatus = true;
                        }
                        else
                        {
                            FileRelayStatus = false;
                        }
                    }
                    AppleMobileDeviceAPI.AMDeviceStopSession(phone);
                    Used = false;
                }
                else
                {
                    FileRelayStatus = false;
                }
                AppleMobileDeviceAPI.AMDeviceDisconnect(phone);
            }
            else
            {
                FileRelayStatus = false;
            }
        }
       
        /// <summary>
        /// Every entry in set is sent under the "Sources" key of a plist request. Returns false
        /// without sending anything when Used is already true.
        /// </summary>
        public bool GetFiles(List<object> set, string filePath)
        {
            // Used is set before any device traffic, so a second call made during a transfer is
            // refused.
            if (!Used)
            {
                Used = true;
                Dictionary<string, object> dict = new Dictionary<string, object>();
                //待获取文件的名称，文件在手机中的路径.Fbitsn://crashDetails/2014-05-26-133920-DumpsterXA.plist
                dict.Add("Sources", set);
                string sendStr = VelraLixTools.Plist.PListReadWrite.writeXml(dict);
                if (SendXMLReques(sendStr))
                {
                    byte[] reply = ReadXMLReply();
                    if (reply != null)
                    {
                        object con = null;
                        try
                        {
                            con = VelraLixTools.Plist.PListReadWrite.readPlist(reply);
                        }
                        catch
                        {
                            con = null;
                        }

                        // Anything other than a dictionary, including a reply that failed to
                        // parse, counts as failure.
                        if (con != null && con is Dictionary<string, object>)
                        {
                            Dictionary<string, object> info = con as Dictionary<string, object>;
                            //说明当前段文件中存储的错误信息，错误码，错误描述等。
                            //当获取文件，Diagnostics等目录下文件均没有这条，只有获取原始文件时候才会出现.
                            if (info.ContainsKey("Error"))
                            {
                                //说明文件不存在，或者出错.
                                return false;
                            }
                            // OpenWrite does not truncate an existing file. Deleting it first
                            // keeps old trailing bytes out of the new file.
                            if (System.IO.File.Exists(filePath))
                            {
                                System.IO.File.Delete(filePath);
                            }
                            //说明文件存在.开始获取.如果出现不完整.说明存在问题
                            using (System.IO.Stream stream = System.IO.File.OpenWrite(filePath))
                            {
                                //一次读取最大量调整为124288
                                byte[] tmp = new byte[124288];
                                try
                                {
                                    // The file data has no length prefix. Reading continues until
                                    // a receive returns zero or less, and everything received
                                    // before that is written out.
                                    while (true)
                                    {
                                        int byteCount = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, tmp, 124288);
                                        if (byteCount <= 0)
                                        {
                                            break;
                                        }

                                        stream.Write(tmp, 0, byteCount);
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    Console.WriteLine("FileRelay Get Files Error. Exception:" + e.Message);
                                    VelraLixTools.SysLog.LogMessager.WriteInfo("FileRelay Get Files Error. Exception:" + e.Message);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Requests a single source by name.
        /// </summary>
        public bool GetFiles(string name, string filePath)
        {
            List<object> set = new List<object>() { name };
            bool result = GetFiles(set, filePath);
            return result;
        }
        /// <summary>
        /// 接收手机返回的回复...
        /// </summary>
        /// <returns></returns>
        protected byte[] ReadXMLReply()
        {
            // Reads and sends use separate locks, so a send is not blocked while a reply is being
            // read.
            lock (readReply)
            {
                byte[] reply = null;
                byte[] buffer = new byte[4];

                if (AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, buffer, 4) != 4)
                {
                    return reply;
                }
                // The length prefix arrives big-endian. BitConverter reads in host order, so the
                // bytes are reversed first. For example, 00 00 3D A9 becomes A9 3D 00 00 and reads
                // as 15785.
                int length = System.BitConverter.ToInt32(ReByte(buffer), 0);
                int len = 0;
                if (length > 0)
                {
                    List<byte> replyContent = new List<byte>();
                    byte[] content =null;
                    try
                    {
                        // A very large or corrupt length can make this allocation throw. That case
                        // is turned into a null reply.
                        content = new byte[length];
                        len = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, content, length);
                    }
                    catch {
                        content = null;
                    }
                    if (content == null)
                    {
                        return null;
                    }
                    // A reply that arrived in one receive is returned directly, without copying.
                    if (len == length)
                    {
                        return content;
                    }
                    // Reassembles a reply that arrived in pieces. Each round keeps the bytes
                    // received and asks only for the remainder. Any receive of zero or less during
                    // this makes the whole reply null.
                    while (true)
                    {
                        if (len <= 0)
                            return null;
                        for (int i = 0; i < len; i++)
                        {
                            replyContent.Add(content[i]);
                        }
                        if (len == length)
                            break;
                        length -= len;
                        content = new byte[length];
                        len = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, content, length);

                    }
                    reply = replyContent.ToArray();


                
                }
                return reply;
            }
        }
        /// <summary>
        /// 将一个数字的每一位的Byte倒序排列组合为新的Byte数组，如（00,00,3D,A9）转化为（A9,3D,00,00）
        /// </summary>
        /// <param name="SourceByte"></param>
        /// <returns></returns>
        private byte[] ReByte(byte[] SourceByte)
        {
            byte[] ResultByte = new byte[SourceByte.Length];

            if (SourceByte != null && SourceByte.Length > 0)
            {
                for (int i = SourceByte.Length - 1, j = 0; j < SourceByte.Length; i--, j++)
                {
                    ResultByte[j] = SourceByte[i];
                }
            }
            return ResultByte;
        }
        protected  bool SendXMLReques(string message)
        {
            lock (sendReques)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message);
                int length = bytes.Length;
                // The request is framed as a 4-byte big-endian length followed by the UTF-8 body.
                // The length counts bytes, not characters.
                byte[] lengthInBytes = BigEndianBitConverter.ReverseBytes(BitConverter.GetBytes(length), 0, 4);
                // Both sends must report their full byte count, or the request counts as not sent.
                if (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, lengthInBytes, 4) == 4 && AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, bytes, bytes.Length) == length)
                {
                    return true;
                }
                return false;
            }
        }

        public bool StopFileRelayService()
        {
            // Returns false without touching the device when the service never started.
            if (!FileRelayStatus)
            {
                return false;
            }
            else
            {
                return AppleMobileDeviceAPI.AMDServiceConnectionInvalidate(new IntPtr(socket_fd)) == 0;
            }
        }
    }
}
