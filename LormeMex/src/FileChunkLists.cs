/*
 * Defines a protocol buffer message whose only field is a repeated list of FileChunkList
 * sub-messages (field number 1). It pairs the immutable message with a mutable Builder. Every
 * ParseFrom overload creates a Builder, merges the input into it and calls BuildParsed. The
 * Builder edits a private result instance until BuildPartial freezes its list and hands the
 * instance out. After that the builder is unusable until Clear. Because a built message cannot
 * change, its serialized size is computed once and cached.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#region Designer Generated code
#pragma warning disable 1591, 0612
#region Messages
  public sealed class FileChunkLists : pb::GeneratedMessage<FileChunkLists, FileChunkLists.Builder> {
      /// <summary>
      /// The shared empty instance is built from a fresh builder, so its list is already read-only;
      /// MergeFrom recognises it by reference and skips it.
      /// </summary>
      private static readonly FileChunkLists defaultInstance = new Builder().BuildPartial();
      public static FileChunkLists DefaultInstance {
        get { return defaultInstance; }
      }
      
      public override FileChunkLists DefaultInstanceForType {
        get { return defaultInstance; }
      }
      
      protected override FileChunkLists ThisMessage {
        get { return this; }
      }
      
      public static pbd::MessageDescriptor Descriptor {
        // Both descriptor lookups read static fields of Protocol; the static constructor at the
        // end of the class touches Protocol.Descriptor so that class is initialised before these
        // are used.
        get { return global::Protocol.internal__static_FileChunkLists__Descriptor; }
      }
      
      protected override pb::FieldAccess.FieldAccessorTable<FileChunkLists, FileChunkLists.Builder> InternalFieldAccessors {
        get { return global::Protocol.internal__static_FileChunkLists__FieldAccessorTable; }
      }
      
      /// <summary>
      /// On the wire this field's tag is (1 &lt;&lt; 3) | 2 = 10, where 2 is the length-delimited
      /// wire type; the parser matches that value.
      /// </summary>
      public const int FileChunkListFieldNumber = 1;
      /// <summary>
      /// The list stays writable only while a Builder owns this instance; BuildPartial calls
      /// MakeReadOnly on it.
      /// </summary>
      private pbc::PopsicleList<global::FileChunkList> fileChunkList_ = new pbc::PopsicleList<global::FileChunkList>();
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
      public scg::IList<global::FileChunkList> FileChunkListList {
        // Returns the backing list itself rather than a copy; once the message is built the list
        // is frozen, so callers cannot change a finished message through it.
        get { return fileChunkList_; }
      }
      public int FileChunkListCount {
        get { return fileChunkList_.Count; }
      }
      public global::FileChunkList GetFileChunkList(int index) {
        return fileChunkList_[index];
      }
      
      /// <summary>
      /// An empty list counts as initialized; otherwise the first element that reports itself
      /// uninitialized makes the whole message uninitialized.
      /// </summary>
      public override bool IsInitialized {
        get {
          foreach (global::FileChunkList element in FileChunkListList) {
            if (!element.IsInitialized) return false;
          }
          return true;
        }
      }
      
      public override void WriteTo(pb::CodedOutputStream output) {
        int size = SerializedSize;
        foreach (global::FileChunkList element in FileChunkListList) {
          // Each element goes out in list order as tag 10, a length prefix, then its bytes;
          // unknown fields follow after all elements.
          output.WriteMessage(1, element);
        }
        UnknownFields.WriteTo(output);
      }
      
      /// <summary>
      /// -1 marks "not yet computed"; caching is only sound because a built message's list can no
      /// longer change.
      /// </summary>
      private int memoizedSerializedSize = -1;
      public override int SerializedSize {
        get {
          int size = memoizedSerializedSize;
          if (size != -1) return size;
          
          size = 0;
          foreach (global::FileChunkList element in FileChunkListList) {
            // Each entry costs tag + length varint + body; for example, an element of 5 bytes adds
            // 1 + 1 + 5 = 7.
            size += pb::CodedOutputStream.ComputeMessageSize(1, element);
          }
          size += UnknownFields.SerializedSize;
          memoizedSerializedSize = size;
          return size;
        }
      }
      
      public static FileChunkLists ParseFrom(pb::ByteString data) {
        // BuildParsed rejects the result if any element is uninitialized, so the parse methods
        // never return a half-filled message without an error.
        return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(byte[] data) {
        return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(global::System.IO.Stream input) {
        return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
      }
      /// <summary>
      /// The delimited forms first read a varint byte count and then parse only that many bytes, so
      /// several messages can follow one another on one stream.
      /// </summary>
      public static FileChunkLists ParseDelimitedFrom(global::System.IO.Stream input) {
        return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
      }
      public static FileChunkLists ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(pb::CodedInputStream input) {
        return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
      }
      public static FileChunkLists ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
      }
      public static Builder CreateBuilder() { return new Builder(); }
      /// <summary>
      /// ToBuilder merges this message into a new builder with its own result list, so editing the
      /// builder leaves this instance unchanged.
      /// </summary>
      public override Builder ToBuilder() { return CreateBuilder(this); }
      public override Builder CreateBuilderForType() { return new Builder(); }
      public static Builder CreateBuilder(FileChunkLists prototype) {
        return (Builder) new Builder().MergeFrom(prototype);
      }
      
      /// <summary>
      /// Mutable companion that accumulates elements in `result` and turns it into an immutable
      /// FileChunkLists.
      /// </summary>
      public sealed class Builder : pb::GeneratedBuilder<FileChunkLists, Builder> {
        protected override Builder ThisBuilder {
          get { return this; }
        }
        
        /// <summary>
        /// The instance being filled in; BuildPartial sets it to null, and every member that
        /// dereferences it then fails until Clear assigns a new one.
        /// </summary>
        private FileChunkLists result = new FileChunkLists();
        
        /// <summary>
        /// Exposes the list of the message under construction, so adding or removing items here
        /// changes what Build will return.
        /// </summary>
        public pbc::IPopsicleList<global::FileChunkList> FileChunkListList {
          get { return result.fileChunkList_; }
        }
        public int FileChunkListCount {
          get { return result.FileChunkListCount; }
        }
        public FileChunkList GetFileChunkList(int index) {
          return result.GetFileChunkList(index);
        }
        public Builder AddFileChunkList(FileChunkList value) {
          // A null element is refused with an exception before the list is touched.
          pb::ThrowHelper.ThrowIfNull(value, "value");
          result.fileChunkList_.Add(value);
          return this;
        }
        public Builder AddFileChunkList(FileChunkList.Builder builderForValue) {
          pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
          // The passed builder is built at once, and the resulting message is what gets stored.
          result.fileChunkList_.Add(builderForValue.Build());
          return this;
        }
        public Builder AddRangeFileChunkList(scg::IEnumerable<global::FileChunkList> values) {
          // Appends the values after any existing elements, in enumeration order.
          base.AddRange(values, result.fileChunkList_);
          return this;
        }
        public Builder SetFileChunkList(int index, FileChunkList value) {
          pb::ThrowHelper.ThrowIfNull(value, "value");
          // Replaces an existing slot only; an index outside 0..Count-1 throws from the list
          // indexer.
          result.fileChunkList_[index] = value;
          return this;
        }
        public Builder SetFileChunkList(int index, FileChunkList.Builder builderForValue) {
          pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
          result.fileChunkList_[index] = builderForValue.Build();
          return this;
        }
        public Builder ClearFileChunkList() {
          result.fileChunkList_.Clear();
          return this;
        }
        
        public override FileChunkLists DefaultInstanceForType {
          get { return global::FileChunkLists.DefaultInstance; }
        }
        
        protected override FileChunkLists MessageBeingBuilt {
          get { return result; }
        }
        
        public override Builder Clear() {
          // Clear swaps in a fresh instance instead of emptying the list, which also makes a
          // builder usable again after BuildPartial has nulled `result`.
          result = new FileChunkLists();
          return this;
        }
        
        public override Builder Clone() {
          return new Builder().MergeFrom(result);
        }
        
        public override pbd::MessageDescriptor DescriptorForType {
          get { return global::FileChunkLists.Descriptor; }
        }
        
        public override FileChunkLists BuildPartial() {
          // A second build call lands here because the first one set `result` to null.
          if (result == null) {
            throw new global::System.InvalidOperationException("build() has already been called on this Builder");
          }
          // Freezing the list before handing it out is what keeps the returned message immutable
          // and its cached size valid.
          result.fileChunkList_.MakeReadOnly();
          global::FileChunkLists returnMe = result;
          // Dropping the reference ensures this builder can no longer mutate the message it just
          // returned.
          result = null;
          return returnMe;
        }
        
        public override Builder MergeFrom(FileChunkLists other) {
          if (other == global::FileChunkLists.DefaultInstance) return this;
          if (other.fileChunkList_.Count != 0) {
            // Repeated fields concatenate: merging a message with 3 elements into a builder
            // holding 2 leaves 5, with the builder's own elements first.
            base.AddRange(other.fileChunkList_, result.fileChunkList_);
          }
          // Unknown fields are merged as well, so data this schema does not know survives a merge.
          this.MergeUnknownFields(other.UnknownFields);
          return this;
        }
        
        public override Builder MergeFrom(pb::CodedInputStream input) {
          return MergeFrom(input, pb::ExtensionRegistry.Empty);
        }
        
        /// <summary>
        /// Messages of any other type go through the base class's generic, descriptor-driven merge.
        /// </summary>
        public override Builder MergeFrom(pb::IMessage other) {
          if (other is FileChunkLists) {
            return MergeFrom((FileChunkLists) other);
          } else {
            base.MergeFrom(other);
            return this;
          }
        }
        
        public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
          // Created lazily, only when the first unrecognised tag appears, so inputs with only
          // known fields allocate nothing for it.
          pb::UnknownFieldSet.Builder unknownFields = null;
          while (true) {
            // ReadTag returns 0 at the end of the input, which the first case treats as normal
            // completion.
            uint tag = input.ReadTag();
            switch (tag) {
              case 0: {
                if (unknownFields != null) {
                  this.UnknownFields = unknownFields.Build();
                }
                return this;
              }
              // Tag 10 is field 1 as a length-delimited sub-message; each occurrence adds one
              // element.
              case 10: {
                global::FileChunkList.Builder subBuilder = global::FileChunkList.CreateBuilder();
                input.ReadMessage(subBuilder, extensionRegistry);
                // BuildPartial lets an incomplete sub-message be added here; completeness of the
                // whole tree is checked later by BuildParsed.
                AddFileChunkList(subBuilder.BuildPartial());
                continue;
              }
            }
            
            // An end-group tag means this message was embedded as a group, and parsing stops here.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            // Any other tag is copied into the unknown field set rather than dropped, so WriteTo
            // reproduces it.
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
          }
        }
        
      }
      /// <summary>
      /// The comparison result is discarded; the only point is to reference Protocol.Descriptor,
      /// which forces Protocol's static initialisation before descriptors are requested.
      /// </summary>
      static FileChunkLists() {
        object.ReferenceEquals(global::Protocol.Descriptor, null);
      }
    }
#endregion
#endregion Designer generated code
