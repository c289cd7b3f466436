using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VelraLixTools.MediaInfo
{
    /// <summary>
    /// The MediaInfo library (libmediainfo), through its 8-bit entry points set to UTF-8. When the
    /// library cannot be loaded every answer is empty: Option("Info_Version", "") gives "".
    /// </summary>
    public class MediaTypeDll
    {
        const string Library = "MediaInfo";

        [DllImport(Library)]
        static extern IntPtr MediaInfoA_New();

        [DllImport(Library)]
        static extern UIntPtr MediaInfoA_Open(IntPtr handle, byte[] fileName);

        [DllImport(Library)]
        static extern void MediaInfoA_Close(IntPtr handle);

        [DllImport(Library)]
        static extern IntPtr MediaInfoA_Option(IntPtr handle, byte[] option, byte[] value);

        [DllImport(Library)]
        static extern IntPtr MediaInfoA_Get(IntPtr handle, int streamKind, UIntPtr streamNumber, byte[] parameter, int kindOfInfo, int kindOfSearch);

        [DllImport(Library)]
        static extern UIntPtr MediaInfoA_Count_Get(IntPtr handle, int streamKind, UIntPtr streamNumber);

        const int InfoText = 1;
        const int InfoName = 0;

        private IntPtr handle = IntPtr.Zero;

        public MediaTypeDll()
        {
            try
            {
                handle = MediaInfoA_New();
                MediaInfoA_Option(handle, Utf8("CharSet"), Utf8("UTF-8"));
            }
            catch (DllNotFoundException)
            {
                handle = IntPtr.Zero;
            }
            catch (EntryPointNotFoundException)
            {
                handle = IntPtr.Zero;
            }
        }

        public string Option(string option)
        {
            return Option(option, "");
        }

        public string Option(string option, string value)
        {
            if (handle == IntPtr.Zero)
            {
                return "";
            }
            return FromUtf8(MediaInfoA_Option(handle, Utf8(option), Utf8(value)));
        }

        /// <summary>
        /// 1 when the file was opened, 0 when it was not (or the library is missing).
        /// </summary>
        public int Open(string path)
        {
            if (handle == IntPtr.Zero)
            {
                return 0;
            }
            return (int)MediaInfoA_Open(handle, Utf8(path));
        }

        public string Get(StreamKind kind, int streamNumber, string parameter)
        {
            if (handle == IntPtr.Zero)
            {
                return "";
            }
            return FromUtf8(MediaInfoA_Get(handle, (int)kind, (UIntPtr)streamNumber, Utf8(parameter), InfoText, InfoName));
        }

        /// <summary>
        /// The open file's main kind: Video when it has a video stream, else Audio, Photo or
        /// Text by the streams it has, else Unknown.
        /// </summary>
        public MediaTypes MediaKind
        {
            get
            {
                if (Count(StreamKind.Video) > 0)
                {
                    return MediaTypes.Video;
                }
                if (Count(StreamKind.Audio) > 0)
                {
                    return MediaTypes.Audio;
                }
                if (Count(StreamKind.Image) > 0)
                {
                    return MediaTypes.Photo;
                }
                if (Count(StreamKind.Text) > 0)
                {
                    return MediaTypes.Text;
                }
                return MediaTypes.Unknown;
            }
        }

        public void Close()
        {
            if (handle != IntPtr.Zero)
            {
                MediaInfoA_Close(handle);
            }
        }

        int Count(StreamKind kind)
        {
            if (handle == IntPtr.Zero)
            {
                return 0;
            }
            return (int)MediaInfoA_Count_Get(handle, (int)kind, new UIntPtr(ulong.MaxValue));
        }

        static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes((text ?? "") + "\0");
        }

        static string FromUtf8(IntPtr text)
        {
            if (text == IntPtr.Zero)
            {
                return "";
            }
            int length = 0;
            while (Marshal.ReadByte(text, length) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
