namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// 照片的相册类型
    /// </summary>
    public enum PhotoAlbumType
    {
        //相机胶卷
        CameraRoll,
        //照片图片库
        PhotoLibrary,
        //我的照片流
        PhotoStream,
        //墙纸
        WallPaper,
        //全部相册类型
        All,
//其它相册类型
        Others
        
    }
}
