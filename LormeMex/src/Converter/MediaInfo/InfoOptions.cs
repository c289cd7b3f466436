using System;
using System.Collections.Generic;

namespace LormeMex.Converter.MediaInfo
{
    /// <summary>
    /// Values are sequential indexes 0 to 3, not bit flags, so they must not be ORed together.
    /// </summary>
    public enum InfoOptions
    {
        /// <summary>
        /// Show in info List (0)
        /// </summary>
        ShowInInform = 0,

        /// <summary>
        /// Support (1)
        /// </summary>
        Support = 1,

        /// <summary>
        /// Show in Supported parameters (2)
        /// </summary>
        ShowInSupported = 2,

        /// <summary>
        /// Type of value (3)
        /// (See Const_Value enum)
        /// </summary>
        TypeOfValue = 3
    };
}
