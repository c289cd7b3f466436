#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class ErrorResponse : pb::GeneratedMessage<ErrorResponse, ErrorResponse.Builder> {
  private static readonly ErrorResponse defaultInstance;
  public static ErrorResponse DefaultInstance {
    get { return defaultInstance; }
  }

  public override ErrorResponse DefaultInstanceForType {
    get { return defaultInstance; }
  }

  protected override ErrorResponse ThisMessage {
    get { return this; }
  }

  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_ErrorResponse__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<ErrorResponse, ErrorResponse.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_ErrorResponse__FieldAccessorTable; }
  }

  public ErrorResponse() { }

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
  public static Builder CreateBuilder(ErrorResponse prototype) {
    return new Builder().MergeFrom(prototype);
  }

  public sealed class Builder : pb::GeneratedBuilder<ErrorResponse, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    private ErrorResponse result = new ErrorResponse();

    public Builder() {}

    protected override ErrorResponse MessageBeingBuilt {
      get { return result; }
    }

    public override Builder Clear() {
      result = new ErrorResponse();
      return this;
    }

    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }

    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::ErrorResponse.Descriptor; }
    }

    public override ErrorResponse DefaultInstanceForType {
      get { return global::ErrorResponse.DefaultInstance; }
    }

    public override ErrorResponse BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      ErrorResponse returnMe = result;
      result = null;
      return returnMe;
    }

    public override Builder MergeFrom(ErrorResponse other) {
      if (other == global::ErrorResponse.DefaultInstance) return this;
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
  static ErrorResponse() {
    defaultInstance = new Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}

#endregion
#endregion Designer generated code
