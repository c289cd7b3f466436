/*
 * Defines a protocol buffer message with two fields: a required byte-string checksum (field 1) and
 * a repeated list of ChunkReference messages (field 2). Instances are built through the nested
 * Builder, which writes into a private message object and then hands that object over in
 * BuildPartial, leaving the builder empty. Parsing sends wire tags through Builder.MergeFrom.
 * Serializing first computes and caches the size, then writes field 1, each chunk reference and
 * any retained unknown fields. IsInitialized is false unless the checksum is set and every chunk
 * reference is itself initialized.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
public sealed partial class FileChecksumChunkReferences : pb::GeneratedMessage<FileChecksumChunkReferences, FileChecksumChunkReferences.Builder> {
  /// <summary>
  /// Empty message created once in the static constructor; MergeFrom compares against it by
  /// reference to skip merging when there is nothing to merge.
  /// </summary>
  private static readonly FileChecksumChunkReferences defaultInstance;
  
  public const int FileChecksumFieldNumber = 1;
  /// <summary>
  /// Needed because fileChecksum_ is Empty both when unset and when set to an empty value; only
  /// this flag decides whether field 1 is written and whether IsInitialized passes.
  /// </summary>
  private bool hasFileChecksum;
  private pb::ByteString fileChecksum_ = pb::ByteString.Empty;
  public bool HasFileChecksum {
    get { return hasFileChecksum; }
  }
  public pb::ByteString FileChecksum {
    get { return fileChecksum_; }
  }
  
  public const int ChunkReferencesFieldNumber = 2;
  /// <summary>
  /// Stays mutable while the builder fills it and is frozen by MakeReadOnly in BuildPartial;
  /// ChunkReferencesList returns this same list instance.
  /// </summary>
  private pbc::PopsicleList<global::ChunkReference> chunkReferences_ = new pbc::PopsicleList<global::ChunkReference>();
  public scg::IList<global::ChunkReference> ChunkReferencesList {
    get { return chunkReferences_; }
  }
  public int ChunkReferencesCount {
    get { return chunkReferences_.Count; }
  }
  public global::ChunkReference GetChunkReferences(int index) {
    return chunkReferences_[index];
  }
  
  static FileChecksumChunkReferences() {
    // BuildPartial skips the required-field check, so the default instance has no checksum and
    // reports IsInitialized as false.
    defaultInstance = new Builder().BuildPartial();
    // Reading Protocol.Descriptor runs Protocol's static setup before Descriptor or
    // InternalFieldAccessors are used; the comparison result itself is discarded.
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
  
  public static FileChecksumChunkReferences ParseFrom(pb::ByteString data) {
    // Every ParseFrom overload follows the same path: a fresh builder, a merge from the input,
    // then BuildParsed.
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseDelimitedFrom(global::System.IO.Stream input) {
    // Reads a varint length prefix and then only that many bytes, so several messages can follow
    // one another in one stream.
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static FileChecksumChunkReferences ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  
  /// <summary>
  /// -1 means the size has not been computed yet; SerializedSize fills it on first read.
  /// </summary>
  private int memoizedSerializedSize = -1;
  public override void WriteTo(pb::CodedOutputStream output) {
    // The value is not used here, but the call computes and caches this message's size.
    int size = SerializedSize;
    if (HasFileChecksum) {
      output.WriteBytes(1, FileChecksum);
    }
    foreach (global::ChunkReference element in ChunkReferencesList) {
      // Each element is written length-delimited under field 2, in list order; an empty list
      // writes nothing.
      output.WriteMessage(2, element);
    }
    // Unknown fields kept from parsing are written after the known ones, so they survive a
    // parse-and-write round trip.
    UnknownFields.WriteTo(output);
  }
  
  public static FileChecksumChunkReferences DefaultInstance {
    get { return defaultInstance; }
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_FileChecksumChunkReferences__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<FileChecksumChunkReferences, FileChecksumChunkReferences.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_FileChecksumChunkReferences__FieldAccessorTable; }
  }
  
  public override bool IsInitialized {
    get {
      if (!hasFileChecksum) return false;
      // An empty list passes this check.
      foreach (global::ChunkReference element in ChunkReferencesList) {
        if (!element.IsInitialized) return false;
      }
      return true;
    }
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(FileChecksumChunkReferences prototype) {
    return (Builder) new Builder().MergeFrom(prototype);
  }
  
  protected override FileChecksumChunkReferences ThisMessage {
    get { return this; }
  }
  
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasFileChecksum) {
        // Example: a 32-byte checksum costs 1 tag byte + 1 length byte + 32 data bytes = 34.
        size += pb::CodedOutputStream.ComputeBytesSize(1, FileChecksum);
      }
      foreach (global::ChunkReference element in ChunkReferencesList) {
        // Counts the tag, the length prefix and the element's own serialized size.
        size += pb::CodedOutputStream.ComputeMessageSize(2, element);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  public override FileChecksumChunkReferences DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  public sealed partial class Builder : pb::GeneratedBuilder<FileChecksumChunkReferences, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    
    /// <summary>
    /// Setters write straight into this object's fields; it becomes the built message.
    /// </summary>
    private FileChecksumChunkReferences result = new FileChecksumChunkReferences();
    
    protected override FileChecksumChunkReferences MessageBeingBuilt {
      get { return result; }
    }
    
    public override Builder Clear() {
      // A new object replaces the old one, so a message built earlier is not affected.
      result = new FileChecksumChunkReferences();
      return this;
    }
    
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::FileChecksumChunkReferences.Descriptor; }
    }
    
    public override FileChecksumChunkReferences DefaultInstanceForType {
      get { return global::FileChecksumChunkReferences.DefaultInstance; }
    }
    
    public override FileChecksumChunkReferences BuildPartial() {
      // result is null after BuildPartial, so each builder yields exactly one message.
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      result.chunkReferences_.MakeReadOnly();
      FileChecksumChunkReferences returnMe = result;
      // Dropping the reference stops this builder's setters from changing the message just
      // returned.
      result = null;
      return returnMe;
    }
    
    public override Builder MergeFrom(pb::IMessage other) {
      // Same-type messages take the typed path; any other message goes through the
      // descriptor-based merge in the base class.
      if (other is FileChecksumChunkReferences) {
        return MergeFrom((FileChecksumChunkReferences) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(FileChecksumChunkReferences other) {
      if (other == global::FileChecksumChunkReferences.DefaultInstance) return this;
      if (other.HasFileChecksum) {
        // The scalar checksum is overwritten by other's value when other has one set.
        FileChecksum = other.FileChecksum;
      }
      if (other.chunkReferences_.Count != 0) {
        // Repeated entries are appended, not replaced: 2 existing plus 3 from other gives 5.
        base.AddRange(other.chunkReferences_, result.chunkReferences_);
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      pb::UnknownFieldSet.Builder unknownFields = null;
      uint tag;
      // ReadTag returns 0 at end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          default: {
            // An end-group tag means this message was read as a group, so reading stops here after
            // storing any unknown fields.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            if (unknownFields == null) {
              // Created only when the first unknown tag shows up, starting from the unknown fields
              // already held.
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
            break;
          }
          // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2.
          case 10: {
            // If field 1 occurs more than once, the last value wins.
            FileChecksum = input.ReadBytes();
            break;
          }
          // Tag 18 is field 2 with wire type 2: (2 << 3) | 2.
          case 18: {
            global::ChunkReference.Builder subBuilder = global::ChunkReference.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial lets a nested message with missing required fields through;
            // IsInitialized reports such a message later.
            AddChunkReferences(subBuilder.BuildPartial());
            break;
          }
        }
      }
      
      if (unknownFields != null) {
        this.UnknownFields = unknownFields.Build();
      }
      return this;
    }
    
    
    public bool HasFileChecksum {
      get { return result.HasFileChecksum; }
    }
    public pb::ByteString FileChecksum {
      get { return result.FileChecksum; }
      set { SetFileChecksum(value); }
    }
    public Builder SetFileChecksum(pb::ByteString value) {
      // null is rejected; ClearFileChecksum is the way to unset the field.
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasFileChecksum = true;
      result.fileChecksum_ = value;
      return this;
    }
    public Builder ClearFileChecksum() {
      result.hasFileChecksum = false;
      // With the flag false, HasFileChecksum is false and field 1 is neither written nor counted
      // in the size.
      result.fileChecksum_ = pb::ByteString.Empty;
      return this;
    }
    
    /// <summary>
    /// The returned list is the one inside the message being built, so edits to it change that
    /// message directly.
    /// </summary>
    public pbc::IPopsicleList<global::ChunkReference> ChunkReferencesList {
      get { return result.chunkReferences_; }
    }
    public int ChunkReferencesCount {
      get { return result.ChunkReferencesCount; }
    }
    public global::ChunkReference GetChunkReferences(int index) {
      return result.GetChunkReferences(index);
    }
    public Builder SetChunkReferences(int index, global::ChunkReference value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      // Replaces an element that already exists; the index must be within the current count.
      result.chunkReferences_[index] = value;
      return this;
    }
    public Builder SetChunkReferences(int index, global::ChunkReference.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      // The value is built at call time, so later changes to builderForValue do not reach this
      // list.
      result.chunkReferences_[index] = builderForValue.Build();
      return this;
    }
    public Builder AddChunkReferences(global::ChunkReference value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.chunkReferences_.Add(value);
      return this;
    }
    public Builder AddChunkReferences(global::ChunkReference.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.chunkReferences_.Add(builderForValue.Build());
      return this;
    }
    public Builder AddRangeChunkReferences(scg::IEnumerable<global::ChunkReference> values) {
      base.AddRange(values, result.chunkReferences_);
      return this;
    }
    public Builder ClearChunkReferences() {
      // Leaves an empty list, which serializes to nothing for field 2.
      result.chunkReferences_.Clear();
      return this;
    }
  }
}

#endregion


#pragma warning restore 1591, 0612
