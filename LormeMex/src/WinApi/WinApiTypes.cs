using System;

namespace LormeMex.WinApi
{
    /// <summary>
    /// DBT_DEVTYP_*: the kind of device a WM_DEVICECHANGE broadcast is about.
    /// </summary>
    internal enum DeviceType
    {
        Oem = 0,
        DevNode = 1,
        Volume = 2,
        Port = 3,
        Net = 4,
        DeviceInterface = 5,
        Handle = 6
    }

    /// <summary>
    /// FILE_ATTRIBUTE_* and FILE_FLAG_* of CreateFile.
    /// </summary>
    [Flags]
    internal enum FileAttributesAndFlags : uint
    {
        ReadOnly = 0x1,
        Hidden = 0x2,
        System = 0x4,
        Archive = 0x20,
        Normal = 0x80,
        Temporary = 0x100,
        NoBuffering = 0x20000000,
        WriteThrough = 0x80000000
    }

    /// <summary>
    /// The IOCTL and FSCTL codes used to lock, dismount and eject a volume.
    /// </summary>
    internal enum DeviceIOControlCode : uint
    {
        FsctlLockVolume = 0x90018,
        FsctlUnlockVolume = 0x9001C,
        FsctlDismountVolume = 0x90020,
        StorageMediaRemoval = 0x2D4804,
        StorageEjectMedia = 0x2D4808
    }

    /// <summary>
    /// WH_*: the hook kinds of SetWindowsHookEx.
    /// </summary>
    internal enum HookType
    {
        JournalRecord = 0,
        JournalPlayback = 1,
        Keyboard = 2,
        GetMessage = 3,
        CallWndProc = 4,
        Cbt = 5,
        SysMsgFilter = 6,
        Mouse = 7,
        Debug = 9,
        Shell = 10,
        ForegroundIdle = 11,
        CallWndProcRet = 12,
        KeyboardLL = 13,
        MouseLL = 14
    }

    internal delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
}
