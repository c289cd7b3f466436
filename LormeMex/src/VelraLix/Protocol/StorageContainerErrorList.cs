/*
 * Holds a list of StorageContainerError messages as repeated field 1 of a Protocol Buffers message
 * that has no other fields. A Builder fills a mutable list inside its result object, and
 * BuildPartial makes that list read-only and detaches the object, so the message and its list
 * cannot change afterwards. Parsing reads each length-delimited occurrence of field 1 into a new
 * element and appends it. Serializing writes every element in list order, followed by any unknown
 * fields. Merging another list appends its elements rather than replacing the existing ones.
 */
using System;
using System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;

namespace VelraLix.Protocol {
    public sealed class StorageContainerErrorList : global::Google.ProtocolBuffers.GeneratedMessage<StorageContainerErrorList, StorageContainerErrorList.Builder> {
        public const int StorageContainerErrorDataFieldNumber = 1;
        /// <summary>
        /// Empty list and no unknown fields; MergeFrom skips it by reference.
        /// </summary>
        private static readonly StorageContainerErrorList defaultInstance = new StorageContainerErrorList.Builder().BuildPartial();

        public static StorageContainerErrorList.Builder CreateBuilder() { return new StorageContainerErrorList.Builder(); }
        public static StorageContainerErrorList.Builder CreateBuilder(VelraLix.Protocol.StorageContainerErrorList prototype) {
            return new StorageContainerErrorList.Builder().MergeFrom(prototype);
        }

        /// <summary>
        /// Reading Protocol.Descriptor makes that class's static initialization run first; the
        /// comparison result is discarded.
        /// </summary>
        static StorageContainerErrorList() {
            object.ReferenceEquals(global::VelraLix.Protocol.Protocol.Descriptor, null);
        }

        public override StorageContainerErrorList.Builder CreateBuilderForType() { return new StorageContainerErrorList.Builder(); }
        public static VelraLix.Protocol.StorageContainerErrorList DefaultInstance {
            get { return defaultInstance; }
        }

        public override VelraLix.Protocol.StorageContainerErrorList DefaultInstanceForType {
            get { return defaultInstance; }
        }

        protected override VelraLix.Protocol.StorageContainerErrorList ThisMessage {
            get { return this; }
        }

        public static global::Google.ProtocolBuffers.Descriptors.MessageDescriptor Descriptor {
            get { return global::VelraLix.Protocol.Protocol.internal__static_StorageContainerErrorList__Descriptor; }
        }

        protected override global::Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<StorageContainerErrorList, StorageContainerErrorList.Builder> InternalFieldAccessors {
            get { return global::VelraLix.Protocol.Protocol.internal__static_StorageContainerErrorList__FieldAccessorTable; }
        }

        /// <summary>
        /// -1 means not yet computed; SerializedSize fills it on first read.
        /// </summary>
        private int memoizedSerializedSize = -1;
        /// <summary>
        /// The same list object is filled by the builder and then kept by the built message; it
        /// stays mutable until BuildPartial calls MakeReadOnly on it.
        /// </summary>
        private global::Google.ProtocolBuffers.Collections.PopsicleList<global::StorageContainerError> storageContainerErrorData_ = new global::Google.ProtocolBuffers.Collections.PopsicleList<global::StorageContainerError>();

        public int StorageContainerErrorDataCount {
            get { return storageContainerErrorData_.Count; }
        }
        /// <summary>
        /// Returns the backing list itself, which is read-only once the message has been built.
        /// </summary>
        public System.Collections.Generic.IList<global::StorageContainerError> StorageContainerErrorDataList {
            get { return storageContainerErrorData_; }
        }
        /// <summary>
        /// The index must lie below the current count.
        /// </summary>
        public global::StorageContainerError GetStorageContainerErrorData(int index) {
            return storageContainerErrorData_[index];
        }

