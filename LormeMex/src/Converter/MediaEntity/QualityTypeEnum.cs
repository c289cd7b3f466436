namespace LormeMex.Converter.MediaEntity
{
    /// <summary>
    /// 音视频转换器中 图片 音频 媒体 的质量类型 
    /// </summary>
    public enum QualityTypeEnum
    {
        /// <summary>
        /// 低质量
        /// </summary>
        LowQuality = 0,
        /// <summary>
        /// 高质量
        /// </summary>
        HighQuality = 1
    }
}
