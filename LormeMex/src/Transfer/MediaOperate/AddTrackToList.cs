/*
 * Adds a list of tracks to one playlist on the device registered under a given key. The
 * constructor resolves the device through CIPodManager and stores the track list and playlist id.
 * InitProcedure starts a sync on the device, or reports a detection failure when no device was
 * found, and flags the run to stop when there is nothing to add. DoProcedure looks up the playlist
 * and each track by id in the device's own collections, adds the tracks it finds, and sends
 * progress and completion messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LormeMex;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.MediaTrans;
using VelraLixTools.SysLog;
using LormeMex.Parsers;
using LormeMex.CPod;



namespace LormeMex.Transfer.MediaOperate
{
    public class AddTrackToList : AbstractProcedure
    {
        private long PlaylistID;
        private List<Track> TrackList;

        public AddTrackToList(string identify, List<Track> trackList, long playlistID)
        {
            // Can leave pod null for an unknown key; InitProcedure checks for that before any
            // work.
            this.pod = CIPodManager.getInstence().GetCIPodByKey(identify);
            this.TrackList = trackList;
            this.PlaylistID = playlistID;
        }

        protected override void DoProcedure()
        {
            if (!threadBreak)
            {
                int trackCount = TrackList.Count;
                OnProcedureMessageEvent("MSG_wait", null);
                // The using block disposes the device object when the loop ends, including after
                // an early break.
                using (pod)
                {
                    Playlist srcPlaylist = pod.Playlists.GetPlaylistById(PlaylistID);
                    LogMessager.WriteInfo(
                        String.Format("Ready to add {0} tracks to playlist, playlist's id is {1}", trackCount, PlaylistID));
                    if (srcPlaylist != null)
                    {
                        foreach (Track item in TrackList)
                        {
                            // This message is sent before the stop check, so the track at which a
                            // stop is noticed is still announced.
                            OnProcedureMessageEvent("MSG_AddPlayList", new object[] { item.Title });

                            if (threadBreak)
                            {
                                break;
                            }
                            string TrackPath = item.Title;
                            // Tracks are matched by DBId against the device's own track
                            // collection; a track that is not found is skipped without a log
                            // entry.
                            Track newTrack = pod.Tracks.FindByDBId(item.DBId);
                            if (newTrack != null)
                            {
                                srcPlaylist.AddTrack(newTrack);
                            }
                            OnProcedureMessageEvent("MSG_AddPlayListEnd",
                                                    new object[] { currCount, totalCount });
                        }
                    }
                    else
                    {
                        LogMessager.WriteInfo(
                            String.Format("Playlist is not exist,the id is {0}", PlaylistID.ToString()));
                    }
                }

                OnProcedureCompeleteEvent("MSG_COM_Completed", null);
            }
        }

        protected override bool InitProcedure()
        {
            if (pod != null)
            {
                pod.StartSync();
            }
            else
            {
                OnProcedureCompeleteEvent("MSG_COM_Detect_Data");
                return false;
            }
            // A null or empty list, or a playlist id of 0, still returns true but sets
            // threadBreak, so DoProcedure skips all of its work.
            if (TrackList == null || TrackList.Count() == 0 || PlaylistID == 0)
                threadBreak = true;
            return true;
        }
    }
}
