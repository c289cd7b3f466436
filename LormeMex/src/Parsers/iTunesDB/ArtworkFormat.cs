namespace LormeMex.Parsers.iTunesDB
{    /// <summary>
    /// iPod专辑封面等图片的尺寸大小
    /// </summary>
    public  enum ArtworkFormat
    {
      /// <summary>
      /// 最小尺寸
      /// </summary>
        Small=0,
      /// <summary>
      /// 小尺寸
      /// </summary>
        SmallMedium=1,
      /// <summary>
      /// 中尺寸
      /// </summary>
        Medium=2,
      /// <summary>
      /// 大尺寸
      /// </summary>
        Large=3
    }
}
