// Descriptor holder ("umbrella") of the VelraLix messages. No descriptor data exists in the tree, so the
// descriptors are only passed on.
using pbd = global::Google.ProtocolBuffers.Descriptors;
using pbf = global::Google.ProtocolBuffers.FieldAccess;

namespace VelraLix.Protocol
{
    public static class Protocol
    {
        public static pbd::FileDescriptor Descriptor
        {
            get { return null; }
        }

        internal static pbd::MessageDescriptor internal__static_Header__Descriptor;
        internal static pbf::FieldAccessorTable<Header, Header.Builder> internal__static_Header__FieldAccessorTable;
        internal static pbd::MessageDescriptor internal__static_StorageContainerErrorList__Descriptor;
        internal static pbf::FieldAccessorTable<StorageContainerErrorList, StorageContainerErrorList.Builder> internal__static_StorageContainerErrorList__FieldAccessorTable;
        internal static pbd::MessageDescriptor internal__static_MethodCompletionInfoList__Descriptor;
        internal static pbf::FieldAccessorTable<MethodCompletionInfoList, MethodCompletionInfoList.Builder> internal__static_MethodCompletionInfoList__FieldAccessorTable;
        internal static pbd::MessageDescriptor internal__static_MethodCompletionInfo__Descriptor;
        internal static pbf::FieldAccessorTable<MethodCompletionInfo, MethodCompletionInfo.Builder> internal__static_MethodCompletionInfo__FieldAccessorTable;
    }
}
