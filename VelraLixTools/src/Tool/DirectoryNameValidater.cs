using System.IO;
using System.Linq;

namespace VelraLixTools.Tool
{
    public static class DirectoryNameValidater
    {
        static readonly char[] invalid = Path.GetInvalidFileNameChars().Union("\\/:*?\"<>|").ToArray();

        /// <summary>
        /// The text as a legal file or folder name: each character no name may hold becomes '_',
        /// and trailing dots and spaces go. Null gives "".
        /// </summary>
        public static string CorrectFileName(this string name)
        {
            if (name == null)
            {
                return "";
            }
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (invalid.Contains(chars[i]))
                {
                    chars[i] = '_';
                }
            }
            return new string(chars).TrimEnd('.', ' ');
        }
    }
}
