/*
 * Builds one "lphs" playlist record for the third-generation shuffle database from a Playlist and
 * the shared TrackList. The constructor counts the playlist's tracks by media type and fixes the
 * record size. Write then emits the header and the track indices, filtering tracks by the same
 * media-type rule so that the number of indices matches the size. Reading and size queries are not
 * implemented and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen
{
    class PlaylistEntry : BaseDatabaseElement
    {


        int _audiobookTrackcnt;
        int _entrySize;
        int _normalcnt;
        Playlist _pl;
        int _podcastTrackcnt;
        TrackList _tl;
        int _totalcnt;
        int _trackcnt;

        public PlaylistEntry(TrackList tl, Playlist pl)
        {
            _tl = tl;
            _pl = pl;
            _podcastTrackcnt =
                _pl.Tracks.Count(p => p.MediaType == MediaType.Podcast || p.MediaType == MediaType.VideoPodcast);

            _audiobookTrackcnt =
                _pl.Tracks.Count(p => p.MediaType == MediaType.Audiobook);

            _trackcnt = _pl.Tracks.Count();

            // Podcast and audiobook playlists list only their own kind of track. Any other
            // playlist lists everything except podcasts, video podcasts and audiobooks. For
            // example, an ordinary playlist of 10 tracks with 2 podcasts and 1 audiobook gives
            // _totalcnt = _normalcnt = 7.
            if (_pl.IsPodcastPlaylist)
            {
                _totalcnt = _podcastTrackcnt;
                _normalcnt = _trackcnt - _podcastTrackcnt;
            }
            else if (_pl.IsAudiobookPlaylist)
            {
                _totalcnt = _audiobookTrackcnt;
                _normalcnt = _trackcnt - _audiobookTrackcnt;
            }
            else
            {
                _totalcnt = _trackcnt - _podcastTrackcnt - _audiobookTrackcnt;
                _normalcnt = _totalcnt;
            }

            
            // The 44 header bytes are the four-character tag, three 4-byte values (size, total,
            // normal), the 8-byte id slot, the 4-byte type and four 4-byte zeros. Each listed
            // index adds 4 bytes, so 7 tracks give 72.
            _entrySize = 44 + (_totalcnt * 4);
        }

        public int EntrySize
        {
            get
            {
                return _entrySize;
            }
            set
            {
                _entrySize = value;
            }

        }

        public Playlist Playlist
        {
            get
            {
                return _pl;
            }
        }

        internal override int GetSectionSize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Write(BinaryWriter writer)
        {
            uint pl_type = 0;

            // The master check comes first, so a master playlist is typed 1 even if it is also
            // flagged as podcast or audiobook. The type codes are 1 for master, 3 for podcast, 4
            // for audiobook and 2 otherwise.
            if (_pl.IsMaster)
            {
                pl_type = 1;
            }else if (_pl.IsPodcastPlaylist)
            {
                pl_type = 3;
            }else if (_pl.IsAudiobookPlaylist)
            {
                pl_type = 4;
            }else
            {
                pl_type = 2;
            }
                

            writer.Write("lphs".ToCharArray());
            writer.Write(_entrySize);
            writer.Write(_totalcnt);
            writer.Write(_normalcnt);

            if (_pl.IsMaster)
            {
                writer.Write((long)(0));
            }
            else
            {
                writer.Write(_pl.Id);
            }
            

            writer.Write(pl_type);

            writer.Write((UInt32)(0));
            writer.Write((UInt32)(0));
            writer.Write((UInt32)(0));
            writer.Write((UInt32)(0));

            
            List<int> all = new List<int>();
            
            foreach(Track t in _pl.Tracks)
            {
                // This filter repeats the constructor's counting rule, so the number of indices
                // written equals _totalcnt and agrees with _entrySize.
                if ((_pl.IsPodcastPlaylist && (t.MediaType == MediaType.Podcast || t.MediaType == MediaType.VideoPodcast)) ||
                   (_pl.IsAudiobookPlaylist && (t.MediaType == MediaType.Audiobook)) ||
                   (!_pl.IsPodcastPlaylist && !_pl.IsAudiobookPlaylist && (t.MediaType != MediaType.Podcast && t.MediaType != MediaType.Audiobook
                        && t.MediaType != MediaType.VideoPodcast))
                        )
                {
                    int index = _tl.GetTrackIndex(t);                
                    all.Add(index);
                }
            }

            // Sorting writes the indices in TrackList order rather than in the playlist's own
            // order.
            all.Sort();

            foreach (int ind in all)
            {
                writer.Write(ind);
            }
        }
    }
}
