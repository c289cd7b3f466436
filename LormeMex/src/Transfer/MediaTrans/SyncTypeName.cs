namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// 设备同步相关信息
    /// </summary>
    public enum SyncTypeName
    {
        #region 各类型
        /// <summary>
        /// 同步固定数据类型锚点
        /// </summary>
        DataclassAnchors = 0,
        /// <summary>
        /// 秘钥
        /// </summary>
        Keybag = 1,
        /// <summary>
        /// 多媒体
        /// </summary>
        Media = 2,
        /// <summary>
        /// 铃声
        /// </summary>
        Ringtone = 3,
        /// <summary>
        /// 录音
        /// </summary>
        VoiceMemo = 4,
        /// <summary>
        /// 在线图书及视频
        /// </summary>
        Book = 5,
        /// <summary>
        /// 照片
        /// </summary>
        Photo = 6,
        /// <summary>
        /// 应用
        /// </summary>
        Application = 7,
        #endregion
    }
}
