/*
 * Information operations with none set to -1, so a default value of 0 is Query rather than none.
 */
namespace LormeMex.CommonEnum
{
    public enum InformationOperationType
    {
        none = -1,
        Query = 0,
        Insert = 1,
        Modify = 2,
        Delete = 3
    }
}
