#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace LormeMex {
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class BackupInfo : pb::GeneratedMessage<BackupInfo, BackupInfo.Builder> {
  private static readonly BackupInfo defaultInstance;
  public static BackupInfo DefaultInstance {
    get { return defaultInstance; }
  }

  public override BackupInfo DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override BackupInfo ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::LormeMex.Protocol.internal__static_BackupInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<BackupInfo, BackupInfo.Builder> InternalFieldAccessors {
    get { return global::LormeMex.Protocol.internal__static_BackupInfo__FieldAccessorTable; }
  }

  public BackupInfo() { }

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
  public static Builder CreateBuilder(BackupInfo prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<BackupInfo, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private BackupInfo result = new BackupInfo();

    public Builder() {}

    protected override BackupInfo MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new BackupInfo();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::LormeMex.BackupInfo.Descriptor; }
    }

    public override BackupInfo DefaultInstanceForType {
      get { return global::LormeMex.BackupInfo.DefaultInstance; }
    }

    public override BackupInfo BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      BackupInfo returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(BackupInfo other) {
      if (other == global::LormeMex.BackupInfo.DefaultInstance) return this;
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
  static BackupInfo() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::LormeMex.Protocol.Descriptor, null);
  }
}

#endregion
}
#endregion Designer generated code
