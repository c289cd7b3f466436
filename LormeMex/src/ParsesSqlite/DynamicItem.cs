/*
 * Holds one item's playback statistics: user and recent play counts, skip count, rating, played
 * flag, a long item id, and the last played, skipped and bookmark times as IPodDateTime. Each is a
 * plain get/set property.
 */
using LormeMex.DataTypes;

/*
 * Description: 动态项目
 */
namespace LormeMex.ParsesSqlite
{
    /// <summary>
    /// The properties only store and return values; nothing checks ranges, so negative counts or
    /// ratings pass through unchanged.
    /// </summary>
    class DynamicItem
    {
        private IPodDateTime _bookmarkTimeMS;

        public IPodDateTime BookmarkTimeMS
        {
            get { return _bookmarkTimeMS; }
            set { _bookmarkTimeMS = value; }
        }
        private IPodDateTime datePlayed;

        public IPodDateTime DatePlayed
        {
            get { return datePlayed; }
            set { datePlayed = value; }
        }

        private IPodDateTime _dateSkipped;

        public IPodDateTime DateSkipped
        {
            get { return _dateSkipped; }
            set { _dateSkipped = value; }
        }
        /// <summary>
        /// HasBeenPlayed is stored on its own and is not derived from PlayCountUser or
        /// PlayCountRecent, so the flag and the counts can disagree.
        /// </summary>
        private bool _hasBeenPlayed;

        public bool HasBeenPlayed
        {
            get { return _hasBeenPlayed; }
            set { _hasBeenPlayed = value; }
        }
        private long _itemPid;

        public long ItemPid
        {
            get { return _itemPid; }
            set { _itemPid = value; }
        }
        private int _playCountRecent;

        public int PlayCountRecent
        {
            get { return _playCountRecent; }
            set { _playCountRecent = value; }
        }
        private int _playCountUser;

        public int PlayCountUser
        {
            get { return _playCountUser; }
            set { _playCountUser = value; }
        }

        private int _skipCountUser;

        public int SkipCountUser
        {
            get { return _skipCountUser; }
            set { _skipCountUser = value; }
        }
        private int _userRating;

        public int UserRating
        {
            get { return _userRating; }
            set { _userRating = value; }
        }
    }
}
