#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
public sealed class StorageContainerError : pb::GeneratedMessage<StorageContainerError, StorageContainerError.Builder> {
  private static readonly StorageContainerError defaultInstance;

  private string storageContainerKey_ = "";
  public const int StorageContainerKeyFieldNumber = 1;
  private bool hasStorageContainerKey;
  private ErrorResponse errorResponse_ = global::ErrorResponse.DefaultInstance;
  public const int ErrorResponseFieldNumber = 2;
  private bool hasErrorResponse;

  private int memoizedSerializedSize = -1;

  static StorageContainerError() {
    defaultInstance = new StorageContainerError.Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }

  public static StorageContainerError.Builder CreateBuilder() { return new StorageContainerError.Builder(); }
  public override StorageContainerError.Builder ToBuilder() { return CreateBuilder(this); }
  public override StorageContainerError.Builder CreateBuilderForType() { return new StorageContainerError.Builder(); }
  public static StorageContainerError.Builder CreateBuilder(StorageContainerError prototype) {
    return new StorageContainerError.Builder().MergeFrom(prototype);
  }

  public static StorageContainerError ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static StorageContainerError ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  public static StorageContainerError ParseFrom(pb::ByteString data) {
    return CreateBuilder().MergeFrom(data).BuildParsed();
  }
  public static StorageContainerError ParseFrom(byte[] data) {
    return CreateBuilder().MergeFrom(data).BuildParsed();
  }
  public static StorageContainerError ParseFrom(pb::CodedInputStream input) {
    return CreateBuilder().MergeFrom(input).BuildParsed();
  }
  public static StorageContainerError ParseFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeFrom(input).BuildParsed();
  }
  public static StorageContainerError ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
  }
  public static StorageContainerError ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
  }
  public static StorageContainerError ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
  }
  public static StorageContainerError ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
  }
  
  public override void WriteTo(pb::CodedOutputStream output) {
    int size = SerializedSize;
    if (HasStorageContainerKey) {
      output.WriteString(1, StorageContainerKey);
    }
    if (HasErrorResponse) {
      output.WriteMessage(2, ErrorResponse);
    }
    UnknownFields.WriteTo(output);
  }
  
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasStorageContainerKey) {
        size += pb::CodedOutputStream.ComputeStringSize(1, StorageContainerKey);
      }
      if (HasErrorResponse) {
        size += pb::CodedOutputStream.ComputeMessageSize(2, ErrorResponse);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  
  public static StorageContainerError DefaultInstance {
    get { return defaultInstance; }
  }
  
  public override StorageContainerError DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  protected override StorageContainerError ThisMessage {
    get { return this; }
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_StorageContainerError__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<StorageContainerError, StorageContainerError.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_StorageContainerError__FieldAccessorTable; }
  }
  
  public bool HasStorageContainerKey {
    get { return hasStorageContainerKey; }
  }
  public string StorageContainerKey {
    get { return storageContainerKey_; }
  }
  
  public bool HasErrorResponse {
    get { return hasErrorResponse; }
  }
  public global::ErrorResponse ErrorResponse {
    get { return errorResponse_; }
  }
  
  public override bool IsInitialized {
    get {
      if (!hasStorageContainerKey) return false;
      if (!hasErrorResponse) return false;
      if (!ErrorResponse.IsInitialized) return false;
      return true;
    }
  }
  
  public sealed class Builder : pb::GeneratedBuilder<StorageContainerError, Builder> {
    private StorageContainerError result = new StorageContainerError();
    
    protected override StorageContainerError MessageBeingBuilt {
      get { return result; }
    }
    
    protected override Builder ThisBuilder {
      get { return this; }
    }
    
    public override StorageContainerError BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      StorageContainerError returnMe = result;
      result = null;
      return returnMe;
    }
    
    public override Builder Clear() {
      result = new StorageContainerError();
      return this;
    }
    
    public override StorageContainerError.Builder Clone() {
      return new StorageContainerError.Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::StorageContainerError.Descriptor; }
    }
    
    public override StorageContainerError DefaultInstanceForType {
      get { return global::StorageContainerError.DefaultInstance; }
    }
    
    public bool HasStorageContainerKey {
      get { return result.hasStorageContainerKey; }
    }
    // required string storage_container_key = 1;
    public string StorageContainerKey {
      get { return result.StorageContainerKey; }
      set { SetStorageContainerKey(value); }
    }
    public Builder SetStorageContainerKey(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasStorageContainerKey = true;
      result.storageContainerKey_ = value;
      return this;
    }
    public Builder ClearStorageContainerKey() {
      result.hasStorageContainerKey = false;
      result.storageContainerKey_ = "";
      return this;
    }
    
    public bool HasErrorResponse {
      get { return result.hasErrorResponse; }
    }
    public global::ErrorResponse ErrorResponse {
      get { return result.ErrorResponse; }
      set { SetErrorResponse(value); }
    }
    public Builder SetErrorResponse(global::ErrorResponse value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasErrorResponse = true;
      result.errorResponse_ = value;
      return this;
    }
    public Builder SetErrorResponse(global::ErrorResponse.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      result.hasErrorResponse = true;
      result.errorResponse_ = builderForValue.Build();
      return this;
    }
    public Builder MergeErrorResponse(global::ErrorResponse value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      if (result.HasErrorResponse &&
          result.errorResponse_ != global::ErrorResponse.DefaultInstance) {
        result.errorResponse_ = global::ErrorResponse.CreateBuilder(result.errorResponse_).MergeFrom(value).BuildPartial();
      } else {
        result.errorResponse_ = value;
      }
      result.hasErrorResponse = true;
      return this;
    }
    public Builder ClearErrorResponse() {
      result.hasErrorResponse = false;
      result.errorResponse_ = global::ErrorResponse.DefaultInstance;
      return this;
    }
    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is StorageContainerError) {
        return MergeFrom((StorageContainerError) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(StorageContainerError other) {
      if (other == global::StorageContainerError.DefaultInstance) return this;
      if (other.HasStorageContainerKey) {
        StorageContainerKey = other.StorageContainerKey;
      }
      if (other.HasErrorResponse) {
        MergeErrorResponse(other.ErrorResponse);
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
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
            StorageContainerKey = input.ReadString();
            break;
          }
          case 18: {
            global::ErrorResponse.Builder subBuilder = global::ErrorResponse.CreateBuilder();
            if (HasErrorResponse) {
              subBuilder.MergeFrom(ErrorResponse);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            ErrorResponse = subBuilder.BuildPartial();
            break;
          }
        }
      }
      
      if (unknownFields != null) {
        this.UnknownFields = unknownFields.Build();
      }
      return this;
    }
  }
}

#endregion
