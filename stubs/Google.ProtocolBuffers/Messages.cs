// Stand-in for the old builder-style protobuf runtime (Google.ProtocolBuffers 2.x), which no
// registry serves: the members the project's generated messages call, doing the real proto2 wire
// work (varint and length-delimited fields, required-field checks, delimited parsing, unknown
// fields kept and written back).
using System;
using System.Collections.Generic;
using System.IO;

namespace Google.ProtocolBuffers
{
    public interface IMessageLite
    {
        void WriteTo(CodedOutputStream output);
        int SerializedSize { get; }
        bool IsInitialized { get; }
    }

    public interface IMessage : IMessageLite
    {
    }

    public interface IBuilderLite
    {
        IBuilderLite WeakMergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry);
    }

    public sealed class ExtensionRegistry
    {
        private static readonly ExtensionRegistry empty = new ExtensionRegistry();

        public static ExtensionRegistry Empty
        {
            get { return empty; }
        }
    }

    public class InvalidProtocolBufferException : IOException
    {
        public InvalidProtocolBufferException(string message) : base(message)
        {
        }
    }

    public class UninitializedMessageException : InvalidOperationException
    {
        public UninitializedMessageException() : base("Message missing required fields")
        {
        }
    }

    public static class ThrowHelper
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }

    public abstract class AbstractMessage<TMessage, TBuilder> : IMessage
        where TMessage : AbstractMessage<TMessage, TBuilder>
        where TBuilder : AbstractBuilder<TMessage, TBuilder>
    {
        internal UnknownFieldSet unknownFields = UnknownFieldSet.DefaultInstance;

        public abstract TMessage DefaultInstanceForType { get; }
        protected abstract TMessage ThisMessage { get; }
        public abstract bool IsInitialized { get; }
        public abstract void WriteTo(CodedOutputStream output);
        public abstract int SerializedSize { get; }
        public abstract TBuilder CreateBuilderForType();
        public abstract TBuilder ToBuilder();

        public UnknownFieldSet UnknownFields
        {
            get { return unknownFields; }
        }

        public byte[] ToByteArray()
        {
            MemoryStream bytes = new MemoryStream();
            WriteTo(new CodedOutputStream(bytes));
            return bytes.ToArray();
        }
    }

    public abstract class AbstractBuilder<TMessage, TBuilder> : IBuilderLite
        where TMessage : AbstractMessage<TMessage, TBuilder>
        where TBuilder : AbstractBuilder<TMessage, TBuilder>
    {
        protected abstract TBuilder ThisBuilder { get; }
        public abstract TBuilder Clear();
        public abstract TBuilder Clone();
        public abstract TMessage DefaultInstanceForType { get; }
        public abstract TMessage BuildPartial();
        public abstract TBuilder MergeFrom(TMessage other);
        public abstract TBuilder MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry);
        public abstract bool IsInitialized { get; }
        public abstract UnknownFieldSet UnknownFields { get; set; }

        public virtual TBuilder MergeFrom(IMessage other)
        {
            throw new NotSupportedException("Cannot merge a message of type " + other.GetType().Name);
        }

        public virtual TBuilder MergeFrom(CodedInputStream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        IBuilderLite IBuilderLite.WeakMergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
        {
            return MergeFrom(input, extensionRegistry);
        }

        /// <summary>
        /// The message, once every required field (nested ones too) is set.
        /// </summary>
        public TMessage Build()
        {
            if (!IsInitialized)
            {
                throw new UninitializedMessageException();
            }
            return BuildPartial();
        }

        public TBuilder MergeFrom(ByteString data)
        {
            return MergeFrom(data, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(ByteString data, ExtensionRegistry extensionRegistry)
        {
            return MergeFrom(data.ToByteArray(), extensionRegistry);
        }

        public TBuilder MergeFrom(byte[] data)
        {
            return MergeFrom(data, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(byte[] data, ExtensionRegistry extensionRegistry)
        {
            return MergeFrom(new MemoryStream(data), extensionRegistry);
        }

        public TBuilder MergeFrom(Stream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            return MergeFrom(new CodedInputStream(input), extensionRegistry);
        }

        public TBuilder MergeDelimitedFrom(Stream input)
        {
            return MergeDelimitedFrom(input, ExtensionRegistry.Empty);
        }

        /// <summary>
        /// Reads one message that is preceded by its varint length, and nothing after it.
        /// </summary>
        public TBuilder MergeDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            int length = (int)new CodedInputStream(input).ReadRawVarint64();
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = input.Read(data, read, length - read);
                if (count <= 0)
                {
                    throw new InvalidProtocolBufferException("Truncated message");
                }
                read += count;
            }
            return MergeFrom(data, extensionRegistry);
        }

        public TBuilder MergeUnknownFields(UnknownFieldSet unknownFields)
        {
            UnknownFields = UnknownFieldSet.CreateBuilder(UnknownFields).MergeFrom(unknownFields).Build();
            return ThisBuilder;
        }
    }

    public abstract class GeneratedMessage<TMessage, TBuilder> : AbstractMessage<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        protected abstract FieldAccess.FieldAccessorTable<TMessage, TBuilder> InternalFieldAccessors { get; }
    }

    public abstract class GeneratedBuilder<TMessage, TBuilder> : AbstractBuilder<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        protected abstract TMessage MessageBeingBuilt { get; }
        public abstract Descriptors.MessageDescriptor DescriptorForType { get; }

        public override bool IsInitialized
        {
            get { return MessageBeingBuilt.IsInitialized; }
        }

        public override UnknownFieldSet UnknownFields
        {
            get { return MessageBeingBuilt.UnknownFields; }
            set { MessageBeingBuilt.unknownFields = value; }
        }

        /// <summary>
        /// The parsed message; input that lacks a required field is invalid.
        /// </summary>
        public TMessage BuildParsed()
        {
            if (!IsInitialized)
            {
                throw new InvalidProtocolBufferException("Message missing required fields");
            }
            return BuildPartial();
        }

        protected void AddRange<T>(IEnumerable<T> source, IList<T> target)
        {
            ThrowHelper.ThrowIfNull(source, "source");
            foreach (T item in source)
            {
                ThrowHelper.ThrowIfNull(item, "source element");
                target.Add(item);
            }
        }

        protected bool ParseUnknownField(CodedInputStream input, UnknownFieldSet.Builder unknownFields, ExtensionRegistry extensionRegistry, uint tag)
        {
            return unknownFields.MergeFieldFrom(tag, input);
        }
    }
}
