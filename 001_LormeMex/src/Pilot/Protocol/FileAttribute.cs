#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace Pilot.Protocol {
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class FileAttribute : pb::GeneratedMessage<FileAttribute, FileAttribute.Builder> {
  private static readonly FileAttribute defaultInstance;
  public static FileAttribute DefaultInstance {
    get { return defaultInstance; }
  }

  public override FileAttribute DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override FileAttribute ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Pilot.Protocol.Protocol.internal__static_FileAttribute__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<FileAttribute, FileAttribute.Builder> InternalFieldAccessors {
    get { return global::Pilot.Protocol.Protocol.internal__static_FileAttribute__FieldAccessorTable; }
  }

  public FileAttribute() { }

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
  public static Builder CreateBuilder(FileAttribute prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<FileAttribute, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private FileAttribute result = new FileAttribute();

    public Builder() {}

    protected override FileAttribute MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new FileAttribute();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::Pilot.Protocol.FileAttribute.Descriptor; }
    }

    public override FileAttribute DefaultInstanceForType {
      get { return global::Pilot.Protocol.FileAttribute.DefaultInstance; }
    }

    public override FileAttribute BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      FileAttribute returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(FileAttribute other) {
      if (other == global::Pilot.Protocol.FileAttribute.DefaultInstance) return this;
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
  static FileAttribute() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::Pilot.Protocol.Protocol.Descriptor, null);
  }
}

#endregion
}
#endregion Designer generated code
