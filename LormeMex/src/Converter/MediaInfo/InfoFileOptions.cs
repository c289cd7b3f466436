using System;

namespace LormeMex.Converter.MediaInfo
{
    /// <summary>
    /// File constructor options
    /// </summary>
    public enum InfoFileOptions
    {
        /// <summary>
        /// Nothing - Default
        /// </summary>
        FileOption_Nothing = 0x00,

        /// <summary>
        /// Don't try to detect parts in sub directories
        /// </summary>
        FileOption_NoRecursive = 0x01,

        /// <summary>
        /// Try to detect all files that declared as part of the file by internal metadata
        /// </summary>
        FileOption_CloseAll = 0x02,

        /// <summary>
        /// Maximum information level (hack, not for external usage). If introduced into core add _Max after theses. 
        /// </summary>
        FileOption_Max = 0x04
    };
}
