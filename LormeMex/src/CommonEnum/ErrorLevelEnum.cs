/*
 * Severity levels numbered from 1, so a default value of 0 is none of Error, Remind or Confrim.
 */
namespace LormeMex.CommonEnum
{
    public enum ErrorLevelEnum
    {
        Error = 1,
        Remind = 2,
        Confrim = 3
    }
}
