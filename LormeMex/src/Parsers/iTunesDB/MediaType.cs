/*
 * Media kind codes, several built from others: VideoPodcast 6 is Video | Podcast, TVAndMusic 96 is
 * MusicVideo | TVShow, and iTunesU and iTunesUVideo add Audio or Video to iTunesUGroup 0x200000.
 * AudioAndVideo is 0, so a bit test cannot find it.
 */
namespace LormeMex.Parsers.iTunesDB
{
    public enum MediaType     //speical  TV和Music 特殊
    {
        AudioAndVideo = 0,
        Audio = 1,
        Video = 2,
        VideoPodcast = 6,
        Podcast = 4,
        Audiobook = 8,
        MusicVideo = 32,
        TVShow = 64,
        /// <summary>
        /// TV和Music 特殊
        /// </summary>
        TVAndMusic = 96,
        HomeVideo = 1024,
        /// <summary>
        /// VoiceMemo, Photo and App share the 0x100000 bit with the low values 1, 2 and 3, so App
        /// (0x100003) also carries the Audio and Video bits.
        /// </summary>
        VoiceMemo = 1048577,
        Photo = 1048578,
        App = 1048579,
        Ringtone = 0x00004000,
        iTunesU = 0x00200001,
        iTunesUGroup = 0x00200000,
        iTunesUVideo = 0x00200002,
        Books = 0x00400000,
        PDFBooks = 0x00800000,
    }


}
