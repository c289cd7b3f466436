#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
#region Messages
/// <summary>
/// No file names a field of this message: all that it carries on the wire is kept as unknown
/// fields and written back.
/// </summary>
public sealed class FileError : global::FieldlessMessage<FileError, FileError.Builder> {
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_FileError__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<FileError, FileError.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_FileError__FieldAccessorTable; }
  }

  public sealed class Builder : global::FieldlessBuilder<FileError, Builder> {
    public override pbd::MessageDescriptor DescriptorForType {
      get { return Descriptor; }
    }
  }
}

#endregion
#endregion Designer generated code
