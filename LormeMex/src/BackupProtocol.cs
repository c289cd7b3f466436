// Descriptor holder ("umbrella") of the LormeMex backup messages. No descriptor data exists in the tree, so the
// descriptors are only passed on.
using pbd = global::Google.ProtocolBuffers.Descriptors;
using pbf = global::Google.ProtocolBuffers.FieldAccess;

namespace LormeMex
{
    public static class Protocol
    {
        public static pbd::FileDescriptor Descriptor
        {
            get { return null; }
        }

        internal static pbd::MessageDescriptor internal__static_Backup__Descriptor;
        internal static pbf::FieldAccessorTable<Backup, Backup.Builder> internal__static_Backup__FieldAccessorTable;
        internal static pbd::MessageDescriptor internal__static_BackupInfo__Descriptor;
        internal static pbf::FieldAccessorTable<BackupInfo, BackupInfo.Builder> internal__static_BackupInfo__FieldAccessorTable;
    }
}
