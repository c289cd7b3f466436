#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class ChunkInfo : pb::GeneratedMessage<ChunkInfo, ChunkInfo.Builder> {
  private static readonly ChunkInfo defaultInstance;
  public static ChunkInfo DefaultInstance {
    get { return defaultInstance; }
  }

  public override ChunkInfo DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override ChunkInfo ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_ChunkInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<ChunkInfo, ChunkInfo.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_ChunkInfo__FieldAccessorTable; }
  }

  public ChunkInfo() { }

  public override bool IsInitialized {
    get { return true; }
  }

  public override void WriteTo(pb::CodedOutputStream output) {
    UnknownFields.WriteTo(output);
  }

  public override int SerializedSize {
    get { return UnknownFields.SerializedSize; }
  }

  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(ChunkInfo prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<ChunkInfo, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private ChunkInfo result = new ChunkInfo();

    public Builder() {}

    protected override ChunkInfo MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new ChunkInfo();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::ChunkInfo.Descriptor; }
    }

    public override ChunkInfo DefaultInstanceForType {
      get { return global::ChunkInfo.DefaultInstance; }
    }

    public override ChunkInfo BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      ChunkInfo returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(ChunkInfo other) {
      if (other == global::ChunkInfo.DefaultInstance) return this;
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }

    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }

    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      pb::UnknownFieldSet.Builder unknownFields = null;
      while (true) {
        uint tag = input.ReadTag();
        if (tag == 0 || pb::WireFormat.IsEndGroupTag(tag)) {
          if (unknownFields != null) {
            this.UnknownFields = unknownFields.Build();
          }
          return this;
        }
        if (unknownFields == null) {
          unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
        }
        ParseUnknownField(input, unknownFields, extensionRegistry, tag);
      }
    }
  }
  static ChunkInfo() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}

#endregion
#endregion Designer generated code
