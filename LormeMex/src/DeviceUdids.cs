/*
 * Holds a Protocol Buffers message with a required string Psid (field 1), a repeated list of byte
 * strings Udids (field 2) and an optional bool UsuallyFalse (field 3), together with the nested
 * Builder through which they are set. The static ParseFrom methods feed input into a fresh
 * Builder's MergeFrom loop and finish with BuildParsed. Writing runs through SerializedSize and
 * WriteTo. The Builder fills one private DeviceUdids instance, and BuildPartial freezes its list
 * and hands that instance over, so a built message no longer changes.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
public sealed class DeviceUdids : pb::GeneratedMessage<DeviceUdids, DeviceUdids.Builder> {
  /// <summary>
  /// Built with BuildPartial, which skips the required-field check, so the shared default has no
  /// Psid and is not itself initialized; Builder.MergeFrom treats a reference to it as nothing to
  /// merge.
  /// </summary>
  private static readonly DeviceUdids defaultInstance = new Builder().BuildPartial();

  private int memoizedSerializedSize = -1;

  #region Constructors

  public DeviceUdids() {
  }

  #endregion

  /// <summary>
  /// Only Psid is required: a message that has Udids and UsuallyFalse but no Psid reports false
  /// here, and BuildParsed rejects it.
  /// </summary>
  public override bool IsInitialized {
    get {
      if (!hasPsid) return false;
      return true;
    }
  }
  
  public const int PsidFieldNumber = 1;
  private bool hasPsid;
  /// <summary>
  /// An unset Psid reads as an empty string; HasPsid is what tells unset apart from explicitly set
  /// to empty.
  /// </summary>
  private string psid_ = "";
  public bool HasPsid {
    get { return hasPsid; }
  }
  public string Psid {
    get { return psid_; }
  }
  
  public const int UdidsFieldNumber = 2;
  /// <summary>
  /// Stays mutable while the Builder owns it and is made read-only in BuildPartial; readers get a
  /// read-only wrapper from UdidsList.
  /// </summary>
  private pbc::PopsicleList<pb::ByteString> udids_ = new pbc::PopsicleList<pb::ByteString>();
  public scg::IList<pb::ByteString> UdidsList {
    get { return pbc::Lists.AsReadOnly(udids_); }
  }
  public int UdidsCount {
    get { return udids_.Count; }
  }
  public pb::ByteString GetUdids(int index) {
    return udids_[index];
  }
  
  public const int UsuallyFalseFieldNumber = 3;
  private bool hasUsuallyFalse;
  private bool usuallyFalse_;
  public bool HasUsuallyFalse {
    get { return hasUsuallyFalse; }
  }
  public bool UsuallyFalse {
    get { return usuallyFalse_; }
  }
  
  public override void WriteTo(pb::CodedOutputStream output) {
    // Reading SerializedSize first fills memoizedSerializedSize before any bytes are written.
    int size = SerializedSize;
    // Fields are written in number order and only when present, so an unset Psid or UsuallyFalse
    // emits nothing; each Udids element becomes its own field-2 entry.
    if (HasPsid) {
      output.WriteString(1, Psid);
    }
    if (udids_.Count > 0) {
      foreach (pb::ByteString element in udids_) {
        output.WriteBytes(2, element);
      }
    }
    if (HasUsuallyFalse) {
      output.WriteBool(3, UsuallyFalse);
    }
    // Unknown fields collected during parsing are written back, so data in fields this type does
    // not declare survives a parse-and-write round trip.
    UnknownFields.WriteTo(output);
  }
  
  public override int SerializedSize {
    get {
      int size = memoizedSerializedSize;
      if (size != -1) return size;
      
      size = 0;
      if (HasPsid) {
        size += pb::CodedOutputStream.ComputeStringSize(1, Psid);
      }
      {
        // Each Udids element costs its length prefix and bytes, plus one tag byte because tag 18
        // fits in a single varint byte: two 20-byte entries give 2 × (1 + 20) + 2 = 44 bytes.
        int dataSize = 0;
        foreach (pb::ByteString element in UdidsList) {
          dataSize += pb::CodedOutputStream.ComputeBytesSizeNoTag(element);
        }
        size += dataSize;
        size += 1 * udids_.Count;
      }
      if (HasUsuallyFalse) {
        size += pb::CodedOutputStream.ComputeBoolSize(3, UsuallyFalse);
      }
      size += UnknownFields.SerializedSize;
      memoizedSerializedSize = size;
      return size;
    }
  }

  /// <summary>
  /// Each overload starts a fresh Builder, merges the input and ends with BuildParsed, so a missing
  /// Psid surfaces as a parse error rather than as an incomplete message.
  /// </summary>
  public static DeviceUdids ParseFrom(pb::ByteString data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(byte[] data) {
    return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  public static DeviceUdids ParseDelimitedFrom(global::System.IO.Stream input) {
    return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
  }
  public static DeviceUdids ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(pb::CodedInputStream input) {
    return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
  }
  public static DeviceUdids ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
    return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
  }
  
  public static Builder CreateBuilder() { return new Builder(); }
  public override Builder ToBuilder() { return CreateBuilder(this); }
  public override Builder CreateBuilderForType() { return new Builder(); }
  public static Builder CreateBuilder(DeviceUdids prototype) {
    return new Builder().MergeFrom(prototype);
  }
  
  public static DeviceUdids DefaultInstance {
    get { return defaultInstance; }
  }
  
  public static pbd::MessageDescriptor Descriptor {
    get { return global::Protocol.internal__static_DeviceUdids__Descriptor; }
  }
  
  protected override pb::FieldAccess.FieldAccessorTable<DeviceUdids, DeviceUdids.Builder> InternalFieldAccessors {
    get { return global::Protocol.internal__static_DeviceUdids__FieldAccessorTable; }
  }
  
  protected override DeviceUdids ThisMessage {
    get { return this; }
  }
  
  public override DeviceUdids DefaultInstanceForType {
    get { return global::DeviceUdids.DefaultInstance; }
  }
  
  /// <summary>
  /// Reading Protocol.Descriptor forces that class's static initialization, so the descriptor and
  /// field accessor table used above exist before this type is used.
  /// </summary>
  static DeviceUdids() {
    object.ReferenceEquals(global::Protocol.Descriptor, null);
  }
  
  public sealed class Builder : pb::GeneratedBuilder<DeviceUdids, Builder> {
  
    /// <summary>
    /// The single instance being filled; BuildPartial sets it to null, after which this Builder's
    /// getters and setters fail until Clear assigns a new instance.
    /// </summary>
    private DeviceUdids result;
  
    protected override Builder ThisBuilder {
      get { return this; }
    }
    public Builder() {
      result = new DeviceUdids();
    }
    
    protected override DeviceUdids MessageBeingBuilt {
      get { return result; }
    }
    
    public override Builder Clear() {
      result = new DeviceUdids();
      return this;
    }
    
    public override Builder Clone() {
      return new Builder().MergeFrom(result);
    }
    
    
    public override pbd::MessageDescriptor DescriptorForType {
      get { return global::DeviceUdids.Descriptor; }
    }
    
    public override DeviceUdids DefaultInstanceForType {
      get { return global::DeviceUdids.DefaultInstance; }
    }
    
    /// <summary>
    /// Hands over result without checking IsInitialized; a second call throws because result is
    /// null by then.
    /// </summary>
    public override DeviceUdids BuildPartial() {
      if (result == null) {
        throw new global::System.InvalidOperationException("build() has already been called on this Builder");
      }
      result.udids_.MakeReadOnly();
      DeviceUdids returnMe = result;
      result = null;
      return returnMe;
    }
    
    public override Builder MergeFrom(pb::IMessage other) {
      if (other is DeviceUdids) {
        return MergeFrom((DeviceUdids) other);
      } else {
        base.MergeFrom(other);
        return this;
      }
    }
    
    /// <summary>
    /// Present scalar fields overwrite this Builder's values while Udids entries are appended, so
    /// merging a message with 2 entries into one with 3 yields 5.
    /// </summary>
    public override Builder MergeFrom(DeviceUdids other) {
      if (other == global::DeviceUdids.DefaultInstance) return this;
      if (other.HasPsid) {
        Psid = other.Psid;
      }
      if (other.udids_.Count != 0) {
        base.AddRange(other.udids_, result.udids_);
      }
      if (other.HasUsuallyFalse) {
        UsuallyFalse = other.UsuallyFalse;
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
      while (true) {
        tag = input.ReadTag();
        // A tag is the field number shifted left three bits plus the wire type: 10 = (1 << 3) | 2
        // for the length-delimited Psid, 18 = (2 << 3) | 2 for each Udids entry, 24 = (3 << 3) | 0
        // for the varint bool; tag 0 marks end of input.
        switch(tag) {
          case 0: {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            // Created only on the first unrecognised tag and seeded with the unknown fields
            // already held, so earlier unknown data is added to, not replaced, and it is committed
            // only when the loop exits.
            if (unknownFields == null) {
              unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
            break;
          }
          case 10: {
            // If Psid or UsuallyFalse occurs more than once in the input, the last value read is
            // kept, while each repeated Udids tag appends one entry.
            Psid = input.ReadString();
            break;
          }
          case 18: {
            AddUdids(input.ReadBytes());
            break;
          }
          case 24: {
            UsuallyFalse = input.ReadBool();
            break;
          }
        }
      }
    }
    
    
    public bool HasPsid {
      get { return result.HasPsid; }
    }
    public string Psid {
      get { return result.Psid; }
      set { SetPsid(value); }
    }
    public Builder SetPsid(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.hasPsid = true;
      result.psid_ = value;
      return this;
    }
    public Builder ClearPsid() {
      result.hasPsid = false;
      result.psid_ = "";
      return this;
    }
    
    /// <summary>
    /// Returns the live list inside result, not a copy, so edits through it change the message
    /// being built.
    /// </summary>
    public pbc::IPopsicleList<pb::ByteString> UdidsList {
      get { return result.udids_; }
    }
    public int UdidsCount {
      get { return result.UdidsCount; }
    }
    public pb::ByteString GetUdids(int index) {
      return result.GetUdids(index);
    }
    public Builder SetUdids(int index, pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.udids_[index] = value;
      return this;
    }
    public Builder AddUdids(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      result.udids_.Add(value);
      return this;
    }
    public Builder AddRangeUdids(scg::IEnumerable<pb::ByteString> values) {
      base.AddRange(values, result.udids_);
      return this;
    }
    public Builder ClearUdids() {
      result.udids_.Clear();
      return this;
    }
    
    public bool HasUsuallyFalse {
      get { return result.HasUsuallyFalse; }
    }
    public bool UsuallyFalse {
      get { return result.UsuallyFalse; }
      set { SetUsuallyFalse(value); }
    }
    public Builder SetUsuallyFalse(bool value) {
      result.hasUsuallyFalse = true;
      result.usuallyFalse_ = value;
      return this;
    }
    public Builder ClearUsuallyFalse() {
      result.hasUsuallyFalse = false;
      result.usuallyFalse_ = false;
      return this;
    }
  }
}

#endregion