        public static StorageContainerErrorList ParseDelimitedFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static StorageContainerErrorList ParseDelimitedFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::Google.ProtocolBuffers.ByteString data) {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(byte[] data) {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::System.IO.Stream input) {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::Google.ProtocolBuffers.ByteString data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(byte[] data, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static StorageContainerErrorList ParseFrom(global::System.IO.Stream input, global::Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }

        public override StorageContainerErrorList.Builder ToBuilder() { return CreateBuilder(this); }
        /// <summary>
        /// Each element goes out as its own field-1 entry, so three elements give three tagged,
        /// length-prefixed records in list order.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            int size = SerializedSize;
            foreach (StorageContainerError element in StorageContainerErrorDataList) {
                output.WriteMessage(1, element);
            }
            UnknownFields.WriteTo(output);
        }

        /// <summary>
        /// There are no required fields of its own: an empty list reports true, and a non-empty one
        /// reports true only when every element does.
        /// </summary>
        public override bool IsInitialized {
            get {
                foreach (StorageContainerError element in StorageContainerErrorDataList) {
                    if (!element.IsInitialized) return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Each element costs 1 tag byte, its length prefix and its own size; an element of 7 bytes
        /// takes 1 + 1 + 7 = 9, so three of them total 27 plus unknown fields.
        /// </summary>
        public override int SerializedSize {
            get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                foreach (StorageContainerError element in StorageContainerErrorDataList) {
                    size += pb::CodedOutputStream.ComputeMessageSize(1, element);
                }
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
                return size;
            }
        }

        /// <summary>
        /// Edits the list inside one result object; after BuildPartial the builder holds null until
        /// Clear gives it a fresh object.
        /// </summary>
        public sealed class Builder : global::Google.ProtocolBuffers.GeneratedBuilder<StorageContainerErrorList, Builder> {
            private StorageContainerErrorList result = new StorageContainerErrorList();

            public override StorageContainerErrorList DefaultInstanceForType {
                get { return StorageContainerErrorList.DefaultInstance; }
            }

            protected override StorageContainerErrorList MessageBeingBuilt {
                get { return result; }
            }

            public override global::Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType {
                get { return StorageContainerErrorList.Descriptor; }
            }

            protected override Builder ThisBuilder {
                get { return this; }
            }

            /// <summary>
            /// A fresh object comes with an empty, writable list, which also makes the builder
            /// usable after BuildPartial.
            /// </summary>
            public override Builder Clear() {
                result = new StorageContainerErrorList();
                return this;
            }

            /// <summary>
            /// Appends result's elements into a new builder through MergeFrom.
            /// </summary>
            public override Builder Clone() {
                return new Builder().MergeFrom(result);
            }

            public override StorageContainerErrorList BuildPartial() {
                if (result == null) {
                    throw new global::System.InvalidOperationException("build() has already been called on this Builder");
                }
                // Freezing here means the list seen through the built message can no longer be
                // changed by anyone holding it.
                result.storageContainerErrorData_.MakeReadOnly();
                StorageContainerErrorList returnMe = result;
                result = null;
                return returnMe;
            }

            public int StorageContainerErrorDataCount {
                get { return result.StorageContainerErrorDataCount; }
            }
            /// <summary>
            /// Exposes the live list of the message being built, so edits made through it change
            /// that message directly.
            /// </summary>
            public Google.ProtocolBuffers.Collections.IPopsicleList<global::StorageContainerError> StorageContainerErrorDataList {
                get { return result.storageContainerErrorData_; }
            }
            public global::StorageContainerError GetStorageContainerErrorData(int index) {
                return result.GetStorageContainerErrorData(index);
            }
            /// <summary>
            /// Replaces an element at an existing position; it does not grow the list.
            /// </summary>
            public Builder SetStorageContainerErrorData(int index, global::StorageContainerError value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.storageContainerErrorData_[index] = value;
                return this;
            }
            /// <summary>
            /// Calls Build on builderForValue at once and stores the message it returns.
            /// </summary>
            public Builder SetStorageContainerErrorData(int index,global::StorageContainerError.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                result.storageContainerErrorData_[index] = builderForValue.Build();
                return this;
            }
            public Builder AddStorageContainerErrorData(global::StorageContainerError value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.storageContainerErrorData_.Add(value);
                return this;
            }
            public Builder AddStorageContainerErrorData(global::StorageContainerError.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                result.storageContainerErrorData_.Add(builderForValue.Build());
                return this;
            }
            /// <summary>
            /// Appends the values in enumeration order through the base class helper.
            /// </summary>
            public Builder AddRangeStorageContainerErrorData(scg::IEnumerable<global::StorageContainerError> values) {
                AddRange(values, result.storageContainerErrorData_);
                return this;
            }
            /// <summary>
            /// Empties the list but keeps the same list object.
            /// </summary>
            public Builder ClearStorageContainerErrorData() {
                result.storageContainerErrorData_.Clear();
                return this;
            }
            
            public override Builder MergeFrom(pb::CodedInputStream input) {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            /// <summary>
            /// Reads tags until ReadTag returns 0. Tag 10 is (1&lt;&lt;3)|2, field 1 with the
            /// length-delimited wire type. Unknown tags are kept, and an end-group tag returns
            /// early, as in other messages of this kind.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
                pb::UnknownFieldSet.Builder unknownFields = null;
                uint tag;
                while ((tag = input.ReadTag()) != 0) {
                    switch (tag) {
                        default: {
                            if (pb::WireFormat.IsEndGroupTag(tag)) {
                                if (unknownFields != null) {
                                    this.UnknownFields = unknownFields.Build();
                                }
                                return this;
                            }
                            if (unknownFields == null) {
                                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                            break;
                        }
                        case 10: {
                            // Each field-1 occurrence is read into its own fresh sub-builder and
                            // appended, so N occurrences on the wire give N elements in the order
                            // read.
                            global::StorageContainerError.Builder subBuilder = global::StorageContainerError.CreateBuilder();
                            input.ReadMessage(subBuilder, extensionRegistry);
                            AddStorageContainerErrorData(subBuilder.BuildPartial());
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
            /// A message of the same type takes the typed path; any other message goes to the base
            /// class merge.
            /// </summary>
            public override Builder MergeFrom(pb::IMessage other) {
                if (other is VelraLix.Protocol.StorageContainerErrorList) {
                    return MergeFrom((VelraLix.Protocol.StorageContainerErrorList)other);
                } else {
                    base.MergeFrom(other);
                    return this;
                }
            }

            /// <summary>
            /// Appends rather than replaces: a builder holding 2 elements that merges a list of 3
            /// ends up with 5, and unknown fields are merged as well.
            /// </summary>
            public override Builder MergeFrom(VelraLix.Protocol.StorageContainerErrorList other) {
                if (other == global::VelraLix.Protocol.StorageContainerErrorList.DefaultInstance) return this;
                // Skips the AddRange call when other has no elements.
                if (other.storageContainerErrorData_.Count != 0) {
                    base.AddRange(other.storageContainerErrorData_, result.storageContainerErrorData_);
                }
                this.MergeUnknownFields(other.UnknownFields);
                return this;
            }

        }
    }


}
