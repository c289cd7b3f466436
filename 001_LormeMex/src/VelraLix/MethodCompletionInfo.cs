#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace VelraLix {
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class MethodCompletionInfo : pb::GeneratedMessage<MethodCompletionInfo, MethodCompletionInfo.Builder> {
  private static readonly MethodCompletionInfo defaultInstance;
  public static MethodCompletionInfo DefaultInstance {
    get { return defaultInstance; }
  }

  public override MethodCompletionInfo DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override MethodCompletionInfo ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<MethodCompletionInfo, MethodCompletionInfo.Builder> InternalFieldAccessors {
    get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfo__FieldAccessorTable; }
  }

  public MethodCompletionInfo() { }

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
  public static Builder CreateBuilder(MethodCompletionInfo prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<MethodCompletionInfo, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private MethodCompletionInfo result = new MethodCompletionInfo();

    public Builder() {}

    protected override MethodCompletionInfo MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new MethodCompletionInfo();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::VelraLix.MethodCompletionInfo.Descriptor; }
    }

    public override MethodCompletionInfo DefaultInstanceForType {
      get { return global::VelraLix.MethodCompletionInfo.DefaultInstance; }
    }

    public override MethodCompletionInfo BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      MethodCompletionInfo returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(MethodCompletionInfo other) {
      if (other == global::VelraLix.MethodCompletionInfo.DefaultInstance) return this;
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
  static MethodCompletionInfo() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::VelraLix.Protocol.Protocol.Descriptor, null);
  }
}

#endregion
}
#endregion Designer generated code
