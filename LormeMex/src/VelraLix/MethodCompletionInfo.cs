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
public sealed class MethodCompletionInfo : global::FieldlessMessage<MethodCompletionInfo, MethodCompletionInfo.Builder> {
  public static pbd::MessageDescriptor Descriptor {
    get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfo__Descriptor; }
  }

  protected override pb::FieldAccess.FieldAccessorTable<MethodCompletionInfo, MethodCompletionInfo.Builder> InternalFieldAccessors {
    get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfo__FieldAccessorTable; }
  }

  public sealed class Builder : global::FieldlessBuilder<MethodCompletionInfo, Builder> {
    public override pbd::MessageDescriptor DescriptorForType {
      get { return Descriptor; }
    }
  }
}

#endregion
}
#endregion Designer generated code
