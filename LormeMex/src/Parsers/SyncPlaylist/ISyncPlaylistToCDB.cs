/*
 * Playlist sync contract with two parameterless calls, StartSync and CleanUp.
 */
namespace LormeMex.Parsers.SyncPlaylist
{
    public interface ISyncPlaylistToCDB
    {
        void CleanUp();
        void StartSync();
    }
}
