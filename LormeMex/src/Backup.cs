/*
 * Holds one backup record as a protocol-buffer message with five required fields (an int snapshot
 * ID, a size, a last-modified value, a nested BackupInfo and a committed value) and converts it to
 * and from the protobuf wire format. Outside code can only read a Backup; values are written
 * through the nested Builder, which fills a private Backup and hands it out from BuildPartial,
 * after which the builder holds nothing. The static ParseFrom methods create a builder, merge the
 * input into it and build. WriteTo and SerializedSize emit and measure only the fields whose has
 * flag is set. Descriptor and accessor lookups go through static members of the Protocol class.
 */
using pb = global::Google.ProtocolBuffers;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.FieldAccess;
using System;
using System.IO;

namespace LormeMex
{
    /// <summary>
    /// Each field is kept as a value plus a has flag, so a field explicitly set to 0 can be told
    /// apart from one never set.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.2.0.0")]
    public sealed class Backup : GeneratedMessage<Backup, Backup.Builder> {
        public static Backup.Builder CreateBuilder() {return new Backup.Builder(); }
        /// <summary>
        /// Copies every set field of prototype into a new builder through MergeFrom(Backup), so the
        /// builder starts as a copy of prototype.
        /// </summary>
        public static Backup.Builder CreateBuilder(Backup prototype) {
            return new Backup.Builder().MergeFrom(prototype);
        }

        public Backup() { }
        /// <summary>
        /// Built from a fresh builder, so every has flag is false and Info is
        /// BackupInfo.DefaultInstance. MergeFrom(Backup) compares against this exact reference to
        /// skip merging.
        /// </summary>
        private static readonly Backup defaultInstance = new Backup.Builder().BuildPartial();

        static Backup() {
            // Reading Protocol.Descriptor makes that class's static initialization run before
            // Backup's descriptor and accessor table are used; the result of the comparison is
            // discarded.
            object.ReferenceEquals(global::LormeMex.Protocol.Descriptor, null);
        }

        public static Backup DefaultInstance {
            get { return defaultInstance; }
        }

        public override Backup DefaultInstanceForType {
            get { return defaultInstance; }
        }

        protected override Backup ThisMessage {
            get { return this; }
        }

        public static global::Google.ProtocolBuffers.Descriptors.MessageDescriptor Descriptor {
            get { return global::LormeMex.Protocol.internal__static_Backup__Descriptor; }
        }

        protected override global::Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<Backup, Backup.Builder> InternalFieldAccessors {
            get { return global::LormeMex.Protocol.internal__static_Backup__FieldAccessorTable; }
        }

        /// <summary>
        /// Field numbers 1, 2, 3, 5 and 6 fix each field's wire tag, (number &lt;&lt; 3) | wire
        /// type; there is no field 4 in this message.
        /// </summary>
        public const int SnapshotIDFieldNumber = 1;
        private bool hasSnapshotID;
        private int snapshotID_;
        public bool HasSnapshotID {
            get { return hasSnapshotID; }
        }
        public int SnapshotID {
            get { return snapshotID_; }
        }

        public const int SizeFieldNumber = 2;
        private bool hasSize;
        private long size_;
        public bool HasSize {
            get { return hasSize; }
        }
        public long Size {
            get { return size_; }
        }

        public const int LastModifiedFieldNumber = 3;
        private bool hasLastModified;
        private long lastModified_;
        public bool HasLastModified {
            get { return hasLastModified; }
        }
        public long LastModified {
            get { return lastModified_; }
        }

        public const int InfoFieldNumber = 5;
        private bool hasInfo;
        /// <summary>
        /// Starts at BackupInfo.DefaultInstance rather than null, so Info can be read and its
        /// IsInitialized checked even while HasInfo is false.
        /// </summary>
        private global::LormeMex.BackupInfo info_ = global::LormeMex.BackupInfo.DefaultInstance;
        public bool HasInfo {
            get { return hasInfo; }
        }
        public global::LormeMex.BackupInfo Info {
            get { return info_; }
        }

        public const int CommittedFieldNumber = 6;
        private bool hasCommitted;
        private long committed_;
        public bool HasCommitted {
            get { return hasCommitted; }
        }
        public long Committed {
            get { return committed_; }
        }

