using System;

namespace VelraLixTools.MediaInfo
{
    /// <summary>
    /// Type of Supported media
    /// </summary>
    public enum MediaTypes
    {
        /// <summary>
        /// 不支持的类型
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// No kind recognised; the same value as None
        /// </summary>
        Unknown = None,
        /// <summary>
        /// 音频
        /// </summary>
        Audio = 0x00000001,
        /// <summary>
        /// 视频
        /// </summary>
        Video = 0x00000002,
        /// <summary>
        /// 图片
        /// </summary>
        Photo = 0x00000004,
        /// <summary>
        /// 文本
        /// </summary>
        Text = 0x00000008,
        /// <summary>
        /// 章节
        /// </summary>
        Chapters = 0x00000010,
        /// <summary>
        /// 目录
        /// </summary>
        MenuCount = 0x00000020
    };
}
