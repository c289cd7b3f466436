/*
 * Holds one key/value string pair as a Protocol Buffers message with two required fields, numbered
 * 1 and 2. Callers get an instance from a Builder, from the static ParseFrom and
 * ParseDelimitedFrom helpers, or as DefaultInstance. Each parse helper creates a fresh Builder,
 * merges the input into it and returns that builder's single result object. WriteTo and
 * SerializedSize walk the fields in the same order, count only fields whose presence flag is set,
 * and then add any unknown fields kept from parsing.
 */
using System;
using pb = global::Google.ProtocolBuffers;

namespace VelraLix.Protocol {
    public sealed class Header : global::Google.ProtocolBuffers.GeneratedMessage<Header, Header.Builder> {
        public const int KeyFieldNumber = 1;
        /// <summary>
        /// Presence flag for field 1, kept apart from key_ so that an explicitly set empty string
        /// still counts as present and is written out.
        /// </summary>
        private bool hasKey;
        private string key_ = "";
        public bool HasKey {
            get { return hasKey; }
        }
        public string Key {
            get { return key_; }
        }

        public const int ValueFieldNumber = 2;
        private bool hasValue;
        private string value_ = "";
        public bool HasValue {
            get { return hasValue; }
        }
        public string Value {
            get { return value_; }
        }

        /// <summary>
        /// Built from an empty builder, so neither field is present; this instance reports
        /// IsInitialized false, and MergeFrom recognises it by reference.
        /// </summary>
        private static readonly Header defaultInstance = new Header.Builder().BuildPartial();
        /// <summary>
        /// -1 means not yet computed, and SerializedSize stores its sum here; the cached value
        /// holds because BuildPartial detaches a built message from its builder.
        /// </summary>
        private int memoizedSerializedSize = -1;

        public static Header.Builder CreateBuilder() { return new Header.Builder(); }
        /// <summary>
        /// Copies only the fields present in prototype, plus its unknown fields, into a new
        /// builder.
        /// </summary>
        public static Header.Builder CreateBuilder(VelraLix.Protocol.Header prototype) {
            return new Header.Builder().MergeFrom(prototype);
        }

        /// <summary>
        /// Reading Protocol.Descriptor makes that class's static initialization run before this
        /// type's descriptor members are used; the comparison result is discarded.
        /// </summary>
        static Header() {
            object.ReferenceEquals(global::VelraLix.Protocol.Protocol.Descriptor, null);
        }

        public override Header.Builder CreateBuilderForType() { return new Header.Builder(); }
        public static VelraLix.Protocol.Header DefaultInstance {
            get { return defaultInstance; }
        }

        public override VelraLix.Protocol.Header DefaultInstanceForType {
            get { return defaultInstance; }
        }

        protected override VelraLix.Protocol.Header ThisMessage {
            get { return this; }
        }

        public static global::Google.ProtocolBuffers.Descriptors.MessageDescriptor Descriptor {
            get { return global::VelraLix.Protocol.Protocol.internal__static_Header__Descriptor; }
        }

        protected override global::Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<Header, Header.Builder> InternalFieldAccessors {
            get { return global::VelraLix.Protocol.Protocol.internal__static_Header__FieldAccessorTable; }
        }

        public static VelraLix.Protocol.Header ParseDelimitedFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseDelimitedFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::Google.ProtocolBuffers.ByteString data) {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(byte[] data) {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::Google.ProtocolBuffers.ByteString data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(byte[] data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static VelraLix.Protocol.Header ParseFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }

        public override Header.Builder ToBuilder() { return CreateBuilder(this); }
        /// <summary>
        /// Fields are written in number order and only when their flag is set, so a message after
        /// ClearKey has no field 1 at all; unknown fields come last.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            int size = SerializedSize;
            if (HasKey) {
                output.WriteString(1, Key);
            }
            if (HasValue) {
                output.WriteString(2, Value);
            }
            UnknownFields.WriteTo(output);
        }

        public override bool IsInitialized {
            get {
                // Both fields are required: a message missing either one reports false, and that
                // includes DefaultInstance.
                if (!hasKey) return false;
                if (!hasValue) return false;
                return true;
            }
        }


        /// <summary>
        /// Example: Key "ab" costs 1 tag byte + 1 length byte + 2 = 4, Value "xyz" costs 1 + 1 + 3
        /// = 5, so with no unknown fields the size is 9, and later reads return it from the cache.
        /// </summary>
        public override int SerializedSize {
            get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (HasKey) {
                    size += pb::CodedOutputStream.ComputeStringSize(1, Key);
                }
                if (HasValue) {
                    size += pb::CodedOutputStream.ComputeStringSize(2, Value);
                }
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
                return size;
            }
        }