        /// <summary>
        /// All five fields are required: any missing has flag makes the message uninitialized. The
        /// nested Info must also be initialized, so a Backup whose Info lacks its own required
        /// fields fails too.
        /// </summary>
        public override bool IsInitialized {
            get {
                if (!hasSnapshotID) return false;
                if (!hasSize) return false;
                if (!hasLastModified) return false;
                if (!hasInfo) return false;
                if (!hasCommitted) return false;
                if (!Info.IsInitialized) return false;
                return true;
            }
        }

        /// <summary>
        /// Writes fields in ascending field-number order, each only when its has flag is set. It
        /// then appends unknown fields kept from parsing, so they survive a read-write round trip.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
            int size = SerializedSize;
            if (HasSnapshotID) {
                output.WriteInt32(1, SnapshotID);
            }
            if (HasSize) {
                output.WriteInt64(2, Size);
            }
            if (HasLastModified) {
                output.WriteInt64(3, LastModified);
            }
            if (HasInfo) {
                // Field 5 is length-delimited: tag 42 (5 << 3 | 2), then the byte length of Info,
                // then its bytes.
                output.WriteMessage(5, Info);
            }
            if (HasCommitted) {
                output.WriteInt64(6, Committed);
            }
            UnknownFields.WriteTo(output);
        }

