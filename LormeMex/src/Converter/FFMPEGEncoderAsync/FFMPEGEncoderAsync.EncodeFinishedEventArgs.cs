using System;

namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    /// <summary>
    ///  委托 编码发送请求完成事件
    /// </summary>
    public delegate void EncodeFinishedEventHandler(object sender, EncodeFinishedEventArgs e);
}
