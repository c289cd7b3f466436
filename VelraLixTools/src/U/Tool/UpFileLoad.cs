using System.IO;

namespace U.Tool
{
    public static class UpFileLoad
    {
        /// <summary>
        /// The name of an image's square thumbnail of the given size: "a/b.png", 60 gives "a/b_60x60.png".
        /// </summary>
        public static string GetImagesThumbs(string image, int size)
        {
            if (string.IsNullOrEmpty(image))
            {
                return "";
            }
            string extension = Path.GetExtension(image);
            return image.Substring(0, image.Length - extension.Length) + "_" + size + "x" + size + extension;
        }
    }
}
