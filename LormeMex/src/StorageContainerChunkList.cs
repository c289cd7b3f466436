/*
 * Defines a Protocol Buffers message carrying a storage container key, a nested HostInfo message,
 * a repeated list of chunk checksum byte strings and an authorization token string, plus the
 * Builder that fills it in. Callers either parse bytes through the static
 * ParseFrom/ParseDelimitedFrom methods or call CreateBuilder, set fields and build; each path ends
 * in Builder.BuildPartial, which hands over the builder's mutable instance and freezes the
 * checksum list. Serialization runs through SerializedSize, which caches its result, and WriteTo,
 * which emits the fields in field-number order followed by any unknown fields kept from parsing.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;

#region Messages

public sealed class StorageContainerChunkList : pb::GeneratedMessage<StorageContainerChunkList, StorageContainerChunkList.Builder> {
	public StorageContainerChunkList() { }
	/// <summary>
	/// Built from an empty Builder, so every has-flag is false, scalars hold their empty defaults
	/// and the checksum list is empty and frozen; MergeFrom compares against this exact instance by
	/// reference.
	/// </summary>
	private static readonly StorageContainerChunkList defaultInstance = new Builder().BuildPartial();

	static StorageContainerChunkList() {
		// Reading Protocol.Descriptor runs Protocol's static initialization, so the descriptor and
		// accessor-table fields returned below are set before first use; the comparison result
		// itself is discarded.
		object.ReferenceEquals(global::Protocol.Descriptor, null);
	}

	public static StorageContainerChunkList DefaultInstance {
		get { return defaultInstance; }
	}

	public override StorageContainerChunkList DefaultInstanceForType {
		get { return defaultInstance; }
	}

	protected override StorageContainerChunkList ThisMessage  {
		get { return this; }
	}

	public static pbd::MessageDescriptor Descriptor {
		get { return global::Protocol.internal__static_StorageContainerChunkList__Descriptor; }
	}

	protected override pb::FieldAccess.FieldAccessorTable<global::StorageContainerChunkList, global::StorageContainerChunkList.Builder> InternalFieldAccessors {
		get { return global::Protocol.internal__static_StorageContainerChunkList__FieldAccessorTable; }
	}

	/// <summary>
	/// Each scalar field pairs a has-flag with a value that defaults to an empty value, so an
	/// explicitly set empty key can still be told apart from an unset one.
	/// </summary>
	public const int StorageContainerKeyFieldNumber = 1;
	private bool hasStorageContainerKey;
	private pb::ByteString storageContainerKey_ = pb::ByteString.Empty;

	public bool HasStorageContainerKey {
		get { return hasStorageContainerKey; }
	}

	public pb::ByteString StorageContainerKey {
		get { return storageContainerKey_; }
	}

	public const int HostInfoFieldNumber = 2;
	private bool hasHostInfo;
	private global::HostInfo hostInfo_ = global::HostInfo.DefaultInstance;

	public bool HasHostInfo {
		get { return hasHostInfo; }
	}

	public global::HostInfo HostInfo {
		get { return hostInfo_; }
	}

	public const int ChunkChecksumFieldNumber = 3;
	/// <summary>
	/// The repeated field has no has-flag: an empty list means no checksums were set or parsed, and
	/// duplicates are kept in insertion order.
	/// </summary>
	private pbc::PopsicleList<pb::ByteString> chunkChecksum_ = new pbc::PopsicleList<pb::ByteString>();

	public scg::IList<pb::ByteString> ChunkChecksumList {
		// Callers of the built message get a read-only view; the only writable route to this list
		// is through the Builder.
		get { return pbc::Lists.AsReadOnly(chunkChecksum_); }
	}

	public int ChunkChecksumCount {
		get { return chunkChecksum_.Count; }
	}

	public pb::ByteString GetChunkChecksum(int index) {
		return chunkChecksum_[index];
	}

	public const int StorageContainerAuthorizationTokenFieldNumber = 4;
	private bool hasStorageContainerAuthorizationToken;
	private string storageContainerAuthorizationToken_ = "";

	public bool HasStorageContainerAuthorizationToken {
		get { return hasStorageContainerAuthorizationToken; }
	}

	public string StorageContainerAuthorizationToken {
		get { return storageContainerAuthorizationToken_; }
	}

	/// <summary>
	/// Fields 1, 2 and 4 must be present and the nested HostInfo must itself be initialized; the
	/// checksum list may be empty.
	/// </summary>
	public override bool IsInitialized {
		get {
			if (!hasStorageContainerKey) return false;
			if (!hasHostInfo) return false;
			if (!hasStorageContainerAuthorizationToken) return false;
			if (!HostInfo.IsInitialized) return false;
			return true;
		}
	}

	public override void WriteTo(pb::CodedOutputStream output) {
		int size = SerializedSize;
		if (HasStorageContainerKey) {
			output.WriteBytes(1, StorageContainerKey);
		}
		if (HasHostInfo) {
			output.WriteMessage(2, HostInfo);
		}
		// Each checksum is written as its own tag and length-prefixed bytes, not as one packed
		// block.
		if (chunkChecksum_.Count > 0) {
			foreach (pb::ByteString element in chunkChecksum_) {
				output.WriteBytes(3, element);
			}
		}
		if (HasStorageContainerAuthorizationToken) {
			output.WriteString(4, StorageContainerAuthorizationToken);
		}
		// Unknown fields gathered while parsing are written back after the known fields, so they
		// survive a parse-and-write round trip.
		UnknownFields.WriteTo(output);
	}

	/// <summary>
	/// A value of -1 marks the size as not yet computed; once computed it is returned unchanged on
	/// later reads.
	/// </summary>
	private int memoizedSerializedSize = -1;
	public override int SerializedSize {
		get {
			int size = memoizedSerializedSize;
			if (size != -1) return size;

			size = 0;
			if (HasStorageContainerKey) {
				size += pb::CodedOutputStream.ComputeBytesSize(1, StorageContainerKey);
			}
			if (HasHostInfo) {
				size += pb::CodedOutputStream.ComputeMessageSize(2, HostInfo);
			}
			{
				int dataSize = 0;
				foreach (pb::ByteString element in ChunkChecksumList) {
					dataSize += pb::CodedOutputStream.ComputeBytesSizeNoTag(element);
				}
				size += dataSize;
				// The tag for field 3 (26) fits in one byte, so each element adds exactly one tag
				// byte; two 32-byte checksums give 2 × (1 length byte + 32) + 2 = 68 bytes.
				size += 1 * chunkChecksum_.Count;
			}
			if (HasStorageContainerAuthorizationToken) {
				size += pb::CodedOutputStream.ComputeStringSize(4, StorageContainerAuthorizationToken);
			}
			size += UnknownFields.SerializedSize;
			memoizedSerializedSize = size;
			return size;
		}
	}

	public static StorageContainerChunkList ParseFrom(pb::ByteString data) {
		return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
		return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(byte[] data) {
		return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
		return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(global::System.IO.Stream input) {
		return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
		return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
	}
	/// <summary>
	/// Reads a length prefix first and parses only that many bytes, which lets several messages sit
	/// back to back in one stream.
	/// </summary>
	public static StorageContainerChunkList ParseDelimitedFrom(global::System.IO.Stream input) {
		return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
	}
	public static StorageContainerChunkList ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
		return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(pb::CodedInputStream input) {
		return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
	}
	public static StorageContainerChunkList ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
		return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
	}
	public static Builder CreateBuilder() { return new Builder(); }
	public override Builder ToBuilder() { return CreateBuilder(this); }
	public override Builder CreateBuilderForType() { return new Builder(); }
	/// <summary>
	/// Copies a prototype by merging it into an empty builder, which is also how ToBuilder gets an
	/// editable copy of a built message.
	/// </summary>
	public static Builder CreateBuilder(StorageContainerChunkList prototype) {
		return (Builder) new Builder().MergeFrom(prototype);
	}

	public sealed class Builder : pb::GeneratedBuilder<StorageContainerChunkList, Builder> {
		protected override Builder ThisBuilder {
			get { return this; }
		}

		/// <summary>
		/// The builder edits this instance in place through its private fields, then gives it away
		/// in BuildPartial instead of copying it.
		/// </summary>
		private StorageContainerChunkList result = new StorageContainerChunkList();

		public bool HasStorageContainerKey {
			get { return result.HasStorageContainerKey; }
		}
		public pb::ByteString StorageContainerKey {
			get { return result.StorageContainerKey; }
			set { SetStorageContainerKey(value); }
		}
		/// <summary>
		/// Setting any scalar also sets its has-flag; passing null is rejected before either field
		/// changes.
		/// </summary>
		public Builder SetStorageContainerKey(pb::ByteString value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			result.hasStorageContainerKey = true;
			result.storageContainerKey_ = value;
			return this;
		}

		public Builder ClearStorageContainerKey() {
			result.hasStorageContainerKey = false;
			result.storageContainerKey_ = pb::ByteString.Empty;
			return this;
		}

		public bool HasHostInfo {
			get { return result.HasHostInfo; }
		}
		public global::HostInfo HostInfo {
			get { return result.HostInfo; }
			set { SetHostInfo(value); }
		}
		public Builder SetHostInfo(global::HostInfo value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			result.hasHostInfo = true;
			result.hostInfo_ = value;
			return this;
		}
		/// <summary>
		/// The nested builder is built right away, so later changes to builderForValue do not reach
		/// this message.
		/// </summary>
		public Builder SetHostInfo(global::HostInfo.Builder builderForValue) {
			pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
			result.hasHostInfo = true;
			result.hostInfo_ = builderForValue.Build();
			return this;
		}
		public Builder MergeHostInfo(global::HostInfo value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			// When HostInfo is already set to a non-default value, the incoming fields are merged
			// into a copy of it; otherwise the incoming message simply replaces it.
			if (result.HasHostInfo &&
				result.hostInfo_ != global::HostInfo.DefaultInstance) {
					result.hostInfo_ =
						global::HostInfo.CreateBuilder(result.hostInfo_).MergeFrom(value).BuildPartial();
			} else {
				result.hostInfo_ = value;
			}
			result.hasHostInfo = true;
			return this;
		}
		public Builder ClearHostInfo() {
			result.hasHostInfo = false;
			result.hostInfo_ = global::HostInfo.DefaultInstance;
			return this;
		}

		/// <summary>
		/// Returns the live list rather than a copy, so edits made through it change the message
		/// being built until BuildPartial freezes it.
		/// </summary>
		public pbc::IPopsicleList<pb::ByteString> ChunkChecksumList {
			get { return result.chunkChecksum_; }
		}
		public int ChunkChecksumCount {
			get { return result.ChunkChecksumCount; }
		}
		public pb::ByteString GetChunkChecksum(int index) {
			return result.GetChunkChecksum(index);
		}
		/// <summary>
		/// The index must already exist in the list; this replaces an element and never appends
		/// one.
		/// </summary>
		public Builder SetChunkChecksum(int index, pb::ByteString value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			result.chunkChecksum_[index] = value;
			return this;
		}
		public Builder AddChunkChecksum(pb::ByteString value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			result.chunkChecksum_.Add(value);
			return this;
		}
		public Builder AddRangeChunkChecksum(scg::IEnumerable<pb::ByteString> values) {
			base.AddRange(values, result.chunkChecksum_);
			return this;
		}
		public Builder ClearChunkChecksum() {
			result.chunkChecksum_.Clear();
			return this;
		}

		public bool HasStorageContainerAuthorizationToken {
			get { return result.HasStorageContainerAuthorizationToken; }
		}
		public string StorageContainerAuthorizationToken {
			get { return result.StorageContainerAuthorizationToken; }
			set { SetStorageContainerAuthorizationToken(value); }
		}
		public Builder SetStorageContainerAuthorizationToken(string value) {
			pb::ThrowHelper.ThrowIfNull(value, "value");
			result.hasStorageContainerAuthorizationToken = true;
			result.storageContainerAuthorizationToken_ = value;
			return this;
		}
		public Builder ClearStorageContainerAuthorizationToken() {
			result.hasStorageContainerAuthorizationToken = false;
			result.storageContainerAuthorizationToken_ = "";
			return this;
		}

		/// <summary>
		/// Gives the builder a fresh instance, which also makes it usable again after BuildPartial
		/// has cleared result.
		/// </summary>
		public override Builder Clear() {
			result = new StorageContainerChunkList();
			return this;
		}

		/// <summary>
		/// The copy is made by merging, so it receives its own checksum list instead of sharing
		/// this builder's list.
		/// </summary>
		public override Builder Clone() {
			return new Builder().MergeFrom(result);
		}

		protected override StorageContainerChunkList MessageBeingBuilt {
			get { return result; }
		}

		public override pbd::MessageDescriptor DescriptorForType {
			get { return global::StorageContainerChunkList.Descriptor; }
		}

		public override global::StorageContainerChunkList DefaultInstanceForType {
			get { return global::StorageContainerChunkList.DefaultInstance; }
		}

		/// <summary>
		/// After this returns result is null, so a second build throws here, and setters that go
		/// through result fail as well until Clear is called.
		/// </summary>
		public override StorageContainerChunkList BuildPartial() {
			if (result == null) {
				throw new global::System.InvalidOperationException("build() has already been called on this Builder");
			}
			// Freezing the list stops edits through a list reference taken earlier from
			// ChunkChecksumList from changing the finished message.
			result.chunkChecksum_.MakeReadOnly();
			StorageContainerChunkList returnMe = result;
			result = null;
			return returnMe;
		}

		public override Builder MergeFrom(pb::IMessage other) {
			if (other is StorageContainerChunkList) {
				return MergeFrom((StorageContainerChunkList) other);
			} else {
				base.MergeFrom(other);
				return this;
			}
		}

		public override Builder MergeFrom(StorageContainerChunkList other) {
			// Merging the default instance changes nothing, so it returns early.
			if (other == global::StorageContainerChunkList.DefaultInstance) return this;
			// Scalars set in other overwrite this builder's values, HostInfo is merged field by
			// field, and checksums are appended after any already present.
			if (other.HasStorageContainerKey) {
				StorageContainerKey = other.StorageContainerKey;
			}
			if (other.HasHostInfo) {
				MergeHostInfo(other.HostInfo);
			}
			if (other.chunkChecksum_.Count != 0) {
				base.AddRange(other.chunkChecksum_, result.chunkChecksum_);
			}
			if (other.HasStorageContainerAuthorizationToken) {
				StorageContainerAuthorizationToken = other.StorageContainerAuthorizationToken;
			}
			// Unknown fields from other are combined with those already held, so none are lost by
			// the merge.
			this.MergeUnknownFields(other.UnknownFields);
			return this;
		}

		public override Builder MergeFrom(pb::CodedInputStream input) {
			return MergeFrom(input, pb::ExtensionRegistry.Empty);
		}

		public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
			// Created lazily and seeded with the current unknown fields, so messages without
			// unknown tags never build an extra set.
			pb::UnknownFieldSet.Builder unknownFields = null;
			uint tag;
			while (true) {
				tag = input.ReadTag();
				switch (tag) {
					case 0: { // No more data, exit loop.
						if (unknownFields != null) { this.UnknownFields = unknownFields.Build(); }
						return this;
					}
					// Tags are (field number << 3) | wire type; 10, 18, 26 and 34 are fields 1 to
					// 4, each length-delimited (type 2).
					case 10: {
						StorageContainerKey = input.ReadBytes();
						break;
					}
					case 18: {
						// Seeding the sub-builder with the existing HostInfo makes a repeated
						// field 2 in the input merge into the earlier value instead of replacing
						// it.
						global::HostInfo.Builder subBuilder = global::HostInfo.CreateBuilder();
						if (HasHostInfo) {
							subBuilder.MergeFrom(HostInfo);
						}
						input.ReadMessage(subBuilder, extensionRegistry);
						HostInfo = subBuilder.BuildPartial();
						break;
					}
					// Each occurrence of field 3 appends one checksum, so the list keeps the order
					// in which they appear on the wire.
					case 26: {
						AddChunkChecksum(input.ReadBytes());
						break;
					}
					case 34: {
						StorageContainerAuthorizationToken = input.ReadString();
						break;
					}
					default: {
						// An end-group tag ends this message when it is being read as a group, so
						// parsing stops here just as it does at the end of input.
						if (pb::WireFormat.IsEndGroupTag(tag)) {
							if (unknownFields != null) {
								this.UnknownFields = unknownFields.Build();
							}
							return this;
						}
						if (unknownFields == null) {
							unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
						}
						// Any other tag, including a known field number with an unexpected wire
						// type, is read and kept in the unknown-field set rather than dropped.
						ParseUnknownField(input, unknownFields, extensionRegistry, tag);
						break;
					}
				}
			}
		}
	}
}

#endregion
