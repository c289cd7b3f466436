/*
 * Builds the thumbnail images a pad device expects for one photo and writes each into its .ithmb
 * file. The constructor derives an airlock image id from the asset id and records the source path
 * and sync direction. CreateSyncImage reads the source once and runs the same bytes through five
 * Createithmb methods. Each method decodes the image, crops it to a square on its shorter side
 * when it exceeds that format's bounds, then scales it to the format's size. Each also optionally
 * saves a copy and returns encoded bytes, which CreateSyncImage hands to WriteIthmb with the
 * airlock id.
 */
using System;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LormeMex.Converter;
using LormeMex.Converter.ConvertTools;
using System.Drawing.Imaging;
using VelraLixTools;
using VelraLixTools.SysLog;
using LormeMex.CommonEnum;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Transfer.Util;
using LormeMex.Transfer;


namespace LormeMex.Transfer.Util.Photo
{
    public class PhotoSpecialAirlock_ipad1 : AbstractPhotoThmb
    {
        public PhotoSpecialAirlock_ipad1(string SourceImagePath, IPod ipod, string AssetID, AirSync airSync)
            : base(ipod)
        {
            // Marks the inherited thumbnail state as a pad device before the id is derived from
            // AssetID by the inherited GetAirLockImageId.
            IsPadDevices = true;

            _airlockImgId = GetAirLockImageId(AssetID);
            _ipod = ipod;
            _sourceImgPath = SourceImagePath;
            _photoSync = airSync;
            // airSync must not be null. IsToDevice is read here, so a null argument throws
            // NullReferenceException during construction.
            _isToDevice = airSync.IsToDevice;
        }

        /// <summary>
        /// Id passed with every thumbnail write in CreateSyncImage. It is 0 only if
        /// GetAirLockImageId returns 0.
        /// </summary>
        private Int32 _airlockImgId = 0;
        private LormeMex.Transfer.MediaTrans.AirSync _photoSync;
        private string _sourceImgPath = "";

        /// <summary>
        /// Source file bytes, loaded by CreateSyncImage and shared by all five generators.
        /// </summary>
        private Byte[] imgByte;
        /// <summary>
        /// Receives the offset from each WriteIthmb call. Each call overwrites it, so after
        /// CreateSyncImage it holds the value from the last format written.
        /// </summary>
        private Int32 sourceoffset;

        /// <summary>
        /// Produces the 78-pixel square thumbnail for format 3141. A decode failure is logged and
        /// yields null, and CreateSyncImage passes that null on to WriteIthmb.
        /// </summary>
        private Byte[] Createithmb_3141_Image(Byte[] imgData)
        {
            string imgName = "3141_80X80.jpg";
            // OutPutFolder serves as a format string with imgName in place of its placeholder. The
            // path is used only when IsOutPut is set.
            string _outputFileName = string.Format(OutPutFolder, imgName);
            System.Drawing.Image mediaImage = null;
            try
            {
                var ms = new MemoryStream(imgData);
                mediaImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception eee)
            {
                mediaImage = null;
                LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + eee.Message);
            }

            if (mediaImage == null)
                return null;

            Byte[] ibyte = null;

            // height (79) bounds the width and cHeight (78) bounds the height. The three branches
            // below choose between them.
            Int32 height = 79;
            Int32 cHeight = 78;

            Bitmap iPadWallpaper = null;

            // Taller than 78: crop to a square, then scale. neww is org.Width * 78 / org.Width,
            // which is 78 for any nonzero width (200 * 78 / 200 = 78), so the result is 78 x 78.
            if (mediaImage.Height > cHeight)
            {
                var org = CutOriginalImage(mediaImage);
                if (org != null)
                {
                    Int32 neww = org.Width * cHeight / org.Width;
                    Int32 newh = cHeight;

                    iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                }
            }
            else
            {
                // Height fits but width exceeds 79: crop, then scale to 79 x 79, since newh is
                // org.Height * 79 / org.Height = 79.
                if (mediaImage.Width > height)
                {
                    var org = CutOriginalImage(mediaImage);
                    if (org != null)
                    {
                        Int32 neww = height;
                        Int32 newh = org.Height * height / org.Height;
                        iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                    }
                }
                else
                {
                    // Both sides already fit. CreateSmallImg receives 79 and 78, asks
                    // SuchAsScalingSmallImage for 85 x 78, then rescales the saved result to 78 x
                    // 78.
                    iPadWallpaper = CreateSmallImg(mediaImage, height, cHeight, imgName);
                }
            }

            if (IsOutPut)
            {
                iPadWallpaper.Save(_outputFileName);
            }

