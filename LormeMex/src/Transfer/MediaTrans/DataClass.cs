using System;

namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Bits are declared out of order, and Application is 16. None is 256, a set bit rather than
    /// zero, so it can combine with others and HasFlag(None) is false for Media.
    /// </summary>
    [Flags]
    public enum DataClass
    {
        /// <summary>
        /// 媒体库
        /// </summary>
        Media = 1,
        /// <summary>
        /// 铃声 
        /// </summary>
        Ringtone = 2,
        /// <summary>
        /// 录音
        /// </summary>
        VoiceMemo = 4,
        /// <summary>
        /// 图书
        /// </summary>
        Book = 8,
        /// <summary>
        /// 密码
        /// </summary>
        Keybag = 32,
        /// <summary>
        /// 照片
        /// </summary>
        Photo = 64,
        /// <summary>
        /// 应用
        /// </summary>
        Application = 16,
        /// <summary>
        /// 其他
        /// </summary>
        Data = 128,
        /// <summary>
        /// 都不是
        /// </summary>
        None=256,
    }
}
