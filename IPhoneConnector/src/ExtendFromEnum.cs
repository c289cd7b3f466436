/*
 * Enumerations shared across the connector for file kinds, open modes, directory listing filters,
 * file system access levels, archive scope, connection type and application operation.
 */
namespace IPhoneConnector
{
    /// <summary>
    /// Members are listed alphabetically, so their numbers are out of order; conversions from
    /// integers depend on these explicit values, not on position.
    /// </summary>
    public enum FileType : int
    {
        BlockDevice = 3,
        CharDevice = 4,
        FIFO = 5,
        File = 1,
        FileMask = 7,
        Folder = 2,
        Link = 6,
        Socket = 8,
        Unknown = 9,
    }

    public enum OpenMode
    {
        None,
        Read,
        ReadWrite,
        WriteNew,
    }

    public enum DirectoryItems
    {
        All,
        Files,
        Folders,
    }

    public enum FileSystemAccess
    {
        All,
        Standard,
        RootIfAvailable,
    }

    /// <summary>
    /// All is 0, so a default-initialized value means All; the later members take 1 and 2.
    /// </summary>
    public enum ArchiveTypeEnum
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,

        /// <summary>
        /// 只是程序包
        /// </summary>
        ApplicationOnly,

        /// <summary>
        /// 只是程序数据
        /// </summary>
        DocumentsOnly
    }

    /// <summary>
    /// 设备与PC的连接类型（USB或Wifi）
    /// </summary>
    public enum ConnetTypeEnum
    {
        /// <summary>
        /// Unknown is -1, so the default value 0 of this enum is not any named member.
        /// </summary>
        Unknown = -1,

        USBConnect = 1,

        WifiConnect = 2
    }

    /// <summary>
    /// Install is 0 and is therefore the default value.
    /// </summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// 安装
        /// </summary>
        Install,

        /// <summary>
        /// 卸载
        /// </summary>
        Uninstall,

        /// <summary>
        /// 备份
        /// </summary>
        Backup
    }
}
