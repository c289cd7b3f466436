/*
 * Holds one file record as a protocol buffer message. It carries scalar fields for ids, ownership,
 * mode, three timestamps and a protection class, an optional key and target string, and a repeated
 * list of FileAttribute messages. A message is filled only through its nested Builder, which
 * writes straight into a private mutable result; BuildPartial freezes that object's attribute
 * list, hands it out and detaches it from the builder. The static Parse methods create a builder,
 * feed bytes through its tag-switch reader and finish with BuildParsed. WriteTo and SerializedSize
 * walk the same fields in ascending field-number order, and the size is cached once computed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;

namespace Pilot.Protocol
{
    
    /// <summary>
    /// Each scalar field is stored as a value plus a has-flag. A field set explicitly to 0 or "" is
    /// therefore still written and merged, while an unset field is skipped. The getters return the
    /// stored value either way, so a caller must check the matching Has property to tell "unset"
    /// from "set to the default".
    /// </summary>
    public sealed class FileInfoEx : pb::GeneratedMessage<FileInfoEx, FileInfoEx.Builder>
    {
        /// <summary>
        /// Returns a new, empty builder and not a copy of this message; ToBuilder is the member
        /// that copies.
        /// </summary>
        public override FileInfoEx.Builder CreateBuilderForType()
        {
            FileInfoEx.Builder builder = new FileInfoEx.Builder();
            return builder;
        }

        /// <summary>
        /// The index must lie between 0 and AttributesCount - 1, otherwise the list indexer throws.
        /// </summary>
        public FileAttribute GetAttributes(int index)
        {
            FileAttribute attribute = this.attributes_[index];
            return attribute;
        }

        /// <summary>
        /// Reads a varint length prefix and then exactly that many bytes, so several messages
        /// written one after another can be read in turn from one stream. ParseFrom(Stream) instead
        /// treats everything up to the end of the stream as a single message.
        /// </summary>
        public static FileInfoEx ParseDelimitedFrom(Stream input)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseDelimitedFrom(Stream input, pb::ExtensionRegistry extensionRegistry)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
            return message;
        }

        /// <summary>
        /// Every ParseFrom and ParseDelimitedFrom overload takes the same path: a fresh builder, a
        /// MergeFrom over the input, then BuildParsed. The overloads that take an ExtensionRegistry
        /// pass it down to the nested attribute reads.
        /// </summary>
        public static FileInfoEx ParseFrom(ByteString data)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(data)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(byte[] data)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(data)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(CodedInputStream input)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(input)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(Stream input)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(input)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(ByteString data, pb::ExtensionRegistry extensionRegistry)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
            return message;
        }

        public static FileInfoEx ParseFrom(Stream input, pb::ExtensionRegistry extensionRegistry)
        {
            FileInfoEx message = ((FileInfoEx.Builder) FileInfoEx.CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
            return message;
        }

        /// <summary>
        /// Copies every set field, the attributes and the unknown fields into a new builder through
        /// MergeFrom, so changes made on that builder never reach this message.
        /// </summary>
        public override FileInfoEx.Builder ToBuilder()
        {
            FileInfoEx.Builder builder = CreateBuilder(this);
            return builder;
        }

        public override void WriteTo(CodedOutputStream output)
        {
            int num = this.SerializedSize;
            // A scalar is written only when its has-flag is set. The first argument is the field
            // number that the reader's tag switch decodes again, for example field 1 as a varint
            // becomes tag (1 << 3) | 0 = 8.
            if (this.hasKeybagID)
            {
                output.WriteInt32(1, this.KeybagID);
            }
            if (this.hasTarget)
            {
                output.WriteString(2, this.Target);
            }
            if (this.hasEncryptionKey)
            {
                output.WriteBytes(3, this.EncryptionKey);
            }
            if (this.hasInodeNumber)
            {
                output.WriteInt64(4, this.InodeNumber);
            }
            if (this.hasMode)
            {
                output.WriteInt32(5, this.Mode);
            }
            if (this.hasUser)
            {
                output.WriteInt32(6, this.User);
            }
            if (this.hasGroup)
            {
                output.WriteInt32(7, this.Group);
            }
            if (this.hasMtime)
            {
                output.WriteInt64(8, this.Mtime);
            }
            if (this.hasAtime)
            {
                output.WriteInt64(9, this.Atime);
            }
            if (this.hasCtime)
            {
                output.WriteInt64(10, this.Ctime);
            }
            if (this.hasProtectionClass)
            {
                output.WriteInt32(12, this.ProtectionClass);
            }
            // Each attribute is written as its own length-delimited entry under field 13, in list
            // order. An empty list writes nothing, and a reader rebuilds the list by appending one
            // element per entry.
            foreach (FileAttribute attribute in this.AttributesList)
            {
                output.WriteMessage(13, attribute);
            }
            if (this.hasEncryptionKeyVersion)
            {
                output.WriteInt32(14, this.EncryptionKeyVersion);
            }
            if (this.hasDecryptedSize)
            {
                output.WriteInt32(15, this.DecryptedSize);
            }
            // Fields that this type does not know, but that were kept during parsing, are written
            // back last, so they survive a parse-and-write round trip.
            base.UnknownFields.WriteTo(output);
        }

        #region Extensions
        /// <summary>
        /// These field-number constants match the numbers used by WriteTo, SerializedSize and the
        /// tag switch in Builder.MergeFrom. No field 11 is defined, so a field-11 entry in the
        /// input is kept only as an unknown field.
        /// </summary>
        public const int KeybagIDFieldNumber = 1;
        public bool HasKeybagID
        {
            get
            {
                bool has = this.hasKeybagID;
                return has;
            }
        }

        public const int TargetFieldNumber = 2;
        public bool HasTarget
        {
            get
            {
                bool has = this.hasTarget;
                return has;
            }
        }

        public const int EncryptionKeyFieldNumber = 3;
        public bool HasEncryptionKey
        {
            get
            {
                bool has = this.hasEncryptionKey;
                return has;
            }
        }

        public const int InodeNumberFieldNumber = 4;
        public bool HasInodeNumber
        {
            get
            {
                bool has = this.hasInodeNumber;
                return has;
            }
        }

        public const int ModeFieldNumber = 5;
        public bool HasMode
        {
            get
            {
                bool has = this.hasMode;
                return has;
            }
        }

        public const int UserFieldNumber = 6;
        public bool HasUser
        {
            get
            {
                bool has = this.hasUser;
                return has;
            }
        }

        public const int GroupFieldNumber = 7;
        public bool HasGroup
        {
            get
            {
                bool has = this.hasGroup;
                return has;
            }
        }

        public const int MtimeFieldNumber = 8;
        public bool HasMtime
        {
            get
            {
                bool has = this.hasMtime;
                return has;
            }
        }

        public const int AtimeFieldNumber = 9;
        public bool HasAtime
        {
            get
            {
                bool has = this.hasAtime;
                return has;
            }
        }

        public const int CtimeFieldNumber = 10;
        public bool HasCtime
        {
            get
            {
                bool has = this.hasCtime;
                return has;
            }
        }

        public const int ProtectionClassFieldNumber = 12;
        public bool HasProtectionClass
        {
            get
            {
                bool has = this.hasProtectionClass;
                return has;
            }
        }

        /// <summary>
        /// The attributes field has no has-flag; its presence is simply a list count above zero.
        /// </summary>
        public const int AttributesFieldNumber = 13;
        public const int EncryptionKeyVersionFieldNumber = 14;
        public bool HasEncryptionKeyVersion
        {
            get
            {
                bool has = this.hasEncryptionKeyVersion;
                return has;
            }
        }

        public const int DecryptedSizeFieldNumber = 15;
        public bool HasDecryptedSize
        {
            get
            {
                bool has = this.hasDecryptedSize;
                return has;
            }
        }
        #endregion

        /// <summary>
        /// Eight fields must be set: InodeNumber, Mode, User, Group, Mtime, Atime, Ctime and
        /// ProtectionClass. KeybagID, Target, EncryptionKey, EncryptionKeyVersion and DecryptedSize
        /// may stay unset. For example, a message with every field except ProtectionClass returns
        /// false here, even if all its attributes are complete.
        /// </summary>
        public override bool IsInitialized
        {
            get
            {
                if (!this.hasInodeNumber)
                {
                    return false;
                }
                if (!this.hasMode)
                {
                    return false;
                }
                if (!this.hasUser)
                {
                    return false;
                }
                if (!this.hasGroup)
                {
                    return false;
                }
                if (!this.hasMtime)
                {
                    return false;
                }
                if (!this.hasAtime)
                {
                    return false;
                }
                if (!this.hasCtime)
                {
                    return false;
                }
                if (!this.hasProtectionClass)
                {
                    return false;
                }
                // The attribute check is recursive: it returns false at the first attribute that
                // is itself incomplete. An empty list passes.
                using (IEnumerator<FileAttribute> enumerator = this.AttributesList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FileAttribute current = enumerator.Current;
                        if (!current.IsInitialized)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public long Atime
        {
            get
            {
                long number = this.atime_;
                return number;
            }
        }

        public int AttributesCount
        {
            get
            {
                int count = this.attributes_.Count;
                return count;
            }
        }

        public IList<FileAttribute> AttributesList
        {
            get
            {
                IList<FileAttribute> list = this.attributes_;
                return list;
            }
        }

        public long Ctime
        {
            get
            {
                long number = this.ctime_;
                return number;
            }
        }

        public int DecryptedSize
        {
            get
            {
                int number = this.decryptedSize_;
                return number;
            }
        }

        /// <summary>
        /// Shared instance with every field unset and a read-only, empty attribute list.
        /// Builder.MergeFrom compares against it by reference to skip merging it.
        /// </summary>
        public static FileInfoEx DefaultInstance
        {
            get
            {
                FileInfoEx message = defaultInstance;
                return message;
            }
        }

        public override FileInfoEx DefaultInstanceForType
        {
            get
            {
                FileInfoEx message = defaultInstance;
                return message;
            }
        }

        /// <summary>
        /// The descriptor and the field accessor table both come from statics on the Protocol
        /// class. The reflection-based members of the base class use them to reach fields by
        /// descriptor.
        /// </summary>
        public static MessageDescriptor Descriptor
        {
            get
            {
                return Protocol.internal__static_FileInfoEx__Descriptor;
            }
        }

        public ByteString EncryptionKey
        {
            get
            {
                ByteString bytes = this.encryptionKey_;
                return bytes;
            }
        }

        public int EncryptionKeyVersion
        {
            get
            {
                int number = this.encryptionKeyVersion_;
                return number;
            }
        }

        public int Group
        {
            get
            {
                int number = this.group_;
                return number;
            }
        }

        public long InodeNumber
        {
            get
            {
                long number = this.inodeNumber_;
                return number;
            }
        }

        protected override FieldAccessorTable<FileInfoEx, FileInfoEx.Builder> InternalFieldAccessors
        {
            get
            {
                return Protocol.internal__static_FileInfoEx__FieldAccessorTable;
            }
        }

        public int KeybagID
        {
            get
            {
                int number = this.keybagID_;
                return number;
            }
        }

        public int Mode
        {
            get
            {
                int number = this.mode_;
                return number;
            }
        }

        public long Mtime
        {
            get
            {
                long number = this.mtime_;
                return number;
            }
        }

        public int ProtectionClass
        {
            get
            {
                int number = this.protectionClass_;
                return number;
            }
        }

        /// <summary>
        /// Computes the byte length that WriteTo emits, summing tag-plus-value sizes for the fields
        /// that are set. For example, KeybagID = 5 adds 2 bytes (one tag byte and a one-byte
        /// varint). KeybagID = -1 adds 11 bytes, because a negative int32 is encoded as a
        /// sign-extended 10-byte varint.
        /// </summary>
        public override int SerializedSize
        {
            get
            {
                int size = this.memoizedSerializedSize;
                // The value -1 means the size has not been computed yet. After the first call, the
                // stored sum is returned without walking the fields again.
                if (size == -1)
                {
                    size = 0;
                    if (this.hasKeybagID)
                    {
                        size += CodedOutputStream.ComputeInt32Size(1, this.KeybagID);
                    }
                    if (this.hasTarget)
                    {
                        size += CodedOutputStream.ComputeStringSize(2, this.Target);
                    }
                    if (this.hasEncryptionKey)
                    {
                        size += CodedOutputStream.ComputeBytesSize(3, this.EncryptionKey);
                    }
                    if (this.hasInodeNumber)
                    {
                        size += CodedOutputStream.ComputeInt64Size(4, this.InodeNumber);
                    }
                    if (this.hasMode)
                    {
                        size += CodedOutputStream.ComputeInt32Size(5, this.Mode);
                    }
                    if (this.hasUser)
                    {
                        size += CodedOutputStream.ComputeInt32Size(6, this.User);
                    }
                    if (this.hasGroup)
                    {
                        size += CodedOutputStream.ComputeInt32Size(7, this.Group);
                    }
                    if (this.hasMtime)
                    {
                        size += CodedOutputStream.ComputeInt64Size(8, this.Mtime);
                    }
                    if (this.hasAtime)
                    {
                        size += CodedOutputStream.ComputeInt64Size(9, this.Atime);
                    }
                    if (this.hasCtime)
                    {
                        size += CodedOutputStream.ComputeInt64Size(10, this.Ctime);
                    }
                    if (this.hasProtectionClass)
                    {
                        size += CodedOutputStream.ComputeInt32Size(12, this.ProtectionClass);
                    }
                    // Each attribute adds its tag, its length prefix and its own serialized size,
                    // matching the per-element writes in WriteTo.
                    using (IEnumerator<FileAttribute> enumerator = this.AttributesList.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            FileAttribute current = enumerator.Current;
                            size += CodedOutputStream.ComputeMessageSize(13, current);
                        }
                    }
                    if (this.hasEncryptionKeyVersion)
                    {
                        size += CodedOutputStream.ComputeInt32Size(14, this.EncryptionKeyVersion);
                    }
                    if (this.hasDecryptedSize)
                    {
                        size += CodedOutputStream.ComputeInt32Size(15, this.DecryptedSize);
                    }
                    // Unknown fields are counted as well, so the total equals the bytes WriteTo
                    // produces.
                    size += base.UnknownFields.SerializedSize;
                    this.memoizedSerializedSize = size;
                }
                return size;
            }
        }

        public string Target
        {
            get
            {
                string text = this.target_;
                return text;
            }
        }

        protected override FileInfoEx ThisMessage
        {
            get
            {
                FileInfoEx message = this;
                return message;
            }
        }

        public int User
        {
            get
            {
                int number = this.user_;
                return number;
            }
        }

        /// <summary>
        /// The builder and the message share this one list object. It can be changed while the
        /// builder owns it, and becomes read-only when BuildPartial calls MakeReadOnly.
        /// </summary>
        private pbc::PopsicleList<FileAttribute> attributes_ = new pbc::PopsicleList<FileAttribute>();

        private long atime_;

        private long ctime_;

        private int decryptedSize_;

        /// <summary>
        /// Assigned once, in the static constructor.
        /// </summary>
        private static readonly FileInfoEx defaultInstance;

        /// <summary>
        /// Unset byte and string fields start as ByteString.Empty and "", so the getters do not
        /// return null. The setters also reject null.
        /// </summary>
        private ByteString encryptionKey_ = ByteString.Empty;

        private int encryptionKeyVersion_;

        private int group_;

        /// <summary>
        /// Presence flags, one per scalar field. Only the Builder's Set and Clear methods and the
        /// parser change them, and each of those paths goes through the result object.
        /// </summary>
        private bool hasAtime;

        private bool hasCtime;

        private bool hasDecryptedSize;

        private bool hasEncryptionKey;

        private bool hasEncryptionKeyVersion;

        private bool hasGroup;

        private bool hasInodeNumber;

        private bool hasKeybagID;

        private bool hasMode;

        private bool hasMtime;

        private bool hasProtectionClass;

        private bool hasTarget;

        private bool hasUser;

        private long inodeNumber_;

        private int keybagID_;

        private int mode_;

        private long mtime_;

        private int protectionClass_;

        private int user_;

        /// <summary>
        /// Size cache. It starts at -1, meaning the size has not been computed.
        /// </summary>
        private int memoizedSerializedSize = -1;

        private string target_ = "";

        /// <summary>
        /// Runs once per process, before the first use of FileInfoEx.
        /// </summary>
        static FileInfoEx()
        {
            // BuildPartial performs no IsInitialized check here. That matters because the empty
            // default lacks all eight required fields.
            defaultInstance = new FileInfoEx.Builder().BuildPartial();
            // Reading Protocol.Descriptor makes the runtime run Protocol's static initialization
            // if it has not run yet. The value itself is discarded.
            object descriptor = Protocol.Descriptor;
        }

        public FileInfoEx()
        {
        }

        public static FileInfoEx.Builder CreateBuilder()
        {
            FileInfoEx.Builder builder = new FileInfoEx.Builder();
            return builder;
        }

        /// <summary>
        /// Starts a builder that already holds the prototype's fields. Passing DefaultInstance
        /// yields an empty builder, because MergeFrom skips that instance.
        /// </summary>
        public static FileInfoEx.Builder CreateBuilder(FileInfoEx prototype)
        {
            FileInfoEx.Builder builder = new FileInfoEx.Builder().MergeFrom(prototype);
            return builder;
        }
        /// <summary>
        /// Owns one mutable FileInfoEx in result, and every setter writes directly into it. After
        /// BuildPartial, result is null: a second BuildPartial throws InvalidOperationException. Of
        /// the members here, only Clear assigns a fresh result again.
        /// </summary>
        public sealed class Builder : pb::GeneratedBuilder<FileInfoEx, FileInfoEx.Builder>
        {
            /// <summary>
            /// Rejects null and appends the value at the end of the list, after any attributes
            /// already present.
            /// </summary>
            public FileInfoEx.Builder AddAttributes(FileAttribute value)
            {
                ThrowHelper.ThrowIfNull(value, "value");
                this.result.attributes_.Add(value);
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Stores the FileAttribute returned by builderForValue.Build(), not the builder
            /// itself. Later edits on that builder therefore do not reach this list.
            /// </summary>
            public FileInfoEx.Builder AddAttributes(FileAttribute.Builder builderForValue)
            {
                ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                this.result.attributes_.Add(builderForValue.Build());
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Appends every element of values after the existing attributes, in enumeration order;
            /// it never replaces them.
            /// </summary>
            public FileInfoEx.Builder AddRangeAttributes(IEnumerable<FileAttribute> values)
            {
                this.AddRange<FileAttribute>(values, this.result.attributes_);
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Hands out the message being built, without checking required fields. The steps are:
            /// refuse if already built, freeze the attribute list, then detach result.
            /// </summary>
            public override FileInfoEx BuildPartial()
            {
                if (this.result == null)
                {
                    throw new InvalidOperationException("build() has already been called on this Builder");
                }
                // The list is frozen before hand-off, so nobody holding the builder's
                // AttributesList reference can change the returned message's attributes.
                this.result.attributes_.MakeReadOnly();
                FileInfoEx message = this.result;
                // Dropping the reference keeps this builder from writing into a message that has
                // already been returned.
                this.result = null;
                FileInfoEx built = message;
                return built;
            }

            /// <summary>
            /// Swaps in a new empty message, discarding all set fields, attributes and unknown
            /// fields. It also makes the builder usable again after BuildPartial.
            /// </summary>
            public override FileInfoEx.Builder Clear()
            {
                this.result = new FileInfoEx();
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Each Clear method resets its flag to false and its value to the type default. For
            /// example, after ClearAtime, HasAtime is false, Atime reads 0, and WriteTo skips field
            /// 9.
            /// </summary>
            public FileInfoEx.Builder ClearAtime()
            {
                this.result.hasAtime = false;
                this.result.atime_ = 0L;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Empties the shared list in place, so the reference returned earlier by
            /// AttributesList sees the empty list.
            /// </summary>
            public FileInfoEx.Builder ClearAttributes()
            {
                this.result.attributes_.Clear();
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearCtime()
            {
                this.result.hasCtime = false;
                this.result.ctime_ = 0L;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearDecryptedSize()
            {
                this.result.hasDecryptedSize = false;
                this.result.decryptedSize_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearEncryptionKey()
            {
                this.result.hasEncryptionKey = false;
                this.result.encryptionKey_ = ByteString.Empty;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearEncryptionKeyVersion()
            {
                this.result.hasEncryptionKeyVersion = false;
                this.result.encryptionKeyVersion_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearGroup()
            {
                this.result.hasGroup = false;
                this.result.group_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearInodeNumber()
            {
                this.result.hasInodeNumber = false;
                this.result.inodeNumber_ = 0L;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearKeybagID()
            {
                this.result.hasKeybagID = false;
                this.result.keybagID_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearMode()
            {
                this.result.hasMode = false;
                this.result.mode_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearMtime()
            {
                this.result.hasMtime = false;
                this.result.mtime_ = 0L;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearProtectionClass()
            {
                this.result.hasProtectionClass = false;
                this.result.protectionClass_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearTarget()
            {
                this.result.hasTarget = false;
                this.result.target_ = "";
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder ClearUser()
            {
                this.result.hasUser = false;
                this.result.user_ = 0;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Copies the current state into an independent builder through MergeFrom. Setting
            /// scalars on either builder afterwards leaves the other one unchanged.
            /// </summary>
            public override FileInfoEx.Builder Clone()
            {
                FileInfoEx.Builder builder = new FileInfoEx.Builder().MergeFrom(this.result);
                return builder;
            }
            public FileAttribute GetAttributes(int index)
            {
                FileAttribute attribute = this.result.GetAttributes(index);
                return attribute;
            }

            /// <summary>
            /// Merges other into this builder. Scalars that are set in other overwrite this
            /// builder's values, scalars unset in other leave existing values alone, and attributes
            /// are appended.
            /// </summary>
            public override FileInfoEx.Builder MergeFrom(FileInfoEx other)
            {
                // This is a reference comparison. Merging the shared default instance changes
                // nothing.
                if (other != FileInfoEx.DefaultInstance)
                {
                    if (other.HasKeybagID)
                    {
                        this.KeybagID = other.KeybagID;
                    }
                    if (other.HasTarget)
                    {
                        this.Target = other.Target;
                    }
                    if (other.HasEncryptionKey)
                    {
                        this.EncryptionKey = other.EncryptionKey;
                    }
                    if (other.HasInodeNumber)
                    {
                        this.InodeNumber = other.InodeNumber;
                    }
                    if (other.HasMode)
                    {
                        this.Mode = other.Mode;
                    }
                    if (other.HasUser)
                    {
                        this.User = other.User;
                    }
                    if (other.HasGroup)
                    {
                        this.Group = other.Group;
                    }
                    if (other.HasMtime)
                    {
                        this.Mtime = other.Mtime;
                    }
                    if (other.HasAtime)
                    {
                        this.Atime = other.Atime;
                    }
                    if (other.HasCtime)
                    {
                        this.Ctime = other.Ctime;
                    }
                    if (other.HasProtectionClass)
                    {
                        this.ProtectionClass = other.ProtectionClass;
                    }
                    // Attributes from other come after the existing ones. For example, 2 existing
                    // plus 3 from other gives 5, in that order.
                    if (other.attributes_.Count != 0)
                    {
                        this.AddRange<FileAttribute>(other.attributes_, this.result.attributes_);
                    }
                    if (other.HasEncryptionKeyVersion)
                    {
                        this.EncryptionKeyVersion = other.EncryptionKeyVersion;
                    }
                    if (other.HasDecryptedSize)
                    {
                        this.DecryptedSize = other.DecryptedSize;
                    }
                    // Unknown fields of other are merged in too, so they are written out again by
                    // WriteTo.
                    this.MergeUnknownFields(other.UnknownFields);
                }
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Reads without any extensions by passing ExtensionRegistry.Empty to the two-argument
            /// overload.
            /// </summary>
            public override FileInfoEx.Builder MergeFrom(CodedInputStream input)
            {
                FileInfoEx.Builder builder = ((pb::AbstractBuilder<FileInfoEx, FileInfoEx.Builder>)this).MergeFrom(input, pb::ExtensionRegistry.Empty);
                return builder;
            }

            /// <summary>
            /// A FileInfoEx goes to the typed field-by-field merge. Any other message goes to the
            /// base class's descriptor-driven merge.
            /// </summary>
            public override FileInfoEx.Builder MergeFrom(IMessage other)
            {
                FileInfoEx.Builder builder;
                if (other is FileInfoEx)
                {
                    builder = this.MergeFrom((FileInfoEx) other);
                }
                else
                {
                    base.MergeFrom(other);
                    builder = this;
                }
                return builder;
            }

            /// <summary>
            /// Reads tags until end of input or an end-group tag and sets fields as they arrive,
            /// returning this builder. Because it merges, fields already set and attributes already
            /// present are kept unless a later entry overwrites them.
            /// </summary>
            public override FileInfoEx.Builder MergeFrom(CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
            {
                // Created only when the first unknown tag appears, so input with no unknown fields
                // never touches UnknownFields.
                pb::UnknownFieldSet.Builder builder = null;
                uint tag;
                while (true)
                {
                    // Each tag is (field number << 3) | wire type. For example, 18 = (2 << 3) | 2
                    // is Target as a length-delimited string, and 106 = (13 << 3) | 2 is one
                    // attribute.
                    tag = input.ReadTag();
                    switch (tag)
                    {
                        // ReadTag yields 0 at the end of input. Any unknown fields collected so
                        // far are stored before returning.
                        case 0u:
                            if (builder != null)
                            {
                                this.UnknownFields = builder.Build();
                            }
                            return this;
                        // If the same scalar tag appears twice, the later value overwrites the
                        // earlier one and sets the flag again.
                        case 8u:
                            this.KeybagID = input.ReadInt32();
                            break;
                        case 18u:
                            this.Target = input.ReadString();
                            break;
                        case 26u:
                            this.EncryptionKey = input.ReadBytes();
                            break;
                        case 32u:
                            this.InodeNumber = input.ReadInt64();
                            break;
                        case 40u:
                            this.Mode = input.ReadInt32();
                            break;
                        case 48u:
                            this.User = input.ReadInt32();
                            break;
                        case 56u:
                            this.Group = input.ReadInt32();
                            break;
                        case 64u:
                            this.Mtime = input.ReadInt64();
                            break;
                        case 72u:
                            this.Atime = input.ReadInt64();
                            break;
                        case 80u:
                            this.Ctime = input.ReadInt64();
                            break;
                        case 96u:
                            this.ProtectionClass = input.ReadInt32();
                            break;
                        // Each field-13 entry is read into its own FileAttribute builder and
                        // appended. BuildPartial skips that attribute's required-field check here,
                        // so an incomplete attribute is caught later by this message's
                        // IsInitialized.
                        case 106u:
                        {
                            FileAttribute.Builder attributeBuilder = FileAttribute.CreateBuilder();
                            input.ReadMessage(attributeBuilder, extensionRegistry);
                            this.AddAttributes(attributeBuilder.BuildPartial());
                            break;
                        }
                        case 112u:
                            this.EncryptionKeyVersion = input.ReadInt32();
                            break;
                        case 120u:
                            this.DecryptedSize = input.ReadInt32();
                            break;
                        // An end-group tag stops the loop, for when this message is read as part
                        // of a group. Any other unrecognized tag, such as 88 for a field-11
                        // varint, is kept as an unknown field.
                        default:
                            if (WireFormat.IsEndGroupTag(tag))
                            {
                                if (builder != null)
                                {
                                    this.UnknownFields = builder.Build();
                                }
                                return this;
                            }
                            // The builder is seeded with the fields already stored, so unknown
                            // fields from an earlier merge are not lost.
                            if (builder == null)
                            {
                                builder = UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            // Reads the value according to the tag's wire type and adds it to the
                            // unknown-field builder under the tag's field number.
                            ParseUnknownField(input, builder, extensionRegistry, tag);
                            break;
                    }
                }
            }

            /// <summary>
            /// Each scalar setter marks the field as set even for 0. A value of 0 is therefore
            /// still written by WriteTo and still satisfies IsInitialized.
            /// </summary>
            public FileInfoEx.Builder SetAtime(long value)
            {
                this.result.hasAtime = true;
                this.result.atime_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Replaces the element at index without changing the count. The index must already
            /// exist, so this cannot append.
            /// </summary>
            public FileInfoEx.Builder SetAttributes(int index, FileAttribute value)
            {
                ThrowHelper.ThrowIfNull(value, "value");
                this.result.attributes_[index] = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetAttributes(int index, FileAttribute.Builder builderForValue)
            {
                ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                this.result.attributes_[index] = builderForValue.Build();
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetCtime(long value)
            {
                this.result.hasCtime = true;
                this.result.ctime_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetDecryptedSize(int value)
            {
                this.result.hasDecryptedSize = true;
                this.result.decryptedSize_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Null is rejected, but an empty ByteString is accepted and still counts as set.
            /// </summary>
            public FileInfoEx.Builder SetEncryptionKey(ByteString value)
            {
                ThrowHelper.ThrowIfNull(value, "value");
                this.result.hasEncryptionKey = true;
                this.result.encryptionKey_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetEncryptionKeyVersion(int value)
            {
                this.result.hasEncryptionKeyVersion = true;
                this.result.encryptionKeyVersion_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetGroup(int value)
            {
                this.result.hasGroup = true;
                this.result.group_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetInodeNumber(long value)
            {
                this.result.hasInodeNumber = true;
                this.result.inodeNumber_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetKeybagID(int value)
            {
                this.result.hasKeybagID = true;
                this.result.keybagID_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetMode(int value)
            {
                this.result.hasMode = true;
                this.result.mode_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetMtime(long value)
            {
                this.result.hasMtime = true;
                this.result.mtime_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetProtectionClass(int value)
            {
                this.result.hasProtectionClass = true;
                this.result.protectionClass_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// Null is rejected, but "" is accepted, sets HasTarget and is written as an empty
            /// string under field 2.
            /// </summary>
            public FileInfoEx.Builder SetTarget(string value)
            {
                ThrowHelper.ThrowIfNull(value, "value");
                this.result.hasTarget = true;
                this.result.target_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            public FileInfoEx.Builder SetUser(int value)
            {
                this.result.hasUser = true;
                this.result.user_ = value;
                FileInfoEx.Builder builder = this;
                return builder;
            }

            /// <summary>
            /// The builder's property setters route through the Set methods, so they apply the same
            /// flagging and null checks.
            /// </summary>
            public long Atime
            {
                get
                {
                    long number = this.result.Atime;
                    return number;
                }
                set
                {
                    this.SetAtime(value);
                }
            }

            public int AttributesCount
            {
                get
                {
                    int count = this.result.AttributesCount;
                    return count;
                }
            }

            /// <summary>
            /// Returns the live list inside result, so edits made through it change the message
            /// being built directly. Once BuildPartial has run, the same list object is read-only.
            /// </summary>
            public IPopsicleList<FileAttribute> AttributesList
            {
                get
                {
                    IPopsicleList<FileAttribute> list = this.result.attributes_;
                    return list;
                }
            }

            public long Ctime
            {
                get
                {
                    long number = this.result.Ctime;
                    return number;
                }
                set
                {
                    this.SetCtime(value);
                }
            }

            public int DecryptedSize
            {
                get
                {
                    int number = this.result.DecryptedSize;
                    return number;
                }
                set
                {
                    this.SetDecryptedSize(value);
                }
            }

            /// <summary>
            /// Reports the shared empty message. The base class uses it as the type's template.
            /// </summary>
            public override FileInfoEx DefaultInstanceForType
            {
                get
                {
                    FileInfoEx message = FileInfoEx.DefaultInstance;
                    return message;
                }
            }

            /// <summary>
            /// Reports the same descriptor as the message class, taken from Protocol's statics.
            /// </summary>
            public override Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType
            {
                get
                {
                    return FileInfoEx.Descriptor;
                }
            }

            public ByteString EncryptionKey
            {
                get
                {
                    ByteString bytes = this.result.EncryptionKey;
                    return bytes;
                }
                set
                {
                    this.SetEncryptionKey(value);
                }
            }

            public int EncryptionKeyVersion
            {
                get
                {
                    int number = this.result.EncryptionKeyVersion;
                    return number;
                }
                set
                {
                    this.SetEncryptionKeyVersion(value);
                }
            }

            public int Group
            {
                get
                {
                    int number = this.result.Group;
                    return number;
                }
                set
                {
                    this.SetGroup(value);
                }
            }

            /// <summary>
            /// The Has properties read the presence flags on result, so they reflect Set, Clear and
            /// parsed input alike.
            /// </summary>
            public bool HasAtime
            {
                get
                {
                    bool has = this.result.HasAtime;
                    return has;
                }
            }

            public bool HasCtime
            {
                get
                {
                    bool has = this.result.HasCtime;
                    return has;
                }
            }

            public bool HasDecryptedSize
            {
                get
                {
                    bool has = this.result.HasDecryptedSize;
                    return has;
                }
            }

            public bool HasEncryptionKey
            {
                get
                {
                    bool has = this.result.HasEncryptionKey;
                    return has;
                }
            }

            public bool HasEncryptionKeyVersion
            {
                get
                {
                    bool has = this.result.HasEncryptionKeyVersion;
                    return has;
                }
            }

            public bool HasGroup
            {
                get
                {
                    bool has = this.result.HasGroup;
                    return has;
                }
            }

            public bool HasInodeNumber
            {
                get
                {
                    bool has = this.result.HasInodeNumber;
                    return has;
                }
            }

            public bool HasKeybagID
            {
                get
                {
                    bool has = this.result.HasKeybagID;
                    return has;
                }
            }

            public bool HasMode
            {
                get
                {
                    bool has = this.result.HasMode;
                    return has;
                }
            }

            public bool HasMtime
            {
                get
                {
                    bool has = this.result.HasMtime;
                    return has;
                }
            }

            public bool HasProtectionClass
            {
                get
                {
                    bool has = this.result.HasProtectionClass;
                    return has;
                }
            }

            public bool HasTarget
            {
                get
                {
                    bool has = this.result.HasTarget;
                    return has;
                }
            }

            public bool HasUser
            {
                get
                {
                    bool has = this.result.HasUser;
                    return has;
                }
            }

            public long InodeNumber
            {
                get
                {
                    long number = this.result.InodeNumber;
                    return number;
                }
                set
                {
                    this.SetInodeNumber(value);
                }
            }

            public int KeybagID
            {
                get
                {
                    int number = this.result.KeybagID;
                    return number;
                }
                set
                {
                    this.SetKeybagID(value);
                }
            }

            /// <summary>
            /// Gives the base class access to the message being built. It is null after
            /// BuildPartial, until Clear runs.
            /// </summary>
            protected override FileInfoEx MessageBeingBuilt
            {
                get
                {
                    FileInfoEx message = this.result;
                    return message;
                }
            }

            public int Mode
            {
                get
                {
                    int number = this.result.Mode;
                    return number;
                }
                set
                {
                    this.SetMode(value);
                }
            }

            public long Mtime
            {
                get
                {
                    long number = this.result.Mtime;
                    return number;
                }
                set
                {
                    this.SetMtime(value);
                }
            }

            public int ProtectionClass
            {
                get
                {
                    int number = this.result.ProtectionClass;
                    return number;
                }
                set
                {
                    this.SetProtectionClass(value);
                }
            }

            public string Target
            {
                get
                {
                    string text = this.result.Target;
                    return text;
                }
                set
                {
                    this.SetTarget(value);
                }
            }

            protected override FileInfoEx.Builder ThisBuilder
            {
                get
                {
                    FileInfoEx.Builder builder = this;
                    return builder;
                }
            }

            public int User
            {
                get
                {
                    int number = this.result.User;
                    return number;
                }
                set
                {
                    this.SetUser(value);
                }
            }

            /// <summary>
            /// Every builder starts with its own empty message, which its setters fill in place.
            /// </summary>
            private FileInfoEx result = new FileInfoEx();

            public Builder()
            {
            }
        }
    }
}
