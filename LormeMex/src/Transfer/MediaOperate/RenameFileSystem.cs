/*
 * Renames an item on a connected device as a step of an AbstractProcedure. The constructor finds
 * the device by serial number, picks the jailbroken or normal file system, and takes the IPhone
 * provider from it. InitProcedure checks that the device was found. DoProcedure checks that the
 * old path exists and the new path does not, does the rename, and raises exactly one result event
 * that passes newname.
 */
using System;
using IPhoneConnector;
using LormeMex.CPod;

namespace LormeMex.Transfer.MediaOperate
{
    public class RenameFileSystem:AbstractProcedure
    {
        /// <summary>
        /// Stays null when no device matches the serial number.
        /// </summary>
        LormeMex.IPodDevice.FileSystems.DeviceFileSystem FileSystem;

        string newname = "";

        string newpath = "";

        string olderpath = "";
        IPhoneConnector.IPhone iphone;

        public RenameFileSystem(string serialnumber,string olderpath,string newpath,string newname,
            bool isJailbreaked)
        {
            this.pod = CIPodManager.getInstence().GetCIPodByKey(serialnumber);
            this.olderpath = olderpath;
            this.newpath = newpath;
            this.newname = newname;
            if (pod != null)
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

            if (this.FileSystem != null)
            {
                // The as cast leaves iphone null if the provider is not an IPhone.
                this.iphone = this.FileSystem.GetProvider() as IPhoneConnector.IPhone;
            }
        }

        #region 实现父类抽象方法

        protected override void DoProcedure()
        {
            // The existence checks use the IPhone provider, while the rename itself goes through
            // the chosen file system.
            if (iphone.ItemExists(olderpath))
            {
                if (!iphone.ItemExists(newpath))
                {
                    try
                    {
                        this.FileSystem.Rename(olderpath, newpath);
                    }
                    catch (Exception)
                    {
                        OnProcedureErrorEvent("MSG_NewFolder_Failed_UnKnown", new object[] { this.newname });
                        return;
                    }
                }
                else
                {
                    // The target already exists, so nothing is renamed.
                    OnProcedureErrorEvent("MSG_NewFolder_Failed_Exist", new object[] { this.newname });
                    return;
                }
            }
            else
            {
                // A missing source path is reported with the same unknown-failure key that a
                // rename exception gets.
                OnProcedureErrorEvent("MSG_NewFolder_Failed_UnKnown", new object[] { this.newname });
                return;
            }
            // Reached only after the rename finished without throwing.
            OnProcedureCompeleteEvent("MSG_NewFolder_Success", new object[] { this.newname });
        }

        protected override bool InitProcedure()
        {
            if (this.pod == null)
            {
                // A missing device is reported through a completion event rather than an error
                // event, and returning false stops the procedure.
                OnProcedureCompeleteEvent("MSG_COM_Detect_Data", new object[] { });
                VelraLixTools.SysLog.LogMessager.WriteInfo("Renaming init failed.");
                return false;
            }
            // The progress message takes no arguments, so null is passed.
            OnProcedureMessageEvent("MSG_Rename_Progress_Message", null);
            return true;

        }

        #endregion
    }
}
