// Descriptor holder ("umbrella") of the Pilot messages. No descriptor data exists in the tree, so the
// descriptors are only passed on.
using pbd = global::Google.ProtocolBuffers.Descriptors;
using pbf = global::Google.ProtocolBuffers.FieldAccess;

namespace Pilot.Protocol
{
    public static class Protocol
    {
        public static pbd::FileDescriptor Descriptor
        {
            get { return null; }
        }

        internal static pbd::MessageDescriptor internal__static_FileInfoEx__Descriptor;
        internal static pbf::FieldAccessorTable<FileInfoEx, FileInfoEx.Builder> internal__static_FileInfoEx__FieldAccessorTable;
        internal static pbd::MessageDescriptor internal__static_FileAttribute__Descriptor;
        internal static pbf::FieldAccessorTable<FileAttribute, FileAttribute.Builder> internal__static_FileAttribute__FieldAccessorTable;
    }
}
