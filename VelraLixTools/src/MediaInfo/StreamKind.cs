using System;

namespace VelraLixTools.MediaInfo
{
    /// <summary>
    /// 枚举 解析音视频接口中媒体信息类型
    /// </summary>
    public enum StreamKind
    {
        /// <summary>
        /// Information about the whole file
        /// </summary>
        General = 0,
        /// <summary>
        /// Information about the video tracks (video, but also subtitles, menus in a DVD, etc)
        /// </summary>
        Video = 1,
        /// <summary>
        /// Information about the audio tracks
        /// </summary>
        Audio = 2,
        /// <summary>
        /// Information about the text tracks
        /// </summary>
        Text = 3,
        /// <summary>
        /// Information about the chapters
        /// </summary>
        Chapters = 4,
        /// <summary>
        /// Information about the images
        /// </summary>
        Image = 5
    };
}
