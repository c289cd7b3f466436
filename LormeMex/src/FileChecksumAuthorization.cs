/*
 * Holds a protocol buffer message with a checksum as bytes, an authorization string and a repeated
 * list of chunk checksums, and reads, writes and sizes it in the wire format. Messages are built
 * through the nested Builder. The Builder fills a private message instance in place and hands that
 * instance over on BuildPartial, which also freezes the chunk list. Parsing takes the same route:
 * ParseFrom creates a builder, merges the input tag by tag, then builds. The serialized size is
 * computed once and cached in the message.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
public sealed class FileChecksumAuthorization : pb::GeneratedMessage<FileChecksumAuthorization, FileChecksumAuthorization.Builder> {
  private static readonly FileChecksumAuthorization defaultInstance;
  static FileChecksumAuthorization() {
    defaultInstance = new Builder().BuildPartial();
    // Reading Protocol.Descriptor makes that type's static initialization run before this class is
    // used; the comparison result is discarded.
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
  
  public FileChecksumAuthorization() {
  }
  
  public static FileChecksumAuthorization DefaultInstance {
    get { return defaultInstance; }
  }
  
  public override FileChecksumAuthorization DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  protected override FileChecksumAuthorization ThisMessage {
    get { return this; }
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_FileChecksumAuthorization__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<FileChecksumAuthorization, FileChecksumAuthorization.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_FileChecksumAuthorization__FieldAccessorTable; }
  }
  
  /// <summary>
  /// Only fields 1 and 2 are required; a message with no chunk checksums still counts as
  /// initialized.
  /// </summary>
  public override bool IsInitialized {
    get {
      if (!hasFileChecksum) return false;
      if (!hasAuthorization) return false;
      return true;
    }
  }
  
  /// <summary>
  /// A field is written only when its has-flag is set, so a field set to empty bytes is still
  /// emitted while a cleared one is not.
  /// </summary>
  public override void WriteTo(pb::CodedOutputStream output) {
    int size = SerializedSize;
    if (HasFileChecksum) {
      output.WriteBytes(1, FileChecksum);
    }
    if (HasAuthorization) {
      output.WriteString(2, Authorization);
    }
    // Each chunk checksum goes out as its own field-3 record, in list order, not as one packed
    // block.
    if (chunkChecksums_.Count > 0) {
      foreach (pb::ByteString element in chunkChecksums_) {
        output.WriteBytes(3, element);
      }
    }
    UnknownFields.WriteTo(output);
  }
  
  public const int FileChecksumFieldNumber = 1;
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
  
  public const int ChunkChecksumsFieldNumber = 3;
  private pbc::PopsicleList<pb::ByteString> chunkChecksums_ = new pbc::PopsicleList<pb::ByteString>();
  /// <summary>
  /// Callers get a read-only view, so the built message's list cannot be changed through this
  /// property.
  /// </summary>
  public scg::IList<pb::ByteString> ChunkChecksumsList {
    get { return pbc::Lists.AsReadOnly(chunkChecksums_); }
  }
  public int ChunkChecksumsCount {
    get { return chunkChecksums_.Count; }
  }
  public pb::ByteString GetChunkChecksums(int index) {
    return chunkChecksums_[index];
  }
  
  /// <summary>
  /// A value of -1 means the size has not been computed yet; any other value is returned as is on
  /// later calls.
  /// </summary>
  private int memoizedSerializedSize = -1;
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasFileChecksum) {
        size += pb::CodedOutputStream.ComputeBytesSize(1, FileChecksum);
      }
      if (HasAuthorization) {
        size += pb::CodedOutputStream.ComputeStringSize(2, Authorization);
      }
      {
        int dataSize = 0;
        // This counts each element's length prefix plus its bytes; a 32-byte checksum gives 1 + 32
        // = 33.
        foreach (pb::ByteString element in ChunkChecksumsList) {
          dataSize += pb::CodedOutputStream.ComputeBytesSizeNoTag(element);
        }
        size += dataSize;
        // The field-3 tag fits in one byte, so one byte per element is added; the 32-byte example
        // costs 34 bytes in all.
        size += 1 * chunkChecksums_.Count;
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  
  /// <summary>
  /// Each ParseFrom overload merges the input into a new builder and returns the built message.
  /// </summary>
  public static FileChecksumAuthorization ParseFrom(pb::ByteString data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  /// <summary>
  /// The delimited variants first read a varint length, then parse only that many bytes, so several
  /// messages can be read in turn from one stream.
  /// </summary>
  public static FileChecksumAuthorization ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static FileChecksumAuthorization ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static FileChecksumAuthorization ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(FileChecksumAuthorization prototype) {
    return (Builder) new Builder().MergeFrom(prototype);
  }
  
  /// <summary>
  /// Mutable companion that writes straight into one private message instance and gives that
  /// instance away on build; after that it is unusable until Clear is called.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Builder : pb::GeneratedBuilder<FileChecksumAuthorization, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    public Builder() {
    }
    
    /// <summary>
    /// BuildPartial sets this to null, so any later member access fails; Clear assigns a fresh
    /// instance and revives the builder.
    /// </summary>
    private FileChecksumAuthorization result = new FileChecksumAuthorization();
    
    protected override FileChecksumAuthorization MessageBeingBuilt {
      get { return result; }
    }
    
    public override Builder Clear() {
      result = new FileChecksumAuthorization();
      return this;
    }
    
    /// <summary>
    /// The clone starts from a new instance filled by merging, so later edits to either builder do
    /// not reach the other.
    /// </summary>
    public override Builder Clone() {
      return (Builder) new Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::FileChecksumAuthorization.Descriptor; }
    }
    
    public override FileChecksumAuthorization DefaultInstanceForType {
      get { return global::FileChecksumAuthorization.DefaultInstance; }
    }
    
    public override FileChecksumAuthorization BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      result.chunkChecksums_.MakeReadOnly();
      FileChecksumAuthorization returnMe = result;
      // Dropping the reference makes a second build throw instead of returning the same instance
      // twice.
      result = null;
      return returnMe;
    }
    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is FileChecksumAuthorization) {
        return MergeFrom((FileChecksumAuthorization) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(FileChecksumAuthorization other) {
      if (other == global::FileChecksumAuthorization.DefaultInstance) return this;
      // Set singular fields in other overwrite this builder's values, while chunk checksums are
      // appended; merging chunks [c] into [a, b] gives [a, b, c].
      if (other.HasFileChecksum) {
        FileChecksum = other.FileChecksum;
      }
      if (other.HasAuthorization) {
        Authorization = other.Authorization;
      }
      if (other.chunkChecksums_.Count != 0) {
        base.AddRange(other.chunkChecksums_, result.chunkChecksums_);
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
    /// <summary>
    /// Reads tags until the input ends or an end-group tag arrives, sending known tags to their
    /// setters and keeping the rest as unknown fields.
    /// </summary>
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      pb::UnknownFieldSet.Builder unknownFields = null;
      while (true) {
        // A tag is the field number times 8 plus the wire type, so field 1 with length-delimited
        // type 2 is 1*8 + 2 = 10, field 2 is 18 and field 3 is 26.
        uint tag = input.ReadTag();
        switch(tag) {
          // Tag 0 means the input is used up; unknown fields gathered so far are stored before
          // returning.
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
            // The unknown-field builder is created lazily from the current unknown fields, so
            // those kept from earlier merges survive.
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
            break;
          }
          // If field 1 or 2 appears twice on the wire, the last value wins; each field-3 record
          // appends one chunk.
          case 10: {
            FileChecksum = input.ReadBytes();
            break;
          }
          case 18: {
            Authorization = input.ReadString();
            break;
          }
          case 26: {
            AddChunkChecksums(input.ReadBytes());
            break;
          }
        }
      }
    }
    
    
    public bool HasFileChecksum {
      get { return result.HasFileChecksum; }
    }
    public pb::ByteString FileChecksum {
      get { return result.FileChecksum; }
      set { SetFileChecksum(value); }
    }
    public Builder SetFileChecksum(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasFileChecksum = true;
      result.fileChecksum_ = value;
      return this;
    }
    /// <summary>
    /// Clearing resets both the flag and the value, so WriteTo skips the field and IsInitialized
    /// becomes false.
    /// </summary>
    public Builder ClearFileChecksum() {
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
      result.authorization_ = "";
      return this;
    }
    
    /// <summary>
    /// Unlike the message's property, this returns the live list, so changes made through it go
    /// straight into the message being built.
    /// </summary>
    public pbc::IPopsicleList<pb::ByteString> ChunkChecksumsList {
      get { return result.chunkChecksums_; }
    }
    public int ChunkChecksumsCount {
      get { return result.ChunkChecksumsCount; }
    }
    public pb::ByteString GetChunkChecksums(int index) {
      return result.GetChunkChecksums(index);
    }
    /// <summary>
    /// Replaces an existing element only; an index outside the current list fails rather than
    /// growing it.
    /// </summary>
    public Builder SetChunkChecksums(int index, pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.chunkChecksums_[index] = value;
      return this;
    }
    public Builder AddChunkChecksums(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.chunkChecksums_.Add(value);
      return this;
    }
    public Builder AddRangeChunkChecksums(scg::IEnumerable<pb::ByteString> values) {
      base.AddRange(values, result.chunkChecksums_);
      return this;
    }
    public Builder ClearChunkChecksums() {
      result.chunkChecksums_.Clear();
      return this;
    }
  }
}

#endregion
