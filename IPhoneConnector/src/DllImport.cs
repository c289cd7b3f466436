/*
 * Declares the callback signatures, message codes and struct layout used when native code reports
 * device events to managed code. All three delegates use the Cdecl calling convention, and the
 * notification callback receives a struct by reference that pairs a device pointer with a message
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace IPhoneConnector
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DeviceEventSink(IntPtr str, IntPtr user);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DeviceNotificationCallback(
       [In]ref AMDeviceNotificationCallbackInfo callback_info);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void APP_Callback(IntPtr callback_info);

    
        /// <summary>
        /// Values start at 1, so a zero message code matches no named member.
        /// </summary>
        internal enum NotificationMessage
    {
        Connected = 1,
        Disconnected = 2,
        Unknown = 3
    }

    public enum TraceLevel
    {
        Normal,
        All
    }

    /// <summary>
    /// Sequential layout with Pack = 1 places dev_ptr first and msg directly after it, with no
    /// padding bytes between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AMDeviceNotificationCallbackInfo
    {
        internal IntPtr dev_ptr;
        public NotificationMessage msg;
    }
}
