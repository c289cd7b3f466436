/*
 * Creates one directory on a connected device's file system, reporting progress, errors and
 * completion through the base procedure's events. The constructor looks the device up by serial
 * number and selects its jailbreak or normal file system. InitProcedure reports whether the device
 * was found, and DoProcedure creates the directory at path. The name is passed only into the event
 * messages.
 */
namespace LormeMex.Transfer.MediaOperate
{
    using LormeMex.CPod;
    using LormeMex.IPodDevice.FileSystems;
    using VelraLixTools;
    using VelraLixTools.SysLog;
    using System;

    public class NewFolderFileSystem : AbstractProcedure
    {
        private DeviceFileSystem FileSystem;
        private string name = "";
        private string path = "";

        public NewFolderFileSystem(string serialnumber, string path, string name, bool isJailbreaked)
        {
            // The lookup can return null, in which case FileSystem is also left null and
            // InitProcedure returns false.
            this.pod = CIPodManager.getInstence().GetCIPodByKey(serialnumber);
            this.path = path;
            this.name = name;
            if (this.pod != null)
            {
                if (isJailbreaked)
                {
                    this.FileSystem = this.pod.JailbreakFileSystem;
                }
                else
                {
                    this.FileSystem = this.pod.FileSystem;
                }
            }
        }

        protected override void DoProcedure()
        {
            // An existing directory is reported as an error rather than as success; only path is
            // checked.
            if (!this.FileSystem.DirectoryExists(this.path))
            {
                try
                {
                    this.FileSystem.CreateDirectory(this.path);
                }
                catch (Exception)
                {
                    LogMessager.WriteInfo("Creating new folder failed. unknown reason.");
                    base.OnProcedureErrorEvent("MSG_NewFolder_Failed_UnKnown", new object[] { this.name });
                    return;
                }
            }
            else
            {
                base.OnProcedureErrorEvent("MSG_NewFolder_Failed_Exist", new object[] { this.name });
                return;
            }
            // Reached only after the directory was created, because both failure branches return
            // early.
            base.OnProcedureCompeleteEvent("MSG_NewFolder_Success", new object[] { this.name });
        }

        protected override bool InitProcedure()
        {
            if (this.pod != null)
            {
                base.OnProcedureMessageEvent("MSG_NewFolder_Progress_Message", null);
                return true;
            }
            // A missing device is reported through the completion event with a detection message
            // rather than through the error event.
            base.OnProcedureCompeleteEvent("MSG_COM_Detect_Data", new object[0]);
            LogMessager.WriteInfo("Creating new folder init failed.");
            return false;
        }
    }
}
