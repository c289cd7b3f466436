/*
 * Bundles the outcome of one operation as settable, unchecked properties: a result type, a reason
 * text, a progress event name and an argument array that travels with them.
 */
using System;
using LormeMex.CommonEnum;

namespace LormeMex.Transfer.Entity
{
    public class RsultInfoEntity
    {
        /// <summary>
        /// All four fields start at their defaults, so FormatArgument is null until assigned.
        /// </summary>
        private Object[] _formatArgument;
        private String _progressEventName;
        private String _reasonText;
        private ResultTypeEnum _resultType;

        public Object[] FormatArgument
        {
            get { return _formatArgument; }
            set { _formatArgument = value; }
        }

        public String ProgressEventName
        {
            get { return _progressEventName; }
            set { _progressEventName = value; }
        }

        public String ReasonText
        {
            get { return _reasonText; }
            set { _reasonText = value; }
        }

        public ResultTypeEnum ResultType
        {
            get { return _resultType; }
            set { _resultType = value; }
        }
    }
}
