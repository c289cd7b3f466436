/*
 * Builds the RGB555 thumbnail buffers for iPad photos at square sizes of 32, 336, 120, 240 and 158
 * pixels, using the helpers from AbstractPhotoThmb. Each builder decodes the image bytes, returns
 * null if that fails, and then takes one of three paths. An image wider or taller than the target
 * is cropped to a centred square and stretched. An image that fits is padded onto a canvas,
 * round-tripped through a temp file and rescaled. Every successful path yields a square exactly
 * the target size, which GetByteData then packs.
 */
using System.IO;
using System.Linq;
using System;
using LormeMex.Transfer.MediaTrans;
using VelraLixTools.SysLog;
using LormeMex.CPod;
using System.Drawing;
using System.Drawing.Imaging;

namespace LormeMex.Transfer.Util.Photo
{
    public partial class PhotoSpecialAirlock_ipad2 : AbstractPhotoThmb
    {
        private int _airlockImgId;
        private AirSync _photoSync;
        private string _sourceImgPath = "";

        public PhotoSpecialAirlock_ipad2(string SourceImagePath, IPod ipod, string AssetID, AirSync airSync)
            : base(ipod)
        {
            // Makes SuchAsScalingSmallImage pad small images with black.
            IsPadDevices = true;
            // The slot id comes from the asset id and is 0 when the asset id is empty or cannot be
            // parsed.
            _airlockImgId = GetAirLockImageId(AssetID);
            this._ipod = ipod;
            this._sourceImgPath = SourceImagePath;
            this._photoSync = airSync;
            // Copied from the sync object so the base WriteIthmb knows whether to go through the
            // device's temp folder.
            this._isToDevice = airSync.IsToDevice;
        }

        private byte[] imgByte;
        private int sourceoffset;

        private byte[] Createithmb_32_Image(byte[] imgData)
        {
            string outFilePath = string.Format(OutPutFolder, "4032_32X32.jpg");
            Image image = null;
            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                // The stream stays open after FromStream returns, since GDI+ may still
                // read from it for an image built this way.
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                // Decode failures are logged, and the builder then returns null instead of
                // throwing.
                LogMessager.WriteInfo(string.Concat("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:", ex.Message));
            }
            if (image == null)
            {
                return null;
            }
            int f_width = 0x20;
            int f_heigth = 0x20;
            Bitmap bitmap = null;
            // A 640x480 source is cropped to 480x480 and then stretched to 32x32; the packed
            // buffer is 64 bytes per row, or 2,048 bytes.
            if (image.Width > f_width)
            {
                Image source = this.CutOriginalImage(image);
                if (source != null)
                {
                    int scalwidth = f_width;
                    // (h*32)/h is 32 for any nonzero height, so the result is always 32 square.
                    int scalheight = (source.Height * f_width) / source.Height;
                    bitmap = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
                }
            }
            else if (image.Height > f_heigth)
            {
                Image image3 = this.CutOriginalImage(image);
                if (image3 != null)
                {
                    int num3 = (image3.Width * f_heigth) / image3.Width;
                    int num4 = f_heigth;
                    bitmap = base.iPadSuchAsScalingImage(image3, num3, num4);
                }
            }
            else
            {
                // The image fits within 32x32, so it is padded and rescaled instead of cropped.
                bitmap = this.CreateSmallImg(image, f_width, f_heigth, "4032_32X32.jpg");
            }
            // In output mode the intermediate bitmap is saved before it is packed.
            if (base.IsOutPut)
            {
                bitmap.Save(outFilePath);
            }
            return base.GetByteData(bitmap);
        }

