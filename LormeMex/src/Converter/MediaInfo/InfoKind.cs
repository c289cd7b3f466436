using System;

namespace LormeMex.Converter.MediaInfo
{
    /// <summary>
    /// Types of kind
    /// </summary>
    public enum InfoKind
    {
        /// <summary>
        /// Value is : name and not "..._String", all other types are XXX_String
        /// </summary>
        Name = 0,

        /// <summary>
        /// Value is : "TEXT", "numeric measure" or "bit rate measure"
        /// </summary>
        Text = 1,

        /// <summary>
        /// Value is : Numerical measure (without units)
        /// </summary>
        Measure = 2,

        /// <summary>
        /// Value is : Options, 
        /// ex: "I" = "InfoTag" can be set, "T" = translated, "Y" = number can be used as replace
        /// </summary>
        Options = 3,

        /// <summary>
        /// Value is : "Name" + /Name_Text/ (avec Name existant)
        /// </summary>
        NameText = 4,

        /// <summary>
        /// Value is : "Measure" + /Text/ (avec Measure existant)
        /// </summary>
        MeasureText = 5,

        /// <summary>
        /// Value is : "Description of context"
        /// </summary>
        Info = 6,

        /// <summary>
        /// Value is : "the tag name used to store the information"
        /// </summary>
        HowTo = 7
    };
}