            // ibyte stays null when cropping returned null, so the caller then receives null for
            // this format.
            if (iPadWallpaper != null)
            {
                ibyte = GetByteData(iPadWallpaper);
            }

            return ibyte;
        }

        /// <summary>
        /// Same flow as the 3141 method with every bound at 32, so each branch ends at 32 x 32.
        /// </summary>
        private Byte[] Createithmb_32_Image(Byte[] imgData)
        {
            Int32 width = 32;
            string imgName = "4032_32X32.jpg";
            string _outputFileName = string.Format(OutPutFolder, imgName);
            System.Drawing.Image mediaImage = null;
            try
            {
                var ms = new MemoryStream(imgData);
                mediaImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception eee)
            {
                mediaImage = null;
                LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + eee.Message);
            }

            if (mediaImage == null)
                return null;

            Int32 height = 32;
            Int32 cHeight = 32;

            Bitmap iPadWallpaper = null;

            if (mediaImage.Height > cHeight)
            {
                var org = CutOriginalImage(mediaImage);
                if (org != null)
                {
                    Int32 neww = org.Width * cHeight / org.Width;
                    Int32 newh = cHeight;

                    iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                }
            }
            else
            {
                if (mediaImage.Width > width)
                {
                    var org = CutOriginalImage(mediaImage);
                    if (org != null)
                    {
                        Int32 neww = width;
                        Int32 newh = org.Height * width / org.Height;
                        iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                    }
                }
                else
                {
                    // CreateSmallImg(…, 32, 32) goes to 38 x 32 first, then to 32 x 32.
                    iPadWallpaper = CreateSmallImg(mediaImage, width, height, imgName);
                }
            }

