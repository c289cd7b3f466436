
namespace LormeMex.Transfer.ResultData
{
    /// <summary>
    /// 传输结果
    /// </summary>
    public class ResultModel
    {
        /// <summary>
        /// 错误源
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ResultMessage { get; set; }
    }
}
