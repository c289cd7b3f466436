#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class FileError : pb::GeneratedMessage<FileError, FileError.Builder> {
  private static readonly FileError defaultInstance;
  public static FileError DefaultInstance {
    get { return defaultInstance; }
  }

  public override FileError DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override FileError ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_FileError__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<FileError, FileError.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_FileError__FieldAccessorTable; }
  }

  public FileError() { }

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
  public static Builder CreateBuilder(FileError prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<FileError, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private FileError result = new FileError();

    public Builder() {}

    protected override FileError MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new FileError();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::FileError.Descriptor; }
    }

    public override FileError DefaultInstanceForType {
      get { return global::FileError.DefaultInstance; }
    }

    public override FileError BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      FileError returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(FileError other) {
      if (other == global::FileError.DefaultInstance) return this;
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
  static FileError() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}

#endregion
#endregion Designer generated code
