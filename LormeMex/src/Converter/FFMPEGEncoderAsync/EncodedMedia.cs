namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    /// <summary>
    /// The outcome of one encode: the output file, its thumbnail and the encoder's log.
    /// </summary>
    public class EncodedMedia
    {
        public bool Success { get; set; }
        public string EncodedMediaPath { get; set; }
        public string ThumbnailPath { get; set; }
        public string EncodingLog { get; set; }
    }
}
