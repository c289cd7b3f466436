// Stand-in for the Windows shell's file thumbnails (Microsoft.WindowsAPICodePack.Shell), which
// exist only on Windows. It does what Linux can: an image file is its own thumbnail, a PDF's first
// page is drawn by poppler's pdftoppm when that program is installed; anything else has none.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        private readonly string _path;

        private ShellFile(string path)
        {
            _path = path;
        }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No such file", path);
            }
            return new ShellFile(path);
        }

        public ShellThumbnail Thumbnail
        {
            get
            {
                string image = _path;
                if (string.Equals(Path.GetExtension(_path), ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    image = RenderFirstPage();
                }
                try
                {
                    using (Image decoded = Image.FromFile(image))
                    {
                        return new ShellThumbnail(new Bitmap(decoded));
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private string RenderFirstPage()
        {
            string prefix = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                using (Process render = Process.Start(new ProcessStartInfo("pdftoppm", string.Format("-png -f 1 -l 1 -singlefile \"{0}\" \"{1}\"", _path, prefix)) { UseShellExecute = false }))
                {
                    render.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
            return prefix + ".png";
        }
    }

    public class ShellThumbnail
    {
        internal ShellThumbnail(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }
    }
}
