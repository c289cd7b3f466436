// Descriptor holder ("umbrella") of the messages in the global namespace. No descriptor data exists in the tree, so the
// descriptors are only passed on.
using pbd = global::Google.ProtocolBuffers.Descriptors;
using pbf = global::Google.ProtocolBuffers.FieldAccess;

public static class Protocol
{
    public static pbd::FileDescriptor Descriptor
    {
        get { return null; }
    }

    internal static pbd::MessageDescriptor internal__static_ChunkErrorIndex__Descriptor;
    internal static pbf::FieldAccessorTable<ChunkErrorIndex, ChunkErrorIndex.Builder> internal__static_ChunkErrorIndex__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileChecksumAuthorization__Descriptor;
    internal static pbf::FieldAccessorTable<FileChecksumAuthorization, FileChecksumAuthorization.Builder> internal__static_FileChecksumAuthorization__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileChecksumChunkReferences__Descriptor;
    internal static pbf::FieldAccessorTable<FileChecksumChunkReferences, FileChecksumChunkReferences.Builder> internal__static_FileChecksumChunkReferences__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileChunkError__Descriptor;
    internal static pbf::FieldAccessorTable<FileChunkError, FileChunkError.Builder> internal__static_FileChunkError__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileChunkList__Descriptor;
    internal static pbf::FieldAccessorTable<FileChunkList, FileChunkList.Builder> internal__static_FileChunkList__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileChunkLists__Descriptor;
    internal static pbf::FieldAccessorTable<FileChunkLists, FileChunkLists.Builder> internal__static_FileChunkLists__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_NameValuePair__Descriptor;
    internal static pbf::FieldAccessorTable<NameValuePair, NameValuePair.Builder> internal__static_NameValuePair__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_StorageContainerChunkList__Descriptor;
    internal static pbf::FieldAccessorTable<StorageContainerChunkList, StorageContainerChunkList.Builder> internal__static_StorageContainerChunkList__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_StorageContainerChunkLists__Descriptor;
    internal static pbf::FieldAccessorTable<StorageContainerChunkLists, StorageContainerChunkLists.Builder> internal__static_StorageContainerChunkLists__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_StorageContainerError__Descriptor;
    internal static pbf::FieldAccessorTable<StorageContainerError, StorageContainerError.Builder> internal__static_StorageContainerError__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_DeviceEx__Descriptor;
    internal static pbf::FieldAccessorTable<DeviceEx, DeviceEx.Builder> internal__static_DeviceEx__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_DeviceInfo__Descriptor;
    internal static pbf::FieldAccessorTable<DeviceInfo, DeviceInfo.Builder> internal__static_DeviceInfo__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_DeviceUdids__Descriptor;
    internal static pbf::FieldAccessorTable<DeviceUdids, DeviceUdids.Builder> internal__static_DeviceUdids__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_GetFiles__Descriptor;
    internal static pbf::FieldAccessorTable<GetFiles, GetFiles.Builder> internal__static_GetFiles__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_ErrorResponse__Descriptor;
    internal static pbf::FieldAccessorTable<ErrorResponse, ErrorResponse.Builder> internal__static_ErrorResponse__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_HostInfo__Descriptor;
    internal static pbf::FieldAccessorTable<HostInfo, HostInfo.Builder> internal__static_HostInfo__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_ChunkInfo__Descriptor;
    internal static pbf::FieldAccessorTable<ChunkInfo, ChunkInfo.Builder> internal__static_ChunkInfo__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_ChunkReference__Descriptor;
    internal static pbf::FieldAccessorTable<ChunkReference, ChunkReference.Builder> internal__static_ChunkReference__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_FileError__Descriptor;
    internal static pbf::FieldAccessorTable<FileError, FileError.Builder> internal__static_FileError__FieldAccessorTable;
}
