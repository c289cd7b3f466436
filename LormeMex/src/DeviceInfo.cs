/*
 * Defines DeviceInfo, a protocol-buffer message with six string fields numbered 1 to 6, all
 * required, plus a nested mutable Builder. A message is read-only from outside: callers create a
 * Builder, set or merge fields, and finish with BuildPartial or the library's build path, which
 * hands over the builder's own instance. Every ParseFrom overload runs through a fresh Builder's
 * MergeFrom and then BuildParsed. Each field keeps a has-flag beside its value, so an unset field
 * (reading "") is told apart from a field set to the empty string. Only set fields are sized,
 * written and merged.
 */
using System;
using System.IO;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
 
 
/// <summary>
/// Instances change only through their Builder, which writes these private fields directly; the
/// public surface of the message has getters only.
/// </summary>
public sealed class DeviceInfo : pb::GeneratedMessage<DeviceInfo, DeviceInfo.Builder> {
  public DeviceInfo() { }
  /// <summary>
  /// Built from an empty builder, so every has-flag is false and IsInitialized is false for it. It
  /// is shared by DefaultInstance, both DefaultInstanceForType properties, and the reference check
  /// in MergeFrom.
  /// </summary>
  private static readonly DeviceInfo defaultInstance = new Builder().BuildPartial();
  public static DeviceInfo DefaultInstance {
    get { return defaultInstance; }
  }
  
  public override DeviceInfo DefaultInstanceForType {
    get { return defaultInstance; }
  }
  
  protected override DeviceInfo ThisMessage {
    get { return this; }
  }
  
