/*
 * A protocol buffers message with one required bytes field, Hash (field number 1), plus its
 * builder. A Builder fills a private GetFiles instance, either through SetHash or by merging
 * another message or parsing wire data. BuildPartial then hands that same instance out and
 * detaches it, so each builder produces exactly one message. The static ParseFrom overloads chain
 * CreateBuilder, MergeFrom and BuildParsed. SerializedSize is computed once and cached, and
 * WriteTo uses it before emitting the field and any preserved unknown fields.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

  public sealed class GetFiles : pb::GeneratedMessage<GetFiles, GetFiles.Builder> {
    public GetFiles() { }
    
    /// <summary>
    /// Built with no hash set, so HasHash is false here; MergeFrom recognises this exact instance
    /// by reference and skips it.
    /// </summary>
    private static readonly GetFiles defaultInstance = new Builder().BuildPartial();
    
    public const int HashFieldNumber = 1;
    private bool hasHash;
    private pb::ByteString hash_ = pb::ByteString.Empty;
    /// <summary>
    /// -1 marks the size as not yet computed; the first read of SerializedSize stores the total
    /// here and later reads return it directly.
    /// </summary>
    private int memoizedSerializedSize = -1;
    
    static GetFiles() {
      // Reading Protocol.Descriptor runs Protocol's static setup, so the descriptor and accessor
      // table returned below exist before first use; the comparison result is discarded.
      object.ReferenceEquals(Protocol.Descriptor, null);
    }
    
    public static Builder CreateBuilder() { return new Builder(); }
    public static Builder CreateBuilder(GetFiles prototype) {
      return new Builder().MergeFrom(prototype);
    }
    
    public override Builder CreateBuilderForType() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    protected override GetFiles ThisMessage {
      get { return this; }
    }
    
    public static GetFiles DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetFiles DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return Protocol.internal__static_GetFiles__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetFiles, Builder> InternalFieldAccessors {
      get { return Protocol.internal__static_GetFiles__FieldAccessorTable; }
    }
    
    public bool HasHash {
      get { return hasHash; }
    }
    public pb::ByteString Hash {
      get { return hash_; }
    }
    
    public override bool IsInitialized { 
      get { 
        // Hash is the only required field, so a message lacking it counts as incomplete even if it
        // carries unknown fields.
        if (!hasHash) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize here fills the size cache before any bytes are written.
      int size = SerializedSize;
      if (HasHash) {
        output.WriteBytes(1, Hash);
      }
      // Unknown fields read during parsing are written back after the known field, so they survive
      // a parse and write round trip.
      UnknownFields.WriteTo(output);
    }
    
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasHash) {
          // ComputeBytesSize counts one tag byte, a varint length and the data; a 20-byte hash
          // gives 1 + 1 + 20 = 22.
          size += pb::CodedOutputStream.ComputeBytesSize(1, Hash);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetFiles ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static GetFiles ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetFiles ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static GetFiles ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetFiles ParseFrom(pb::CodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static GetFiles ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetFiles ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static GetFiles ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetFiles ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetFiles ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public sealed class Builder : pb::GeneratedBuilder<GetFiles, Builder> {
      /// <summary>
      /// The message under construction; BuildPartial sets it to null, after which the setters on
      /// this builder cannot be used.
      /// </summary>
      private GetFiles result = new GetFiles();
      
      public Builder() { }
      
      public override GetFiles DefaultInstanceForType {
        get { return GetFiles.DefaultInstance; }
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return GetFiles.Descriptor; }
      }
      
      protected override GetFiles MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetFiles();
        return this;
      }
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      /// <summary>
      /// Returns the builder's own instance rather than a copy; a second call finds result null and
      /// throws.
      /// </summary>
      public override GetFiles BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetFiles returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetFiles) {
          return MergeFrom((GetFiles) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      public override Builder MergeFrom(GetFiles other) {
        // A reference check only; an equal but distinct empty message still goes through the merge
        // below.
        if (other == GetFiles.DefaultInstance) return this;
        if (other.HasHash) {
          // Assigning through the property routes the value via SetHash, which also sets the
          // hasHash flag.
          Hash = other.Hash;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        // Created lazily, only when a tag this message does not know is met, and seeded from the
        // existing unknown fields.
        pb::UnknownFieldSet.Builder unknownFields = null;
        while (true) {
          uint tag = input.ReadTag();
          switch (tag) {
            // Tag 0 means the input has ended, so any collected unknown fields are stored before
            // returning.
            case 0: {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            // Tag 10 is field 1 shifted left by three (8) plus wire type 2 for length-delimited
            // data (2).
            case 10: {
              Hash = input.ReadBytes();
              break;
            }
            default: {
              // An end-group tag ends this message when it is nested inside a group, so parsing
              // stops without consuming further input.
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
          }
        }
      }
      
      
      public bool HasHash {
        get { return result.HasHash; }
      }
      public pb::ByteString Hash {
        get { return result.Hash; }
        set { SetHash(value); }
      }
      public Builder SetHash(pb::ByteString value) {
        // Null is rejected, but ByteString.Empty is accepted and still marks the hash as present.
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasHash = true;
        result.hash_ = value;
        return this;
      }
      public Builder ClearHash() {
        result.hasHash = false;
        // Resetting both the flag and the value means WriteTo and SerializedSize skip the field
        // entirely.
        result.hash_ = pb::ByteString.Empty;
        return this;
      }
    }
  }
