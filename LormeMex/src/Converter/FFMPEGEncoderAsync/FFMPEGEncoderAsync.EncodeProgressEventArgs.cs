using System;

namespace LormeMex.Converter.FFMPEGEncoderAsync
{
    /// <summary>
    /// 编码进度改变 委托
    /// </summary>
    public delegate void EncodeProgressEventHandler(object sender, EncodeProgressEventArgs e);
}
