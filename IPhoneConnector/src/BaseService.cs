/*
 * Exchanges length-prefixed messages over the device service connection in socket_fd: each message
 * is a four-byte big-endian length followed by the payload. Sending writes the prefix and then the
 * UTF-8 body, while reading takes the prefix and then gathers the body in chunks of at most 64 KB.
 * Sends and reads each have their own lock. socket_fd is never assigned here, so a derived class
 * sets it before either method is used.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IPhoneConnector
{
    public class BaseService
    {
        protected int socket_fd;

        protected byte[] ReadXMLReply()
        {
            byte[] bytebuffer = null;
            // The lock spans both the header and body receives, so concurrent readers cannot split
            // one message between them.
            lock (readReply)
            {
                byte[] bytes = new byte[4];
                Int32 response = 0;
                response = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, bytes, 4);

                // A short header read yields null instead of a bogus length.
                if (response != 4)
                    return bytebuffer;

                // Reversing the big-endian prefix lets BitConverter read it on a little-endian
                // host: 00 00 01 00 becomes 256.
                Int32 message_length = BitConverter.ToInt32(ReByte(bytes), 0);
                Int32 bytes_read = 0;
                if (!(message_length > 0))
                    return bytebuffer;

                const int chunk_size = 64 * 1024;

                List<byte> bytelist = new List<byte>();

                byte[] receive_bytes = null;

                try
                {
                    // A 100,000-byte message gets a 65,536-byte buffer and is received over
                    // several passes.
                    receive_bytes = new byte[Math.Min(message_length, chunk_size)];

                    bytes_read = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, receive_bytes, receive_bytes.Length);
                }
                catch
                {
                    receive_bytes = null;
                }

                if (receive_bytes == null)
                    return null;

                // A message that arrives whole in one receive is returned without being copied
                // into the list.
                if (bytes_read == message_length)
                    return receive_bytes;

                while (true)
                {
                    if (bytes_read <= 0)
                        break;

                    if (bytes_read > message_length)
                        bytes_read = message_length;

                    for (int i = 0; i < bytes_read && i < receive_bytes.Length; i++)
                        bytelist.Add(receive_bytes[i]);

                    if (bytes_read != message_length)
                    {
                        // message_length now counts the bytes still owed; the loop ends once they
                        // have all arrived or a receive returns zero.
                        message_length -= bytes_read;

                        bytes_read = AppleMobileDeviceAPI.AMDServiceConnectionReceive(socket_fd, receive_bytes, Math.Min(message_length, receive_bytes.Length));

                        if (bytes_read != 0)
                            continue;
                    }
                    break;
                }
                bytebuffer = bytelist.ToArray();
                return bytebuffer;
            }
        }

        private byte[] ReByte(byte[] SourceByte)

        {          

            byte[] ByteStr = new byte[SourceByte.Length];

            if (SourceByte != null && SourceByte.Length > 0)

            {

                for (int i = SourceByte.Length - 1, j = 0; j < SourceByte.Length; i--, j++)

                {

                    ByteStr[j] = SourceByte[i];

                }

            }

            return ByteStr;

        } 

        protected bool SendXMLReques(string message)
        {
            lock (sendReques)
            {
                byte[] messageBytes = Encoding.UTF8.GetBytes(message);

                // Big Endian
                int messageSize = messageBytes.Length;
                byte[] messageSizeBytes = BigEndianBitConverter.ReverseBytes(BitConverter.GetBytes(messageSize), 0, 4);

                // Fails unless both the four-byte prefix and the whole body are sent in full.
                if (AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, messageSizeBytes, 4) != 4
                   || AppleMobileDeviceAPI.AMDServiceConnectionSend(socket_fd, messageBytes, messageBytes.Length) != messageSize)
                    return false;

                return true;
            }
        }

        private readonly object readReply = new object();
        private readonly object sendReques = new object();
    }
}
