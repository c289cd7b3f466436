/*
 * Builds NewTrack records for transfer from several sources: a media file read through the
 * MediaTypeDll wrapper, a parsed iTunesDB track, a SQLite track row, or an import entity, plus
 * blank tracks filled with defaults. The file-reading overloads follow one path: check the
 * wrapper, open the file, read tags from General stream 0 and audio fields from Audio stream 0,
 * derive IsVideo, fall back to the file name for an empty title, then close the wrapper. The media
 * type is chosen in a fixed order where the import entity is involved: a positive type number on
 * the entity, then the selected node's category, then extension rules for .m4b and .m4r, else
 * Video or Audio by IsVideo. Other helpers extract embedded resource files and accept only
 * non-empty ones, read and decrypt an integer from an ini file, and produce 8-digit random ids
 * from one shared generator.
 */
using System;
using System.IO;
using System.Text;
using LormeMex.CommonEnum;
using LormeMex.Exceptions;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.Entity;
using LormeMex.Util;
using VelralixParsing.Entity;

namespace LormeMex.Transfer.Util
{
    public class UtilTools
    {
        public static string Extension = "";

        /// <summary>
        /// Shared by every GenerateRandomID call and locked around each draw, because a single
        /// Random instance is not safe for concurrent use.
        /// </summary>
        private static readonly Random IdRandom = new Random();

        /// <summary>
        /// The year of MediaInfo's Recorded_Date, a year alone or a date.
        /// </summary>
        static uint RecordedYear(string recorded)
        {
            // Replace runs on the raw tag, so a null tag throws here; every caller wraps this in a
            // catch that sets Year to 0.
            recorded = recorded.Replace("UTC", "").Trim();
            uint year;
            // uint.TryParse comes first, so a bare year is returned as is; any other text goes to
            // DateTime.Parse, which uses the current culture and throws on text it cannot read.
            return uint.TryParse(recorded, out year) ? year : (uint)DateTime.Parse(recorded).Year;
        }

