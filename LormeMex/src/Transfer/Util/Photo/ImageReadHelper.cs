/*
 * Loads an image file into a System.Drawing.Image whose source stream is a memory copy, so the
 * file itself is closed once reading ends. Files longer than 3670182 bytes are copied in
 * 1048576-byte blocks and smaller ones in a single read, and in both cases the bytes are decoded
 * from a fresh MemoryStream. A null or empty path, a missing file or a decode failure gives null.
 */
using System;
using System.IO;
using System.Drawing;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.Util.Photo
{
    /// <summary>
    /// 图片文件读取
    /// </summary>
    public static class ImageReadHelper
    {
        /// <summary>
        /// 读取原始图片对象
        /// </summary>
        public static Image GetOriginalImageObject(String ImagePath)
        {
            Image mImage = null;
            if (String.IsNullOrEmpty(ImagePath) || !File.Exists(ImagePath))
                return mImage;

            // This open is outside the try block, so a failure here propagates to the caller
            // instead of being logged. A file that cannot be opened for reading is one example.
            FileStream fileStream = new FileStream(ImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (fileStream == null)
                return mImage;

            try
            {
                // The threshold is compared with the file length in bytes, so a file of exactly
                // 3670182 bytes still takes the single-read path below.
                if (fileStream.Length > 3670182)
                {
                    const int blockSize = 1048576;//1M

                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Each pass reads the next block and advances the position: a
                        // 5,000,000-byte file ends after five passes, the last one reading the
                        // remaining 805,696 bytes.
                        while (fileStream.Position != fileStream.Length)
                        {
                            Byte[] buffer = new Byte[blockSize];
                            fileStream.Seek(fileStream.Position, SeekOrigin.Begin);
                            fileStream.Read(buffer, 0, buffer.Length);

                            stream.Seek(stream.Position, SeekOrigin.Begin);
                            stream.Write(buffer, 0, buffer.Length);
                            buffer = null;
                        }
                        fileStream.Close();

                        if (stream != null && stream.Length > 0)
                        {
                            try
                            {
                                // A decode failure is swallowed and leaves mImage null. The image
                                // reads its stream as long as it lives, so it gets one that is not
                                // closed here.
                                stream.Position = 0;
                                mImage = Image.FromStream(new MemoryStream(stream.ToArray()));
                            }
                            catch (Exception e)
                            {

                            }
                        }
                        else
                        {
                            mImage = null;
                        }
                        stream.Close();
                        stream.Dispose();
                        return mImage;
                    }
                }

                // The whole file goes into one array sized by its length, and the cast to int fits
                // because this path only handles files up to 3670182 bytes.
                byte[] buf = new byte[fileStream.Length];
                fileStream.Read(buf, 0, (int)fileStream.Length);
                fileStream.Close();

                if (buf == null || buf.Length <= 0)
                    return mImage;

                try
                {
                    using (MemoryStream stream = new MemoryStream(buf))
                    {
                        stream.Write(buf, 0, buf.Length);
                        stream.Position = 0;
                        // As in the large-file path, the image keeps its own stream over buf.
                        mImage = Image.FromStream(new MemoryStream(buf));
                        stream.Close();
                    }
                    return mImage;
                }
                catch (Exception ex)
                {
                    // Decode failures on this path are swallowed without logging and give null.
                    mImage = null;
                }
            }
            catch (Exception exeption)
            {
                // Only errors outside the inner try blocks, such as a failed read, reach this log.
                LogMessager.Write(String.Format("StackTrace:{0}---Message:{1}", exeption.StackTrace, exeption.Message), LogMessager.LogMessageType.Exception);
                return mImage;
            }
            return mImage;
        }
    }
}
