/*
 * Models one bookmark or bookmark folder as a node in a tree. Nodes are linked by object
 * references (Children), by string keys (ChildrenKeys, ParentKeys) and by integer ids (ID,
 * Parent). The IsFolder setter keeps RecordEntityName in step with the node kind, and
 * GetBookmarkKey produces random keys for new records.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace LormeMex.Parsers.Information.Model
{
    /// <summary>
    /// 书签
    /// </summary>
    public class Bookmark
    {

        private List<Bookmark> _children;

        public List<Bookmark> Children
        {
            get { return this._children; }
            set { this._children = value; }
        }

        /// <summary>
        /// Stored on its own; nothing in this class keeps it in agreement with Children.Count.
        /// </summary>
        private int _childrenCount;

        public int ChildrenCount
        {
            get { return this._childrenCount; }
            set { this._childrenCount = value; }
        }

        private List<string> _childrenKeys;

        public List<string> ChildrenKeys
        {
            get { return this._childrenKeys; }
            set { this._childrenKeys = value; }
        }

        private int _id;

        public int ID
        {
            get { return this._id; }
            set { this._id = value; }
        }


        private bool _isFolder;

        public bool IsFolder
        {
            get { return this._isFolder; }
            // Setting IsFolder also overwrites RecordEntityName with the folder or bookmark entity
            // string, so any other entity name must be assigned after this.
            set
            {
                this._isFolder = value;
                if (this._isFolder)
                {
                    this._recordEntityName = "com.apple.bookmarks.Folder";
                }
                else
                {
                    this._recordEntityName = "com.apple.bookmarks.Bookmark";
                }
            }
        }

        private string _key;

        public string Key
        {
            get { return this._key; }
            set { this._key = value; }
        }

        private string _name;

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        private int _parent;

        public int Parent
        {
            get { return this._parent; }
            set { this._parent = value; }
        }

        private List<string> _parentKeys;

        public List<string> ParentKeys
        {
            get { return this._parentKeys; }
            set { this._parentKeys = value; }
        }

        private long _position;

        public long Position
        {
            get { return this._position; }
            set { this._position = value; }
        }

        private string _recordEntityName;

        public string RecordEntityName
        {
            get { return this._recordEntityName; }
            set { this._recordEntityName = value; }
        }

        private string _url;

        public string Url { get { return this._url; } set { this._url = value; } }

        /// <summary>
        /// Ids use -1 for "unset" and all lists start empty. Position stays 0 and RecordEntityName
        /// stays null, because IsFolder is never assigned here.
        /// </summary>
        public Bookmark()
        {
            this._key = "";
            this._url = "";
            this._name = "";
            this._parentKeys = new List<string>();
            this._parent = -1;
            this._id = -1;
            this._childrenKeys = new List<string>();
            this._children = new List<Bookmark>();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this sets Position to 100 and goes through the
        /// IsFolder setter, so RecordEntityName is filled in.
        /// </summary>
        public Bookmark(bool isFolder)
        {
            this._key = "";
            this._url = "";
            this._name = "";
            this._parentKeys = new List<string>();
            this._parent = -1;
            this._id = -1;
            this._childrenKeys = new List<string>();
            this._children = new List<Bookmark>();
            this._position = 100;
            this.IsFolder = isFolder;
        }

        /// <summary>
        /// Fills 16 bytes from the cryptographic generator with no zero bytes and turns them into
        /// 32 uppercase hex digits. It then inserts hyphens to form 8-4-4-4-12 groups, giving a
        /// 36-character key.
        /// </summary>
        public static string GetBookmarkKey()
        {
            string data = "";
            byte[] bytedata = new byte[16];
            RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
            rNGCryptoServiceProvider.GetNonZeroBytes(bytedata);
            data = BitConverter.ToString(bytedata).Replace("-", "");
            // The offsets 8, 13, 18 and 23 already count the hyphens inserted before them: after
            // the first at 8, the next lands at 13, just before original digit 12, and so on.
            for (int i = 8; i < 24; i += 5)
            {
                data = data.Insert(i, "-");
            }

            return data;
        }
    }
}
