using System;
using System.Drawing;
using System.IO;
using LormeMex.Transfer.MediaTrans;
namespace LormeMex.Transfer.Util.Photo
{
    public class PhotoUsuallyAirlock : AbstractPhotoThmb
    {
        private int _airlockImgId;

        private AirSync _photoSync;

        private string _sourceImgPath;

        private byte[] imgByte;

        private int sourceoffset;

        public PhotoUsuallyAirlock(string SourceImagePath, IPod ipod, string AssetID, AirSync airSync)
            : base(ipod)
        {
            _sourceImgPath = "";
            _airlockImgId = GetAirLockImageId(AssetID);
            _ipod = ipod;
            _sourceImgPath = SourceImagePath;
            _photoSync = airSync;
            _isToDevice = airSync.IsToDevice;
        }

        private byte[] Createithmb_3141_Image(byte[] imgData)
        {
            string text = string.Format(OutPutFolder, "3141_80X80.jpg");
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
            byte[] array = null;
            int num = 80 - 1;
            int num2 = 79 - 1;
            Bitmap bitmap = null;
            if (image.Height > num2 || image.Width > num)
            {
                Image image2 = CutOriginalImage(image, false);
                if (image2 != null)
                {
                    bitmap = SuchAsScalingImage(image2, num, num2, false);
                }
            }
            else
            {
                bitmap = CreateSmallImg(image, num, num2, "3141_80X80.jpg", false);
            }
            if (IsOutPut)
            {
                bitmap.Save(text);
            }
            if (bitmap != null)
            {
                array = GetByteData(bitmap);
            }
            return array;
        }

        private byte[] Createithmb_32_Image(byte[] imgData)
        {
            string text = string.Format(OutPutFolder, "4032_32X32.jpg");
            Image image = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(imgData))
                {
                    image = Image.FromStream(stream);
                }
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
            int num = 32;
            int num2 = 32;
            Bitmap bitmap = null;
            if (image.Height > num2 || image.Width > num)
            {
                Image image2 = CutOriginalImage(image, false);
                if (image2 != null)
                {
                    bitmap = SuchAsScalingImage(image2, num, num2, false);
                }
            }
            else
            {
                bitmap = CreateSmallImg(image, num, num2, "4032_32X32.jpg", false);
            }
            if (IsOutPut)
            {
                bitmap.Save(text);
            }
            return GetByteData(bitmap);
        }

        private byte[] Createithmb_4031_Image(byte[] imgData)
        {
            string text = string.Format(OutPutFolder, "4031_168X168.jpg");
            Image image = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(imgData))
                {
                    image = Image.FromStream(stream);
                }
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
            int num = 169;
            int num2 = 168;
            Bitmap bitmap = null;
            if (image.Height > num2 || image.Width > num)
            {
                Image image2 = CutOriginalImage(image, false);
                if (image2 != null)
                {
                    bitmap = SuchAsScalingImage(image2, num, num2, true);
                }
            }
            else
            {
                bitmap = CreateSmallImg(image, num, num2, "4031_168X168.jpg", true);
            }
            if (IsOutPut)
            {
                bitmap.Save(text);
            }
            return GetByteData(bitmap);
        }

        private byte[] Createithmb_4032_Image(byte[] imgData)
        {
            string text = string.Format(OutPutFolder, "4032_120X120.jpg");
            Image image = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(imgData))
                {
                    image = Image.FromStream(stream);
                }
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
            int num = 120;
            int num2 = 120;
            Bitmap bitmap = null;
            if (image.Height > num2 || image.Width > num)
            {
                Image image2 = CutOriginalImage(image, false);
                if (image2 != null)
                {
                    bitmap = SuchAsScalingImage(image2, num, num2, false);
                }
            }
            else
            {
                bitmap = CreateSmallImg(image, num, num2, "4032_120X120.jpg", false);
            }
            if (IsOutPut)
            {
                bitmap.Save(text);
            }
            return GetByteData(bitmap);
        }

        private byte[] Createithmb_4040_Image(byte[] imgData)
        {
            string text = string.Format(OutPutFolder, "4040_158X158.jpg");
            Image image = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(imgData))
                {
                    image = Image.FromStream(stream);
                }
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
            int num = 159;
            int num2 = 158;
            Bitmap bitmap = null;
            if (image.Height > num2 || image.Width > num)
            {
                Image image2 = CutOriginalImage(image, true);
                if (image2 != null)
                {
                    bitmap = SuchAsScalingImage(image2, num, num2, true);
                }
            }
            else
            {
                bitmap = CreateSmallImg(image, num, num2, "4040_158X158.jpg", true);
            }
            if (IsOutPut)
            {
                bitmap.Save(text);
            }
            return GetByteData(bitmap);
        }

        private Bitmap CreateSmallImg(Image originalImage, int f_width, int f_heigth, string ImageName, bool IsFill)
        {
            Bitmap result = null;
            Bitmap bitmap = SuchAsScalingSmallImage(originalImage, f_width, f_heigth);
            string text = Path.Combine(_ipod.Session.TempFilesPath, ImageName);
            bitmap.Save(text);
            bitmap.Dispose();
            if (File.Exists(text))
            {
                using (Image originalImage2 = Image.FromFile(text))
                {
                    result = SuchAsScalingImage(originalImage2, f_width, f_heigth, IsFill);
                }
            }
            return result;
        }

        private Image CutOriginalImage(Image originalImage, bool isAddLine)
        {
            if (originalImage.Width > originalImage.Height)
            {
                return GenerateResizedImage(originalImage, originalImage.Height, originalImage.Height, "", System.Drawing.Imaging.PixelFormat.Format16bppRgb555, "H", isAddLine);
            }
            return GenerateResizedImage(originalImage, originalImage.Width, originalImage.Width, "", System.Drawing.Imaging.PixelFormat.Format16bppRgb555, "W", isAddLine);
        }

        /// <summary>
        /// Reads the source image and writes each of this device's thumbnail formats into its
        /// .ithmb file under targetPath; true when every format was written.
        /// </summary>
        public override bool CreateSyncImage(string targetPath)
        {
            imgByte = File.ReadAllBytes(_sourceImgPath);
            bool written = true;
            written &= WriteIthmb(targetPath, "3141_80X80", Createithmb_3141_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4032_32X32", Createithmb_32_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4031_168X168", Createithmb_4031_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4032_120X120", Createithmb_4032_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4040_158X158", Createithmb_4040_Image(imgByte), _airlockImgId, out sourceoffset);
            return written;
        }
    }
}
