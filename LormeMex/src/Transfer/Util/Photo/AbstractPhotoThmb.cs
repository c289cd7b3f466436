/*
 * Base class for building photo thumbnails for a device and storing them in .ithmb files.
 * Subclasses implement CreateSyncImage and compose the helpers here: GenerateResizedImage crops to
 * a centred square, the SuchAsScaling and iPadSuchAsScalingImage methods scale or pad, GetByteData
 * packs the result into RGB555 bytes, and WriteIthmb writes those bytes at the slot given by an
 * image id. GetAirLockImageId turns an asset id string into that slot number. The cropping and
 * scaling helpers dispose the image they are given, so a caller must not use it after the call.
 * When IsOutPut is set, intermediate images are also saved under OutPutFolder.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System;
using LormeMex.CPod;
using VelraLixTools.SysLog;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace LormeMex.Transfer.Util.Photo
{
    public abstract class AbstractPhotoThmb
    {
        public IPod _ipod;
        /// <summary>
        /// Chooses whether WriteIthmb edits a local temp copy and moves it to and from the device,
        /// or writes directly under the target path.
        /// </summary>
        protected bool _isToDevice;

        public bool IsOutPut = false;
        /// <summary>
        /// Selects a black background instead of white in SuchAsScalingSmallImage.
        /// </summary>
        public bool IsPadDevices;

        /// <summary>
        /// Composite format whose {0} receives a file name; formatting it with an empty string
        /// gives the folder itself.
        /// </summary>
        public string OutPutFolder = @"C:\Users\exampleuser\Desktop\Out Put\{0}";
        public AbstractPhotoThmb(IPod ipod)
        {
            _ipod = ipod;

            // Only the field initializer has run at this point, so IsOutPut is still false and the
            // folder is not created from this constructor.
            if (this.IsOutPut)
            {
                string format = string.Format(this.OutPutFolder, "");
                if (!Directory.Exists(format))
                {
                    Directory.CreateDirectory(format);
                }
            }
        }


        public abstract bool CreateSyncImage(string targetPath);

        /// <summary>
        /// An iPad product type wins first, then a family name containing iPhone; every other
        /// device is reported as iPod.
        /// </summary>
        public DeviceType CheckDeviceType()
        {
            IPodFamily deviceType = _ipod.DeviceInfo.Family;
            if (this._ipod.DeviceInfo.ProType.Contains("iPad"))
            {
                return DeviceType.iPad;
            }
            if (deviceType.ToString().Contains("iPhone"))
            {
                return DeviceType.iPhone;
            }
            else
            {
                return DeviceType.iPod;
            }
        }

        /// <summary>
        /// 检测字符是否全为数字
        /// </summary>
        public bool CheckIsNumber(string CheckValues)
        {
            // Null or empty input returns true. char.IsNumber accepts any Unicode numeric
            // character, and any letter fails, so "1a" gives false.
            if (!string.IsNullOrEmpty(CheckValues))
            {
                int length = CheckValues.Length;
                for (int i = 0; i < length; i++)
                {
                    if (!char.IsNumber(CheckValues[i]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 格式化图片路径
        /// </summary>
        public string FilterImagePath(string path)
        {
            // Turns backslashes into forward slashes and makes sure there is one leading slash, so
            // "a\b.jpg" becomes "/a/b.jpg"; null or empty gives "".
            string precedingCharacter = null;
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            path = path.Replace(@"\", "/");
            precedingCharacter = path[0].ToString();
            if (precedingCharacter != "/")
            {
                path = "/" + path;
            }
            return path;
        }

        /// <summary>
        ///图片资源缩放
        /// </summary>
        /// <param name="originalImage">缩放源</param>
        /// <param name="formatWidth">最小宽</param>
        /// <param name="formatHeigth">最小高</param>
        /// <param name="outputPath">输出路径</param>
        /// <param name="pixelformat">图片规格</param>
        /// <param name="cuttype">剪切类型Ｗ/Ｈ，从宽还是高</param>
        public Bitmap GenerateResizedImage(Image originalImage, int formatWidth, int formatHeigth, string outputPath, PixelFormat pixelformat, string cuttype,bool IsAddline)
        {
            Bitmap bitmap2;
            try
            {
                Rectangle rectangle;
                int originX = 0;
                int originY = 0;
                int width = formatWidth;
                int height = formatHeigth;

                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
               
                // A one-pixel black outline is drawn first; with IsAddline the inset destination
                // below leaves it visible.
                graphics.DrawRectangle(new Pen(Color.Black), 0, 0, bitmap.Width, bitmap.Height);
                int newWidth = width;
                int newHeight = height;

                if (IsAddline)
                {
                    // The destination is inset by one pixel at top and left and by two at right
                    // and bottom, so a 100x100 canvas receives the image in (1,1,97,97).
                    rectangle = new Rectangle(1, 1, newWidth - 3, newHeight - 3);
                }
                else
                {
                    rectangle = new Rectangle(0, 0, newWidth, newHeight);
                }
                graphics.FillRectangle(Brushes.Black, 0, 0, width, width);
                int cutWidth = 0;
                // Any cuttype other than "H" takes a vertically centred crop instead, so a 300x400
                // source gives originY 50.
                if (cuttype == "H")
                {
                    // For "H" a centred square of side equal to the source height is taken
                    // horizontally, e.g. a 400x300 source gives originX 50.
                    originX = (originalImage.Width - originalImage.Height) / 2;
                    originY = 0;
                    cutWidth = originalImage.Height;
                    // The source rectangle height keeps the canvas aspect: for a 300x300 canvas
                    // and a 400x300 source, height is 300*300/300 = 300, which gives a square
                    // crop.
                    height = originalImage.Height * newHeight / newWidth;
                }
                else
                {
                    originX = 0;
                    originY = (originalImage.Height - originalImage.Width) / 2;
                    cutWidth = originalImage.Width;
                    height = originalImage.Width * newHeight / newWidth;
                }
                graphics.DrawImage(originalImage, rectangle, new Rectangle(originX, originY, cutWidth, height), GraphicsUnit.Pixel);
                // Saving happens only in output mode and with a path; any existing file is deleted
                // first so that Save writes a fresh one.
                if (this.IsOutPut && !string.IsNullOrEmpty(outputPath))
                {
                    if (File.Exists(outputPath))
                    {
                        File.Delete(outputPath);
                    }
                    bitmap.Save(outputPath);
                }
                // The source is disposed only on success; on an exception the error is logged and
                // null is returned.
                originalImage.Dispose();
                bitmap2 = bitmap;
                
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
                bitmap2 = null;
            }
            return bitmap2;
        }

        /// <summary>
        /// Leading zeros and dashes are stripped. A string made only of digits is read as decimal,
        /// and anything else is read as hex with a 0x prefix, so "-00123" gives 123, "00ff" gives
        /// 255 and "10" gives 10. Empty input, or text that fails to parse or overflows, gives 0.
        /// </summary>
        public int GetAirLockImageId(string AssetID)
        {
            int Convertvalues = 0;
            try
            {
                if (string.IsNullOrEmpty(AssetID))
                    return 0;
                AssetID = GetNumberAssetID(AssetID);
                if (AssetID == "0")
                {
                    Convertvalues = 0;
                }
                if (!CheckIsNumber(AssetID))
                {
                    AssetID = "0x" + AssetID;
                    return Convert.ToInt32(AssetID, 16);
                }
                Convertvalues = Convert.ToInt32(AssetID);
            }
            catch (Exception ex)
            {
                Convertvalues = 0;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
            }
            return Convertvalues;
        }

        /// <summary>
        /// The pixels as little-endian RGB555 rows, each padded to 4 bytes. libgdiplus can neither
        /// draw into nor read 16-bpp bitmaps, so images are drawn at 32 bpp and packed here.
        /// </summary>
        public byte[] GetByteData(Bitmap bmp)
        {
            return PackRgb555(bmp);
        }

        /// <summary>
        /// Locks the bitmap as 32bpp ARGB, whose bytes in memory run blue, green, red, alpha. The
        /// pixels are copied out before unlocking, and each one is packed as R5 G5 B5 with the top
        /// bit clear and alpha dropped. For example red 255, green 128, blue 0 gives 31&lt;&lt;10 |
        /// 16&lt;&lt;5 = 0x7E00, which is stored as bytes 00 7E.
        /// </summary>
        public static byte[] PackRgb555(Bitmap bmp)
        {
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] argb = new byte[bmpData.Stride * bmpData.Height];
            Marshal.Copy(bmpData.Scan0, argb, 0, argb.Length);
            bmp.UnlockBits(bmpData);
            // Rows are two bytes per pixel rounded up to a multiple of four; a 3-pixel row takes
            // (6+3)&~3 = 8 bytes, and the padding bytes stay zero.
            int stride = (bmp.Width * 2 + 3) & ~3;
            byte[] buffer = new byte[stride * bmp.Height];
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Indexing uses the locked bitmap's own stride, which can be wider than
                    // width*4.
                    int at = y * bmpData.Stride + x * 4;
                    int pixel = ((argb[at + 2] >> 3) << 10) | ((argb[at + 1] >> 3) << 5) | (argb[at] >> 3);
                    buffer[y * stride + x * 2] = (byte)pixel;
                    buffer[y * stride + x * 2 + 1] = (byte)(pixel >> 8);
                }
            }
            return buffer;
        }

        /// <summary>
        /// Writes one thumbnail into its .ithmb file (named by format and size) under targetPath,
        /// at the slot of the image id; on the device the file is updated through a local copy.
        /// False when there is no thumbnail.
        /// </summary>
        protected bool WriteIthmb(string targetPath, string formatName, byte[] data, int imageId, out int offset)
        {
            // The out offset is 0 whenever the method returns false.
            offset = 0;
            if (data == null)
            {
                return false;
            }
            // Slots have a fixed size equal to the thumbnail's byte length, so id 3 with an
            // 8,192-byte thumbnail is written at offset 24,576.
            offset = imageId * data.Length;
            string name = formatName + ".ithmb";
            string devicePath = targetPath.TrimEnd('/') + "/" + name;
            string local = _isToDevice ? Path.Combine(_ipod.Session.TempFilesPath, name) : Path.Combine(targetPath, name);
            // Copying the existing device file down first keeps the other slots, because the write
            // below touches only this slot's bytes.
            if (_isToDevice && _ipod.FileSystem.FileExists(devicePath))
            {
                _ipod.FileSystem.CopyFileFromDevice(devicePath, local);
            }
            // OpenOrCreate without truncation keeps the existing contents, and seeking past the
            // end lets the write extend the file.
            using (FileStream file = new FileStream(local, FileMode.OpenOrCreate, FileAccess.Write))
            {
                file.Seek(offset, SeekOrigin.Begin);
                file.Write(data, 0, data.Length);
            }
            if (_isToDevice)
            {
                // The whole local file is copied back over the device file.
                _ipod.FileSystem.CopyFileToDevice(local, devicePath);
            }
            return true;
        }

        /// <summary>
        /// Skips leading '0' and '-' characters up to the first other character, so "--007" becomes
        /// "7"; a string made only of those characters, such as "0-0", is returned unchanged.
        /// </summary>
        private string GetNumberAssetID(string FormatString)
        {
            string definite_string = "";
            if (!string.IsNullOrEmpty(FormatString))
            {
                int int_zero = 0;
                for (int int_i = 0; int_i < FormatString.Length; int_i++)
                {
                    if (FormatString[int_i].ToString() != "0")
                    {
                        if (FormatString[int_i].ToString() != "-")
                        {
                            int_zero = int_i;
                            break;
                        }
                    }
                }
                definite_string = FormatString.Substring(int_zero, FormatString.Length - int_zero);
            }
            return definite_string;
        }

        /// <summary>
        /// Stretches the whole source to exactly scalwidth by scalheight without keeping its aspect
        /// ratio, then disposes the source.
        /// </summary>
        public Bitmap iPadSuchAsScalingImage(Image originalImage, int scalwidth, int scalheight)
        {
            Bitmap bitmap = new Bitmap(scalwidth, scalheight, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.High;

            Rectangle destRect = new Rectangle(0, 0, scalwidth, scalheight);
            graphics.DrawImage(originalImage, destRect, new Rectangle(0, 0, originalImage.Width, originalImage.Height), GraphicsUnit.Pixel);
            try
            {
                originalImage.Dispose();
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the low length bytes of Values, most significant first, when BitConverter is
        /// little-endian: 0x1234 with length 2 gives {0x12, 0x34}. A negative value is
        /// sign-extended to ulong first, and a length above 8 throws.
        /// </summary>
        public byte[] ReverseByte(int Values, int length)
        {
            byte[] valBits = new byte[length];
            Array.Copy(BitConverter.GetBytes((ulong)Values).Reverse().ToArray<byte>(), 8 - length, valBits, 0, length);
            return valBits;
        }

        public Bitmap SuchAsScalingImage(Image originalImage, int scalwidth, int scalheight,bool isFillRectangle)
        {
            Rectangle destRect;
            Bitmap bitmap = new Bitmap(scalwidth, scalheight, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.High;
            graphics.DrawRectangle(new Pen(Color.White), 0, 0, scalwidth, scalheight);
            // With the fill option the background is white and the image is shrunk by 9 pixels in
            // width and 8 in height, leaving a white margin on the right and bottom: 120x120
            // places it in 111x112.
            if (isFillRectangle)
            {
                graphics.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
                destRect = new Rectangle(0, 0, scalwidth - 9, scalheight - 8);
            }
            else
            {
                 destRect = new Rectangle(0, 0, scalwidth, scalheight);
            }

            graphics.DrawImage(originalImage, destRect, new Rectangle(0, 0, originalImage.Width, originalImage.Height), GraphicsUnit.Pixel);
            try
            {
                originalImage.Dispose();
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
            }
            return bitmap;
        }
        /// <summary>
        /// Draws the source unscaled on a black canvas for iPad, or a white one otherwise, offset
        /// by half the size difference; a 20x20 source on a 38x32 canvas starts at (9,6).
        /// </summary>
        public Bitmap SuchAsScalingSmallImage(Image originalImage, int scalwidth, int scalheight)
        {
            int orginwidth = 0;
            int orginheigth = 0;
            Bitmap bitmap = new Bitmap(scalwidth, scalheight, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.High;

            if (IsPadDevices)
            {
                graphics.DrawRectangle(new Pen(Color.Black), 0, 0, scalwidth, scalheight);
                graphics.FillRectangle(Brushes.Black, 0, 0, scalwidth, scalheight);
            }
            else
            {
                graphics.DrawRectangle(new Pen(Color.White), 0, 0, scalwidth, scalheight);
                graphics.FillRectangle(Brushes.White, 0, 0, scalwidth, scalheight);
            }

             orginwidth = (scalwidth - originalImage.Width) / 2;
             orginheigth = (scalheight - originalImage.Height) / 2;
            // Destination and source rectangles are the same size, so no scaling takes place.
            Rectangle destRect = new Rectangle(orginwidth, orginheigth, scalwidth, scalwidth);


            graphics.DrawImage(originalImage, destRect, new Rectangle(0, 0, scalwidth, scalwidth), GraphicsUnit.Pixel);
            try
            {
                originalImage.Dispose();
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
            }
            return bitmap;
        }

   
  

    
    }



}
