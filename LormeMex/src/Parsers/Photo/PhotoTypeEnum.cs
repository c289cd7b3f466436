namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// 照片类型
    /// </summary>
    public enum PhotoTypeEnum
    {
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary>
        /// 视频
        /// </summary>
        Video,
        /// <summary>
        /// 慢动作视频
        /// </summary>
        SlowMov,
        /// <summary>
        /// 时光延迟视频
        /// </summary>
        TimeLapse,
        /// <summary>
        /// 连拍
        /// </summary>
        Burst,
        /// <summary>
        /// 全景模式
        /// </summary>
        Panoramas
    }
}
