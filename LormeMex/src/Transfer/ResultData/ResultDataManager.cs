/*
 * Collects transfer outcomes in one shared instance obtained through getInstence. It keeps lists
 * of failed, skipped and successful sources plus a TotalCount that the caller sets. Each Add
 * method wraps a source in a ResultModel with a reason code. IsContainsSuccess weighs the total
 * against failures and skips, and ReleaseResultData empties everything for the next transfer.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.Transfer.ResultData
{
    /// <summary>
    /// 各种结果数据构成 success/failed/skip
    /// </summary>
    public class ResultDataManager
    {
        /// <summary>
        /// Created lazily on the first getInstence call and never replaced by this class.
        /// </summary>
        private static ResultDataManager _instence;

        private int _totalCount = 0;
        private List<ResultModel> _FailedCollection = new List<ResultModel>();
        private List<ResultModel> _skipCollection = new List<ResultModel>();
        private List<ResultModel> _successCollection = new List<ResultModel>();
        public List<ResultModel> FailedCollection { get { return _FailedCollection; } }

        public bool IsContainsSuccess
        {
            get
            {
                bool result = CheckTransferSuccess();
                return result;
            }
        }

        public List<ResultModel> SkipCollection { get { return _skipCollection; } }
        public List<ResultModel> SuccessCollection { get { return _successCollection; } }
        public int TotalCount { get { return _totalCount; } set { _totalCount = value; } }

        /// <summary>
        /// 将错误源地址写入集合
        /// </summary>
        public void AddFailedToCollection(string FailedSource)
        {
            // "-1" is the default code for a failure recorded without an explicit reason.
            ResultModel rm = new ResultModel
            {
                ResultMessage = FailedSource,
                Reason = "-1"
            };
            FailedCollection.Add(rm);
        }

        /// <summary>
        /// 将错误源地址写入集合
        /// </summary>
        public void AddFailedToCollection(string FailedSource, string Reason)
        {
            ResultModel rm = new ResultModel
            {
                ResultMessage = FailedSource,
                Reason = Reason
            };
            FailedCollection.Add(rm);
        }

        /// <summary>
        /// 将已存在源地址写入集合
        /// </summary>
        public void AddSkipToCollection(string SkipSource)
        {
            // "-2" is the default code for a skip recorded without an explicit reason.
            ResultModel rm = new ResultModel
            {
                ResultMessage = SkipSource,
                Reason = "-2"
            };
            SkipCollection.Add(rm);
        }

        /// <summary>
        /// 将已存在源地址写入集合
        /// </summary>
        public void AddSkipToCollection(string SkipSource, string Reason)
        {
            ResultModel rm = new ResultModel
            {
                ResultMessage = SkipSource,
                Reason = Reason
            };
            SkipCollection.Add(rm);
        }

        /// <summary>
        /// 将传输成功源地址写入集合
        /// </summary>
        public void AddSuccessToCollection(string SuccessSource)
        {
            // Successes always carry reason "0", since no overload takes a reason.
            ResultModel rm = new ResultModel
            {
                ResultMessage = SuccessSource,
                Reason = "0"
            };
            SuccessCollection.Add(rm);
        }

        /// <summary>
        /// 总数减去失败和跳过的数量后是否仍有剩余 有则视为传输成功
        /// </summary>
        /// <returns></returns>
        private bool CheckTransferSuccess()
        {
            // Success entries are not counted. For example, TotalCount 10 with 3 failed and 2
            // skipped leaves 5, so the result is true; TotalCount 5 with the same counts leaves 0,
            // so the result is false.
            double ErrorCount = SkipCollection.Count + FailedCollection.Count;
            // A total of zero, which is the state after ReleaseResultData, always reports no
            // success.
            if (TotalCount == 0)
            {
                return false;
            }
            else
            {
                double i = TotalCount - ErrorCount;

                return (i > 0);
            }


        }

        public static ResultDataManager getInstence()
        {
            if (_instence == null)
            {
                _instence = new ResultDataManager();
            }

            return _instence;
        }

        /// <summary>
        /// 传输结果全部重置
        /// </summary>
        public void ReleaseResultData()
        {

            TotalCount = 0;
            // Lists are cleared in place, so references taken earlier from the collection
            // properties also become empty.
            SuccessCollection.Clear();
            FailedCollection.Clear();
            SkipCollection.Clear();
            GC.Collect();
        }
    }
}
