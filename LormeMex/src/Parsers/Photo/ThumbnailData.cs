/*
 * Crops a BitmapImage to a centred square and returns it encoded as JPEG bytes. GenerateThumbnail
 * does all the work in one pass: it picks the square from the shorter side, converts the source to
 * Bgra32, copies the square's pixels into a buffer, wraps that buffer in a new bitmap and runs it
 * through an in-memory JPEG encoder. The image bytes, source rectangle and stride are exposed as
 * plain settable properties.
 */
namespace LormeMex.Parsers.Photo {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class ThumbnailData {
        private byte[] _imageBytes;
        private Int32Rect _sourceRect;
        private int _stride;
        public const int ThumbnailWidth = 140;

        /// <summary>
        /// For a null bitmap the constructor does nothing, leaving all three fields at their
        /// defaults.
        /// </summary>
        public ThumbnailData( BitmapImage sourceBitmap ) {
            if (sourceBitmap != null) {
                CreateCropedSquareRect( sourceBitmap );
                GetStride( sourceBitmap );
                GetPixelData( sourceBitmap );
            }
        }

        private void CreateCropedSquareRect( BitmapImage sourceBitmap ) {
        }

        public byte[] GenerateThumbnail( BitmapImage sourceBitmap ) {
            Int32Rect cropedSquareSourceRect = new Int32Rect();
            
            // Create a squared image, cropping excess along the appropriate dimension.
            if (sourceBitmap.PixelWidth > sourceBitmap.PixelHeight) {
                // The difference is divided as an int before it becomes a double, so an odd excess
                // drops its half pixel: 401x300 gives 101/2 = 50, so X is 50 and the square is
                // 300x300.
                double thoseLeft = (sourceBitmap.PixelWidth - sourceBitmap.PixelHeight) / 2;
                cropedSquareSourceRect.X = Convert.ToInt32( thoseLeft );
                cropedSquareSourceRect.Y = 0;
                cropedSquareSourceRect.Width = Convert.ToInt32( sourceBitmap.PixelHeight );
                cropedSquareSourceRect.Height = Convert.ToInt32( sourceBitmap.PixelHeight );
            } else {
                // Portrait input takes the same split vertically; a square image lands here with
                // an offset of zero and keeps its full size.
                double thoseUp = (sourceBitmap.PixelHeight - sourceBitmap.PixelWidth) / 2;
                cropedSquareSourceRect.X = 0;
                cropedSquareSourceRect.Y = Convert.ToInt32( thoseUp );
                cropedSquareSourceRect.Width = Convert.ToInt32( sourceBitmap.PixelWidth );
                cropedSquareSourceRect.Height = Convert.ToInt32( sourceBitmap.PixelWidth ); 
            }

            // First get the pixel data from the original image, using the cropped size.
            // We use the "Stride" of this cropped pixmap, which is the width in bytes, as
            // is the custom with in graphics processing.
            BitmapSource bgraSource = new FormatConvertedBitmap( sourceBitmap, PixelFormats.Bgra32, null, 0 );
            // Bgra32 is 32 bits, so the stride is four bytes per pixel: a 300-pixel-wide square
            // gives 1200 bytes per row and a 360000-byte buffer.
            int bits = bgraSource.Format.BitsPerPixel;
            int width = cropedSquareSourceRect.Width;
            int stride = bits * width / 8;
            
            byte[] pixelData = new byte[cropedSquareSourceRect.Height * stride];

            // The rectangle is in source pixels and lies inside the converted image, since offset
            // plus side never exceeds the longer dimension.
            bgraSource.CopyPixels(cropedSquareSourceRect, pixelData, stride, 0);
            if ( pixelData == null || stride == 0 ) {
                return null;
            }

            // The copied bytes are read back as Bgra32. The source is converted to that format
            // above, so the stride and colours match.
            BitmapFrame scaledCropBitmap = 
                BitmapFrame.Create( 
                 BitmapSource.Create( cropedSquareSourceRect.Width,
                                        cropedSquareSourceRect.Height,
                                        0,
                                         0,
                                         PixelFormats.Bgra32,
                                         null,
                                         pixelData,
                                         stride ) );
            // The encoder gets the single frame built from the cropped pixels, so the JPEG has the
            // cropped square's dimensions.
            JpegBitmapEncoder jpegFormatEncoder = new JpegBitmapEncoder();
            jpegFormatEncoder.Frames.Add( scaledCropBitmap );

            MemoryStream outputMemoryStream = new MemoryStream();
            
            jpegFormatEncoder.Save( outputMemoryStream );
            // ToArray copies the encoded bytes out, so the returned array stays valid after the
            // stream is disposed.
            byte[] outputIamgeByteStyling = outputMemoryStream.ToArray();

            outputMemoryStream.Dispose();
            scaledCropBitmap = null;
            outputMemoryStream = null;
            jpegFormatEncoder = null;
            return outputIamgeByteStyling;
        }

        private void GetPixelData( BitmapImage sourceBitmap ) {
        }

        private void GetStride( BitmapImage sourceBitmap ) {
        }

        public byte[] ImageBytes {
            get {
                return _imageBytes;
            }
            set {
                _imageBytes = value;
            }
        }

        public Int32Rect SourceRect {
            get {
                return _sourceRect;
            }
            set {
                _sourceRect = value;
            }
        }

        public int Stride {
            get {
                return _stride;
            }
            set {
                _stride = value;
            }
        }
    }
}
