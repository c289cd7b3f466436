/*
 * Holds three static events, each taking a handler with one string argument, plus a helper that
 * writes zeros over part of a byte array. Each event's add and remove accessors update that
 * event's own static backing field without a lock. They read the current delegate, build a
 * combined or reduced copy, and publish it with Interlocked.CompareExchange, retrying if another
 * thread changed the field in between. The events and the zeroing helper share no state.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.DatabaseHash
{
    internal class DatabaseHasher
    {
        /// <summary>
        /// The three delegate types have the same signature but are distinct types, so each event
        /// accepts only handlers of its own type.
        /// </summary>
        public delegate void GetHash58Handle(string hashString);
        public delegate void GetHash72Handle(string hashString);
        public delegate void GetHashABHandle(string hashString);

        /// <summary>
        /// Backing field holding the current invocation list for its event; null means no
        /// subscribers, and the field is static, so all callers share it.
        /// </summary>
        private static GetHash58Handle getHash58Handler;
        private static GetHash72Handle getHash72Handler;
        private static GetHashABHandle getHashABHandler;

        public static event GetHash58Handle GetHash58Event
        {
            add
            {
                GetHash58Handle handle = getHash58Handler;
                GetHash58Handle comparand;
                do
                {
                    comparand = handle;
                    GetHash58Handle handle3 = (GetHash58Handle)Delegate.Combine(comparand, value);
                    // CompareExchange stores the new list only if the field still equals the
                    // snapshot, and returns what it found; if another thread subscribed meanwhile,
                    // that value differs, the loop retries on the newer list, and neither
                    // subscription is lost.
                    handle = System.Threading.Interlocked.CompareExchange<GetHash58Handle>(ref getHash58Handler, handle3, comparand);
                }
                while (handle != comparand);
            }
            remove
            {
                GetHash58Handle handle = getHash58Handler;
                GetHash58Handle comparand;
                do
                {
                    comparand = handle;
                    // Delegate.Remove returns the list without the last occurrence of value, or
                    // null when it was the only handler; removing a handler that was never added
                    // leaves the list unchanged.
                    GetHash58Handle handle3 = (GetHash58Handle)Delegate.Remove(comparand, value);
                    handle = System.Threading.Interlocked.CompareExchange<GetHash58Handle>(ref getHash58Handler, handle3, comparand);
                }
                while (handle != comparand);
            }
        }

        public static event GetHash72Handle GetHash72Event
        {
            add
            {
                GetHash72Handle handle = getHash72Handler;
                GetHash72Handle comparand;
                do
                {
                    comparand = handle;
                    GetHash72Handle handle3 = (GetHash72Handle)Delegate.Combine(comparand, value);
                    // Same retry loop as the GetHash58Event accessors, working on
                    // getHash72Handler.
                    handle = System.Threading.Interlocked.CompareExchange<GetHash72Handle>(ref getHash72Handler, handle3, comparand);
                }
                while (handle != comparand);
            }
            remove
            {
                GetHash72Handle handle = getHash72Handler;
                GetHash72Handle comparand;
                do
                {
                    comparand = handle;
                    GetHash72Handle handle3 = (GetHash72Handle)Delegate.Remove(comparand, value);
                    handle = System.Threading.Interlocked.CompareExchange<GetHash72Handle>(ref getHash72Handler, handle3, comparand);
                }
                while (handle != comparand);
            }
        }

        public static event GetHashABHandle GetHashABEvent
        {
            add
            {
                GetHashABHandle handle = getHashABHandler;
                GetHashABHandle comparand;
                do
                {
                    comparand = handle;
                    GetHashABHandle handle3 = (GetHashABHandle)Delegate.Combine(comparand, value);
                    // Same retry loop again, working on getHashABHandler.
                    handle = System.Threading.Interlocked.CompareExchange<GetHashABHandle>(ref getHashABHandler, handle3, comparand);
                }
                while (handle != comparand);
            }
            remove
            {
                GetHashABHandle handle = getHashABHandler;
                GetHashABHandle comparand;
                do
                {
                    comparand = handle;
                    GetHashABHandle handle3 = (GetHashABHandle)Delegate.Remove(comparand, value);
                    handle = System.Threading.Interlocked.CompareExchange<GetHashABHandle>(ref getHashABHandler, handle3, comparand);
                }
                while (handle != comparand);
            }
        }

        /// <summary>
        /// Clears positions index through index + length - 1; for example, index 2 and length 3
        /// clear positions 2, 3 and 4. A length of zero or less clears nothing. A range past the
        /// array's end throws IndexOutOfRangeException after the earlier positions are already
        /// zeroed.
        /// </summary>
        public static void Zero(ref byte[] buffer, int index, int length)
        {
            for (int i = index; i < (index + length); i++)
            {
                buffer[i] = 0;
            }
        }
    }
}