        /// <summary>
        /// Reads the tags of a local media file and chooses its media type from the extension rules
        /// only. It returns null, before opening the file, when the Info_Version option answers
        /// with an empty string.
        /// </summary>
        public static NewTrack AnalyCreateTrack(string filePath)
        {
            NewTrack newTrack = new NewTrack();
            // A new wrapper is created for each call and closed at the end of the method, so
            // nothing is kept open between calls.
            var _MediaInfo = new VelraLixTools.MediaInfo.MediaTypeDll();
            string name;
            if (_MediaInfo.Option("Info_Version", "").Length == 0)
            { return null; }
            _MediaInfo.Option("Info_Parameters");
            _MediaInfo.Option("Info_Codecs");
            _MediaInfo.Open(filePath);

            // FilePath takes the wrapper's CompleteName rather than the argument; the title
            // fallback, IsVideoFile and CheckMediaType all read this value later.
            newTrack.FilePath = _MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "CompleteName");
            // Text tags pass through Parsers.Helpers.CheckEncode before they are stored; numeric
            // tags are converted directly instead.
            newTrack.Album = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album"));
            newTrack.Artist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Performer"));
            // The audio BitRate is integer-divided by 1000, e.g. "320000" becomes 320 and "128999"
            // becomes 128. An empty value gives 0, while text that is not a whole number, such as
            // a fractional rate, makes Convert.ToUInt32 throw out of the method.
            newTrack.Bitrate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) / 1000 : 0;
            newTrack.Genre = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Genre"));
            // Duration is stored as Length with no unit conversion; empty gives 0.
            newTrack.Length = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) : 0;
            // Track/Position must be a plain unsigned number, e.g. "7"; empty gives 0 and any
            // other text throws.
            newTrack.TrackNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) : 0;
            newTrack.AlbumArtist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album/Performer"));
            newTrack.Composer = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Composer"));
            // Recorded_Date is a year alone ("2011") or a date that can hold a "UTC" marker; e.g.
            // "UTC 2009-05-01" gives year 2009. Any parse failure, including a missing tag, leaves
            // Year at 0.
            try
            {
                newTrack.Year = RecordedYear(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Recorded_Date"));
            }
            catch
            {
                newTrack.Year = 0;
            }
            newTrack.Comments = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Comment"));
            // Disc number, disc total and track total follow the same rule: empty becomes 0, and
            // anything else must parse as an unsigned number.
            newTrack.DiscNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) : 0;
            newTrack.TotalDiscCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) : 0;
            newTrack.AlbumTrackCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) : 0;
            newTrack.Title = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Title"));
            // When the wrapper cannot classify the file, IsVideo falls back to the extension list;
            // otherwise the bit with value 2 in MediaKind decides, e.g. a kind of 3 has that bit
            // set (3 & 2 = 2) and counts as video, while 1 does not.
            if (_MediaInfo.MediaKind == VelraLixTools.MediaInfo.MediaTypes.Unknown)
            {
                newTrack.IsVideo = IsVideoFile(newTrack.FilePath);
            }
            else
            {
                newTrack.IsVideo = ((((Int32)_MediaInfo.MediaKind) & 2) == 2);
            }
            // With no Title tag the file name minus its last extension is used. A name with no dot
            // is used whole, and an empty path gives an empty title.
            if (string.IsNullOrEmpty(newTrack.Title))
            {
                // Path.GetFileNameWithoutExtension strips only the last extension, e.g.
                // "live.set.mp3" gives "live.set"; a name with no dot is kept whole.
                name = Path.GetFileName(newTrack.FilePath);
                newTrack.Title = Path.GetFileNameWithoutExtension(name);
            }
            // Sample rate and channel count come from Audio stream 0, so a file with no audio
            // stream yields empty strings and both stay 0.
            newTrack.SampleRate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) : 0;
            newTrack.AudioChannels = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) : 0;
            // Runs after FilePath and IsVideo are set, because CheckMediaType reads IsVideo.Value
            // and the path's extension.
            CheckMediaType(ref newTrack);
            _MediaInfo.Close();
            // Forces a full garbage collection after each file has been read.
            GC.Collect();
            return newTrack;
        }

        /// <param name="containRatingAndPlayCount">是否包含rating及play count(仅iTunes导入时)</param>
        public static NewTrack AnalyCreateTrack(Parsers.iTunesDB.Track track, bool containRatingAndPlayCount)
        {
            NewTrack newTrack = new NewTrack
                                    {
                                        FilePath = track.FilePath,
                                        Album = track.Album,
                                        Artist = track.Artist,
                                        Bitrate = track.Bitrate,
                                        Genre = track.Genre,
                                        Length = track.Length.MilliSeconds,
                                        TrackNumber = track.TrackNumber,
                                        AlbumArtist = track.AlbumArtist,
                                        Composer = track.Composer,
                                        Year = track.Year,
                                        Comments = track.Comment,
                                        DiscNumber = track.DiscNumber,
                                        TotalDiscCount = track.TotalDiscCount,
                                        AlbumTrackCount = track.AlbumTrackCount,
                                        Title = track.Title,
                                        IsVideo = track.IsVideo,
                                        SampleRate = (int)track.SampleRate
                                    };

            // Play count, rating and last-played time are copied only when requested; otherwise
            // all three are set to 0.
            if (containRatingAndPlayCount)
            {
                newTrack.PlayCount = track.PlayCount;
                newTrack.Rating = track.Rating.Ratingnum;
                newTrack.LastPlayedInt = track.DateLastPlayed.TimeStamp;
            }
            else
            {
                newTrack.PlayCount = 0;
                newTrack.Rating = 0;
                newTrack.LastPlayedInt = 0;
            }
          
            // Channels and media type come straight from the database entry, and ArtworkFile is
            // left empty.
            newTrack.AudioChannels = track.AudioChannels;
            newTrack.DBMediaType = track.MediaType;
            newTrack.ArtworkFile = "";
            return newTrack;
        }

        /// <param name="containRatingAndPlayCount">是否包含rating及play count(仅iTunes导入时)</param>
        public static NewTrack AnalyCreateTrack(ParsesSqlite.TrackFromSqlite track, bool containRatingAndPlayCount)
        {
            NewTrack newTrack = new NewTrack
                                    {
                                        FilePath = Path.Combine(track.Path, track.Location).Replace("/", "\\"),
                                        Album = track.Album,
                                        Artist = track.Artist,
                                        Bitrate = track.Bitrate,
                                        Genre = track.Genre,
                                        Length = track.TrackLength.MilliSeconds,
                                        TrackNumber = track.TrackNumber,
                                        AlbumArtist = track.AlbumArtist,
                                        Composer = track.Composer,
                                        Year = track.Year,
                                        Comments = track.Comment,
                                        DiscNumber = track.DiscNumber,
                                        TotalDiscCount = track.DiscCount,
                                        AlbumTrackCount = track.TrackCount,
                                        Title = track.Title,
                                        IsVideo = track.Kind.ToLower().Contains("video"),
                                        SampleRate = (int)track.SampleRate
                                    };

            // The SQLite source supplies the user's play count and rating; these are zeroed unless
            // requested.
            if (containRatingAndPlayCount)
            {
                newTrack.PlayCount = track.PlayCountUser;
                newTrack.Rating = track.UserRating;
                newTrack.LastPlayedInt = track.DatePlayed.TimeStamp;
            }
            else
            {
                newTrack.PlayCount = 0;
                newTrack.Rating = 0;
                newTrack.LastPlayedInt = 0;
            }
            newTrack.AudioChannels = 0;
            newTrack.DBMediaType = track.Mediakind;
            newTrack.ArtworkFile = "";
            return newTrack;
        }


        /// <summary>
        /// Reads tags the same way as the path overload, but opens entity.FilePath and chooses the
        /// type through GetMediaType. This means a positive type on the entity, or the selected
        /// node, decides before the extension rules.
        /// </summary>
        public static NewTrack AnalyCreateTrack(TrackImportEntity entity, ref Nodes selectNode)
        {
            NewTrack newTrack = new NewTrack();
            var _MediaInfo = new VelraLixTools.MediaInfo.MediaTypeDll();
            string name;
            if (_MediaInfo.Option("Info_Version", "").Length == 0)
            { return null; }
            _MediaInfo.Option("Info_Parameters");
            _MediaInfo.Option("Info_Codecs");
            _MediaInfo.Open(entity.FilePath);

            newTrack.FilePath = _MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "CompleteName");
            newTrack.Album = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album"));
            newTrack.Artist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Performer"));
            newTrack.Bitrate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) / 1000 : 0;
            newTrack.Genre = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Genre"));
            newTrack.Length = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) : 0;
            newTrack.TrackNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) : 0;
            newTrack.AlbumArtist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album/Performer"));
            newTrack.Composer = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Composer"));
            try
            {
                // The same year rule applies as above: any parse failure or missing tag gives 0.
                newTrack.Year = RecordedYear(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Recorded_Date"));
            }
            catch
            {
                newTrack.Year = 0;
            }
            newTrack.Comments = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Comment"));
            newTrack.DiscNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) : 0;
            newTrack.TotalDiscCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) : 0;
            newTrack.AlbumTrackCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) : 0;
            newTrack.Title = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Title"));

           
            if (_MediaInfo.MediaKind == VelraLixTools.MediaInfo.MediaTypes.Unknown)
            {
                newTrack.IsVideo = IsVideoFile(newTrack.FilePath);
            }
            else
            {
                newTrack.IsVideo = ((((Int32)_MediaInfo.MediaKind) & 2) == 2);
            }
            if (string.IsNullOrEmpty(newTrack.Title))
            {
                // This fallback cuts the name at its last dot, e.g. "song.live.mp3" gives
                // "song.live"; the name must contain a dot, since LastIndexOf returns -1 otherwise
                // and Substring then throws.
                name = new FileInfo(newTrack.FilePath).Name;
                newTrack.Title = name.Substring(0, name.LastIndexOf('.'));
            }
            newTrack.SampleRate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) : 0;
            newTrack.AudioChannels = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) : 0;
            // Called after IsVideo is set, because the podcast and iTunes U node cases read
            // IsVideo.Value.
            GetMediaType(entity, ref newTrack, ref selectNode);
            _MediaInfo.Close();
            GC.Collect();
            return newTrack;
        }



        /// <summary>
        /// Reads tags from the file at entity.Location, but takes the play statistics, when
        /// requested, and DBMediaType from the entity instead of deriving the type.
        /// </summary>
        public static NewTrack AnalyCreateTrack(VelralixParsing.Entity.Track entity, bool containRatingAndPlayCount)
        {
            NewTrack newTrack = new NewTrack();
            var _MediaInfo = new VelraLixTools.MediaInfo.MediaTypeDll();
            string name;
            if (_MediaInfo.Option("Info_Version", "").Length == 0)
            { return null; }
            _MediaInfo.Option("Info_Parameters");
            _MediaInfo.Option("Info_Codecs");
            _MediaInfo.Open(entity.Location);

            newTrack.FilePath = _MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "CompleteName");
            newTrack.Album = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album"));
            newTrack.Artist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Performer"));
            newTrack.Bitrate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "BitRate")) / 1000 : 0;
            newTrack.Genre = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Genre"));
            newTrack.Length = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Duration")) : 0;
            newTrack.TrackNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position")) : 0;
            newTrack.AlbumArtist = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Album/Performer"));
            newTrack.Composer = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Composer"));
            try
            {
                // The year rule is the same as in the other file-reading overloads; failures give
                // 0.
                newTrack.Year = RecordedYear(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Recorded_Date"));
            }
            catch
            {
                newTrack.Year = 0;
            }
            newTrack.Comments = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Comment"));
            newTrack.DiscNumber = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position")) : 0;
            newTrack.TotalDiscCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Part/Position_Total")) : 0;
            newTrack.AlbumTrackCount = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) ? Convert.ToUInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Track/Position_Total")) : 0;
            newTrack.Title = Parsers.Helpers.CheckEncode(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.General, 0, "Title"));
            if (_MediaInfo.MediaKind == VelraLixTools.MediaInfo.MediaTypes.Unknown)
            {
                newTrack.IsVideo = IsVideoFile(newTrack.FilePath);
            }
            else
            {
                newTrack.IsVideo = ((((Int32)_MediaInfo.MediaKind) & 2) == 2);
            }
            if (string.IsNullOrEmpty(newTrack.Title))
            {
                // As in the import overload, the title fallback requires a dot in the file name.
                name = new FileInfo(newTrack.FilePath).Name;
                newTrack.Title = name.Substring(0, name.LastIndexOf('.'));
            }
            newTrack.SampleRate = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "SamplingRate")) : 0;


            // The entity's play count, rating and last-play date are copied only on request; the
            // date is cast to uint.
            if (containRatingAndPlayCount)
            {
                newTrack.PlayCount = entity.Playcount;
                newTrack.Rating = entity.Rating;
                newTrack.LastPlayedInt = (uint)entity.Lastplaydate;
            }
            else
            {
                newTrack.PlayCount = 0;
                newTrack.Rating = 0;
                newTrack.LastPlayedInt = 0;
            }

            newTrack.AudioChannels = !string.IsNullOrEmpty(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) ? Convert.ToInt32(_MediaInfo.Get(VelraLixTools.MediaInfo.StreamKind.Audio, 0, "Channels")) : 0;
            // The type is taken from the entity as is; neither CheckMediaType overload runs here.
            newTrack.DBMediaType = entity.MediaType;
            _MediaInfo.Close();
            GC.Collect();
            return newTrack;
        }

        /// <summary>
        /// Returns true only for an existing file longer than zero bytes. An existing empty file is
        /// deleted before false is returned, so a later check does not find it again.
        /// </summary>
        private static Boolean CheckFileEffective(String filepath)
        {
            FileInfo fileinfo = new FileInfo(filepath);
            if (fileinfo.Exists)
            {
                if (fileinfo.Length > 0)
                {
                    return true;
                }
                else
                {
                    fileinfo.Delete();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the last 116 bytes as UTF-8 and returns true when, after lowercasing, they contain
        /// "voicememo" or end with "00000000 00000000". The file must be at least 116 bytes long,
        /// or the seek goes to a negative offset and throws. The file is opened for read and write,
        /// so it must also be writable.
        /// </summary>
        private static Boolean CheckMediaM4aIsRecording(String path)
        {
            Boolean result = false;
            FileStream fs = File.Open(path, FileMode.Open, FileAccess.ReadWrite);
            fs.Seek(fs.Length - 116, SeekOrigin.Begin);
            BinaryReader br = new BinaryReader(fs);
            Byte[] bytes = br.ReadBytes(116);
            br.Close();
            fs.Close();
            string endstr = Encoding.UTF8.GetString(bytes);
            if (string.IsNullOrEmpty(endstr)) return result;
            endstr = endstr.ToLower();
            if (endstr.Contains("voicememo") || endstr.EndsWith("00000000 00000000"))
            {
                return true;
            }
            return result;
        }

        /// <summary>
        /// 基于文件格式确定媒体类型
        /// </summary>
        private static void CheckMediaType(ref NewTrack newTrack)
        {
            // The default is Video or Audio by IsVideo, which must already hold a value, because
            // .Value on a null nullable bool throws InvalidOperationException.
            newTrack.DBMediaType = newTrack.IsVideo.Value ? MediaType.Video : MediaType.Audio;

            // The extension tests run after the default and override it case-insensitively, e.g.
            // "Book.M4B" becomes Audiobook and "tone.m4r" becomes Ringtone, even when IsVideo is
            // true.
            if (newTrack.FilePath.EndsWith(".m4b", StringComparison.InvariantCultureIgnoreCase))
            {
                newTrack.DBMediaType = MediaType.Audiobook;
                return;
            }

            if (newTrack.FilePath.EndsWith(".m4r", StringComparison.InvariantCultureIgnoreCase))
            {
                newTrack.DBMediaType = MediaType.Ringtone;
                return;
            }
        }

        /// <summary>
        /// 基于文件格式及当前选择节点确定媒体类型
        /// </summary>
        private static void CheckMediaType(ref NewTrack newTrack, ref Nodes nodeType)
        {
            // Each category node maps to a fixed type, and the podcast and iTunes U nodes split on
            // IsVideo. iBooks, Applications and Contact leave DBMediaType unchanged, and any other
            // node falls back to the extension rules.
            switch (nodeType)
            {
                case Nodes.Category_Music:
                    newTrack.DBMediaType = MediaType.Audio;
                    break;
                case Nodes.Category_TVShow:
                    newTrack.DBMediaType = MediaType.TVShow;
                    break;
                case Nodes.Category_PodCasts:
                    newTrack.DBMediaType = newTrack.IsVideo.Value ?  MediaType.VideoPodcast : MediaType.Podcast;
                    break;
                case Nodes.Category_Movies:
                    newTrack.DBMediaType = MediaType.Video;
                    break;
                case Nodes.Category_Audiobook:
                    newTrack.DBMediaType = MediaType.Audiobook;
                    break;
                case Nodes.Category_iTunesU:
                    newTrack.DBMediaType = newTrack.IsVideo.Value ? MediaType.iTunesUVideo : MediaType.iTunesU;
                    break;
                case Nodes.Category_MusicVideo:
                    newTrack.DBMediaType = MediaType.MusicVideo;
                    break;
                case Nodes.Category_VoiceMemos:
                    newTrack.DBMediaType = MediaType.VoiceMemo;
                    break;
                case Nodes.Category_Ringtone:
                    newTrack.DBMediaType = MediaType.Ringtone;
                    break;
                case Nodes.Category_iBooks:
                case Nodes.Category_Applications:
                case Nodes.Category_Contact:
                    break;
                default:
                    CheckMediaType(ref newTrack);
                    break;
            }
        }

        /// <summary>
        /// 根据给定的本地路径创建NewTrack对象
        /// 使用于新增的与设备上的媒体文件有交互性的对象)
        /// </summary>
        public static NewTrack CreateBlankTrack(string filePath)
        {
            NewTrack newTrack = new NewTrack();
            newTrack.FilePath = filePath;
            newTrack.Album = "";
            newTrack.Artist = "";
            newTrack.Bitrate = 0;
            newTrack.Genre = "";
            newTrack.Length = 0;
            newTrack.TrackNumber = 0;
            newTrack.AlbumArtist = "";
            newTrack.Composer = "";
            newTrack.Year = 0;
            newTrack.Comments = "";
            newTrack.DiscNumber = 0;
            newTrack.TotalDiscCount = 0;
            newTrack.AlbumTrackCount = 0;
            // IsVideo must be set before CheckMediaType runs, because that method reads
            // IsVideo.Value.
            newTrack.IsVideo = IsVideoFile(newTrack.FilePath);
            newTrack.Title = Path.GetFileNameWithoutExtension(filePath);
            newTrack.SampleRate = 0;
            newTrack.AudioChannels = 0;
            CheckMediaType(ref newTrack);
            return newTrack;
        }

        /// <summary>
        /// 根据给定的本地路径创建NewTrack对象
        /// 使用于新增的与设备上的媒体文件有交互性的对象)
        /// </summary>
        public static NewTrack CreateBlankTrack(ref VelralixParsing.Entity.Track entityInfo)
        {
            NewTrack newTrack = new NewTrack();
            newTrack.FilePath = entityInfo.Location;
            newTrack.Album = entityInfo.Album;
            newTrack.Artist = entityInfo.Artist;
            newTrack.Bitrate = (uint)entityInfo.Bitrate;
            newTrack.Genre = entityInfo.Genre;
            // Length takes the entity's Size, cast to uint.
            newTrack.Length = (uint)entityInfo.Size;
            newTrack.TrackNumber = 0;
            newTrack.AlbumArtist = "";
            newTrack.Composer = "";
            newTrack.Year = (uint)entityInfo.Year;
            newTrack.Comments = "";
            newTrack.DiscNumber = 0;
            newTrack.TotalDiscCount = 0;
            newTrack.AlbumTrackCount = 0;
            newTrack.IsVideo = entityInfo.IsVideo;
            newTrack.Title = Path.GetFileNameWithoutExtension(entityInfo.Location);
            newTrack.SampleRate = entityInfo.Samplerate;
            newTrack.AudioChannels = 0;
            newTrack.DBMediaType = entityInfo.MediaType;

            return newTrack;
        }


        /// <summary>
        /// Works like the path overload of CreateBlankTrack, but chooses the type through
        /// GetMediaType, so a positive type on the entity or the selected node decides first.
        /// </summary>
        public static NewTrack CreateBlankTrack(ref TrackImportEntity entityInfo, ref Nodes selectNode)
        {
            NewTrack newTrack = new NewTrack();
            newTrack.FilePath = entityInfo.FilePath;
            newTrack.Album = "";
            newTrack.Artist = "";
            newTrack.Bitrate = 0;
            newTrack.Genre = "";
            newTrack.Length = 0;
            newTrack.TrackNumber = 0;
            newTrack.AlbumArtist = "";
            newTrack.Composer = "";
            newTrack.Year = 0;
            newTrack.Comments = "";
            newTrack.DiscNumber = 0;
            newTrack.TotalDiscCount = 0;
            newTrack.AlbumTrackCount = 0;
            // The extension-based IsVideo must be in place before GetMediaType, since the node
            // cases for podcasts and iTunes U read it.
            newTrack.IsVideo = IsVideoFile(newTrack.FilePath);
            newTrack.Title = Path.GetFileNameWithoutExtension(entityInfo.FilePath);
            newTrack.SampleRate = 0;
            newTrack.AudioChannels = 0;
            GetMediaType(entityInfo, ref newTrack, ref selectNode);
            return newTrack;
        }

        /// <summary>
        /// 生成8位随机id
        /// </summary>
        public static String GenerateRandomID()
        {
            
            string strId = "";
            Random random = null;

            // One shared generator is used, so successive calls draw different values.
            random = IdRandom;
            // The lock serialises draws from the shared generator across threads.
            lock (random)
            {
                strId = random.Next().ToString();
            }
            // Random.Next returns 0 up to Int32.MaxValue - 1, so the text has at most 10 digits.
            // Longer text keeps its first 8 digits, e.g. 1234567890 gives "12345678", and shorter
            // text is zero-padded, e.g. 4711 gives "00004711".
            if (strId.Length > 8)
            {
                return strId.Substring(0, 8);
            }
            else
            {
                return string.Format("{0:D8}", Convert.ToInt32(strId)); 
            }
        }

        /// <summary>
        /// 获取辅助ini文件中的传送限制
        /// </summary>
        /// <param name="filePath">ini文件路径</param>
        /// <param name="Section">段落</param>
        /// <param name="keyStr">查询关键值</param>
        public static Boolean GetIniValue(String filePath, String Section, String keyStr, out Int32 offset)
        {
            Boolean effective = true;
            offset = 0;
            // A missing file skips the read entirely, so the result stays true and offset stays 0.
            if (File.Exists(filePath))
            {
                StringBuilder sb = new StringBuilder(255);
                iTunesAPI.GetPrivateProfileString(Section, keyStr, null, sb, 255, filePath);
                string strResult = sb.ToString();
                try
                {
                    if (string.IsNullOrEmpty(strResult))
                    {
                        // An empty value marks the result false but still goes on to decryption,
                        // whose result, or exception, decides offset.
                        effective = false;
                    }
                    offset = Convert.ToInt32(DESEncode.DesDecrypt(strResult));
                }
                catch
                {
                    effective = false;
                }
            }

            return effective;
        }

        /// <summary>
        /// A positive MediaTypeInt on the entity is cast straight to MediaType and wins over the
        /// node. Zero or a negative value defers to the node-based choice.
        /// </summary>
        private static void GetMediaType(TrackImportEntity entityInfo, ref NewTrack newTrack, ref Nodes selectNode)
        {
            if (entityInfo.MediaTypeInt > 0)
            {
                newTrack.DBMediaType = (MediaType)entityInfo.MediaTypeInt;
                // iTunesUGroup is stored as plain iTunesU on the track.
                if (newTrack.DBMediaType == MediaType.iTunesUGroup)
                {
                    newTrack.DBMediaType = MediaType.iTunesU;
                }
            }
            else
            {
                CheckMediaType(ref newTrack, ref selectNode);
            }
        }

        /// <summary>
        /// 初始化资源文件，并提供out var： IniSourcePath － 用于资源项初始化 ; CigPath － 用于填充cbid 及 hashab
        /// </summary>
        public static Boolean InitResource(String tempPath, out String IniSourcePath, out String CigPath)
        {
            Boolean result = true;
            IniSourcePath = iTunesAPI.LoadResource(tempPath, "LormeMex.Lib.Config.ini", "Config.ini");

            CigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cig.dll");
            result = CheckFileEffective(IniSourcePath);
            return result;
        }

        /// <summary>
        /// 初始化iTunesCDB资源文件
        /// </summary>
        public static String InitResourceiTunesCDB(String tempPath)
        {
            // Returns the extracted path, or an empty string when the file is missing or empty; an
            // empty file is also deleted by CheckFileEffective.
            String iTunesCdbPath = iTunesAPI.LoadResource(tempPath, "LormeMex.Lib.iTunesCDB", "iTunesCDB"); 
            if (CheckFileEffective(iTunesCdbPath))
            {
                return iTunesCdbPath;
            }
            return "";
        }

        /// <summary>
        /// A case-insensitive suffix test against .m4v, .mp4, .mov and .wmv, and null gives false.
        /// Only the name is checked, so an .mp4 that holds only audio still counts as video here.
        /// </summary>
        private static bool IsVideoFile(string FilePath)
        {
            if (FilePath == null)
            {
                return false;
            }
            if (FilePath.EndsWith(".m4v", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            if (FilePath.EndsWith(".mp4", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            if (FilePath.EndsWith(".mov", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            if (FilePath.EndsWith(".wmv", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
    }

}
