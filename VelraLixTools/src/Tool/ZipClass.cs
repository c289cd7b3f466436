using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace VelraLixTools.Tool
{
    /// <summary>
    /// Takes single entries or folders out of zip archives such as .ipa packages.
    /// </summary>
    public static class ZipClass
    {
        /// <summary>
        /// Extracts the entry of that name into outDir and returns the extracted file's path.
        /// </summary>
        public static string UnZipExtractMetadata(string zipPath, string entryName, string outDir, string password)
        {
            using (ZipFile zip = Open(zipPath, password))
            {
                ZipEntry entry = zip.GetEntry(entryName);
                if (entry == null)
                {
                    throw new FileNotFoundException(entryName + " is not in " + zipPath);
                }
                string target = Path.Combine(outDir, Path.GetFileName(entryName));
                Extract(zip, entry, target);
                return target;
            }
        }

        /// <summary>
        /// Extracts every entry under the folder into outDir, keeping their paths from the folder
        /// on. 0 means success, 1 that the archive has no such folder.
        /// </summary>
        public static int UnMakeZipFolder(string zipPath, string folderInZip, string outDir, string password)
        {
            string prefix = folderInZip.Replace('\\', '/').TrimEnd('/') + "/";
            int found = 0;
            using (ZipFile zip = Open(zipPath, password))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (!entry.Name.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    found++;
                    string target = Path.Combine(outDir.TrimEnd('\\', '/'), entry.Name.TrimEnd('/').Replace('/', Path.DirectorySeparatorChar));
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                    }
                    else
                    {
                        Extract(zip, entry, target);
                    }
                }
            }
            return found > 0 ? 0 : 1;
        }

        static ZipFile Open(string zipPath, string password)
        {
            ZipFile zip = new ZipFile(zipPath);
            if (!string.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }
            return zip;
        }

        static void Extract(ZipFile zip, ZipEntry entry, string target)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (Stream input = zip.GetInputStream(entry))
            using (FileStream output = File.Create(target))
            {
                input.CopyTo(output);
            }
        }
    }
}
