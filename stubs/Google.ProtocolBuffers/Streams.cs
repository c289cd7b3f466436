// Part of the stand-in for the old protobuf runtime (see Messages.cs): the coded input and output
// streams, unknown fields and wire format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Google.ProtocolBuffers
{
    public static class WireFormat
    {
        public const int WireTypeVarint = 0;
        public const int WireTypeFixed64 = 1;
        public const int WireTypeLengthDelimited = 2;
        public const int WireTypeStartGroup = 3;
        public const int WireTypeEndGroup = 4;
        public const int WireTypeFixed32 = 5;

        public static bool IsEndGroupTag(uint tag)
        {
            return (tag & 7) == WireTypeEndGroup;
        }

        internal static uint MakeTag(int fieldNumber, int wireType)
        {
            return (uint)(fieldNumber << 3) | (uint)wireType;
        }
    }

    /// <summary>
    /// Immutable bytes.
    /// </summary>
    public sealed class ByteString
    {
        private static readonly ByteString empty = new ByteString(new byte[0]);
        private readonly byte[] bytes;

        private ByteString(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static ByteString Empty
        {
            get { return empty; }
        }

        public static ByteString CopyFrom(byte[] bytes)
        {
            return new ByteString((byte[])bytes.Clone());
        }

        public int Length
        {
            get { return bytes.Length; }
        }

        public byte[] ToByteArray()
        {
            return (byte[])bytes.Clone();
        }

        internal byte[] Bytes
        {
            get { return bytes; }
        }
    }

    /// <summary>
    /// Reads the proto2 wire format. ReadTag answers 0 at the end of the input, or at the end of
    /// the embedded message being read.
    /// </summary>
    public sealed class CodedInputStream
    {
        private readonly Stream input;
        private long position;
        private long limit = long.MaxValue;

        public CodedInputStream(Stream input)
        {
            this.input = input;
        }

        public uint ReadTag()
        {
            if (position >= limit)
            {
                return 0;
            }
            int first = input.ReadByte();
            if (first < 0)
            {
                return 0;
            }
            position++;
            uint tag = (uint)ReadRawVarint64(first);
            if (tag >> 3 == 0)
            {
                throw new InvalidProtocolBufferException("Invalid tag 0");
            }
            return tag;
        }

        public ByteString ReadBytes()
        {
            return ByteString.CopyFrom(ReadRawBytes((int)ReadRawVarint64()));
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadRawBytes((int)ReadRawVarint64()));
        }

        public uint ReadUInt32()
        {
            return (uint)ReadRawVarint64();
        }

        public int ReadInt32()
        {
            return (int)ReadRawVarint64();
        }

        public long ReadInt64()
        {
            return (long)ReadRawVarint64();
        }

        public bool ReadBool()
        {
            return ReadRawVarint64() != 0;
        }

        /// <summary>
        /// Reads a length-prefixed embedded message into the builder.
        /// </summary>
        public void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry)
        {
            long length = (long)ReadRawVarint64();
            long outer = limit;
            limit = position + length;
            if (limit > outer)
            {
                throw new InvalidProtocolBufferException("Embedded message runs past its container");
            }
            builder.WeakMergeFrom(this, extensionRegistry);
            if (position != limit)
            {
                throw new InvalidProtocolBufferException("Embedded message ended early");
            }
            limit = outer;
        }

        public ulong ReadRawVarint64()
        {
            return ReadRawVarint64(ReadRawByte());
        }

        ulong ReadRawVarint64(int first)
        {
            ulong result = 0;
            int current = first;
            for (int shift = 0; ; shift += 7)
            {
                if (shift >= 70)
                {
                    throw new InvalidProtocolBufferException("Malformed varint");
                }
                result |= (ulong)(current & 0x7f) << shift;
                if ((current & 0x80) == 0)
                {
                    return result;
                }
                current = ReadRawByte();
            }
        }

        internal byte ReadRawByte()
        {
            if (position >= limit)
            {
                throw new InvalidProtocolBufferException("Truncated message");
            }
            int value = input.ReadByte();
            if (value < 0)
            {
                throw new InvalidProtocolBufferException("Truncated message");
            }
            position++;
            return (byte)value;
        }

        internal byte[] ReadRawBytes(int count)
        {
            if (count < 0 || position + count > limit)
            {
                throw new InvalidProtocolBufferException("Truncated message");
            }
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = input.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new InvalidProtocolBufferException("Truncated message");
                }
                read += n;
            }
            position += count;
            return data;
        }
    }

    /// <summary>
    /// Writes the proto2 wire format; the Compute* members give the bytes each write takes.
    /// </summary>
    public sealed class CodedOutputStream
    {
        private readonly Stream output;

        public CodedOutputStream(Stream output)
        {
            this.output = output;
        }

        public void WriteBytes(int field, ByteString value)
        {
            WriteTag(field, WireFormat.WireTypeLengthDelimited);
            WriteRawVarint64((ulong)value.Length);
            WriteRawBytes(value.Bytes);
        }

        public void WriteString(int field, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteTag(field, WireFormat.WireTypeLengthDelimited);
            WriteRawVarint64((ulong)bytes.Length);
            WriteRawBytes(bytes);
        }

        public void WriteMessage(int field, IMessageLite value)
        {
            WriteTag(field, WireFormat.WireTypeLengthDelimited);
            WriteRawVarint64((ulong)value.SerializedSize);
            value.WriteTo(this);
        }

        public void WriteUInt32(int field, uint value)
        {
            WriteTag(field, WireFormat.WireTypeVarint);
            WriteRawVarint64(value);
        }

        /// <summary>
        /// A negative value is sign-extended to ten bytes, as proto2 writes int32.
        /// </summary>
        public void WriteInt32(int field, int value)
        {
            WriteTag(field, WireFormat.WireTypeVarint);
            WriteRawVarint64((ulong)(long)value);
        }

        public void WriteInt64(int field, long value)
        {
            WriteTag(field, WireFormat.WireTypeVarint);
            WriteRawVarint64((ulong)value);
        }

        public void WriteBool(int field, bool value)
        {
            WriteTag(field, WireFormat.WireTypeVarint);
            WriteRawVarint64(value ? 1UL : 0UL);
        }

        public static int ComputeBytesSize(int field, ByteString value)
        {
            return ComputeTagSize(field) + ComputeBytesSizeNoTag(value);
        }

        public static int ComputeBytesSizeNoTag(ByteString value)
        {
            return ComputeRawVarint64Size((ulong)value.Length) + value.Length;
        }

        public static int ComputeStringSize(int field, string value)
        {
            int length = Encoding.UTF8.GetByteCount(value);
            return ComputeTagSize(field) + ComputeRawVarint64Size((ulong)length) + length;
        }

        public static int ComputeMessageSize(int field, IMessageLite value)
        {
            int size = value.SerializedSize;
            return ComputeTagSize(field) + ComputeRawVarint64Size((ulong)size) + size;
        }

        public static int ComputeUInt32Size(int field, uint value)
        {
            return ComputeTagSize(field) + ComputeRawVarint64Size(value);
        }

        public static int ComputeInt32Size(int field, int value)
        {
            return ComputeTagSize(field) + ComputeRawVarint64Size((ulong)(long)value);
        }

        public static int ComputeInt64Size(int field, long value)
        {
            return ComputeTagSize(field) + ComputeRawVarint64Size((ulong)value);
        }

        public static int ComputeBoolSize(int field, bool value)
        {
            return ComputeTagSize(field) + 1;
        }

        internal static int ComputeTagSize(int field)
        {
            return ComputeRawVarint64Size(WireFormat.MakeTag(field, 0));
        }

        internal static int ComputeRawVarint64Size(ulong value)
        {
            int size = 1;
            while ((value >>= 7) != 0)
            {
                size++;
            }
            return size;
        }

        void WriteTag(int field, int wireType)
        {
            WriteRawVarint64(WireFormat.MakeTag(field, wireType));
        }

        internal void WriteRawVarint64(ulong value)
        {
            while (value > 0x7f)
            {
                output.WriteByte((byte)(value & 0x7f | 0x80));
                value >>= 7;
            }
            output.WriteByte((byte)value);
        }

        internal void WriteRawBytes(byte[] bytes)
        {
            output.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// The fields a message did not know, in the order they came, kept with their wire bytes so
    /// that they are written back unchanged.
    /// </summary>
    public sealed class UnknownFieldSet
    {
        private static readonly UnknownFieldSet defaultInstance = new UnknownFieldSet(new List<KeyValuePair<uint, byte[]>>());
        private readonly List<KeyValuePair<uint, byte[]>> fields;

        private UnknownFieldSet(List<KeyValuePair<uint, byte[]>> fields)
        {
            this.fields = fields;
        }

        public static UnknownFieldSet DefaultInstance
        {
            get { return defaultInstance; }
        }

        public static Builder CreateBuilder(UnknownFieldSet original)
        {
            return new Builder().MergeFrom(original);
        }

        public void WriteTo(CodedOutputStream output)
        {
            foreach (KeyValuePair<uint, byte[]> field in fields)
            {
                output.WriteRawVarint64(field.Key);
                output.WriteRawBytes(field.Value);
            }
        }

        public int SerializedSize
        {
            get
            {
                int size = 0;
                foreach (KeyValuePair<uint, byte[]> field in fields)
                {
                    size += CodedOutputStream.ComputeRawVarint64Size(field.Key) + field.Value.Length;
                }
                return size;
            }
        }

        public sealed class Builder
        {
            private readonly List<KeyValuePair<uint, byte[]>> fields = new List<KeyValuePair<uint, byte[]>>();

            public UnknownFieldSet Build()
            {
                return fields.Count == 0 ? defaultInstance : new UnknownFieldSet(new List<KeyValuePair<uint, byte[]>>(fields));
            }

            public Builder MergeFrom(UnknownFieldSet other)
            {
                fields.AddRange(other.fields);
                return this;
            }

            /// <summary>
            /// Keeps the field that the tag starts. A group is skipped with everything in it;
            /// an end-group tag ends the enclosing message (false).
            /// </summary>
            internal bool MergeFieldFrom(uint tag, CodedInputStream input)
            {
                MemoryStream raw = new MemoryStream();
                CodedOutputStream copy = new CodedOutputStream(raw);
                switch ((int)(tag & 7))
                {
                    case WireFormat.WireTypeVarint:
                        copy.WriteRawVarint64(input.ReadRawVarint64());
                        break;
                    case WireFormat.WireTypeFixed64:
                        copy.WriteRawBytes(input.ReadRawBytes(8));
                        break;
                    case WireFormat.WireTypeLengthDelimited:
                        int length = (int)input.ReadRawVarint64();
                        copy.WriteRawVarint64((ulong)length);
                        copy.WriteRawBytes(input.ReadRawBytes(length));
                        break;
                    case WireFormat.WireTypeFixed32:
                        copy.WriteRawBytes(input.ReadRawBytes(4));
                        break;
                    case WireFormat.WireTypeStartGroup:
                        SkipGroup(tag >> 3, input);
                        return true;
                    case WireFormat.WireTypeEndGroup:
                        return false;
                    default:
                        throw new InvalidProtocolBufferException("Invalid wire type " + (tag & 7));
                }
                fields.Add(new KeyValuePair<uint, byte[]>(tag, raw.ToArray()));
                return true;
            }

            static void SkipGroup(uint fieldNumber, CodedInputStream input)
            {
                Builder skipped = new Builder();
                while (true)
                {
                    uint tag = input.ReadTag();
                    if (tag == 0)
                    {
                        throw new InvalidProtocolBufferException("Unterminated group");
                    }
                    if (WireFormat.IsEndGroupTag(tag))
                    {
                        if (tag >> 3 != fieldNumber)
                        {
                            throw new InvalidProtocolBufferException("Mismatched end group");
                        }
                        return;
                    }
                    skipped.MergeFieldFrom(tag, input);
                }
            }
        }
    }
}

namespace Google.ProtocolBuffers.Collections
{
    public interface IPopsicleList<T> : IList<T>
    {
    }

    /// <summary>
    /// A list that can be frozen: once MakeReadOnly is called it refuses changes.
    /// </summary>
    public sealed class PopsicleList<T> : IPopsicleList<T>
    {
        private readonly List<T> items = new List<T>();
        private bool readOnly;

        public void MakeReadOnly()
        {
            readOnly = true;
        }

        void CheckMutable()
        {
            if (readOnly)
            {
                throw new NotSupportedException("List is read-only");
            }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { CheckMutable(); items[index] = value; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return readOnly; }
        }

        public void Add(T item)
        {
            CheckMutable();
            items.Add(item);
        }

        public void Clear()
        {
            CheckMutable();
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            CheckMutable();
            items.Insert(index, item);
        }

        public bool Remove(T item)
        {
            CheckMutable();
            return items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            CheckMutable();
            items.RemoveAt(index);
        }
    }

    public static class Lists
    {
        public static IList<T> AsReadOnly<T>(IList<T> list)
        {
            return new System.Collections.ObjectModel.ReadOnlyCollection<T>(list);
        }
    }
}

namespace Google.ProtocolBuffers.Descriptors
{
    public sealed class MessageDescriptor
    {
    }

    public sealed class FileDescriptor
    {
    }
}

namespace Google.ProtocolBuffers.FieldAccess
{
    public sealed class FieldAccessorTable<TMessage, TBuilder>
    {
    }
}
