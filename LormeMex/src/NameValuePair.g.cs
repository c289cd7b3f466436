#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
public sealed class NameValuePair : pb::GeneratedMessage<NameValuePair, NameValuePair.Builder> {
  private static readonly NameValuePair defaultInstance;

  private string name_ = "";
  public const int NameFieldNumber = 1;
  private bool hasName;
  private string value_ = "";
  public const int ValueFieldNumber = 2;
  private bool hasValue;

  private int memoizedSerializedSize = -1;

  static NameValuePair() {
    defaultInstance = new NameValuePair.Builder().BuildPartial();
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }

  public static NameValuePair.Builder CreateBuilder() { return new NameValuePair.Builder(); }
  public override NameValuePair.Builder ToBuilder() { return CreateBuilder(this); }
  public override NameValuePair.Builder CreateBuilderForType() { return new NameValuePair.Builder(); }
  public static NameValuePair.Builder CreateBuilder(NameValuePair prototype) {
    return new NameValuePair.Builder().MergeFrom(prototype);
  }

  public static NameValuePair ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static NameValuePair ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  public static NameValuePair ParseFrom(pb::ByteString data) {
    return CreateBuilder().MergeFrom(data).BuildParsed();
  }
  public static NameValuePair ParseFrom(byte[] data) {
    return CreateBuilder().MergeFrom(data).BuildParsed();
  }
  public static NameValuePair ParseFrom(pb::CodedInputStream input) {
    return CreateBuilder().MergeFrom(input).BuildParsed();
  }
  public static NameValuePair ParseFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeFrom(input).BuildParsed();
  }
  public static NameValuePair ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
  }
  public static NameValuePair ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
  }
  public static NameValuePair ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
  }
  public static NameValuePair ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
  }
  
  public override void WriteTo(pb::CodedOutputStream output) {
    int size = SerializedSize;
    if (HasName) {
      output.WriteString(1, Name);
    }
    if (HasValue) {
      output.WriteString(2, Value);
    }
    UnknownFields.WriteTo(output);
  }
  
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasName) {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (HasValue) {
        size += pb::CodedOutputStream.ComputeStringSize(2, Value);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  
  public static NameValuePair DefaultInstance {
    get { return defaultInstance; }
  }
  
  public override NameValuePair DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  protected override NameValuePair ThisMessage {
    get { return this; }
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_NameValuePair__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<NameValuePair, NameValuePair.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_NameValuePair__FieldAccessorTable; }
  }
  
  public bool HasName {
    get { return hasName; }
  }
  public string Name {
    get { return name_; }
  }
  
  public bool HasValue {
    get { return hasValue; }
  }
  public string Value {
    get { return value_; }
  }
  
  public override bool IsInitialized {
    get {
      if (!hasName) return false;
      if (!hasValue) return false;
      return true;
    }
  }
  
  public sealed class Builder : pb::GeneratedBuilder<NameValuePair, Builder> {
    private NameValuePair result = new NameValuePair();
    
    protected override NameValuePair MessageBeingBuilt {
      get { return result; }
    }
    
    protected override Builder ThisBuilder {
      get { return this; }
    }
    
    public override NameValuePair BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      NameValuePair returnMe = result;
      result = null;
      return returnMe;
    }
    
    public override Builder Clear() {
      result = new NameValuePair();
      return this;
    }
    
    public override NameValuePair.Builder Clone() {
      return new NameValuePair.Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::NameValuePair.Descriptor; }
    }
    
    public override NameValuePair DefaultInstanceForType {
      get { return global::NameValuePair.DefaultInstance; }
    }
    
    public bool HasName {
      get { return result.hasName; }
    }
    // required string name = 1;
    public string Name {
      get { return result.Name; }
      set { SetName(value); }
    }
    public Builder SetName(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasName = true;
      result.name_ = value;
      return this;
    }
    public Builder ClearName() {
      result.hasName = false;
      result.name_ = "";
      return this;
    }
    
    public bool HasValue {
      get { return result.hasValue; }
    }
    // required string value = 2;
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
    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is NameValuePair) {
        return MergeFrom((NameValuePair) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    public override Builder MergeFrom(NameValuePair other) {
      if (other == global::NameValuePair.DefaultInstance) return this;
      if (other.HasName) {
        Name = other.Name;
      }
      if (other.HasValue) {
        Value = other.Value;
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
            Name = input.ReadString();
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
  }
}

#endregion
