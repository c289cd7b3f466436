/*
 * Playlist operations numbered 0 to 3, with AddPlaylist first and the default.
 */
namespace LormeMex.Transfer.MediaOperate
{
    public enum OperateEnum
    {
        AddPlaylist=0,

        DelPlaylist=1,

        UpdatePlaylist=2,

        AddTrackToPlaylist=3

    }
}
