/*
 * Load options; NoSync is 0 and the default, and SyncPlayCounts is 1.
 */
namespace LormeMex
{
    public enum IPodLoadAction
    {
        NoSync = 0,
        SyncPlayCounts = 1
    }
}