        /// <summary>
        /// Same pipeline for a 336x336 target (0x150); each row packs to 672 bytes, giving 225,792
        /// bytes.
        /// </summary>
        private byte[] Createithmb_4031_Image(byte[] imgData)
        {
            string outFilePath = string.Format(OutPutFolder, "4031_336X336.jpg");
            Image image = null;
            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                LogMessager.WriteInfo(string.Concat("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:", ex.Message));
            }
            if (image == null)
            {
                return null;
            }
            int f_width = 0x150;
            int f_heigth = 0x150;
            Bitmap bitmap = null;
            if (image.Width > f_width)
            {
                Image source = this.CutOriginalImage(image);
                if (source != null)
                {
                    int scalwidth = f_width;
                    int scalheight = (source.Height * f_width) / source.Height;
                    bitmap = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
                }
            }
            else if (image.Height > f_heigth)
            {
                Image image3 = this.CutOriginalImage(image);
                if (image3 != null)
                {
                    int num3 = (image3.Width * f_heigth) / image3.Width;
                    int num4 = f_heigth;
                    bitmap = base.iPadSuchAsScalingImage(image3, num3, num4);
                }
            }
            else
            {
                bitmap = this.CreateSmallImg(image, f_width, f_heigth, "4031_336X336.jpg");
            }
            if (base.IsOutPut)
            {
                bitmap.Save(outFilePath);
            }
            return base.GetByteData(bitmap);
        }

        /// <summary>
        /// Same pipeline for a 120x120 target; 240-byte rows give 28,800 bytes.
        /// </summary>
        private byte[] Createithmb_4131_Image(byte[] imgData)
        {
            string outFilePath = string.Format(OutPutFolder, "4131_120X120.jpg");
            Image image = null;
            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                LogMessager.WriteInfo(string.Concat("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:", ex.Message));
            }
            if (image == null)
            {
                return null;
            }
            Bitmap bitmap = null;
            int f_width = 120;
            int f_heigth = 120;
            if (image.Width > f_width)
            {
                Image source = this.CutOriginalImage(image);
                if (source != null)
                {
                    int scalwidth = f_width;
                    int scalheight = (source.Height * f_width) / source.Height;
                    bitmap = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
                }
            }
            else if (image.Height > f_heigth)
            {
                Image image3 = this.CutOriginalImage(image);
                if (image3 != null)
                {
                    int num3 = (image3.Width * f_heigth) / image3.Width;
                    int num4 = f_heigth;
                    bitmap = base.iPadSuchAsScalingImage(image3, num3, num4);
                }
            }
            else
            {
                bitmap = this.CreateSmallImg(image, f_width, f_heigth, "4131_120X120.jpg");
            }
            if (base.IsOutPut)
            {
                bitmap.Save(outFilePath);
            }
            return base.GetByteData(bitmap);
        }

        /// <summary>
        /// Same pipeline for a 240x240 target; 480-byte rows give 115,200 bytes.
        /// </summary>
        private byte[] Createithmb_4132_Image(byte[] imgData)
        {
            string outFilePath = string.Format(OutPutFolder, "4132_240X240.jpg");
            Image image = null;
            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                LogMessager.WriteInfo(string.Concat("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:", ex.Message));
            }
            if (image == null)
            {
                return null;
            }
            int f_width = 240;
            int f_heigth = 240;
            Bitmap bitmap = null;
            if (image.Width > f_width)
            {
                Image source = this.CutOriginalImage(image);
                if (source != null)
                {
                    int scalwidth = f_width;
                    int scalheight = (source.Height * f_width) / source.Height;
                    bitmap = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
                }
            }
            else if (image.Height > f_heigth)
            {
                Image image3 = this.CutOriginalImage(image);
                if (image3 != null)
                {
                    int num3 = (image3.Width * f_heigth) / image3.Width;
                    int num4 = f_heigth;
                    bitmap = base.iPadSuchAsScalingImage(image3, num3, num4);
                }
            }
            else
            {
                bitmap = this.CreateSmallImg(image, f_width, f_heigth, "4132_240X240.jpg");
            }
            if (base.IsOutPut)
            {
                bitmap.Save(outFilePath);
            }
            return base.GetByteData(bitmap);
        }

        

        /// <summary>
        /// Same pipeline for a 158x158 target; 316 bytes is already a multiple of four, so the
        /// buffer is 49,928 bytes.
        /// </summary>
        private byte[] Createithmb_4140_Image(byte[] imgData)
        {
            string outFilePath = string.Format(OutPutFolder, "4140_158X158.jpg");
            Image image = null;
            try
            {
                MemoryStream stream = new MemoryStream(imgData);
                image = Image.FromStream(stream);
            }
            catch (Exception ex)
            {
                image = null;
                LogMessager.WriteInfo(string.Concat("Convet Byte To Image Is Failed. 3141 - UsuallyAirlock, Exception:", ex.Message));
            }
            if (image == null)
            {
                return null;
            }
            byte[] buffer = null;
            int f_width = 158;
            int f_heigth = 158;
            Bitmap bitmap = null;
            if (image.Width > f_width)
            {
                Image source = this.CutOriginalImage(image);
                if (source != null)
                {
                    int scalwidth = f_width;
                    int scalheight = (source.Height * f_width) / source.Height;
                    bitmap = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
                }
            }
            else if (image.Height > f_heigth)
            {
                Image image3 = this.CutOriginalImage(image);
                if (image3 != null)
                {
                    int num3 = (image3.Width * f_heigth) / image3.Width;
                    int num4 = f_heigth;
                    bitmap = base.iPadSuchAsScalingImage(image3, num3, num4);
                }
            }
            else
            {
                bitmap = this.CreateSmallImg(image, f_width, f_heigth, "4140_158X158.jpg");
            }
            if (base.IsOutPut)
            {
                bitmap.Save(outFilePath);
            }
            // This builder returns null when no bitmap was produced, instead of packing one.
            if (bitmap != null)
            {
                buffer = base.GetByteData(bitmap);
            }
            return buffer;
        }

        /// <summary>
        /// Pads the image onto a canvas six pixels wider than the target, saves it to the session
        /// temp folder, reloads it and stretches it to a target-size square, which squeezes the
        /// extra width away. A 20x20 image for the 32 target sits at (9,6) on a 38x32 canvas before
        /// that final stretch.
        /// </summary>
        private Bitmap CreateSmallImg(Image originalImage, int f_width, int f_heigth, string ImageName)
        {
            Bitmap image = null;
            Bitmap tempImg = base.SuchAsScalingSmallImage(originalImage, f_width + 6, f_heigth);
            string filePath = Path.Combine(_ipod.Session.TempFilesPath, ImageName);
            tempImg.Save(filePath);
            tempImg.Dispose();
            if (File.Exists(filePath))
            {
                // The file stays locked while the loaded image is alive; iPadSuchAsScalingImage
                // disposes it, which releases the temp file.
                Image source = Image.FromFile(filePath);
                int scalwidth = (source.Width * f_heigth) / source.Width;
                int scalheight = f_heigth;
                image = base.iPadSuchAsScalingImage(source, scalwidth, scalheight);
            }
            return image;
        }

        /// <summary>
        /// A landscape image gets a horizontal crop with its height as the side, so 640x480 becomes
        /// 480x480 from x = 80. A portrait or square image gets a vertical crop with its width as
        /// the side. The original is disposed on success, and null is returned if the crop fails.
        /// </summary>
        private Image CutOriginalImage(Image originalImage)
        {
            if (originalImage.Width > originalImage.Height)
            {
                return base.GenerateResizedImage(originalImage, originalImage.Height, originalImage.Height, "", PixelFormat.Format16bppRgb555, "H", false);
            }
            return base.GenerateResizedImage(originalImage, originalImage.Width, originalImage.Width, "", PixelFormat.Format16bppRgb555, "W", false);
        }
    }
}
