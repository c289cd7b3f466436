using System.Collections.Generic;
using System.Linq;

namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// The photo operation a sync is to carry out: the albums and photos to remove, and the photos
    /// to add. One operation at a time, for the whole program.
    /// </summary>
    public class PhotoOperateInfo
    {
        private static readonly PhotoOperateInfo instence = new PhotoOperateInfo();
        private readonly List<KeyValuePair<int, int>> removePhotos = new List<KeyValuePair<int, int>>();
        private readonly List<int> removeAlbums = new List<int>();

        public static PhotoOperateInfo getInstence()
        {
            return instence;
        }

        /// <summary>
        /// With IsDelAlbum set, the album AlbumKey names is removed as a whole.
        /// </summary>
        public bool IsDelAlbum { get; set; }

        public int AlbumKey
        {
            set
            {
                if (IsDelAlbum && !removeAlbums.Contains(value))
                {
                    removeAlbums.Add(value);
                }
            }
        }

        public List<PhotoSyncModel> SyncPhotoList { get; set; }

        public void AddRemovePhotos(List<int> photoKeys, int albumKey)
        {
            AlbumKey = albumKey;
            foreach (int photoKey in photoKeys)
            {
                AddRemovePhotos(photoKey, albumKey);
            }
        }

        public void AddRemovePhotos(int photoKey, int albumKey)
        {
            removePhotos.Add(new KeyValuePair<int, int>(photoKey, albumKey));
        }

        public List<int> GetRemoveAlbums()
        {
            return removeAlbums.ToList();
        }

        public List<int> GetRemovePhotoList()
        {
            return removePhotos.Select(p => p.Key).Distinct().ToList();
        }

        public void ReleaseData()
        {
            removePhotos.Clear();
            removeAlbums.Clear();
            IsDelAlbum = false;
            SyncPhotoList = null;
        }
    }
}
