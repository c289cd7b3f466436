/*
 * Album kinds with explicit values 0 to 8; Other is 0, so an unset album type reads as Other.
 */
namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// 相册类型
    /// </summary>
    public enum AlbumTypeEnum
    {
        Other = 0,
        CameraRoll = 1,
        PhotoLibrary = 2,
        PhotoStream = 3,
        PhotoShare = 4,
        Video = 5,
        Panoramas = 6,
        CustomerAlbum = 7,
        PhotoBursts = 8,
    }
}
