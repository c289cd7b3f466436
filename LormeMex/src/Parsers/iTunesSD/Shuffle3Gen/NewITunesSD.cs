/*
 * Builds a binary iTunesSD file from an IPod object's tracks and playlists. The constructor picks
 * playlists into _pll in a fixed order: master, then ordinary, then podcast, then audiobook
 * playlists. Backup copies any existing file beside itself. Generate overwrites the file with a
 * header, the track list and the playlist list, and it computes the section offsets before it
 * writes the header.
 */
using System;
using System.Linq;
using System.IO;
using LormeMex.Parsers.iTunesSD.Shuffle3Gen;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers;
namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen
{
    internal class NewITunesSD
    {
        #region Init
        /// <summary>
        /// If Playlists is null, _pll stays empty and only the header and track list carry data.
        /// </summary>
        public NewITunesSD(IPod iPod)
        {
            _iPod = iPod;
            if (_iPod.Playlists != null)
            {
                foreach (Playlist p in _iPod.Playlists)
                {
                    // A master playlist is kept only if it has at least one track that is not an
                    // audiobook, podcast or video podcast.
                    if (p.IsMaster && (p.Tracks != null) && (p.Tracks.Count(t => t.MediaType != MediaType.Audiobook
                        && t.MediaType != MediaType.Podcast
                        && t.MediaType != MediaType.VideoPodcast) > 0))
                        _pll.Add(p);
                }

                foreach (Playlist p in _iPod.Playlists)
                {
                    if (!p.IsMaster && !p.IsPodcastPlaylist && !p.IsAudiobookPlaylist && (p.Tracks != null) &&
                        (p.Tracks.Count(t => t.MediaType != MediaType.Audiobook
                        && t.MediaType != MediaType.Podcast
                        && t.MediaType != MediaType.VideoPodcast) > 0))
                    {
                        _pll.Add(p);
                        // Counts the playlists added in this pass only.
                        _normaltrackcnt++;
                    }
                }

                // Only the first podcast-flagged playlist with a track list is handled. The break
                // at the end leaves the loop after it, even if nothing was added.
                foreach (Playlist p in _iPod.Playlists)
                {
                    if (p.IsPodcastPlaylist && (p.Tracks != null))
                    {
                        // On fourth-generation shuffles, podcasts come from the iTunesDB playlist
                        // list instead. Each podcast group item becomes its own synthetic
                        // playlist, and its Id is set to the group's database id.
                        if (_iPod.DeviceInfo.Family == IPodFamily.iPod_Shuffle_Gen4)
                        {
                            var itdb = _iPod.ITunesDB.DatabaseRoot.GetPlaylistListV2();
                            if (itdb != null)
                            {
                                foreach (Playlist pl in itdb)
                                {
                                    if (!pl.IsPodcastPlaylist)
                                        continue;
                                    foreach (PlaylistItem pi in pl.Items())
                                    {
                                        if (!pi.IsPodcastGroup)
                                            continue;
                                        Playlist dummyPcp = new Playlist(_iPod);
                                        dummyPcp.Id = pi.GroupDBId;
                                        dummyPcp.IsPodcastPlaylist = true;

                                        // Rescans every item of the same playlist for each group.
                                        // Items whose parent id equals this group's id are
                                        // resolved to tracks and added.
                                        foreach (PlaylistItem podcastItem in pl.Items())
                                        {
                                            if (podcastItem.PodcastGroupParentId == pi.GroupId)
                                            {
                                                podcastItem.ResolveTrack(_iPod);
                                                dummyPcp.AddTrack(podcastItem.Track);
                                            }
                                        }

                                        // Groups that have no matching episodes are left out.
                                        if (dummyPcp.TrackCount > 0)
                                            _pll.Add(dummyPcp);
                                    }
                                    // Only the first podcast playlist in the iTunesDB list is
                                    // processed.
                                    break;
                                }
                            }
                        }
                        else if (p.Tracks.Count(t => t.MediaType == MediaType.Podcast
                            || t.MediaType == MediaType.VideoPodcast) > 0)
                        {
                            _pll.Add(p);
                        }
                        break;
                    }
                }

                foreach (Playlist p in _iPod.Playlists)
                {
                    // Unlike podcasts, every audiobook playlist that has at least one audiobook
                    // track is added.
                    if (p.IsAudiobookPlaylist && (p.Tracks != null) && (p.Tracks.Count(t => t.MediaType == MediaType.Audiobook) > 0))
                    {
                        _pll.Add(p);
                    }
                }
            }
        }
        #endregion

        #region Backup
        /// <summary>
        /// Call this before Generate, because Generate truncates the file. It returns early when no
        /// file exists, and it overwrites any earlier .imbackup copy.
        /// </summary>
        public void Backup()
        {
            String fileName = _iPod.FileSystem.ITunesSDPath;
            if (!_iPod.FileSystem.FileExists(fileName))
                return;

            File.Copy(fileName, fileName + ".imbackup", true);
        }
        #endregion

        #region Generate
        public void Generate()
        {
            // FileMode.Create replaces any existing file. Closing the BinaryWriter also closes
            // this stream.
            FileStream bw = new FileStream(_iPod.FileSystem.ITunesSDPath, FileMode.Create, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter(bw);
            writeSD(writer);
            writer.Flush();
            writer.Close();
        }
        #endregion

        #region Write to File
        /// <summary>
        /// Writes exactly 64 bytes. The tag and the first three ints take 16 bytes, two ints bring
        /// it to 24, two bytes and a short to 32, the count and two offsets to 44, and five zero
        /// ints to 64.
        /// </summary>
        void writeBdhs(BinaryWriter writer)
        {
            writer.Write("bdhs".ToCharArray());
            writer.Write(33554435);
            // Header size, which matches the 64 bytes written here and the value of _offsetHths.
            writer.Write(64);
            writer.Write(_iPod.Tracks.Count);
            writer.Write(_pll.Count);
            writer.Write(0);
            writer.Write(0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)0);
            // Counts tracks across the whole device that are not audiobooks, podcasts or video
            // podcasts.
            writer.Write(_iPod.Tracks.Count(t => t.MediaType != MediaType.Audiobook
                && t.MediaType != MediaType.Podcast
                && t.MediaType != MediaType.VideoPodcast));
            writer.Write(_offsetHths);
            writer.Write(_offsetHphs);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
        }

        void writeSD(BinaryWriter writer)
        {
            // The track list starts right after the 64-byte header. The playlist list follows the
            // track list, so a TotalSize of 1000 puts it at 1064.
            _offsetHths = 64;

            // The entry is built before the header so that its size is known when the header
            // offsets are written.
            var tele = new TrackListEntry(_iPod.Tracks);
            _offsetHphs = _offsetHths + tele.TotalSize;

            //write bdhs
            writeBdhs(writer);

            //write tracklist
            tele.Write(writer);

            // write playlists
            new PlayListListEntry(_iPod.Tracks, _pll).Write(writer);
        }

        #endregion

        #region Test
        int _normaltrackcnt = 0;
        int _offsetHths = 64;
        int _offsetHphs = 0;
        /// <summary>
        /// Selected playlists in the order the constructor added them; this order is the order
        /// passed to PlayListListEntry.
        /// </summary>
        LormeMex.Databinding.DataBoundList<Playlist> _pll = new LormeMex.Databinding.DataBoundList<Playlist>();
        IPod _iPod;

        #endregion

    }
}
