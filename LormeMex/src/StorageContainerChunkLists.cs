/*
 * Defines a protocol buffer message with two repeated nested-message fields and an optional
 * uint32, plus the nested Builder that creates it. Field 1 holds StorageContainerChunkList items,
 * field 2 holds FileError items, and field 3 is the uint32. A message is built by changing the
 * Builder's private result object and then calling BuildPartial, which makes both lists read-only
 * and detaches the object from the builder. Parsing sends bytes through the Builder's tag loop,
 * which appends list items and sets the optional value. Serialization writes the same fields in
 * field-number order, followed by any unknown fields.
 */
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.IO;
public sealed class StorageContainerChunkLists : pb::GeneratedMessage<StorageContainerChunkLists, StorageContainerChunkLists.Builder> {
  public StorageContainerChunkLists() { }
  /// <summary>
  /// Built through BuildPartial, so its lists are already read-only. It has empty lists and no
  /// verbosity value, and MergeFrom returns early when it is handed this exact object.
  /// </summary>
  private static readonly StorageContainerChunkLists defaultInstance = new Builder().BuildPartial();

  public override StorageContainerChunkLists DefaultInstanceForType {
    get { return defaultInstance; }
  }

  /// <summary>
  /// The descriptor and the accessor table below both come from the Protocol class, whose static
  /// setup is triggered by this class's static constructor.
  /// </summary>
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_StorageContainerChunkLists__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<StorageContainerChunkLists, StorageContainerChunkLists.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_StorageContainerChunkLists__FieldAccessorTable; }
  }

  public static StorageContainerChunkLists DefaultInstance {
    get { return defaultInstance; }
  }

  protected override StorageContainerChunkLists ThisMessage {
    get { return this; }
  }

  public const int StorageContainerChunkListFieldNumber = 1;
  /// <summary>
  /// Repeated field 1. The builder appends to this same list while building, and BuildPartial then
  /// makes it read-only, so on a built message the list returned by StorageContainerChunkListList
  /// rejects changes.
  /// </summary>
  private pbc::PopsicleList<global::StorageContainerChunkList> storageContainerChunkList_ = new pbc::PopsicleList<global::StorageContainerChunkList>();
  public int StorageContainerChunkListCount {
    get { return storageContainerChunkList_.Count; }
  }
  public global::System.Collections.Generic.IList<global::StorageContainerChunkList> StorageContainerChunkListList {
    get { return storageContainerChunkList_; }
  }
  public global::StorageContainerChunkList GetStorageContainerChunkList(int index) {
    return storageContainerChunkList_[index];
  }
  public const int FileErrorFieldNumber = 2;
  /// <summary>
  /// Repeated field 2, made read-only by BuildPartial in the same way as the list above.
  /// </summary>
  private pbc::PopsicleList<global::FileError> fileError_ = new pbc::PopsicleList<global::FileError>();
  public int FileErrorCount {
    get { return fileError_.Count; }
  }
  public global::System.Collections.Generic.IList<global::FileError> FileErrorList {
    get { return fileError_; }
  }
  public global::FileError GetFileError(int index) {
    return fileError_[index];
  }

  public const int VerbosityLevelFieldNumber = 3;
  /// <summary>
  /// Presence flag for field 3. A value of 0 is written only when this flag is true, so "unset" and
  /// "set to 0" stay distinct on the wire.
  /// </summary>
  private bool hasVerbosityLevel;
  private uint verbosityLevel_;
  public bool HasVerbosityLevel {
    get { return hasVerbosityLevel; }
  }
  [global::System.CLSCompliant(false)]
  public uint VerbosityLevel {
    get { return verbosityLevel_; }
  }

  /// <summary>
  /// No field here is required, so the result depends only on the nested items. It is true when
  /// both lists are empty and false as soon as any item reports itself uninitialized.
  /// </summary>
  public override bool IsInitialized {
    get {
      foreach (global::StorageContainerChunkList element in StorageContainerChunkListList) {
        if (!element.IsInitialized) return false;
      }
      foreach (global::FileError element in FileErrorList) {
        if (!element.IsInitialized) return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Fields are written in field-number order: each chunk list as a length-delimited field 1, each
  /// error as field 2, then field 3 only when set. Unknown fields kept from parsing come last, so
  /// they survive a round trip.
  /// </summary>
  public override void WriteTo(pb::CodedOutputStream output) {
    // Reading SerializedSize here fills the memoized total before writing starts.
    int size = SerializedSize;
    foreach (global::StorageContainerChunkList element in StorageContainerChunkListList) {
      output.WriteMessage(1, element);
    }
    foreach (global::FileError element in FileErrorList) {
      output.WriteMessage(2, element);
    }
    if (HasVerbosityLevel) {
      output.WriteUInt32(3, VerbosityLevel);
    }
    UnknownFields.WriteTo(output);
  }
  /// <summary>
  /// The value -1 means "not yet computed"; a real size is never negative, so it cannot collide.
  /// </summary>
  private int memoizedSerializedSize = -1;
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      // Each message entry costs a tag, a length prefix and the body: a 3-byte item takes 1 + 1 +
      // 3 = 5 bytes. A verbosity value of 5 adds 2 bytes, one for tag 24 and one for the varint.
      size = 0;
      foreach (global::StorageContainerChunkList element in StorageContainerChunkListList) {
        size += pb::CodedOutputStream.ComputeMessageSize(1, element);
      }
      foreach (global::FileError element in FileErrorList) {
        size += pb::CodedOutputStream.ComputeMessageSize(2, element);
      }
      if (HasVerbosityLevel) {
        size += pb::CodedOutputStream.ComputeUInt32Size(3, VerbosityLevel);
      }
      size += UnknownFields.SerializedSize;
      // The cached total is kept from here on and not recomputed. It matches the content as long
      // as the lists and the verbosity value stay as they were when it was computed.
      memoizedSerializedSize = size;
      return size;
    }
  }

  /// <summary>
  /// Each ParseFrom and ParseDelimitedFrom overload follows the same path. A fresh Builder merges
  /// the input through the tag loop below, and BuildParsed turns it into a message. The delimited
  /// forms first read a varint length prefix.
  /// </summary>
  public static StorageContainerChunkLists ParseFrom(pb::ByteString data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseDelimitedFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static StorageContainerChunkLists ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  /// <summary>
  /// ToBuilder and CreateBuilder(prototype) copy an existing message into a fresh builder through
  /// MergeFrom, leaving the original message as it was.
  /// </summary>
  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(StorageContainerChunkLists prototype) {
    return (Builder) new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<StorageContainerChunkLists, Builder> {
    /// <summary>
    /// The message under construction. BuildPartial sets it to null so that a second build throws,
    /// and Clear replaces it.
    /// </summary>
    private StorageContainerChunkLists result = new StorageContainerChunkLists();
    
    /// <summary>Get's the addressed StorageContainerChunkList</summary>
    public global::StorageContainerChunkList GetStorageContainerChunkList(int index) {
      return result.GetStorageContainerChunkList(index);
    }
    /// <summary>Sets the addressed StorageContainerChunkList</summary>
    public Builder SetStorageContainerChunkList(int index, global::StorageContainerChunkList value) {
      // Null items are rejected. An index outside 0..Count-1 fails in the list indexer.
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.storageContainerChunkList_[index] = value;
      return this;
    }
    /// <summary>Sets the addressed StorageContainerChunkList</summary>
    public Builder SetStorageContainerChunkList(int index, global::StorageContainerChunkList.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      // The sub-builder is built at this call, so the list stores the resulting message and not
      // the builder.
      result.storageContainerChunkList_[index] = builderForValue.Build();
      return this;
    }
    /// <summary>Adds the supplied value to the StorageContainerChunkList collection</summary>
    public Builder AddStorageContainerChunkList(global::StorageContainerChunkList value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.storageContainerChunkList_.Add(value);
      return this;
    }
    /// <summary>Adds the supplied value to the StorageContainerChunkList collection</summary>
    public Builder AddStorageContainerChunkList(global::StorageContainerChunkList.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.storageContainerChunkList_.Add(builderForValue.Build());
      return this;
    }
    /// <summary>Adds the supplied values to the StorageContainerChunkList collection</summary>
    public Builder AddRangeStorageContainerChunkList(scg::IEnumerable<global::StorageContainerChunkList> values) {
      // The base builder's AddRange appends the values in order after the existing items.
      base.AddRange(values, result.storageContainerChunkList_);
      return this;
    }
    /// <summary>Clears the StorageContainerChunkList collection</summary>
    public Builder ClearStorageContainerChunkList() {
      result.storageContainerChunkList_.Clear();
      return this;
    }
    
    /// <summary>Get's the addressed FileError</summary>
    public global::FileError GetFileError(int index) {
      return result.GetFileError(index);
    }
    /// <summary>Sets the addressed FileError</summary>
    public Builder SetFileError(int index, global::FileError value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.fileError_[index] = value;
      return this;
    }
    /// <summary>Sets the addressed FileError</summary>
    public Builder SetFileError(int index, global::FileError.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.fileError_[index] = builderForValue.Build();
      return this;
    }
    /// <summary>Adds the supplied value to the FileError collection</summary>
    public Builder AddFileError(global::FileError value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.fileError_.Add(value);
      return this;
    }
    /// <summary>Adds the supplied value to the FileError collection</summary>
    public Builder AddFileError(global::FileError.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.fileError_.Add(builderForValue.Build());
      return this;
    }
    /// <summary>Adds the supplied values to the FileError collection</summary>
    public Builder AddRangeFileError(scg::IEnumerable<global::FileError> values) {
      base.AddRange(values, result.fileError_);
      return this;
    }
    /// <summary>Clears the FileError collection</summary>
    public Builder ClearFileError() {
      result.fileError_.Clear();
      return this;
    }
    public int FileErrorCount {
      get { return result.FileErrorCount; }
    }
    /// <summary>
    /// Returns the live list of the message being built. Changes made through it alter the result
    /// directly until BuildPartial makes it read-only.
    /// </summary>
    public pbc::IPopsicleList<global::FileError> FileErrorList {
      get { return result.fileError_; }
    }
    public bool HasVerbosityLevel {
      get { return result.HasVerbosityLevel; }
    }
    [global::System.CLSCompliant(false)]
    public uint VerbosityLevel {
      get { return result.VerbosityLevel; }
      set { SetVerbosityLevel(value); }
    }
    [global::System.CLSCompliant(false)]
    public Builder SetVerbosityLevel(uint value) {
      // Setting the flag is what makes the value get serialized, even when it is 0.
      result.hasVerbosityLevel = true;
      result.verbosityLevel_ = value;
      return this;
    }
    public Builder ClearVerbosityLevel() {
      // Resets both the flag and the value, so the field is left out of serialization and reads as
      // 0.
      result.hasVerbosityLevel = false;
      result.verbosityLevel_ = 0;
      return this;
    }
    public int StorageContainerChunkListCount {
      get { return result.StorageContainerChunkListCount; }
    }
    public pbc::IPopsicleList<global::StorageContainerChunkList> StorageContainerChunkListList {
      get { return result.storageContainerChunkList_; }
    }

    /// <summary>
    /// Swaps in a fresh message instead of clearing fields one by one. Because result is assigned
    /// anew, this also makes a builder usable again after BuildPartial left result null.
    /// </summary>
    public override Builder Clear() {
      result = new StorageContainerChunkLists();
      return this;
    }

    /// <summary>
    /// The copy gets its own lists holding the same item references, so adding or removing items in
    /// one builder does not change the other.
    /// </summary>
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    protected override StorageContainerChunkLists MessageBeingBuilt {
      get { return result; }
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::StorageContainerChunkLists.Descriptor; }
    }

    public override StorageContainerChunkLists DefaultInstanceForType {
      get { return global::StorageContainerChunkLists.DefaultInstance; }
    }

    /// <summary>
    /// Makes both lists read-only and hands the object over. No initialization check runs here, so
    /// nested items may still be incomplete. After one build, a second call finds result null and
    /// throws.
    /// </summary>
    public override StorageContainerChunkLists BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      result.storageContainerChunkList_.MakeReadOnly();
      result.fileError_.MakeReadOnly();
      StorageContainerChunkLists returnMe = result;
      result = null;
      return returnMe;
    }

    protected override Builder ThisBuilder {
      get { return this; }
    }

    /// <summary>
    /// Messages of any other type go to the base builder's generic merge.
    /// </summary>
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is StorageContainerChunkLists) {
        return MergeFrom((StorageContainerChunkLists) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }

    /// <summary>
    /// Merging appends rather than replaces: 2 chunk lists here plus 3 in other gives 5. The
    /// verbosity value is copied only when other has it set, and then it overwrites any value here.
    /// </summary>
    public override Builder MergeFrom(StorageContainerChunkLists other) {
      if (other == global::StorageContainerChunkLists.DefaultInstance) return this;
      if (other.storageContainerChunkList_.Count != 0) {
        base.AddRange(other.storageContainerChunkList_, result.storageContainerChunkList_);
      }
      if (other.fileError_.Count != 0) {
        base.AddRange(other.fileError_, result.fileError_);
      }
      if (other.HasVerbosityLevel) {
        VerbosityLevel = other.VerbosityLevel;
      }
      // Unknown fields from other are merged in as well.
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }

    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }

    /// <summary>
    /// Reads one tag after another until the stream ends (tag 0) or an end-group tag closes an
    /// enclosing group. Each occurrence of a known tag is handled on its own, so repeated entries
    /// add up.
    /// </summary>
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      // Created only when the first unknown tag arrives, and seeded from the existing unknown
      // fields so those are kept. It is written back only when the loop exits through one of the
      // two returns.
      pb::UnknownFieldSet.Builder unknownFields = null;
      uint tag;
      while (true) {
        tag = input.ReadTag();
        switch(tag) {
          case 0: {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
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
          // Tag 10 is field 1 with wire type 2 (1 << 3 | 2), a length-delimited nested message.
          // BuildPartial skips the initialization check for the item; IsInitialized checks the
          // items later.
          case 10: {
            global::StorageContainerChunkList.Builder subBuilder = global::StorageContainerChunkList.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddStorageContainerChunkList(subBuilder.BuildPartial());
            break;
          }
          // Tag 18 is field 2 with wire type 2 (2 << 3 | 2), read and added the same way as field
          // 1.
          case 18: {
            global::FileError.Builder subBuilder = global::FileError.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddFileError(subBuilder.BuildPartial());
            break;
          }
          // Tag 24 is field 3 with wire type 0 (3 << 3 | 0), a varint. Going through the property
          // sets the presence flag. If the field appears more than once, the last value wins.
          case 24: {
            VerbosityLevel = input.ReadUInt32();
            break;
          }
        }
      }
    }
  }
  /// <summary>
  /// Reading Protocol.Descriptor runs that class's static setup, so the descriptor and accessor
  /// table returned above are ready before this type is used. The result of the comparison itself
  /// is discarded.
  /// </summary>
  static StorageContainerChunkLists() {
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}
