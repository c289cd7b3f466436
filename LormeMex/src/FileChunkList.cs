/*
 * Defines an immutable protocol-buffers message that carries a file checksum, an authorization
 * string and a repeated list of ChunkInfo entries, along with its nested Builder. Callers fill a
 * Builder through its setters, through merges from another message or through parsing from bytes
 * or a stream. BuildPartial then hands over the Builder's single result object and freezes its
 * chunk list. Every ParseFrom overload creates a fresh Builder, merges the input into it and
 * returns the built message. The message side serializes fields 1, 2 and 3 in that order, followed
 * by any unknown fields it kept.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
	[global::System.Serializable]
public sealed class FileChunkList : pb::GeneratedMessage<FileChunkList, FileChunkList.Builder> {
  /// <summary>
  /// The shared empty instance is built from a Builder with nothing set, so both Has flags are
  /// false and the chunk list is empty and read-only.
  /// </summary>
  private static readonly FileChunkList defaultInstance = new Builder().BuildPartial();
  /// <summary>
  /// Reading Protocol.Descriptor runs Protocol's static initialization before this type is used, so
  /// the descriptor and accessor table used below are ready.
  /// </summary>
  static FileChunkList() { object.ReferenceEquals(global::Protocol.Descriptor, null); }
  public static FileChunkList DefaultInstance {
    get { return defaultInstance; }
  }
  
  public override FileChunkList DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  protected override FileChunkList ThisMessage {
    get { return this; }
  }
  
  public const int FileChecksumFieldNumber = 1;
  /// <summary>
  /// The flag separates "never set" from "set to empty": an empty ByteString that was set
  /// explicitly is still written, costing 2 bytes (1 tag byte and 1 length byte of 0).
  /// </summary>
  private bool hasFileChecksum;
  private pb::ByteString fileChecksum_ = pb::ByteString.Empty;
  public bool HasFileChecksum {
    get { return hasFileChecksum; }
  }
  public pb::ByteString FileChecksum {
    get { return fileChecksum_; }
  }
  
  public const int AuthorizationFieldNumber = 2;
  private bool hasAuthorization;
  private string authorization_ = "";
  public bool HasAuthorization {
    get { return hasAuthorization; }
  }
  public string Authorization {
    get { return authorization_; }
  }
  
  public const int ChunkInfoFieldNumber = 3;
  private pbc::PopsicleList<global::ChunkInfo> chunkInfo_ = new pbc::PopsicleList<global::ChunkInfo>();
  public scg::IList<global::ChunkInfo> ChunkInfoList {
    get { return chunkInfo_; }
  }
  public int ChunkInfoCount {
    get { return chunkInfo_.Count; }
  }
  public global::ChunkInfo GetChunkInfo(int index) {
    return chunkInfo_[index];
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_FileChunkList__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<FileChunkList, FileChunkList.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_FileChunkList__FieldAccessorTable; }
  }
  
  /// <summary>
  /// -1 means the size has not been computed yet. Caching is possible because a built message no
  /// longer changes.
  /// </summary>
  private int memoizedSerializedSize = -1;
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasFileChecksum) {
        // For a 16-byte checksum this adds 18 bytes: 1 tag byte, 1 length byte and the 16 data
        // bytes.
        size += pb::CodedOutputStream.ComputeBytesSize(1, FileChecksum);
      }
      if (HasAuthorization) {
        size += pb::CodedOutputStream.ComputeStringSize(2, Authorization);
      }
      // Each chunk adds its own tag, length prefix and body, so an empty list adds nothing.
      foreach (global::ChunkInfo element in ChunkInfoList) {
        size += pb::CodedOutputStream.ComputeMessageSize(3, element);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  
  public override bool IsInitialized {
    get {
      // Both scalar fields are required. An empty chunk list still passes, but a single
      // uninitialized chunk makes the whole message fail.
      if (!hasFileChecksum) return false;
      if (!hasAuthorization) return false;
      foreach (global::ChunkInfo element in ChunkInfoList) {
        if (!element.IsInitialized) return false;
      }
      return true;
    }
  }
  
  public override void WriteTo(pb::CodedOutputStream output) {
    int size = SerializedSize;
    if (HasFileChecksum) {
      output.WriteBytes(1, FileChecksum);
    }
    if (HasAuthorization) {
      output.WriteString(2, Authorization);
    }
    foreach (global::ChunkInfo element in ChunkInfoList) {
      output.WriteMessage(3, element);
    }
    UnknownFields.WriteTo(output);
  }

  public static FileChunkList ParseFrom(pb::ByteString data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChunkList ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChunkList ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChunkList ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChunkList ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChunkList ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  /// <summary>
  /// Reads a varint length prefix first and then exactly that many bytes as the message, which lets
  /// several messages share one stream.
  /// </summary>
  public static FileChunkList ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static FileChunkList ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  public static FileChunkList ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChunkList ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(FileChunkList prototype) {
    // Copies only the prototype's set fields and its chunks into a new Builder, so editing the
    // Builder leaves the prototype unchanged.
    return (Builder) new Builder().MergeFrom(prototype);
  }
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Builder : pb::GeneratedBuilder<FileChunkList, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    
    /// <summary>
    /// Every setter writes straight into this object. BuildPartial gives it away and sets the field
    /// to null, so the Builder cannot be reused until Clear assigns a new one.
    /// </summary>
    private FileChunkList result = new FileChunkList();
    
    protected override FileChunkList MessageBeingBuilt {
      get { return result; }
    }
    
    public override Builder Clear() {
      result = new FileChunkList();
      return this;
    }
    
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }
    
    public override FileChunkList DefaultInstanceForType {
      get { return global::FileChunkList.DefaultInstance; }
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::FileChunkList.Descriptor; }
    }
    
    public override FileChunkList BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      // Freezing the list here means the returned message cannot gain or lose chunks through a
      // list reference taken from the Builder before the build.
      result.chunkInfo_.MakeReadOnly();
      FileChunkList returnMe = result;
      result = null;
      return returnMe;
    }

    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is FileChunkList) {
        return MergeFrom((FileChunkList) other);
      } else {
        // Anything that is not a FileChunkList goes to the base class's descriptor-driven merge.
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(FileChunkList other) {
      // Merging the empty default instance would change nothing, so it returns early.
      if (other == global::FileChunkList.DefaultInstance) return this;
      // Scalars from other overwrite this Builder's values only where other has them set. Unset
      // fields in other leave the current values alone.
      if (other.HasFileChecksum) {
        FileChecksum = other.FileChecksum;
      }
      if (other.HasAuthorization) {
        Authorization = other.Authorization;
      }
      // Chunks are appended, not replaced: 2 existing chunks merged with 3 from other give 5.
      if (other.chunkInfo_.Count != 0) {
        base.AddRange(other.chunkInfo_, result.chunkInfo_);
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }

    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      // Created only when an unknown tag appears, and seeded from the current UnknownFields, so
      // unknown data kept from earlier merges is preserved.
      pb::UnknownFieldSet.Builder unknownFields = null;
      uint tag;
      // A tag of 0 marks the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 0: {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          default: {
            // An end-group tag means this message was nested inside a group. Returning here leaves
            // the rest of the stream to the enclosing parser.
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
          // 10 is field 1 shifted left by 3 and ORed with wire type 2 (length-delimited): 1*8+2.
          // Likewise 18 is 2*8+2 and 26 is 3*8+2.
          case 10: {
            // A repeated occurrence of field 1 or 2 overwrites the earlier value.
            FileChecksum = input.ReadBytes();
            break;
          }
          case 18: {
            Authorization = input.ReadString();
            break;
          }
          case 26: {
            // Each tag-26 record becomes one new chunk. BuildPartial accepts it even if its own
            // required fields are missing.
            global::ChunkInfo.Builder subBuilder = global::ChunkInfo.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddChunkInfo(subBuilder.BuildPartial());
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
      // Null is rejected. To return the field to its unset state, use ClearFileChecksum instead.
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasFileChecksum = true;
      result.fileChecksum_ = value;
      return this;
    }
    public Builder ClearFileChecksum() {
      // Resetting the flag as well as the value keeps the field out of both SerializedSize and
      // WriteTo.
      result.hasFileChecksum = false;
      result.fileChecksum_ = pb::ByteString.Empty;
      return this;
    }
    
    public bool HasAuthorization {
      get { return result.HasAuthorization; }
    }
    public string Authorization {
      get { return result.Authorization; }
      set { SetAuthorization(value); }
    }
    public Builder SetAuthorization(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasAuthorization = true;
      result.authorization_ = value;
      return this;
    }
    public Builder ClearAuthorization() {
      result.hasAuthorization = false;
      // Restores the empty-string default and drops the field from serialization.
      result.authorization_ = "";
      return this;
    }
    
    /// <summary>
    /// Returns the live list inside the message under construction, so adding to it or removing
    /// from it changes what will be built.
    /// </summary>
    public pbc::IPopsicleList<global::ChunkInfo> ChunkInfoList {
      get { return result.chunkInfo_; }
    }
    public int ChunkInfoCount {
      get { return result.ChunkInfoCount; }
    }
    public global::ChunkInfo GetChunkInfo(int index) {
      return result.GetChunkInfo(index);
    }
    /// <summary>
    /// Replaces an entry that already exists. The index must point into the current list, because
    /// this never appends.
    /// </summary>
    public Builder SetChunkInfo(int index, global::ChunkInfo value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.chunkInfo_[index] = value;
      return this;
    }
    public Builder SetChunkInfo(int index, global::ChunkInfo.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      // The sub-builder is built right away, so later changes to builderForValue do not reach the
      // stored chunk.
      result.chunkInfo_[index] = builderForValue.Build();
      return this;
    }
    public Builder AddChunkInfo(global::ChunkInfo value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.chunkInfo_.Add(value);
      return this;
    }
    public Builder AddChunkInfo(global::ChunkInfo.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.chunkInfo_.Add(builderForValue.Build());
      return this;
    }
    public Builder AddRangeChunkInfo(scg::IEnumerable<global::ChunkInfo> values) {
      // Appends the values after any chunks already present, keeping their order.
      base.AddRange(values, result.chunkInfo_);
      return this;
    }
    public Builder ClearChunkInfo() {
      // Empties the list in place, so a reference obtained earlier through ChunkInfoList also sees
      // it empty.
      result.chunkInfo_.Clear();
      return this;
    }
  }
}

#endregion