            if (IsOutPut)
                iPadWallpaper.Save(_outputFileName);
            return GetByteData(iPadWallpaper);
        }

        /// <summary>
        /// Same flow with width bound 169 and height bound 168. Tall images become 168 x 168, wide
        /// ones 169 x 169, and small ones pass through 174 x 168 to 168 x 168.
        /// </summary>
        private Byte[] Createithmb_4031_Image(Byte[] imgData)
        {
            string imgName = "4031_168X168.jpg";
            string _outputFileName = string.Format(OutPutFolder, imgName);
            System.Drawing.Image mediaImage = null;
            try
            {
                var ms = new MemoryStream(imgData);
                mediaImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception eee)
            {
                mediaImage = null;
                LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + eee.Message);
            }

            if (mediaImage == null)
                return null;

            Int32 height = 169;
            Int32 cHeight = 168;

            Bitmap iPadWallpaper = null;

            if (mediaImage.Height > cHeight)
            {
                var org = CutOriginalImage(mediaImage);
                if (org != null)
                {
                    Int32 neww = org.Width * cHeight / org.Width;
                    Int32 newh = cHeight;

                    iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                }
            }
            else
            {
                if (mediaImage.Width > height)
                {
                    var org = CutOriginalImage(mediaImage);
                    if (org != null)
                    {
                        Int32 neww = height;
                        Int32 newh = org.Height * height / org.Height;
                        iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                    }
                }
                else
                {
                    iPadWallpaper = CreateSmallImg(mediaImage, height, cHeight, imgName);
                }
            }

            if (IsOutPut)
                iPadWallpaper.Save(_outputFileName);
            return GetByteData(iPadWallpaper);

        }

        /// <summary>
        /// Same flow with every bound at 120. Each branch gives 120 x 120, and the small-image path
        /// passes through 126 x 120.
        /// </summary>
        private Byte[] Createithmb_4032_Image(Byte[] imgData)
        {
            Int32 width = 120;
            string imgName = "4032_120X120.jpg";
            string _outputFileName = string.Format(OutPutFolder, imgName);
            System.Drawing.Image mediaImage = null;
            try
            {
                var ms = new MemoryStream(imgData);
                mediaImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception eee)
            {
                mediaImage = null;
                LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + eee.Message);
            }

            if (mediaImage == null)
                return null;

            Int32 height = 120;
            Int32 cHeight = 120;

            Bitmap iPadWallpaper = null;

            if (mediaImage.Height > cHeight)
            {
                var org = CutOriginalImage(mediaImage);
                if (org != null)
                {
                    Int32 neww = org.Width * cHeight / org.Width;
                    Int32 newh = cHeight;

                    iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                }
            }
            else
            {
                if (mediaImage.Width > width)
                {
                    var org = CutOriginalImage(mediaImage);
                    if (org != null)
                    {
                        Int32 neww = width;
                        Int32 newh = org.Height * width / org.Height;
                        iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                    }
                }
                else
                {
                    iPadWallpaper = CreateSmallImg(mediaImage, width, height, imgName);
                }
            }

            if (IsOutPut)
                iPadWallpaper.Save(_outputFileName);
            return GetByteData(iPadWallpaper);
        }

        /// <summary>
        /// Here the width bound is 159 and the height bound 158. Tall images give 158 x 158, wide
        /// ones 159 x 159, and small ones go from 165 x 158 to 158 x 158.
        /// </summary>
        private Byte[] Createithmb_4040_Image(Byte[] imgData)
        {
            Int32 width = 159;
            string imgName = "4040_158X158.jpg";
            string _outputFileName = string.Format(OutPutFolder, imgName);
            System.Drawing.Image mediaImage = null;
            try
            {
                var ms = new MemoryStream(imgData);
                mediaImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception eee)
            {
                mediaImage = null;
                LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + eee.Message);
            }

            if (mediaImage == null)
                return null;

            Int32 height = 158;
            Int32 cHeight = 158;

            Bitmap iPadWallpaper = null;

            if (mediaImage.Height > cHeight)
            {
                var org = CutOriginalImage(mediaImage);
                if (org != null)
                {
                    Int32 neww = org.Width * cHeight / org.Width;
                    Int32 newh = cHeight;

                    iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                }
            }
            else
            {
                if (mediaImage.Width > width)
                {
                    var org = CutOriginalImage(mediaImage);
                    if (org != null)
                    {
                        Int32 neww = width;
                        Int32 newh = org.Height * width / org.Height;
                        iPadWallpaper = iPadSuchAsScalingImage(org, neww, newh);
                    }
                }
                else
                {
                    iPadWallpaper = CreateSmallImg(mediaImage, width, height, imgName);
                }
            }

            if (IsOutPut)
                iPadWallpaper.Save(_outputFileName);
            return GetByteData(iPadWallpaper);
        }

        /// <summary>
        /// Scales to (f_width + 6) x f_heigth, round-trips the result through a file named
        /// ImageName in the session's temp folder, then scales the reloaded image so both sides
        /// equal f_heigth. Returns null if the file is not found after saving.
        /// </summary>
        private Bitmap CreateSmallImg(Image originalImage, int f_width, int f_heigth, string ImageName)
        {
            Bitmap img = null;

            Bitmap bimg = SuchAsScalingSmallImage(originalImage, f_width + 6, f_heigth);
            // One fixed name per format, so each call overwrites the previous temp file of that
            // format.
            string imgPath = Path.Combine(_ipod.Session.TempFilesPath, ImageName);
            bimg.Save(imgPath);
            // The bitmap is released before the file is reloaded. im is disposed only after
            // scaling, because Image.FromFile keeps the file open while the image lives.
            bimg.Dispose();

            if (File.Exists(imgPath))
            {
                Image im = Image.FromFile(imgPath);
                // Evaluates to f_heigth for any nonzero width (85 * 78 / 85 = 78), so the output
                // is square.
                Int32 neww = im.Width * f_heigth / im.Width;
                Int32 newh = f_heigth;
                img = iPadSuchAsScalingImage(im, neww, newh);
                im.Dispose();
            }

            return img;
        }

        /// <summary>
        /// Asks GenerateResizedImage for a square whose side is the shorter dimension, in 16-bit
        /// RGB555. It passes "H" for landscape input and "W" for portrait or square input, so 640 x
        /// 480 requests 480 x 480 with "H".
        /// </summary>
        private Image CutOriginalImage(Image originalImage)
        {
            if (originalImage.Width > originalImage.Height)
            {
                return GenerateResizedImage(originalImage, originalImage.Height, originalImage.Height, "", PixelFormat.Format16bppRgb555, "H", false);
            }
            else
            {
                return GenerateResizedImage(originalImage, originalImage.Width, originalImage.Width, "", PixelFormat.Format16bppRgb555, "W", false);
            }
        }

        /// <summary>
        /// Reads the source image and writes each of this device's thumbnail formats into its
        /// .ithmb file under targetPath; true when every format was written.
        /// </summary>
        public override bool CreateSyncImage(string targetPath)
        {
            // Read once. Each generator then decodes its own image from this same array.
            imgByte = File.ReadAllBytes(_sourceImgPath);
            bool written = true;
            // &= on bool does not short-circuit, so all five formats are attempted even after one
            // fails. The result is true only if every WriteIthmb call returned true.
            written &= WriteIthmb(targetPath, "3141_80X80", Createithmb_3141_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4032_32X32", Createithmb_32_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4031_168X168", Createithmb_4031_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4032_120X120", Createithmb_4032_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4040_158X158", Createithmb_4040_Image(imgByte), _airlockImgId, out sourceoffset);
            return written;
        }
    }
}
