#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class HostInfo : pb::GeneratedMessage<HostInfo, HostInfo.Builder> {
  private static readonly HostInfo defaultInstance;
  public static HostInfo DefaultInstance {
    get { return defaultInstance; }
  }

  public override HostInfo DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override HostInfo ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_HostInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<HostInfo, HostInfo.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_HostInfo__FieldAccessorTable; }
  }

  public HostInfo() { }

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
  public static Builder CreateBuilder(HostInfo prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<HostInfo, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private HostInfo result = new HostInfo();

    public Builder() {}

    protected override HostInfo MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new HostInfo();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::HostInfo.Descriptor; }
    }

    public override HostInfo DefaultInstanceForType {
      get { return global::HostInfo.DefaultInstance; }
    }

    public override HostInfo BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      HostInfo returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(HostInfo other) {
      if (other == global::HostInfo.DefaultInstance) return this;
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
  static HostInfo() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}

#endregion
#endregion Designer generated code
