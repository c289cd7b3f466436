/*
 * P/Invoke declarations for opening a file or device, sending it control codes, flushing it, and
 * installing and removing Windows hooks. The kernel32 calls set SetLastError, so a failure reason
 * can be read with Marshal.GetLastWin32Error right after the call; the user32 hook calls do not
 * set it.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace LormeMex.WinApi
{
    internal static class ApiFunctions
    {
        /// <summary>
        /// A hook procedure calls this to pass the event on to the next hook in the chain.
        /// </summary>
        [DllImport("user32.dll", SetLastError=false)]
        public static extern int CallNextHookEx(IntPtr hhook, int code, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Returns a SafeFileHandle that closes the handle when disposed; check IsInvalid on
        /// failure. FileShare and FileMode values line up with the Win32 share flags and creation
        /// dispositions, for example FileMode.Open is 3, matching OPEN_EXISTING.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        public static extern SafeFileHandle CreateFile(string lpFileName, AccessMask dwDesiredAccess, FileShare dwShareMode, uint SecurityAttributes, FileMode dwCreationDisposition, FileAttributesAndFlags dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("Kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        public static extern bool DeviceIoControl(SafeFileHandle hDevice, DeviceIOControlCode dwIoControlCode, IntPtr InBuffer, int nInBufferSize, IntPtr OutBuffer, int nOutBufferSize, out int pBytesReturned, [In] ref NativeOverlapped lpOverlapped);
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        public static extern bool FlushFileBuffers(SafeFileHandle hFile);
        /// <summary>
        /// Returns zero on failure; the HookProc delegate must stay referenced while the hook is
        /// installed, or the garbage collector can free it while native code still calls it.
        /// </summary>
        [DllImport("user32.dll", SetLastError=false)]
        public static extern IntPtr SetWindowsHookEx(HookType code, HookProc func, IntPtr hInstance, int threadID); 
        /// <summary>
        /// Returns nonzero on success; pass it the handle that SetWindowsHookEx returned.
        /// </summary>
        [DllImport("user32.dll", SetLastError=false)]
        public static extern int UnhookWindowsHookEx(IntPtr hhook);
    }
}
