/*
 * Defines an immutable protocol-buffer message that holds a repeated field 1 of
 * MethodCompletionInfo messages, together with the mutable Builder that creates it. Callers fill a
 * Builder through its add, set and merge methods, or through the static ParseFrom helpers. These
 * helpers feed bytes into Builder.MergeFrom and then call BuildParsed. BuildPartial hands over the
 * Builder's single result instance and freezes its list, which leaves the message read-only. Size
 * computation, writing and the field-accessor table rely on descriptors that the static
 * constructor makes the Protocol class load first.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
using System.Collections.Generic;

namespace VelraLix {
    public sealed class MethodCompletionInfoList : pb::GeneratedMessage<MethodCompletionInfoList, MethodCompletionInfoList.Builder> {
      /// <summary>
      /// The shared empty instance comes from BuildPartial, so its list is already frozen;
      /// MergeFrom compares against it by reference to skip the work of merging an empty message.
      /// </summary>
      private static readonly MethodCompletionInfoList defaultInstance = new MethodCompletionInfoList.Builder().BuildPartial();
      
      public static MethodCompletionInfoList.Builder CreateBuilder() { return new MethodCompletionInfoList.Builder();}
      public override MethodCompletionInfoList.Builder ToBuilder() { return CreateBuilder(this); }
      public override MethodCompletionInfoList.Builder CreateBuilderForType() { return new MethodCompletionInfoList.Builder(); }
      /// <summary>
      /// Copies the prototype's elements into a fresh Builder, so changes to the Builder never
      /// reach the prototype, which stays frozen.
      /// </summary>
      public static MethodCompletionInfoList.Builder CreateBuilder(MethodCompletionInfoList prototype) {
        return (MethodCompletionInfoList.Builder) new MethodCompletionInfoList.Builder().MergeFrom(prototype);
      }
      
      /// <summary>
      /// Touching Protocol.Descriptor runs that class's initialisation, so the descriptor and
      /// accessor table read below exist before this type uses them.
      /// </summary>
      static MethodCompletionInfoList() {
        object.ReferenceEquals(global::VelraLix.Protocol.Protocol.Descriptor, null);
      }
      
      public const int MethodCompletionInfoDataFieldNumber = 1;
      /// <summary>
      /// Edits from the Builder go straight into this list until BuildPartial calls MakeReadOnly on
      /// it, after which further changes throw.
      /// </summary>
      private pbc::PopsicleList<global::VelraLix.MethodCompletionInfo> methodCompletionInfoData_ = new pbc::PopsicleList<global::VelraLix.MethodCompletionInfo>();
      
      protected override MethodCompletionInfoList ThisMessage {
        get { return this; }
      }
      
      public int MethodCompletionInfoDataCount {
        get { return methodCompletionInfoData_.Count; }
      }
      /// <summary>
      /// The list indexer throws if the index is outside 0 to Count minus 1.
      /// </summary>
      public global::VelraLix.MethodCompletionInfo GetMethodCompletionInfoData(int index) {
        return methodCompletionInfoData_[index];
      }

       public static pbd::MessageDescriptor Descriptor {
          get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfoList__Descriptor; }
        }
        
        protected override pb::FieldAccess.FieldAccessorTable<MethodCompletionInfoList, MethodCompletionInfoList.Builder> InternalFieldAccessors {
          get { return global::VelraLix.Protocol.Protocol.internal__static_MethodCompletionInfoList__FieldAccessorTable; }
        }
      
      /// <summary>
      /// An empty list counts as initialized; otherwise the first nested element that lacks
      /// required data makes the whole message uninitialized.
      /// </summary>
      public override bool IsInitialized {
        get {
          foreach (MethodCompletionInfo element in MethodCompletionInfoDataList) {
            if (!element.IsInitialized) return false;
          }
          return true;
        }
      }
      
      public override int SerializedSize {
        get {
          // The value -1 means the size has not been computed yet; once computed it is cached for
          // every later call, which works because a built message no longer changes.
          int size = memoizedSerializedSize;
          if (size != -1) return size;

          size = 0;
          foreach (global::VelraLix.MethodCompletionInfo element in MethodCompletionInfoDataList) {
            // Each element costs its tag byte, a varint length prefix and its own body; for
            // example, a 5-byte element adds 1 + 1 + 5 = 7 bytes.
            size += pb::CodedOutputStream.ComputeMessageSize(1, element);
          }
          size += UnknownFields.SerializedSize;
          memoizedSerializedSize = size;
          return size;
        }
      }
      private int memoizedSerializedSize = -1;
      
      public static MethodCompletionInfoList ParseFrom(pb::ByteString data) {
        // BuildParsed turns the filled Builder into the message; every overload below differs only
        // in its input source and its optional extension registry.
        return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(byte[] data) {
        return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(global::System.IO.Stream input) {
        return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
      }
      /// <summary>
      /// Reads a varint length prefix first and then only that many bytes, so several messages can
      /// follow one another in a single stream.
      /// </summary>
      public static MethodCompletionInfoList ParseDelimitedFrom(global::System.IO.Stream input) {
        return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(pb::CodedInputStream input) {
        return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
      }
      public static MethodCompletionInfoList ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
      }
      
      public override void WriteTo(pb::CodedOutputStream output) {
        // Reading SerializedSize here computes and caches the sizes before any bytes are written,
        // which the length prefixes of the nested messages depend on.
        int size = SerializedSize;
        foreach (global::VelraLix.MethodCompletionInfo element in MethodCompletionInfoDataList) {
          output.WriteMessage(1, element);
        }
        // Fields that parsing did not recognise are written back after the known field, so they
        // survive a round trip.
        UnknownFields.WriteTo(output);
      }
      
      public static MethodCompletionInfoList DefaultInstance {
        get { return defaultInstance; }
      }
      
      public override MethodCompletionInfoList DefaultInstanceForType {
        get { return defaultInstance; }
      }
      public IList<MethodCompletionInfo> MethodCompletionInfoDataList {
        get { return methodCompletionInfoData_; }
      }
      public sealed class Builder : pb::GeneratedBuilder<MethodCompletionInfoList, Builder> {
        protected override Builder ThisBuilder {
          get { return this; }
        }
        public Builder() {}
        
        /// <summary>
        /// One message instance that the Builder edits in place; BuildPartial sets it to null, so
        /// the Builder can only be used again after Clear.
        /// </summary>
        private MethodCompletionInfoList result = new MethodCompletionInfoList();
        public override Builder Clone() {
          // Merging copies the current elements into a new Builder, so the clone and the original
          // can change independently.
          return new Builder().MergeFrom(result);
        }
        
        public override Builder MergeFrom(pb::CodedInputStream input) {
          return MergeFrom(input, pb::ExtensionRegistry.Empty);
        }
        
        public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
          pb::UnknownFieldSet.Builder unknownFields = null;
          uint tag;
          while (true) {
            // ReadTag returns 0 at the end of the input, which ends the loop through the first
            // case.
            tag = input.ReadTag();
            switch(tag) {
              case 0: {
                if (unknownFields != null) {
                  this.UnknownFields = unknownFields.Build();
                }
                return this;
              }
              // Tag 10 is field 1 with the length-delimited wire type ((1 << 3) | 2). Each
              // occurrence appends one more element rather than replacing the ones already read.
              case 10: {
                global::VelraLix.MethodCompletionInfo.Builder subBuilder = global::VelraLix.MethodCompletionInfo.CreateBuilder();
                input.ReadMessage(subBuilder, extensionRegistry);
                AddMethodCompletionInfoData(subBuilder.BuildPartial());
                continue;
              }
            }

            // An end-group tag means this message was nested as a group, so parsing stops here and
            // leaves the enclosing reader to continue.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            // The unknown-field builder is created only when the first unknown tag appears, and it
            // starts from the existing unknown fields so that it extends them.
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
          }
        }
        
        protected override MethodCompletionInfoList MessageBeingBuilt {
          get { return result; }
        }

        public override Builder Clear() {
          result = new MethodCompletionInfoList();
          return this;
        }

        public override MethodCompletionInfoList BuildPartial() {
          // A null result means this Builder already produced a message; handing the same instance
          // out twice would let later edits change a built message.
          if (result == null) {
            throw new global::System.InvalidOperationException("build() has already been called on this Builder");
          }
          result.methodCompletionInfoData_.MakeReadOnly();
          MethodCompletionInfoList returnMe = result;
          result = null;
          return returnMe;
        }
        
        public override Builder MergeFrom(pb::IMessage other) {
          // A message of this exact type takes the typed path below; any other message goes to the
          // base class, which merges by descriptor.
          if (other is MethodCompletionInfoList) {
            return MergeFrom((MethodCompletionInfoList) other);
          } else {
            base.MergeFrom(other);
            return this;
          }
        }

        public override Builder MergeFrom(MethodCompletionInfoList other) {
          // For a repeated field, merging concatenates the lists: duplicates are kept, and the
          // elements of other come after the ones already here.
          if (other == global::VelraLix.MethodCompletionInfoList.DefaultInstance) return this;
          if (other.methodCompletionInfoData_.Count != 0) {
            base.AddRange(other.methodCompletionInfoData_, result.methodCompletionInfoData_);
          }
          this.MergeUnknownFields(other.UnknownFields);
          return this;
        }
        
        public override global::VelraLix.MethodCompletionInfoList DefaultInstanceForType {
          get { return global::VelraLix.MethodCompletionInfoList.DefaultInstance; }
        }
        
        public override pbd::MessageDescriptor DescriptorForType {
          get { return global::VelraLix.MethodCompletionInfoList.Descriptor; }
        }
        public int MethodCompletionInfoDataCount {
          get { return result.MethodCompletionInfoDataCount; }
        }
        /// <summary>
        /// Gives access to the live list inside result, so editing it changes what BuildPartial
        /// will return.
        /// </summary>
        public pbc::IPopsicleList<global::VelraLix.MethodCompletionInfo> MethodCompletionInfoDataList {
          get { return result.methodCompletionInfoData_; }
        }
        public global::VelraLix.MethodCompletionInfo GetMethodCompletionInfoData(int index) {
          return result.GetMethodCompletionInfoData(index);
        }
        public MethodCompletionInfoList.Builder SetMethodCompletionInfoData(int index, global::VelraLix.MethodCompletionInfo value) {
          // A null value throws before the list is touched; an index outside the list throws from
          // the list indexer.
          pb::ThrowHelper.ThrowIfNull(value, "value");
          result.methodCompletionInfoData_[index] = value;
          return this;
        }
        public MethodCompletionInfoList.Builder SetMethodCompletionInfoData(int index, global::VelraLix.MethodCompletionInfo.Builder builderForValue) {
          pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
          // Build on the sub-builder is strict, so an uninitialized nested message throws here
          // instead of being stored.
          result.methodCompletionInfoData_[index] = builderForValue.Build();
          return this;
        }
        public MethodCompletionInfoList.Builder AddMethodCompletionInfoData(global::VelraLix.MethodCompletionInfo value) {
          pb::ThrowHelper.ThrowIfNull(value, "value");
          result.methodCompletionInfoData_.Add(value);
          return this;
        }
        public MethodCompletionInfoList.Builder AddMethodCompletionInfoData(global::VelraLix.MethodCompletionInfo.Builder builderForValue) {
          pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
          result.methodCompletionInfoData_.Add(builderForValue.Build());
          return this;
        }
        public MethodCompletionInfoList.Builder AddRangeMethodCompletionInfoData(scg::IEnumerable<global::VelraLix.MethodCompletionInfo> values) {
          // The base AddRange appends each value in order and checks the values as it adds them.
          base.AddRange(values, result.methodCompletionInfoData_);
          return this;
        }
        public MethodCompletionInfoList.Builder ClearMethodCompletionInfoData() {
          // Only empties the list; unknown fields that parsing collected stay on result.
          result.methodCompletionInfoData_.Clear();
          return this;
        }
      }
    }
    
}
