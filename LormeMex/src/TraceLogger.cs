/*
 * Trace listener that copies each trace message to a stream writer and flushes after every write;
 * messages are dropped until SetFileStream supplies a writer, and writes are serialized on a lock
 * object handed in by the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace LormeMex
{
    class TraceLogger : System.Diagnostics.TraceListener
    {
        private StreamWriter _file;

        /// <summary>
        /// Supplied by the constructor, so any other code that locks the same object is serialized
        /// with these writes.
        /// </summary>
        private Object _lockObject;

        public TraceLogger(Object locker)
        {
            this._lockObject = locker;
        }

        public void SetFileStream(StreamWriter stream)
        {
            _file = stream;
        }

        public override void Write(string message)
        {
            if (_file != null)
            {
                lock (_lockObject)
                {
                    _file.Write(message);
                    _file.Flush();
                }
            }
        }
        public override void WriteLine(string message)
        {
            if (_file != null)
            {
                lock (_lockObject)
                {
                    _file.WriteLine(message);
                    _file.Flush();
                }
            }
        }
    }
}
