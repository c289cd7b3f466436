/*
 * Background procedure that deletes a list of paths from a device, found by key through the device
 * manager, on either its normal or its jailbroken file system. The constructor resolves the
 * device, the file system and, when there is a provider, an IPhone. InitProcedure fails when no
 * device matched. DoProcedure sends each path to folder or file deletion. With a provider, folders
 * are emptied recursively and each deleted name is reported; without one, items are deleted
 * silently through the file system.
 */
using LormeMex.IPodDevice.FileSystems;

namespace LormeMex.Transfer.MediaOperate
{
    using LormeMex.CPod;
    using IPhoneConnector;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DeleteFileSystem : AbstractProcedure
    {
        #region 变量
        private List<string> deleteFileList;
        private DeviceFileSystem FileSystem;
        private IPhone iphone;
        #endregion 变量

        #region 函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="deleteFileList">需要删除的文件列表</param>
        /// <param name="identify">需要删除的设备标识</param>
        public DeleteFileSystem(string identify, List<string> deleteFileList, bool IsJailbreaked)
        {
            // pod is an inherited field. When it is null, FileSystem and iphone stay null, and
            // InitProcedure and DoProcedure both test for that.
            pod = CIPodManager.getInstence().GetCIPodByKey(identify);
            this.deleteFileList = deleteFileList;
            if (pod != null)
            {
                FileSystem = IsJailbreaked ? pod.JailbreakFileSystem : pod.FileSystem;
            }
            if (FileSystem != null)
            {
                // iphone stays null when there is no provider, which sends DeleteFile and
                // DeleteFolder down the plain file-system path.
                iphone = FileSystem.GetProvider() == null ? null :
                    (IPhone)FileSystem.GetProvider();
            }
        }

        /// <summary>
        /// 删除指定路径的文件
        /// </summary>
        /// <param name="delPath">指定的文件路径</param>
        private void DeleteFile(string delPath)
        {
            // threadBreak is read only on entry, so a break requested mid-run skips later paths
            // but does not stop a call that has already passed this check.
            if (!threadBreak)
            {
                if (iphone != null)
                {
                    IPhoneFileInfo fileInfo = iphone.GetFileInfo(delPath);
                    this.OnProcedureMessageEvent("MSG_iBook_Delete",
                      fileInfo.Name);
                }
                FileSystem.DeleteFile(delPath);
            }
        }

        /// <summary>
        /// 删除指定路径下的文件
        /// </summary>
        /// <param name="delPath">指定的路径</param>
        private void DeleteFolder(string delPath)
        {
            if (!threadBreak)
            {
                List<IPhoneFileInfo> entries = new List<IPhoneFileInfo>();
                if (iphone != null)
                {
                    entries = iphone.GetItemsInDirectory(delPath, DirectoryItems.All);
                }
                // entries is filled only when iphone is set, and stays empty otherwise.
                foreach (IPhoneFileInfo info in entries)
                {
                    if (info.Type == IPhoneConnector.FileType.File)
                    {
                        this.OnProcedureMessageEvent("MSG_iBook_Delete", info.Name);
                        FileSystem.DeleteItem(info.Path);
                    }
                }
                // Files go first, then subfolders recursively, then the folder itself, so contents
                // are removed before their parent. A break set during recursion makes deeper calls
                // return at once, but this call still goes on to delete its own folder.
                foreach (IPhoneFileInfo info2 in entries)
                {
                    if (info2.Type == IPhoneConnector.FileType.Folder)
                    {
                        DeleteFolder(info2.Path);
                    }
                }

                if (iphone != null)
                {
                    IPhoneFileInfo info3 = iphone.GetFileInfo(delPath);      
                    this.OnProcedureMessageEvent("MSG_iBook_Delete", info3.Name);
                }
                // Without a provider, the folder is deleted as a single item and its contents are
                // never listed or reported.
                if (iphone != null)
                {
                    iphone.DeleteFolder(iphone.FullPath(@"/", delPath));
                }
                else
                {
                    FileSystem.DeleteItem(delPath);
                }
            }
        }
        #endregion 函数

        #region 进度条方法重写
        protected override void DoProcedure()
        {
            // A null or empty list, or a missing file system, skips all the work and also the
            // completion message.
            if ((FileSystem != null) && (deleteFileList != null) &&
                (deleteFileList.Count() > 0))
            {
                foreach (string delPath in deleteFileList)
                {
                    // Directories are tested before files, and a path that is neither is skipped
                    // without a message.
                    if (FileSystem.DirectoryExists(delPath))
                    {
                        DeleteFolder(delPath);
                    }
                    else if (FileSystem.FileExists(delPath))
                    {
                        DeleteFile(delPath);
                    }
                }
                this.OnProcedureCompeleteEvent("MSG_COM_Completed");
            }
        }

        /// <summary>
        /// Returns false when no device was matched, after raising a completion message and writing
        /// a log line in place of the progress message.
        /// </summary>
        protected override bool InitProcedure()
        {
            if (pod != null)
            {
                //初始化进度控件 
                this.OnProcedureMessageEvent("MSG_Delete_Progress_Message", null);
                return true;
            }
            else
            {
                //Detecting data
                this.OnProcedureCompeleteEvent("MSG_COM_Detect_Data");
                VelraLixTools.SysLog.LogMessager.WriteInfo("Deletint init failed.");
                return false;
            }
        }
        #endregion 进度条方法重写
    }
}
