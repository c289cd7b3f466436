/*
 * Defines a protocol buffers message with three required fields: a byte checksum (field 1), a
 * nested ErrorResponse (field 2) and an unsigned chunk index (field 3). Its nested Builder is the
 * only way to set those fields, and its setters write straight into the private fields and
 * has-flags of a single result instance. Parsing goes through the static ParseFrom overloads,
 * which create a Builder, run its tag-switch loop over the input and then call BuildParsed.
 * Building hands that one result instance to the caller and nulls it, so each Builder yields one
 * message until Clear. Serialization writes the present fields in field-number order and then any
 * unknown fields, and caches the computed size.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#region Messages
public sealed class ChunkErrorIndex : pb::GeneratedMessage<ChunkErrorIndex, ChunkErrorIndex.Builder> {
  /// <summary>
  /// Set in the static constructor from an empty Builder, so every has-flag is false. MergeFrom
  /// compares against it by reference as a no-op shortcut.
  /// </summary>
  private static readonly ChunkErrorIndex defaultInstance;
  public static ChunkErrorIndex DefaultInstance {
    get { return defaultInstance; }
  }

  public override ChunkErrorIndex DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override ChunkErrorIndex ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_ChunkErrorIndex__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<ChunkErrorIndex, ChunkErrorIndex.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_ChunkErrorIndex__FieldAccessorTable; }
  }

  public ChunkErrorIndex() { }
  /// <summary>
  /// Presence is tracked apart from the value because the defaults (empty bytes, default
  /// ErrorResponse, 0) cannot show whether a field was set.
  /// </summary>
  private bool hasChunkChecksum;
  public const int ChunkChecksumFieldNumber = 1;
  private pb::ByteString chunkChecksum_ = pb::ByteString.Empty;
  public bool HasChunkChecksum {
    get { return hasChunkChecksum; }
  }
  public pb::ByteString ChunkChecksum {
    get { return chunkChecksum_; }
  }

  private bool hasErrorResponse;
  public const int ErrorResponseFieldNumber = 2;
  private global::ErrorResponse errorResponse_ = global::ErrorResponse.DefaultInstance;
  public bool HasErrorResponse {
    get { return hasErrorResponse; }
  }
  public global::ErrorResponse ErrorResponse {
    get { return errorResponse_; }
  }

  private bool hasChunkIndex;
  public const int ChunkIndexFieldNumber = 3;
  private uint chunkIndex_;
  public bool HasChunkIndex {
    get { return hasChunkIndex; }
  }
  [global::System.CLSCompliant(false)]
  public uint ChunkIndex {
    get { return chunkIndex_; }
  }

  /// <summary>
  /// All three fields are required, and the nested ErrorResponse must itself report initialized, so
  /// a missing field anywhere inside makes this false.
  /// </summary>
  public override bool IsInitialized {
    get {
      if (!hasChunkChecksum) return false;
      if (!hasErrorResponse) return false;
      if (!hasChunkIndex) return false;
      if (!ErrorResponse.IsInitialized) return false;
      return true;
    }
  }
  
  public override void WriteTo(pb::CodedOutputStream output) {
    // Reading SerializedSize here fills the memoized size before any bytes are written.
    int size = SerializedSize;
    if (HasChunkChecksum) {
      output.WriteBytes(1, ChunkChecksum);
    }
    if (HasErrorResponse) {
      output.WriteMessage(2, ErrorResponse);
    }
    if (HasChunkIndex) {
      output.WriteUInt32(3, ChunkIndex);
    }
    // Unknown fields go out after the known ones, so fields that were read but not recognized
    // survive a round trip.
    UnknownFields.WriteTo(output);
  }
  /// <summary>
  /// -1 means not yet computed. Once stored, the size is returned without recomputing, which relies
  /// on the fields no longer changing.
  /// </summary>
  private int memoizedSerializedSize = -1;
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasChunkChecksum) {
        // Counts one tag byte, a varint length and the bytes themselves; a 20-byte checksum gives
        // 1 + 1 + 20 = 22.
        size += pb::CodedOutputStream.ComputeBytesSize(1, ChunkChecksum);
      }
      if (HasErrorResponse) {
        size += pb::CodedOutputStream.ComputeMessageSize(2, ErrorResponse);
      }
      if (HasChunkIndex) {
        // Counts a tag byte plus the varint value; an index of 300 needs two varint bytes, so this
        // adds 3.
        size += pb::CodedOutputStream.ComputeUInt32Size(3, ChunkIndex);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }

  public static ChunkErrorIndex ParseFrom(pb::ByteString data) {
    // Every ParseFrom overload follows the same path: a fresh Builder merges the input and
    // BuildParsed returns the message.
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static ChunkErrorIndex ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  /// <summary>
  /// The delimited form reads a varint length prefix first and then parses only that many bytes, so
  /// several messages can share one stream.
  /// </summary>
  public static ChunkErrorIndex ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static ChunkErrorIndex ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  /// <summary>
  /// The new Builder gets its own result instance filled by MergeFrom, so later edits do not change
  /// this message.
  /// </summary>
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(ChunkErrorIndex prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<ChunkErrorIndex, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    /// <summary>
    /// This is the message under construction. It becomes null after BuildPartial and a fresh
    /// instance again after Clear.
    /// </summary>
    private ChunkErrorIndex result = new ChunkErrorIndex();
    
    public Builder() {}

    protected override ChunkErrorIndex MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      // Because this replaces a null result too, Clear also makes a Builder usable again after a
      // build.
      result = new ChunkErrorIndex();
      return this;
    }
    
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::ChunkErrorIndex.Descriptor; }
    }
    
    public override ChunkErrorIndex DefaultInstanceForType {
      get { return global::ChunkErrorIndex.DefaultInstance; }
    }
    
    /// <summary>
    /// Required fields are not checked here. The instance is handed over and result is nulled, so
    /// the Builder cannot be reused until Clear.
    /// </summary>
    public override ChunkErrorIndex BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      ChunkErrorIndex returnMe = result;
      result = null;
      return returnMe;
    }
    
    public override Builder MergeFrom(ChunkErrorIndex other) {
      if (other == global::ChunkErrorIndex.DefaultInstance) return this;
      if (other.HasChunkChecksum) {
        // Scalar and bytes fields are overwritten, while the message field is merged field by
        // field through MergeErrorResponse.
        ChunkChecksum = other.ChunkChecksum;
      }
      if (other.HasErrorResponse) {
        MergeErrorResponse(other.ErrorResponse);
      }
      if (other.HasChunkIndex) {
        ChunkIndex = other.ChunkIndex;
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }
    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is ChunkErrorIndex) {
        return MergeFrom((ChunkErrorIndex) other);
      } else {
        // Messages of any other type go through the base class merge.
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
    /// <summary>
    /// Each tag is (field number &lt;&lt; 3) | wire type: 10 is field 1 length-delimited, 18 is
    /// field 2 length-delimited, and 24 is field 3 varint. The loop runs until tag 0 (end of input)
    /// or an end-group tag.
    /// </summary>
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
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
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            // Created only on the first unrecognized tag and seeded with the existing unknown
            // fields, so they are added to rather than replaced.
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
            break;
          }
          case 10: {
            ChunkChecksum = input.ReadBytes();
            break;
          }
          case 18: {
            global::ErrorResponse.Builder subBuilder = global::ErrorResponse.CreateBuilder();
            // Seeding the sub-builder with the current value makes a repeated field 2 merge into
            // the earlier one instead of replacing it.
            if (HasErrorResponse) {
              subBuilder.MergeFrom(ErrorResponse);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial skips the nested required-field check, so incomplete data can still be
            // read here.
            ErrorResponse = subBuilder.BuildPartial();
            break;
          }
          case 24: {
            ChunkIndex = input.ReadUInt32();
            break;
          }
        }
      }
    }
    
    
    public bool HasChunkChecksum {
      get { return result.HasChunkChecksum; }
    }
    public pb::ByteString ChunkChecksum {
      get { return result.ChunkChecksum; }
      set { SetChunkChecksum(value); }
    }
    public Builder SetChunkChecksum(pb::ByteString value) {
      // Null is refused before result is touched, so a failed call leaves the flag and value
      // unchanged.
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasChunkChecksum = true;
      result.chunkChecksum_ = value;
      return this;
    }
    
    public Builder ClearChunkChecksum() {
      result.hasChunkChecksum = false;
      // Clearing restores both the flag and the value to what a fresh message holds.
      result.chunkChecksum_ = pb::ByteString.Empty;
      return this;
    }
    
    public bool HasErrorResponse {
      get { return result.HasErrorResponse; }
    }
    public global::ErrorResponse ErrorResponse {
      get { return result.ErrorResponse; }
      set { SetErrorResponse(value); }
    }
    public Builder SetErrorResponse(global::ErrorResponse value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasErrorResponse = true;
      result.errorResponse_ = value;
      return this;
    }
    public Builder SetErrorResponse(global::ErrorResponse.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.hasErrorResponse = true;
      // The supplied builder is built here, and the message it yields is stored.
      result.errorResponse_ = builderForValue.Build();
      return this;
    }
    public Builder MergeErrorResponse(global::ErrorResponse value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      // A real merge happens only when a non-default value is already present. Otherwise the given
      // instance is stored as is.
      if (result.HasErrorResponse &&
          result.errorResponse_ != global::ErrorResponse.DefaultInstance) {
        result.errorResponse_ = global::ErrorResponse.CreateBuilder(result.errorResponse_).MergeFrom(value).BuildPartial();
      } else {
        result.errorResponse_ = value;
      }
      result.hasErrorResponse = true;
      return this;
    }
    public Builder ClearErrorResponse() {
      result.hasErrorResponse = false;
      result.errorResponse_ = global::ErrorResponse.DefaultInstance;
      return this;
    }
    
    public bool HasChunkIndex {
      get { return result.HasChunkIndex; }
    }
    [global::System.CLSCompliant(false)]
    public uint ChunkIndex {
      get { return result.ChunkIndex; }
      set { SetChunkIndex(value); }
    }
    [global::System.CLSCompliant(false)]
    public Builder SetChunkIndex(uint value) {
      // No null check is needed, since uint is a value type and every value is accepted.
      result.hasChunkIndex = true;
      result.chunkIndex_ = value;
      return this;
    }
    public Builder ClearChunkIndex() {
      result.hasChunkIndex = false;
      result.chunkIndex_ = 0;
      return this;
    }
  }
  static ChunkErrorIndex() {
    defaultInstance = new Builder().BuildPartial();
    // Reading Protocol.Descriptor forces Protocol's static setup, which fills the descriptor and
    // accessor table used by Descriptor and InternalFieldAccessors. The comparison result is
    // discarded.
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}

#endregion
#endregion Designer generated code
