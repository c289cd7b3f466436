/*
 * Signals that the storage has no room for more files. Both constructors pass a message id, plus
 * optional format parameters, to the base exception and set Category to fixed English text, and
 * that text differs between the two constructors.
 */
using System.ComponentModel;

namespace LormeMex.Exceptions
{
    /// <summary>
    /// OSに容量不足の例外を発生
    /// </summary>
    public class OutOfDiskSpaceException : BaseCalrivioTransLibException
    {
        /// <summary>
        /// OutOfDiskSpaceExceptionのインスタンスを初期化します。
        /// </summary>
        public OutOfDiskSpaceException(string msgId)
            : base(msgId)
        {
           Category = "The iPod cannot store any more files";
        }

        /// <summary>
        /// OutOfDiskSpaceExceptionのインスタンスを初期化します。
        /// </summary>
        public OutOfDiskSpaceException(string msgId, params string[] msgParas)
            : base(msgId,msgParas)
        {
            Category = "The device cannot store any more files";
        }
    }

}