  /// <summary>
  /// The descriptor and the field accessor table both come from static members of Protocol, which
  /// the static constructor at the end of the class touches.
  /// </summary>
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_DeviceInfo__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<DeviceInfo, DeviceInfo.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_DeviceInfo__FieldAccessorTable; }
  }
  
  /// <summary>
  /// These numbers are the ones passed to WriteString and ComputeStringSize and the ones encoded in
  /// the parser's tags.
  /// </summary>
  public const int DeviceClassFieldNumber = 1;
  private bool hasDeviceClass;
  /// <summary>
  /// An unset field reads as ""; only HasDeviceClass tells unset from set-to-empty. The other five
  /// fields follow the same pattern.
  /// </summary>
  private string deviceClass_ = "";
  public bool HasDeviceClass {
    get { return hasDeviceClass; }
  }
  public string DeviceClass {
    get { return deviceClass_; }
  }
  
  public const int ProductTypeFieldNumber = 2;
  private bool hasProductType;
  private string productType_ = "";
  public bool HasProductType {
    get { return hasProductType; }
  }
  public string ProductType {
    get { return productType_; }
  }
  
  public const int SerialNumberFieldNumber = 3;
  private bool hasSerialNumber;
  private string serialNumber_ = "";
  public bool HasSerialNumber {
    get { return hasSerialNumber; }
  }
  public string SerialNumber {
    get { return serialNumber_; }
  }
  
  public const int DeviceColorFieldNumber = 4;
  private bool hasDeviceColor;
  private string deviceColor_ = "";
  public bool HasDeviceColor {
    get { return hasDeviceColor; }
  }
  public string DeviceColor {
    get { return deviceColor_; }
  }
  
  public const int HardwareModelFieldNumber = 5;
  private bool hasHardwareModel;
  private string hardwareModel_ = "";
  public bool HasHardwareModel {
    get { return hasHardwareModel; }
  }
  public string HardwareModel {
    get { return hardwareModel_; }
  }
  
  public const int MarketingNameFieldNumber = 6;
  private bool hasMarketingName;
  private string marketingName_ = "";
  public bool HasMarketingName {
    get { return hasMarketingName; }
  }
  public string MarketingName {
    get { return marketingName_; }
  }
  
  /// <summary>
  /// All six fields are required. A message with every field but MarketingName set reports false,
  /// and so do the default instance and a fresh builder's result.
  /// </summary>
  public override bool IsInitialized {
    get {
      if (!hasDeviceClass) return false;
      if (!hasProductType) return false;
      if (!hasSerialNumber) return false;
      if (!hasDeviceColor) return false;
      if (!hasHardwareModel) return false;
      if (!hasMarketingName) return false;
      return true;
    }
  }
  
  /// <summary>
  /// Fields are written in field-number order, each only when its has-flag is set, followed by the
  /// unknown fields kept from parsing, so unrecognized data survives a parse-and-write round trip.
  /// </summary>
  public override void WriteTo(pb::CodedOutputStream output) {
    // Reading SerializedSize computes the size and caches it in memoizedSerializedSize.
    int size = SerializedSize;
    if (HasDeviceClass) {
      output.WriteString(1, DeviceClass);
    }
    if (HasProductType) {
      output.WriteString(2, ProductType);
    }
    if (HasSerialNumber) {
      output.WriteString(3, SerialNumber);
    }
    if (HasDeviceColor) {
      output.WriteString(4, DeviceColor);
    }
    if (HasHardwareModel) {
      output.WriteString(5, HardwareModel);
    }
    if (HasMarketingName) {
      output.WriteString(6, MarketingName);
    }
    UnknownFields.WriteTo(output);
  }
  /// <summary>
  /// Sums the encoded size of each set field plus the unknown fields, then caches the total. For a
  /// string field this is the tag, a varint length and the UTF-8 bytes; for example, DeviceClass
  /// "ab" costs 1 + 1 + 2 = 4 bytes.
  /// </summary>
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      // -1 means not yet computed; a real size is 0 or more, so a message with nothing set caches
      // 0.
      if (size != -1) return size;
      
      size = 0;
      if (HasDeviceClass) {
        size += pb::CodedOutputStream.ComputeStringSize(1, DeviceClass);
      }
      if (HasProductType) {
        size += pb::CodedOutputStream.ComputeStringSize(2, ProductType);
      }
      if (HasSerialNumber) {
        size += pb::CodedOutputStream.ComputeStringSize(3, SerialNumber);
      }
      if (HasDeviceColor) {
        size += pb::CodedOutputStream.ComputeStringSize(4, DeviceColor);
      }
      if (HasHardwareModel) {
        size += pb::CodedOutputStream.ComputeStringSize(5, HardwareModel);
      }
      if (HasMarketingName) {
        size += pb::CodedOutputStream.ComputeStringSize(6, MarketingName);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }
  /// <summary>
  /// Starts at -1 and is filled on the first read of SerializedSize; nothing in this class resets
  /// it afterwards.
  /// </summary>
  private int memoizedSerializedSize = -1;
  
  /// <summary>
  /// Each overload creates a fresh Builder, merges the input into it and finishes with BuildParsed.
  /// The builder routes the CodedInputStream overload without a registry to
  /// ExtensionRegistry.Empty.
  /// </summary>
  public static DeviceInfo ParseFrom(pb::ByteString data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  /// <summary>
  /// The delimited variants read a length prefix and then exactly that many bytes as one message,
  /// so several messages can be read in turn from one stream.
  /// </summary>
  public static DeviceInfo ParseDelimitedFrom(global::System.IO.Stream input) {
    return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
  }
  public static DeviceInfo ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
  }
  public static DeviceInfo ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static DeviceInfo ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  /// <summary>
  /// Copies every set field and the unknown fields into a new builder, so later edits to that
  /// builder leave this instance unchanged.
  /// </summary>
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(DeviceInfo prototype) {
    return new Builder().MergeFrom(prototype);
  }
  
  /// <summary>
  /// Holds one mutable DeviceInfo in result. Setters write its private fields and getters read them
  /// back, so the builder and the message it will return share storage until BuildPartial hands it
  /// over.
  /// </summary>
  public sealed class Builder : pb::GeneratedBuilder<DeviceInfo, Builder> {
    protected override Builder ThisBuilder {
      get { return this; }
    }
    public Builder() { }
    
    private DeviceInfo result = new DeviceInfo();
    
    protected override DeviceInfo MessageBeingBuilt {
      get { return result; }
    }
    
    /// <summary>
    /// Replacing result with a new empty instance also makes the builder usable again after
    /// BuildPartial has taken its previous instance.
    /// </summary>
    public override Builder Clear() {
      result = new DeviceInfo();
      return this;
    }
    
    /// <summary>
    /// Copies the current state into an independent builder through MergeFrom, so set fields and
    /// unknown fields carry over.
    /// </summary>
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::DeviceInfo.Descriptor; }
    }
    
    public override DeviceInfo DefaultInstanceForType {
      get { return global::DeviceInfo.DefaultInstance; }
    }
    
    /// <summary>
    /// Returns the instance itself, not a copy, and nulls result so this builder can no longer
    /// change a message that has been given out. A second call throws InvalidOperationException
    /// unless Clear has run in between. There is no IsInitialized check here, so partial messages
    /// are allowed.
    /// </summary>
    public override DeviceInfo BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      DeviceInfo returnMe = result;
      result = null;
      return returnMe;
    }
    
    /// <summary>
    /// A DeviceInfo takes the typed, field-by-field merge; any other IMessage goes to the library's
    /// generic merge.
    /// </summary>
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is DeviceInfo) {
        return MergeFrom((DeviceInfo) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    /// <summary>
    /// Only fields set in other overwrite this builder's values; unset ones are left alone. For
    /// example, if the builder has SerialNumber "A" and other sets only ProductType, the builder
    /// keeps "A" and takes other's ProductType. Unknown fields are merged, not replaced.
    /// </summary>
    public override Builder MergeFrom(DeviceInfo other) {
      // This is a reference comparison: the shared empty default instance has nothing to merge, so
      // the method returns at once.
      if (other == global::DeviceInfo.DefaultInstance) return this;
      if (other.HasDeviceClass) {
        DeviceClass = other.DeviceClass;
      }
      if (other.HasProductType) {
        ProductType = other.ProductType;
      }
      if (other.HasSerialNumber) {
        SerialNumber = other.SerialNumber;
      }
      if (other.HasDeviceColor) {
        DeviceColor = other.DeviceColor;
      }
      if (other.HasHardwareModel) {
        HardwareModel = other.HardwareModel;
      }
      if (other.HasMarketingName) {
        MarketingName = other.MarketingName;
      }
      this.MergeUnknownFields(other.UnknownFields);
      return this;
    }
    
    public override Builder MergeFrom(pb::CodedInputStream input) {
      return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }
    
    /// <summary>
    /// Reads tags until ReadTag returns 0 at end of input. A repeated field number overwrites the
    /// earlier value, so the last occurrence wins.
    /// </summary>
    public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      pb::UnknownFieldSet.Builder unknownFields = null;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          default: {
            // An end-group tag ends this message when it is embedded as a group; unknown fields
            // gathered so far are stored before returning.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            // The unknown-field builder is created lazily and seeded with the existing
            // UnknownFields, so earlier unknown data is kept and nothing is allocated when every
            // tag is recognized.
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
            break;
          }
          // A tag is the field number shifted left by 3, ORed with wire type 2 (length-delimited):
          // field 1 gives 8|2 = 10, field 2 gives 18, up to 50 for field 6. A known field number
          // arriving with another wire type matches no case and is kept as an unknown field.
          case 10: {
            DeviceClass = input.ReadString();
            break;
          }
          case 18: {
            ProductType = input.ReadString();
            break;
          }
          case 26: {
            SerialNumber = input.ReadString();
            break;
          }
          case 34: {
            DeviceColor = input.ReadString();
            break;
          }
          case 42: {
            HardwareModel = input.ReadString();
            break;
          }
          case 50: {
            MarketingName = input.ReadString();
            break;
          }
        }
      }
      
      // Reached at end of input: the collected set, which already includes the earlier unknown
      // fields, replaces UnknownFields.
      if (unknownFields != null) {
        this.UnknownFields = unknownFields.Build();
      }
      return this;
    }
    
    
    /// <summary>
    /// Each Has property and getter reads straight from result. The property setter goes through
    /// Set*, so assigning null throws exactly as calling SetDeviceClass does.
    /// </summary>
    public bool HasDeviceClass {
      get { return result.HasDeviceClass; }
    }
    public string DeviceClass {
      get { return result.DeviceClass; }
      set { SetDeviceClass(value); }
    }
    /// <summary>
    /// Rejects null through ThrowHelper, then marks the field present; an empty string is accepted
    /// and counts as set.
    /// </summary>
    public Builder SetDeviceClass(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasDeviceClass = true;
      result.deviceClass_ = value;
      return this;
    }
    /// <summary>
    /// Resets both the flag and the value, so HasDeviceClass becomes false and DeviceClass reads
    /// "". The Set/Clear pairs of the other five fields behave the same way.
    /// </summary>
    public Builder ClearDeviceClass() {
      result.hasDeviceClass = false;
      result.deviceClass_ = "";
      return this;
    }
    
    public bool HasProductType {
      get { return result.HasProductType; }
    }
    public string ProductType {
      get { return result.ProductType; }
      set { SetProductType(value); }
    }
    public Builder SetProductType(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasProductType = true;
      result.productType_ = value;
      return this;
    }
    public Builder ClearProductType() {
      result.hasProductType = false;
      result.productType_ = "";
      return this;
    }
    
    public bool HasSerialNumber {
      get { return result.HasSerialNumber; }
    }
    public string SerialNumber {
      get { return result.SerialNumber; }
      set { SetSerialNumber(value); }
    }
    public Builder SetSerialNumber(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasSerialNumber = true;
      result.serialNumber_ = value;
      return this;
    }
    public Builder ClearSerialNumber() {
      result.hasSerialNumber = false;
      result.serialNumber_ = "";
      return this;
    }
    
    public bool HasDeviceColor {
      get { return result.HasDeviceColor; }
    }
    public string DeviceColor {
      get { return result.DeviceColor; }
      set { SetDeviceColor(value); }
    }
    public Builder SetDeviceColor(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasDeviceColor = true;
      result.deviceColor_ = value;
      return this;
    }
    public Builder ClearDeviceColor() {
      result.hasDeviceColor = false;
      result.deviceColor_ = "";
      return this;
    }
    
    public bool HasHardwareModel {
      get { return result.HasHardwareModel; }
    }
    public string HardwareModel {
      get { return result.HardwareModel; }
      set { SetHardwareModel(value); }
    }
    public Builder SetHardwareModel(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasHardwareModel = true;
      result.hardwareModel_ = value;
      return this;
    }
    public Builder ClearHardwareModel() {
      result.hasHardwareModel = false;
      result.hardwareModel_ = "";
      return this;
    }
    
    /// <summary>
    /// Like the other five fields, MarketingName must be set before IsInitialized returns true.
    /// </summary>
    public bool HasMarketingName {
      get { return result.HasMarketingName; }
    }
    public string MarketingName {
      get { return result.MarketingName; }
      set { SetMarketingName(value); }
    }
    public Builder SetMarketingName(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasMarketingName = true;
      result.marketingName_ = value;
      return this;
    }
    public Builder ClearMarketingName() {
      result.hasMarketingName = false;
      result.marketingName_ = "";
      return this;
    }
  }
  
  /// <summary>
  /// Reading Protocol.Descriptor makes the runtime initialize Protocol when DeviceInfo is first
  /// initialized; the result of ReferenceEquals is discarded.
  /// </summary>
  static DeviceInfo() {
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
}