        /// <summary>
        /// -1 marks the size as not yet computed, since any real size is 0 or more. Once set, this
        /// object never clears it.
        /// </summary>
        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
            get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (HasSnapshotID) {
                    // With SnapshotID 1 this adds 2 bytes: the tag byte 8 and a one-byte varint. A
                    // negative int32 is sign-extended to a 10-byte varint, so -1 adds 11.
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, SnapshotID);
                }
                if (HasSize) {
                    // Size 300 adds 3 bytes: the tag byte 16 plus the two-byte varint encoding of
                    // 300.
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt64Size(2, Size);
                }
                if (HasLastModified) {
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt64Size(3, LastModified);
                }
                if (HasInfo) {
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(5, Info);
                }
                if (HasCommitted) {
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt64Size(6, Committed);
                }
                // Unknown fields count toward the size because WriteTo emits them after the known
                // ones.
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
                return size;
            }
        }

        /// <summary>
        /// Every ParseFrom overload creates a fresh builder, merges the whole input into it and
        /// finishes with BuildParsed rather than BuildPartial.
        /// </summary>
        public static Backup ParseFrom(global::Google.ProtocolBuffers.ByteString data) {
            return ((Builder)CreateBuilder().MergeFrom(data)).BuildParsed();
        }
        public static Backup ParseFrom(byte[] data) {
            return ((Builder)CreateBuilder().MergeFrom(data)).BuildParsed();
        }
        public static Backup ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            return ((Builder)CreateBuilder().MergeFrom(input)).BuildParsed();
        }
        public static Backup ParseFrom(global::System.IO.Stream input) {
            return ((Builder)CreateBuilder().MergeFrom(input)).BuildParsed();
        }
        public static Backup ParseFrom(global::Google.ProtocolBuffers.ByteString data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return ((Builder)CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
        }
        public static Backup ParseFrom(byte[] data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return ((Builder)CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
        }
        public static Backup ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return ((Builder)CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
        }
        public static Backup ParseFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return ((Builder)CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
        }
        /// <summary>
        /// Delimited forms read a varint length prefix first and stop after that many bytes, so
        /// several Backup records can be read one after another from one stream.
        /// </summary>
        public static Backup ParseDelimitedFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static Backup ParseDelimitedFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public override Builder CreateBuilderForType() { return new Builder(); }
        /// <summary>
        /// The returned builder holds its own new Backup, so setting scalars on it does not change
        /// this instance.
        /// </summary>
        public override Builder ToBuilder() { return CreateBuilder(this); }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGenerated()]
        public sealed class Builder : GeneratedBuilder<Backup, Builder> {
            protected override Builder ThisBuilder {
                get { return this; }
            }
            public Builder() {}

            /// <summary>
            /// The message under construction. Setters write its private fields directly, and
            /// BuildPartial hands this very object out and then sets the field to null.
            /// </summary>
            private Backup result = new Backup();
            protected override Backup MessageBeingBuilt {
                get { return result; }
            }

            /// <summary>
            /// Replaces the message instead of resetting it, so a Backup already returned by
            /// BuildPartial is untouched and the builder can be used again afterwards.
            /// </summary>
            public override Builder Clear() {
                result = new Backup();
                return this;
            }

            public override Builder Clone() {
                return new Builder().MergeFrom(result);
            }

            public override global::Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType {
                get { return global::LormeMex.Backup.Descriptor; }
            }

            public override global::LormeMex.Backup DefaultInstanceForType {
                get { return global::LormeMex.Backup.DefaultInstance; }
            }

            /// <summary>
            /// Does not check required fields, so the returned Backup may be uninitialized. A
            /// second call throws InvalidOperationException because result is already null.
            /// </summary>
            public override global::LormeMex.Backup BuildPartial() {
                if (result == null) {
                    throw new System.InvalidOperationException("build() has already been called on this Builder");
                }
                Backup returnMe = result;
                result = null;
                return returnMe;
            }

            /// <summary>
            /// Another Backup takes the field-by-field path below; any other message type goes to
            /// the library's generic merge.
            /// </summary>
            public override Builder MergeFrom(global::Google.ProtocolBuffers.IMessage other) {
                if (other is Backup) {
                    return MergeFrom((Backup) other);
                } else {
                    base.MergeFrom(other);
                    return this;
                }
            }

            /// <summary>
            /// Set scalars in other overwrite this builder's values, unset ones leave them alone,
            /// and Info is merged rather than replaced. Example: this builder has SnapshotID 3 and
            /// Size 10, other has only Size 20; the result has SnapshotID 3 and Size 20.
            /// </summary>
            public override Builder MergeFrom(Backup other) {
                // The default instance has no set fields, so merging it would change nothing.
                if (other == global::LormeMex.Backup.DefaultInstance) return this;
                if (other.HasSnapshotID) {
                    SnapshotID = other.SnapshotID;
                }
                if (other.HasSize) {
                    Size = other.Size;
                }
                if (other.HasLastModified) {
                    LastModified = other.LastModified;
                }
                if (other.HasInfo) {
                    MergeInfo(other.Info);
                }
                if (other.HasCommitted) {
                    Committed = other.Committed;
                }
                // Unknown fields from other are added to those this builder already holds.
                this.MergeUnknownFields(other.UnknownFields);
                return this;
            }

            public override Builder MergeFrom(pb::CodedInputStream input) {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }

            /// <summary>
            /// Reads tags until the stream returns 0 (end of input) or an end-group tag, which ends
            /// the message when it is embedded as a group. A scalar field seen twice keeps its last
            /// value, while a second field 5 is merged into the existing Info.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)  {
                // Created only at the first unrecognised tag, seeded with the unknown fields
                // already held, and stored back into UnknownFields on both exit paths. If no
                // unknown tag appears, UnknownFields is left as it was.
                pb::UnknownFieldSet.Builder unknownFields = null;
                while (true) {
                    uint tag = input.ReadTag();
                    switch(tag) {
                        case 0: {
                            if (unknownFields != null) {
                                this.UnknownFields = unknownFields.Build();
                            }
                            return this;
                        }
                        // Tag values are field number shifted left three bits plus wire type 0
                        // (varint): 8 is field 1, 16 field 2, 24 field 3 and 48 field 6.
                        case 8: {
                            SnapshotID = input.ReadInt32();
                            break;
                        }
                        case 16: {
                            Size = input.ReadInt64();
                            break;
                        }
                        case 24: {
                            LastModified = input.ReadInt64();
                            break;
                        }
                        // 42 is field 5 with wire type 2 (length-delimited). The sub-builder
                        // starts from the current Info when one is present, so a second field-5
                        // entry adds to the first instead of replacing it.
                        case 42: {
                            global::LormeMex.BackupInfo.Builder subBuilder = global::LormeMex.BackupInfo.CreateBuilder();
                            if (HasInfo) {
                                subBuilder.MergeFrom(Info);
                            }
                            input.ReadMessage(subBuilder, extensionRegistry);
                            // BuildPartial lets a nested Info that lacks required fields still be
                            // stored; the check is left to IsInitialized.
                            Info = subBuilder.BuildPartial();
                            break;
                        }
                        case 48: {
                            Committed = input.ReadInt64();
                            break;
                        }
                        // Any other tag is kept as an unknown field rather than rejected,
                        // including a known field number that arrives with a different wire type,
                        // such as tag 9 for field 1.
                        default: {
                            if (pb::WireFormat.IsEndGroupTag(tag)) {
                                if (unknownFields != null) {
                                    this.UnknownFields = unknownFields.Build();
                                }
                                return this;
                            }
                            if (unknownFields == null) {
                                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                            break;
                        }
                    }
                }
            }

            public bool HasSnapshotID {
                get { return result.HasSnapshotID; }
            }
            public int SnapshotID {
                get { return result.SnapshotID; }
                set { SetSnapshotID(value); }
            }
            /// <summary>
            /// The setters mark a field present even for 0, so SetSnapshotID(0) still writes 2
            /// bytes and satisfies IsInitialized.
            /// </summary>
            public Builder SetSnapshotID(int value) {
                result.hasSnapshotID = true;
                result.snapshotID_ = value;
                return this;
            }
            /// <summary>
            /// The clear methods restore the default value and drop the has flag, so WriteTo omits
            /// the field and IsInitialized fails until it is set again.
            /// </summary>
            public Builder ClearSnapshotID() {
                result.hasSnapshotID = false;
                result.snapshotID_ = 0;
                return this;
            }

            public bool HasSize {
                get { return result.HasSize; }
            }
            public long Size {
                get { return result.Size; }
                set { SetSize(value); }
            }
            public Builder SetSize(long value) {
                result.hasSize = true;
                result.size_ = value;
                return this;
            }
            public Builder ClearSize() {
                result.hasSize = false;
                result.size_ = 0L;
                return this;
            }

            public bool HasLastModified {
                get { return result.HasLastModified; }
            }
            public long LastModified {
                get { return result.LastModified; }
                set { SetLastModified(value); }
            }
            public Builder SetLastModified(long value) {
                result.hasLastModified = true;
                result.lastModified_ = value;
                return this;
            }
            public Builder ClearLastModified() {
                result.hasLastModified = false;
                result.lastModified_ = 0L;
                return this;
            }

            public bool HasInfo {
                get { return result.HasInfo; }
            }
            public global::LormeMex.BackupInfo Info {
                get { return result.Info; }
                set { SetInfo(value); }
            }
            /// <summary>
            /// Rejects null through ThrowHelper and stores the given BackupInfo as it is, replacing
            /// any earlier Info without merging.
            /// </summary>
            public Builder SetInfo(global::LormeMex.BackupInfo value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.hasInfo = true;
                result.info_ = value;
                return this;
            }
            /// <summary>
            /// Calls Build on the given builder and stores the result, so that builder's own Build
            /// rules apply here.
            /// </summary>
            public Builder SetInfo(global::LormeMex.BackupInfo.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                result.hasInfo = true;
                result.info_ = builderForValue.Build();
                return this;
            }
            /// <summary>
            /// If this builder already has an Info that is not the default instance, the two are
            /// merged through a BackupInfo builder seeded with the current value. Otherwise value
            /// is stored as it is. In both cases HasInfo becomes true.
            /// </summary>
            public Builder MergeInfo(global::LormeMex.BackupInfo value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                if (result.HasInfo &&
                    result.info_ != global::LormeMex.BackupInfo.DefaultInstance) {
                        result.info_ =
                          global::LormeMex.BackupInfo.CreateBuilder(result.info_).MergeFrom(value).BuildPartial();
                } else {
                    result.info_ = value;
                }
                result.hasInfo = true;
                return this;
            }
            /// <summary>
            /// Resets Info to the shared default instance rather than null, so Info stays readable
            /// and IsInitialized can still inspect it.
            /// </summary>
            public Builder ClearInfo() {
                result.hasInfo = false;
                result.info_ = global::LormeMex.BackupInfo.DefaultInstance;
                return this;
            }

            public bool HasCommitted {
                get { return result.HasCommitted; }
            }
            public long Committed {
                get { return result.Committed; }
                set { SetCommitted(value); }
            }
            public Builder SetCommitted(long value) {
                result.hasCommitted = true;
                result.committed_ = value;
                return this;
            }
            public Builder ClearCommitted() {
                result.hasCommitted = false;
                result.committed_ = 0L;
                return this;
            }
        }

    }

}
