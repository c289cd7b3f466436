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
public sealed class FileAttribute : global::FieldlessMessage<FileAttribute, FileAttribute.Builder> {
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Pilot.Protocol.Protocol.internal__static_FileAttribute__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<FileAttribute, FileAttribute.Builder> InternalFieldAccessors {
    get { return global::Pilot.Protocol.Protocol.internal__static_FileAttribute__FieldAccessorTable; }
  }

  public sealed class Builder : global::FieldlessBuilder<FileAttribute, Builder> {
    public override pbd::MessageDescriptor DescriptorForType {
      get { return Descriptor; }
    }
  }
}

#endregion
}
#endregion Designer generated code
