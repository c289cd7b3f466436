using System.Linq;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Backup
{
    /// <summary>
    /// Runs a full backup of a device in the backup host process, which the PipeType names the
    /// pipe of, and reports its progress. That host program is not part of these libraries: with
    /// the device connected, the start is reported as failed.
    /// </summary>
    public class DeviceBackUp
    {
        public delegate void ProgressErrorHandler(string messId, params object[] parms);
        public delegate void ProgressValueHandler(int value);
        public delegate void ProgressCompleteHandler();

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
        /// False when the device is not connected or the backup host cannot be reached.
        /// </summary>
        public bool PrepareBackUp()
        {
            IPod pod = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync).FirstOrDefault(p => p.DeviceInfo.SerialNumberForHashing == _serialNumberForHashing);
            if (pod == null)
            {
                OnProgressError("MSG_COM_Device_Not_Found", _serialNumberForHashing);
                return false;
            }
            LogMessager.WriteInfo(string.Format("No backup host answers the {0} pipe for {1}.", _type, pod.DeviceInfo.DeviceName));
            OnProgressError("MSG_Backup_Host_Unavailable", pod.DeviceInfo.DeviceName);
            return false;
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
