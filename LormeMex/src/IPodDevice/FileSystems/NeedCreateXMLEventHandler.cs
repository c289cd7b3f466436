namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// 委托 事件 是否重新创建 相关 数据库
    /// </summary>
    public delegate void NeedCreateXMLEventHandler(ref bool RunHelperExe);
}
