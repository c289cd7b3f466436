using System;

namespace LormeMex.Parsers.Backup
{
    /// <summary>
    /// Runs a full backup of a device in another process and reports its progress.
    /// </summary>
    public class DeviceBackUp
    {
        public delegate void ProgressErrorHandler(string messId, params object[] parms);
        public delegate void ProgressValueHandler(int value);
        public delegate void ProgressCompleteHandler();

        public DeviceBackUp(string serialNumberForHashing, PipeType type)
        {
            throw new NotImplementedException("[BACKUP]");
        }

        public event ProgressErrorHandler ProgressErrorEvent
        {
            add { throw new NotImplementedException("[BACKUP]"); }
            remove { throw new NotImplementedException("[BACKUP]"); }
        }

        public event ProgressValueHandler ProgressValueEvent
        {
            add { throw new NotImplementedException("[BACKUP]"); }
            remove { throw new NotImplementedException("[BACKUP]"); }
        }

        public event ProgressCompleteHandler ProgressCompleteEvent
        {
            add { throw new NotImplementedException("[BACKUP]"); }
            remove { throw new NotImplementedException("[BACKUP]"); }
        }

        public void PrepareBackUp()
        {
            throw new NotImplementedException("[BACKUP]");
        }
    }
}
