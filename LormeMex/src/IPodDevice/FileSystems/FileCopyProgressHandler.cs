/*
 * Progress callback that takes fileLength and bytesTransferred as long values and byteCopy as an
 * int.
 */
namespace LormeMex.IPodDevice.FileSystems
{
    public delegate void FileCopyProgressHandler(long fileLength, long bytesTransferred, int byteCopy);
}
