/*
 * Value struct grouping dictionary bookkeeping counters, string fields and raw pointers to key and
 * value storage, all private.
 */
using System;

namespace IPhoneConnector
{
    public struct afc_dictionary
    {
        private string _base;
        private uint _count;
        private uint _bucketsNum;
        private uint _bucketsUsed;
        private uint _bucketsCap;
        private uint _mutations;
        private uint _deletes;
        private string _context;
        private string _xflags;
        private string _marker;
        private IntPtr _keys;
        private IntPtr _values;
    }
}
