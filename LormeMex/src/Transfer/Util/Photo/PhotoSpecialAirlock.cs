/*
 * Turns one source image into two square thumbnails and writes them into .ithmb files.
 * CreateSyncImage reads the file once. Each Createithmb method then decodes the bytes, resizes
 * using the shorter side, scales to a fixed size, optionally saves a copy under OutPutFolder and
 * returns the bitmap's bytes. Both results go to WriteIthmb under the image id that the
 * constructor derives from the asset id.
 */
using System;
using System.IO;
using LormeMex.Transfer.MediaTrans;
using System.Drawing.Imaging;
using System.Drawing;

namespace LormeMex.Transfer.Util.Photo
{
    /// <summary>
    /// 4032, 4031, 渲染图片转换格式服务类
    /// </summary>
    public class PhotoSpecialAirlock : AbstractPhotoThmb
    {
        private int _airlockImgId;
        private AirSync _photoSync;
        private string _sourceImgPath = "";
        private byte[] imgByte;
        private int sourceoffset;

        public PhotoSpecialAirlock(string SourceImagePath, IPod ipod, string AssetID, AirSync airSync)
            : base(ipod)
        {
            // The id comes from the asset id and is used for both thumbnail writes.
            _airlockImgId = GetAirLockImageId(AssetID);
            _ipod = ipod;
            _sourceImgPath = SourceImagePath;

            _photoSync = airSync;

            // The direction flag is copied from the sync object for use by the base class.
            _isToDevice = airSync.IsToDevice;
        }

        /// <summary>
        /// Returns null when the bytes do not decode as an image; the failure is only logged, not
        /// thrown.
        /// </summary>
        private byte[] Createithmb_120_Image(byte[] imgData)
        {
            string _120ImagePath = string.Format(OutPutFolder, "4032_120X120.jpg");

            Image image = null;

            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                VelraLixTools.SysLog.LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + ex.Message);
            }

            if (image == null)
            {
                return null;
            }

            int width = 120;
            int height = 120;

            Image OriginalImage = null;
            
            // The shorter side is passed as both width and height before scaling to 120x120. For
            // example, a 640x480 source passes 480x480 with "H", and a 480x640 source passes
            // 480x480 with "W".
            if (image.Width > image.Height)
            {
                OriginalImage = GenerateResizedImage(image, image.Height, image.Height, _120ImagePath, PixelFormat.Format16bppRgb555, "H", false);
            }
            else
            {
                OriginalImage = GenerateResizedImage(image, image.Width, image.Width, _120ImagePath, PixelFormat.Format16bppRgb555, "W", false);
            }

            Bitmap oriBitmap_120 = SuchAsScalingImage(OriginalImage, width, height, false);

            if (IsOutPut)
            {
                oriBitmap_120.Save(_120ImagePath);
            }

            return GetByteData(oriBitmap_120);
        }

        /// <summary>
        /// Follows the same steps as the 120 version with the same shorter-side square, but the
        /// final bitmap is 79x79 pixels.
        /// </summary>
        private byte[] Createithmb_4031_Image(byte[] imgData)
        {
            string _4031ImagePath = string.Format(OutPutFolder, "4031_168X168.jpg");

            Image image = null;

            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                VelraLixTools.SysLog.LogMessager.WriteInfo("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:" + ex.Message);
            }

            if (image == null)
            {
                return null;
            }
            // These 79x79 dimensions set the bitmap passed to GetByteData and, when IsOutPut is
            // set, the saved file.
            int width = 79;
            int height = 79;

            Image OriginalImage = null;
            
            if (image.Width > image.Height)
            {
                OriginalImage = GenerateResizedImage(image, image.Height, image.Height, _4031ImagePath, PixelFormat.Format16bppRgb555, "H", false);
            }
            else
            {
                OriginalImage = GenerateResizedImage(image, image.Width, image.Width, _4031ImagePath, PixelFormat.Format16bppRgb555, "W", false);
            }

            Bitmap oriBitmap_4031 = SuchAsScalingImage(OriginalImage, width, height, false);

            if (IsOutPut)
            {
                oriBitmap_4031.Save(_4031ImagePath);
            }

            return GetByteData(oriBitmap_4031);
        }

        /// <summary>
        /// Reads the source image and writes each of this device's thumbnail formats into its
        /// .ithmb file under targetPath; true when every format was written.
        /// </summary>
        public override bool CreateSyncImage(string targetPath)
        {
            // The raw bytes are read once and passed to both thumbnail builders. A missing or
            // unreadable file throws here, before either format is written.
            imgByte = File.ReadAllBytes(_sourceImgPath);
            bool written = true;
            // The &= operator on bools does not short-circuit, so the second format is still
            // written after the first fails, and the result is true only when both writes succeed.
            // Both calls store into sourceoffset, so only the second call's offset is kept.
            written &= WriteIthmb(targetPath, "4032_120X120", Createithmb_120_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4031_168X168", Createithmb_4031_Image(imgByte), _airlockImgId, out sourceoffset);
            return written;
        }
    }
}
