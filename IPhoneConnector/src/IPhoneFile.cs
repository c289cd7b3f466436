using System;
using System.IO;

namespace IPhoneConnector
{
    /// <summary>
    /// A stream over one file on the device.
    /// </summary>
    public class IPhoneFile : Stream
    {
        private readonly IntPtr connection;
        private readonly OpenMode mode;
        private long handle;

        public IPhoneFile(IPhone phone, string devicePath, OpenMode mode)
            : this(phone, phone.AfcConnection, devicePath, mode)
        {
        }

        internal IPhoneFile(IPhone phone, IntPtr connection, string devicePath, OpenMode mode)
        {
            this.connection = connection;
            this.mode = mode;
            if (mode == OpenMode.None)
            {
                throw new ArgumentException("No open mode", "mode");
            }
            int result = AppleMobileDeviceAPI.AFCFileRefOpen(connection, devicePath, (int)mode, ref handle);
            if (result == AppleMobileDeviceAPI.AfcNotFound)
            {
                throw new FileNotFoundException("Not on the device", devicePath);
            }
            if (result != 0)
            {
                throw new IOException(string.Format("Device error {0} opening {1}", result, devicePath));
            }
        }

        public override bool CanRead
        {
            get { return handle != 0 && mode != OpenMode.WriteNew; }
        }

        public override bool CanSeek
        {
            get { return handle != 0; }
        }

        public override bool CanWrite
        {
            get { return handle != 0 && mode != OpenMode.Read; }
        }

        public override long Length
        {
            get
            {
                long position = Position;
                long length = Seek(0, SeekOrigin.End);
                Seek(position, SeekOrigin.Begin);
                return length;
            }
        }

        public override long Position
        {
            get
            {
                long position = 0;
                Check(AppleMobileDeviceAPI.AFCFileRefTell(connection, handle, ref position));
                return position;
            }
            set { Seek(value, SeekOrigin.Begin); }
        }

        void Check(int result)
        {
            if (result != 0)
            {
                throw new IOException("Device error " + result);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] chunk = offset == 0 ? buffer : new byte[count];
            uint length = (uint)count;
            Check(AppleMobileDeviceAPI.AFCFileRefRead(connection, handle, chunk, ref length));
            if (offset != 0)
            {
                Array.Copy(chunk, 0, buffer, offset, length);
            }
            return (int)length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] chunk = buffer;
            if (offset != 0)
            {
                chunk = new byte[count];
                Array.Copy(buffer, offset, chunk, 0, count);
            }
            Check(AppleMobileDeviceAPI.AFCFileRefWrite(connection, handle, chunk, (uint)count));
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            Check(AppleMobileDeviceAPI.AFCFileRefSeek(connection, handle, offset, (int)origin));
            return Position;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (handle != 0)
            {
                AppleMobileDeviceAPI.AFCFileRefClose(connection, handle);
                handle = 0;
            }
            base.Dispose(disposing);
        }
    }
}
