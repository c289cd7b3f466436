/*
 * Holds one book collection record as plain settable properties (a key, a name, a collection type
 * and two sort keys), with no validation or logic of its own.
 */
namespace LormeMex.Parsers.Books
{
    public class IBookCollection
    {
        /// <summary>
        /// A new instance reports CollectionEnum.Books until CollectionType is set; the other
        /// fields start at 0 or null.
        /// </summary>
        private CollectionEnum _collectionType = CollectionEnum.Books;
        private int _collectionKey;
        private string _collectionName;
        private int _dbSortKey;
        private int _sortKey;

        public int CollectionKey
        {
            get { return _collectionKey; }
            set { _collectionKey = value; }
        }

        public string CollectionName
        {
            get { return _collectionName; }
            set { _collectionName = value; }
        }

        public CollectionEnum CollectionType
        {
            get { return _collectionType; }
            set { _collectionType = value; }
        }

        public int DbSortKey
        {
            get { return _dbSortKey; }
            set { _dbSortKey = value; }
        }

        public int SortKey
        {
            get { return _sortKey; }
            set { _sortKey = value; }
        }
    }
}
