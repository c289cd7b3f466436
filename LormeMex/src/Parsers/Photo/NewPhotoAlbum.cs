namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// An album of the device's photo library as PhotoManager lists it.
    /// </summary>
    public class NewPhotoAlbum
    {
        public int Key { get; set; }
        public int AlbumKind { get; set; }
        public AlbumTypeEnum AlbumType { get; set; }
        public string Title { get; set; }
        public int PhotoCount { get; set; }
        public string PhotoBurstsID { get; set; }
        public string iCloudShareOwner { get; set; }
        public bool IsDeviceAlbum { get; set; }
    }
}
