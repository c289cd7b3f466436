using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Backup
{
    /// <summary>
    /// Runs a full backup of a device in the backup host process, which serves the pipe that the
    /// PipeType names, and reports its progress. The host is asked with one line, "&lt;type&gt;
    /// &lt;serial&gt;", and answers with lines: "PROGRESS &lt;percent&gt;", then "COMPLETE" or
    /// "ERROR &lt;message id&gt; [&lt;parameter&gt;]".
    /// </summary>
    public class DeviceBackUp
    {
        public delegate void ProgressErrorHandler(string messId, params object[] parms);
        public delegate void ProgressValueHandler(int value);
        public delegate void ProgressCompleteHandler();

        private const int ConnectTimeout = 2000;
        private readonly string _serialNumberForHashing;
        private readonly PipeType _type;

        public DeviceBackUp(string serialNumberForHashing, PipeType type)
        {
            _serialNumberForHashing = serialNumberForHashing;
            _type = type;
        }

        public event ProgressErrorHandler ProgressErrorEvent;
        public event ProgressValueHandler ProgressValueEvent;
        public event ProgressCompleteHandler ProgressCompleteEvent;

        /// <summary>
        /// False when the device is not connected or the backup host cannot be reached; otherwise
        /// the host's answers arrive as events on another thread.
        /// </summary>
        public bool PrepareBackUp()
        {
            IPod pod = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync).FirstOrDefault(p => p.DeviceInfo.SerialNumberForHashing == _serialNumberForHashing);
            if (pod == null)
            {
                OnProgressError("MSG_COM_Device_Not_Found", _serialNumberForHashing);
                return false;
            }
            string deviceName = pod.DeviceInfo.DeviceName;
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", _type.ToString(), PipeDirection.InOut);
            try
            {
                pipe.Connect(ConnectTimeout);
                StreamWriter writer = new StreamWriter(pipe) { AutoFlush = true };
                writer.WriteLine(_type + " " + _serialNumberForHashing);
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException)
            {
                pipe.Dispose();
                LogMessager.WriteInfo(string.Format("No backup host answers the {0} pipe for {1}.", _type, deviceName));
                OnProgressError("MSG_Backup_Host_Unavailable", deviceName);
                return false;
            }
            new Thread(() => Follow(pipe, deviceName)) { IsBackground = true }.Start();
            return true;
        }

        private void Follow(NamedPipeClientStream pipe, string deviceName)
        {
            using (pipe)
            using (StreamReader reader = new StreamReader(pipe))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(new[] { ' ' }, 3);
                    switch (parts[0])
                    {
                        case "PROGRESS":
                            if (ProgressValueEvent != null)
                            {
                                ProgressValueEvent(int.Parse(parts[1]));
                            }
                            break;
                        case "COMPLETE":
                            if (ProgressCompleteEvent != null)
                            {
                                ProgressCompleteEvent();
                            }
                            return;
                        case "ERROR":
                            OnProgressError(parts[1], parts.Skip(2).ToArray());
                            return;
                    }
                }
            }
            // The host went away before it finished.
            OnProgressError("MSG_Backup_Host_Unavailable", deviceName);
        }

        private void OnProgressError(string messId, params object[] parms)
        {
            if (ProgressErrorEvent != null)
            {
                ProgressErrorEvent(messId, parms);
            }
        }
    }
}
