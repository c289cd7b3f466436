/*
 * Sync control actions with None at -1, so a default value is AddFile (0), not None.
 */
namespace LormeMex
{
    public enum SyncCtrType
    {
        None = -1,
        AddFile = 0,
        DelFile = 1,
        Other = 2,
        Refresh = 3,
        Playlists = 4,
        Update = 5
    }
}
