/*
 * Windows access-right bits for CreateFile's desired access, in a uint Flags enum so that
 * GENERIC_READ 0x80000000 fits. Several names share one value (FILE_WRITE_DATA and FILE_ADD_FILE
 * are both 2; READ_CONTROL and STANDARD_RIGHTS_READ, WRITE and EXECUTE are all 131072), so
 * ToString shows only one name for such a value.
 */
using System;

namespace LormeMex.WinApi
{
    [Flags]
    internal enum AccessMask : uint
    {
        DELETE = 65536u,
        FILE_ADD_FILE = 2u,
        FILE_ADD_SUBDIRECTORY = 4u,
        /// <summary>
        /// 0x1F01FF: STANDARD_RIGHTS_ALL 0x1F0000 plus all nine low specific bits 0x1FF.
        /// </summary>
        FILE_ALL_ACCESS = 2032127u,
        FILE_APPEND_DATA = 4u,
        FILE_CREATE_PIPE_INSTANCE = 4u,
        FILE_DELETE_CHILD = 64u,
        FILE_EXECUTE = 32u,
        FILE_GENERIC_EXECUTE = 1179808u,
        /// <summary>
        /// 0x120089: SYNCHRONIZE 0x100000, STANDARD_RIGHTS_READ 0x20000, FILE_READ_ATTRIBUTES 0x80,
        /// FILE_READ_EA 8 and FILE_READ_DATA 1.
        /// </summary>
        FILE_GENERIC_READ = 1179785u,
        FILE_GENERIC_WRITE = 1179922u,
        FILE_READ_ATTRIBUTES = 128u,
        FILE_READ_DATA = 1u,
        FILE_READ_EA = 8u,
        FILE_TRAVERSE = 32u,
        FILE_WRITE_ATTRIBUTES = 256u,
        FILE_WRITE_DATA = 2u,
        FILE_WRITE_EA = 16u,
        GENERIC_ALL = 268435456u,
        GENERIC_EXECUTE = 536870912u,
        GENERIC_READ = 2147483648u,
        GENERIC_WRITE = 1073741824u,
        READ_CONTROL = 131072u,
        SPECIFIC_RIGHTS_ALL = 65535u,
        STANDARD_RIGHTS_ALL = 2031616u,
        STANDARD_RIGHTS_EXECUTE = 131072u,
        STANDARD_RIGHTS_READ = 131072u,
        STANDARD_RIGHTS_REQUIRED = 983040u,
        STANDARD_RIGHTS_WRITE = 131072u,
        SYNCHRONIZE = 1048576u,
        WRITE_DAC = 262144u,
        WRITE_OWNER = 524288u
    }
}
