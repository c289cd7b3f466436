/*
 * Defines a protocol buffer message carrying one file checksum as bytes (field 1) and a repeated
 * list of ChunkErrorIndex messages (field 2), together with its Builder. A Builder edits a single
 * private FileChunkError in place, and BuildPartial hands that instance out, freezing its list and
 * dropping the builder's reference. After that the message is only read, which is what lets
 * SerializedSize cache its result. Parsing runs through the static ParseFrom overloads: a fresh
 * Builder merges the wire data tag by tag, then BuildParsed returns the message. Merging from
 * another message overwrites the checksum only when the source has one, and appends the source's
 * list entries.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
using Google.ProtocolBuffers.FieldAccess;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;

public sealed class FileChunkError : Google.ProtocolBuffers.GeneratedMessage<FileChunkError, FileChunkError.Builder> {
    public const int FileChecksumFieldNumber = 1;
    public const int ChunkErrorFieldNumber = 2;
    public FileChunkError() {
    }

        /// <summary>
        /// Tracks presence separately from the value, because an empty ByteString is still a
        /// legitimate set value.
        /// </summary>
        private bool hasFileChecksum;
        private Google.ProtocolBuffers.ByteString fileChecksum_ = Google.ProtocolBuffers.ByteString.Empty;
        /// <summary>
        /// The same list object is mutable while the Builder owns the message and is made read-only
        /// by BuildPartial.
        /// </summary>
        private Google.ProtocolBuffers.Collections.PopsicleList<ChunkErrorIndex> chunkError_ = new Google.ProtocolBuffers.Collections.PopsicleList<ChunkErrorIndex>();
        /// <summary>
        /// Minus one means not yet computed; any other value is the cached byte count from
        /// SerializedSize.
        /// </summary>
        private int memoizedSerializedSize = -1;


        /// <summary>
        /// An empty message with no checksum and an empty, already frozen list; Builder.MergeFrom
        /// compares against it by reference to skip merging.
        /// </summary>
        private static readonly FileChunkError defaultInstance = new Builder().BuildPartial();

        static FileChunkError() {
            object.ReferenceEquals(global::Protocol.Descriptor, null); // Touch the containing class, in case it has static state
        }

        public static Google.ProtocolBuffers.Descriptors.MessageDescriptor Descriptor {
            get { return global::Protocol.internal__static_FileChunkError__Descriptor; }
        }

        protected override Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<FileChunkError, FileChunkError.Builder> InternalFieldAccessors {
            get { return global::Protocol.internal__static_FileChunkError__FieldAccessorTable; }
        }
    
        public static FileChunkError DefaultInstance {
            get { return defaultInstance; }
        }

        public override FileChunkError DefaultInstanceForType {
            get { return DefaultInstance; }
        }
        
        protected override FileChunkError ThisMessage {
            get { return this; }
        }

        public bool HasFileChecksum {
            get { return hasFileChecksum; }
        }
        public Google.ProtocolBuffers.ByteString FileChecksum {
            get { return fileChecksum_; }
        }

        public int ChunkErrorCount {
            get { return chunkError_.Count; }
        }
        public System.Collections.Generic.IList<ChunkErrorIndex> ChunkErrorList {
            get { return chunkError_; }
        }
        public ChunkErrorIndex GetChunkError(int index) {
            return chunkError_[index];
        }


        /// <summary>
        /// Requires field 1 to be present and every list entry to be initialized in turn; an empty
        /// list passes.
        /// </summary>
        public override bool IsInitialized {
            get {
                if (!hasFileChecksum) return false;
                foreach (ChunkErrorIndex element in ChunkErrorList) {
                    if (!element.IsInitialized) return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Writes fields in field-number order, checksum first, then every list entry, then any
        /// unknown fields kept from parsing.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            int size = SerializedSize;
            if (HasFileChecksum) {
                output.WriteBytes(1, FileChecksum);
            }
            foreach (ChunkErrorIndex element in ChunkErrorList) {
                output.WriteMessage(2, element);
            }
            UnknownFields.WriteTo(output);
        }
        /// <summary>
        /// Computed once and then cached, so it stays correct only because a built message no
        /// longer changes. For example, a 4-byte checksum adds 6 bytes: one tag byte, one length
        /// byte and the 4 data bytes.
        /// </summary>
        public override int SerializedSize {
            get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;
                
                size = 0;
                if (HasFileChecksum) {
                    size += pb::CodedOutputStream.ComputeBytesSize(1, FileChecksum);
                }
                foreach (ChunkErrorIndex element in ChunkErrorList) {
                    size += pb::CodedOutputStream.ComputeMessageSize(2, element);
                }
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
                return size;
            }
        }

        public static FileChunkError ParseFrom(pb::ByteString data) {
            return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
        }
        public static FileChunkError ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
            return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
        }
        public static FileChunkError ParseFrom(byte[] data) {
            return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
        }
        public static FileChunkError ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
            return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
        }
        public static FileChunkError ParseFrom(global::System.IO.Stream input) {
            return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
        }
        public static FileChunkError ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
            return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
        }
        public static FileChunkError ParseFrom(pb::CodedInputStream input) {
            return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
        }
        public static FileChunkError ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
            return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
        }
        /// <summary>
        /// Reads a length prefix first, so several messages can follow one another in the same
        /// stream.
        /// </summary>
        public static FileChunkError ParseDelimitedFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static FileChunkError ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
    
        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        /// <summary>
        /// Starts from an empty builder and merges the prototype into it, giving an editable copy
        /// of its checksum and list.
        /// </summary>
        public static Builder CreateBuilder(FileChunkError prototype) {
            return new Builder().MergeFrom(prototype);
        }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public sealed class Builder : pb::GeneratedBuilder<FileChunkError, Builder> {
            /// <summary>
            /// The one message instance being edited; it is null after BuildPartial until Clear
            /// assigns a new one.
            /// </summary>
            private FileChunkError result = new FileChunkError();
            public Builder() {}
            
            protected override Builder ThisBuilder {
                get { return this; }
            }
            
            protected override FileChunkError MessageBeingBuilt {
                get { return result; }
            }

            /// <summary>
            /// Replaces the message rather than emptying it, so Clear also makes a builder usable
            /// again after BuildPartial.
            /// </summary>
            public override Builder Clear() {
                result = new FileChunkError();
                return this;
            }
            
            /// <summary>
            /// Merges the current state into a fresh builder, so later edits to either builder do
            /// not touch the other's list.
            /// </summary>
            public override Builder Clone() {
                return new Builder().MergeFrom(result);
            }

            public override Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType {
                get { return global::FileChunkError.Descriptor; }
            }
            
            public override FileChunkError DefaultInstanceForType {
                get { return global::FileChunkError.DefaultInstance; }
            }
            
            /// <summary>
            /// Does no initialization check, so a message without a checksum can come out of here.
            /// A second call throws because result is null, and the other builder members should
            /// not be used until Clear runs.
            /// </summary>
            public override FileChunkError BuildPartial() {
                if (result == null) {
                    throw new global::System.InvalidOperationException("build() has already been called on this Builder");
                }
                // Freezes the list before handing the message out, so ChunkErrorList on the built
                // message cannot be changed.
                result.chunkError_.MakeReadOnly();
                FileChunkError returnMe = result;
                result = null;
                return returnMe;
            }

            public override Builder MergeFrom(pb::IMessage other) {
                if (other is FileChunkError) {
                    return MergeFrom((FileChunkError) other);
                } else {
                    base.MergeFrom(other);
                    return this;
                }
            }
            
            public override Builder MergeFrom(FileChunkError other) {
                // Merging the default instance changes nothing, so it returns early.
                if (other == global::FileChunkError.DefaultInstance) return this;
                if (other.HasFileChecksum) {
                    FileChecksum = other.FileChecksum;
                }
                // Appends rather than replaces: a builder holding [a] merged with [b, c] ends up
                // with [a, b, c].
                if (other.chunkError_.Count != 0) {
                    base.AddRange(other.chunkError_, result.chunkError_);
                }
                this.MergeUnknownFields(other.UnknownFields);
                return this;
            }
            
            public override Builder MergeFrom(pb::CodedInputStream input) {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            
            /// <summary>
            /// Reads tags until the input ends (tag 0) or an end-group tag closes an enclosing
            /// group. Unknown fields are gathered into a builder created only when the first
            /// unknown tag appears, starting from the fields already held. They are stored back
            /// only on return, so fields seen before an exception are not kept.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
                Google.ProtocolBuffers.UnknownFieldSet.Builder unknownFields = null;
                while (true) {
                    uint tag = input.ReadTag();
                    switch(tag) {
                        case 0: {
                           if (unknownFields != null) {
                               this.UnknownFields = unknownFields.Build();
                           }
                           return this;
                        }
                        // Any tag other than 0, 10 and 18 lands here; case order inside a C#
                        // switch does not change which case matches.
                        default: {
                            if (pb::WireFormat.IsEndGroupTag(tag)) {
                                if (unknownFields != null) {
                                    this.UnknownFields = unknownFields.Build();
                                }
                                return this;
                            }
                            if (unknownFields == null) {
                                unknownFields = Google.ProtocolBuffers.UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                            break;
                        }
                        // Tag 10 is field 1 shifted left three bits with wire type 2
                        // (length-delimited): 1*8+2. If the field appears more than once, the last
                        // value wins.
                        case 10: {
                            FileChecksum = input.ReadBytes();
                            break;
                        }
                        // Tag 18 is field 2 with wire type 2: 2*8+2. Each occurrence adds one list
                        // entry.
                        case 18: {
                            global::ChunkErrorIndex.Builder subBuilder = global::ChunkErrorIndex.CreateBuilder();
                            input.ReadMessage(subBuilder, extensionRegistry);
                            // BuildPartial is used here, so a sub-message missing required fields
                            // is still added to the list.
                            AddChunkError(subBuilder.BuildPartial());
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Resets both the flag and the value, so FileChecksum reads Empty afterwards and
            /// IsInitialized becomes false.
            /// </summary>
            public Builder ClearFileChecksum() {
                result.hasFileChecksum = false;
                result.fileChecksum_ = Google.ProtocolBuffers.ByteString.Empty;
                return this;
            }

            public int ChunkErrorCount {
                get { return result.ChunkErrorCount; }
            }
            /// <summary>
            /// Returns the live list of the message being built, so changes made through it go
            /// straight into that message.
            /// </summary>
            public pb::Collections.IPopsicleList<ChunkErrorIndex> ChunkErrorList {
                get { return result.chunkError_; }
            }
            public ChunkErrorIndex GetChunkError(int index) {
                return result.GetChunkError(index);
            }
            /// <summary>
            /// Replaces an existing entry; the list indexer rejects an index outside 0 to Count-1.
            /// </summary>
            public Builder SetChunkError(int index, ChunkErrorIndex value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.chunkError_[index] = value;
                return this;
            }
            /// <summary>
            /// Builds the sub-builder at call time, so later edits to that sub-builder do not reach
            /// this list.
            /// </summary>
            public Builder SetChunkError(int index, ChunkErrorIndex.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                result.chunkError_[index] = builderForValue.Build();
                return this;
            }
            public Builder AddChunkError(ChunkErrorIndex value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.chunkError_.Add(value);
                return this;
            }
            /// <summary>
            /// Like SetChunkError with a builder, the value is built now and appended to the end of
            /// the list.
            /// </summary>
            public Builder AddChunkError(ChunkErrorIndex.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                result.chunkError_.Add(builderForValue.Build());
                return this;
            }
            public Builder AddRangeChunkError(scg::IEnumerable<ChunkErrorIndex> values) {
                AddRange(values, result.chunkError_);
                return this;
            }
            public Builder ClearChunkError() {
                result.chunkError_.Clear();
                return this;
            }

            public bool HasFileChecksum {
                get { return result.hasFileChecksum; }
            }
            public Google.ProtocolBuffers.ByteString FileChecksum {
                get { return result.FileChecksum; }
                set { SetFileChecksum(value); }
            }
            /// <summary>
            /// Rejects null. Setting Empty still marks the field present, so an empty checksum is
            /// written with zero length and satisfies IsInitialized.
            /// </summary>
            public Builder SetFileChecksum(Google.ProtocolBuffers.ByteString value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.hasFileChecksum = true;
                result.fileChecksum_ = value;
                return this;
            }
        }
    
}
