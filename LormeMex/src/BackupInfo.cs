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
public sealed class BackupInfo : global::FieldlessMessage<BackupInfo, BackupInfo.Builder> {
  public static pbd::MessageDescriptor Descriptor {
    get { return global::LormeMex.Protocol.internal__static_BackupInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<BackupInfo, BackupInfo.Builder> InternalFieldAccessors {
    get { return global::LormeMex.Protocol.internal__static_BackupInfo__FieldAccessorTable; }
  }

  public sealed class Builder : global::FieldlessBuilder<BackupInfo, Builder> {
    public override pbd::MessageDescriptor DescriptorForType {
      get { return Descriptor; }
    }
  }
}

#endregion
}
#endregion Designer generated code