        /// <summary>
        /// Writes straight into the private fields of one Header; BuildPartial hands that object
        /// out and drops it, so one builder yields one message unless Clear is called.
        /// </summary>
        public sealed class Builder : global::Google.ProtocolBuffers.GeneratedBuilder<Header, Builder> {
            private Header result = new Header();

            public override Header DefaultInstanceForType {
                get { return VelraLix.Protocol.Header.DefaultInstance; }
            }

            protected override Header MessageBeingBuilt {
                get { return result; }
            }

            public override global::Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType {
                get { return Header.Descriptor; }
            }

            protected override Builder ThisBuilder {
                get { return this; }
            }

            /// <summary>
            /// Replacing result with a new object also makes the builder usable again after
            /// BuildPartial has set result to null.
            /// </summary>
            public override Builder Clear() {
                result = new Header();
                return this;
            }

            /// <summary>
            /// Goes through MergeFrom, so the clone carries only the present fields and the unknown
            /// fields.
            /// </summary>
            public override Builder Clone() {
                return new Builder().MergeFrom(result);
            }

            public override Header BuildPartial() {
                if (result == null) {
                    throw new global::System.InvalidOperationException("build() has already been called on this Builder");
                }
                // Nulling result detaches the returned message so the builder can no longer change
                // it; a second call then throws.
                Header returnMe = result;
                result = null;
                return returnMe;
            }

            public bool HasKey {
                get { return result.HasKey; }
            }
            public string Key {
                get { return result.Key; }
                set { SetKey(value); }
            }
            /// <summary>
            /// Rejects null; an empty string is accepted and marks the field present.
            /// </summary>
            public Builder SetKey(string value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.hasKey = true;
                result.key_ = value;
                return this;
            }
            /// <summary>
            /// Returns the field to the unset state, so WriteTo and SerializedSize skip field 1.
            /// </summary>
            public Builder ClearKey() {
                result.hasKey = false;
                result.key_ = "";
                return this;
            }

            public bool HasValue {
                get { return result.HasValue; }
            }
            public string Value {
                get { return result.Value; }
                set { SetValue(value); }
            }
            public Builder SetValue(string value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.hasValue = true;
                result.value_ = value;
                return this;
            }
            public Builder ClearValue() {
                result.hasValue = false;
                result.value_ = "";
                return this;
            }

            public override Builder MergeFrom(pb::CodedInputStream input) {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            /// <summary>
            /// Reads tags until ReadTag returns 0 at end of input. Tag 10 is (1&lt;&lt;3)|2 and tag
            /// 18 is (2&lt;&lt;3)|2, that is fields 1 and 2 with the length-delimited wire type. A
            /// repeated occurrence overwrites the earlier one, so the last value wins.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
                pb::UnknownFieldSet.Builder unknownFields = null;
                uint tag;
                while ((tag = input.ReadTag()) != 0) {
                    switch (tag) {
                        default: {
                            // An end-group tag closes this message when it is nested as a group;
                            // unknown fields gathered so far are stored before returning.
                            if (pb::WireFormat.IsEndGroupTag(tag)) {
                                if (unknownFields != null) {
                                    this.UnknownFields = unknownFields.Build();
                                }
                                return this;
                            }
                            // Created only on the first unrecognised tag and seeded with the
                            // unknown fields already held, so they are extended rather than
                            // replaced.
                            if (unknownFields == null) {
                                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                            break;
                        }
                        case 10: {
                            // Goes through the property setter, so hasKey is set as well.
                            Key = input.ReadString();
                            break;
                        }
                        case 18: {
                            Value = input.ReadString();
                            break;
                        }
                    }
                }

                if (unknownFields != null) {
                    this.UnknownFields = unknownFields.Build();
                }
                return this;
            }
            /// <summary>
            /// A message of the same type takes the typed path below; any other message is handed
            /// to the base class merge.
            /// </summary>
            public override Builder MergeFrom(pb::IMessage other) {
                if (other is VelraLix.Protocol.Header) {
                    return MergeFrom((VelraLix.Protocol.Header)other);
                } else {
                    base.MergeFrom(other);
                    return this;
                }
            }

            public override Builder MergeFrom(VelraLix.Protocol.Header other) {
                // Merging DefaultInstance would change nothing because it has no fields set, so a
                // reference check skips it.
                if (other == global::VelraLix.Protocol.Header.DefaultInstance) return this;
                // Only present fields overwrite; a field absent in other leaves this builder's
                // value as it was.
                if (other.HasKey) {
                    Key = other.Key;
                }
                if (other.HasValue) {
                    Value = other.Value;
                }
                this.MergeUnknownFields(other.UnknownFields);
                return this;
            }

        }
    }

}
