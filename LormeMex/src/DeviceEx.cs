/*
 * Holds a protocol-buffer message with five fields: a byte-string Udid, two 64-bit numbers, a
 * repeated list of Backup messages and one nested DeviceInfo message. Outside the nested Builder,
 * no code here changes a DeviceEx's fields. The Builder mutates a private DeviceEx and hands it
 * out on BuildPartial, after which the builder is unusable until Clear. Parsing fills a fresh
 * Builder from a tag loop over a CodedInputStream, while WriteTo and SerializedSize walk the same
 * fields in field-number order. Each scalar field keeps a separate has-flag, so an unset field
 * differs from one set to its default value.
 */
using LormeMex;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Parsers;
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;

public sealed class DeviceEx : GeneratedMessage<DeviceEx, DeviceEx.Builder>
{
    public DeviceEx()
    {
    }

    /// <summary>
    /// Shared message with every field unset; Builder.MergeFrom compares against it by reference to
    /// skip copying.
    /// </summary>
    private static readonly DeviceEx defaultInstance;

    static DeviceEx()
    {
        // The BuildPartial shown below does no required-field check, so this instance has no
        // fields set and its IsInitialized is false.
        defaultInstance = new Builder().BuildPartial();
        // The comparison's result is discarded; the line's only effect is evaluating
        // Protocol.Descriptor while this type is being initialized.
        object.ReferenceEquals(Protocol.Descriptor, null);
    }

    public static DeviceEx DefaultInstance
    {
        get { return defaultInstance; }
    }

    public override DeviceEx DefaultInstanceForType
    {
        get { return defaultInstance; }
    }

    protected override DeviceEx ThisMessage
    {
        get { return this; }
    }

    public static MessageDescriptor Descriptor
    {
        get { return Protocol.internal__static_DeviceEx__Descriptor; }
    }  

    protected override FieldAccessorTable<DeviceEx, DeviceEx.Builder> InternalFieldAccessors
    {
        get { return Protocol.internal__static_DeviceEx__FieldAccessorTable; }
    }

    /// <summary>
    /// Field numbers must match the tags in WriteTo and in the parse switch, where each tag is
    /// field number * 8 + wire type.
    /// </summary>
    public const int UdidFieldNumber = 1;
    private bool hasUdid;
    /// <summary>
    /// Starts as ByteString.Empty so Udid never returns null, even when HasUdid is false.
    /// </summary>
    private ByteString udid_ = ByteString.Empty;
    public bool HasUdid
    {
        get { return hasUdid; }
    }
    public ByteString Udid
    {
        get { return udid_; }
    }

    public const int FullSizeFieldNumber = 2;
    private bool hasFullSize;
    private long fullSize_;
    public bool HasFullSize
    {
        get { return hasFullSize; }
    }
    public long FullSize
    {
        get { return fullSize_; }
    }

    public const int BackupFieldNumber = 3;
    public const int DeviceFieldNumber = 4;
    /// <summary>
    /// Repeated field 3; the Builder adds to this same list, and BuildPartial makes it read-only.
    /// </summary>
    private PopsicleList<LormeMex.Backup> backup_ = new PopsicleList<LormeMex.Backup>();
    private bool hasDevice;
    /// <summary>
    /// Defaults to DeviceInfo.DefaultInstance so Device is non-null even when HasDevice is false.
    /// </summary>
    private DeviceInfo device_ = DeviceInfo.DefaultInstance;

    public const int KeysLastModifiedFieldNumber = 5;
    private bool hasKeysLastModified;
    private long keysLastModified_;
    public bool HasKeysLastModified
    {
        get { return hasKeysLastModified; }
    }
    public long KeysLastModified
    {
        get { return keysLastModified_; }
    }

    public int BackupCount
    {
        get { return backup_.Count; }
    }
    public IList<LormeMex.Backup> BackupList
    {
        get { return backup_; }
    }
    public LormeMex.Backup GetBackup(int index)
    {
        return backup_[index];
    }

    public bool HasDevice
    {
        get { return hasDevice; }
    }
    public DeviceInfo Device
    {
        get { return device_; }
    }

    public override bool IsInitialized
    {
        get
        {
            // The four singular fields are required; an empty Backup list passes, but every Backup
            // present and the Device must themselves be initialized.
            if (!hasUdid) return false;
            if (!hasFullSize) return false;
            if (!hasDevice) return false;
            if (!hasKeysLastModified) return false;
            foreach (LormeMex.Backup element in BackupList)
            {
                if (!element.IsInitialized) return false;
            }
            if (!Device.IsInitialized) return false;
            return true;
        }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
        // Reading SerializedSize here fills its cache before any field is written.
        int size = SerializedSize;
        // Unset fields are skipped and set ones go out in ascending field number; a field set to 0
        // or Empty is still written because only the has-flag decides.
        if (HasUdid)
        {
            output.WriteBytes(1, Udid);
        }
        if (HasFullSize)
        {
            output.WriteInt64(2, FullSize);
        }
        // Each Backup becomes its own field-3 entry, so an empty list writes nothing.
        foreach (LormeMex.Backup element in BackupList)
        {
            output.WriteMessage(3, element);
        }
        if (HasDevice)
        {
            output.WriteMessage(4, Device);
        }
        if (HasKeysLastModified)
        {
            output.WriteInt64(5, KeysLastModified);
        }
        // Unknown fields kept from parsing are written last, so a parse-then-write round trip
        // keeps them.
        UnknownFields.WriteTo(output);
    }
    /// <summary>
    /// -1 means not yet computed; the first read of SerializedSize stores the total and later reads
    /// reuse it.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize
    {
        get
        {
            int size = memoizedSerializedSize;
            if (size == -1)
            {
                size = 0;
                // For example, a 16-byte Udid costs 1 tag byte + 1 length byte + 16 = 18, and
                // FullSize 1000 costs 1 tag byte + 2 varint bytes = 3.
                if (HasUdid)
                {
                    size += pb::CodedOutputStream.ComputeBytesSize(1, Udid);
                }
                if (HasFullSize)
                {
                    size += pb::CodedOutputStream.ComputeInt64Size(2, FullSize);
                }
                foreach (LormeMex.Backup element in BackupList)
                {
                    size += pb::CodedOutputStream.ComputeMessageSize(3, element);
                }
                if (HasDevice)
                {
                    size += pb::CodedOutputStream.ComputeMessageSize(4, Device);
                }
                if (HasKeysLastModified)
                {
                    size += pb::CodedOutputStream.ComputeInt64Size(5, KeysLastModified);
                }
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
            }
            return size;
        }
    }

    /// <summary>
    /// Every ParseFrom overload starts from an empty builder, merges the input through the tag loop
    /// in Builder.MergeFrom and finishes with BuildParsed; they differ only in input source and
    /// optional ExtensionRegistry.
    /// </summary>
    public static DeviceEx ParseFrom(ByteString data)
    {
        return ((Builder)CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DeviceEx ParseFrom(ByteString data, ExtensionRegistry extensionRegistry)
    {
        return ((Builder)CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DeviceEx ParseFrom(byte[] data)
    {
        return ((Builder)CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DeviceEx ParseFrom(byte[] data, ExtensionRegistry extensionRegistry)
    {
        return ((Builder)CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DeviceEx ParseFrom(Stream input)
    {
        return ((Builder)CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DeviceEx ParseFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
        return ((Builder)CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Delimited input begins with a varint length, so several messages can sit back to back in one
    /// stream.
    /// </summary>
    public static DeviceEx ParseDelimitedFrom(Stream input)
    {
        return ((Builder)CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
    }
    public static DeviceEx ParseDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
        return ((Builder)CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
    }
    public static DeviceEx ParseFrom(CodedInputStream input)
    {
        return ((Builder)CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DeviceEx ParseFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
    {
        return ((Builder)CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies every set field of prototype into a new builder; ToBuilder uses this to give an
    /// editable copy of an existing message.
    /// </summary>
    public static Builder CreateBuilder(DeviceEx prototype)
    {
        return new Builder().MergeFrom(prototype);
    }

    public sealed class Builder : GeneratedBuilder<DeviceEx, Builder>
    {
        /// <summary>
        /// The message under construction; it is null after BuildPartial until Clear assigns a new
        /// one.
        /// </summary>
        private DeviceEx result = new DeviceEx();

        protected override DeviceEx MessageBeingBuilt
        {
            get { return result; }
        }


        protected override Builder ThisBuilder
        {
            get { return this; }
        }

        public override DeviceEx DefaultInstanceForType
        {
            get { return DeviceEx.DefaultInstance; }
        }

        public override MessageDescriptor DescriptorForType
        {
            get { return DeviceEx.Descriptor; }
        }

        public override Builder Clear()
        {
            // A new instance also makes a builder usable again after BuildPartial.
            result = new DeviceEx();
            return this;
        }

        public override Builder Clone()
        {
            // The clone gets its own backup list holding the same Backup references.
            return new Builder().MergeFrom(result);
        }

        public override DeviceEx BuildPartial()
        {
            if (result == null)
            {
                // Thrown on a second BuildPartial, because the first one handed result out and set
                // it to null.
                throw new System.InvalidOperationException("build() has already been called on this Builder");
            }
            // The built message shares this list, so locking it stops later edits through a held
            // BackupList reference.
            result.backup_.MakeReadOnly();


            DeviceEx returnMe = result;
            // Dropping the reference stops this builder from changing the message it just
            // returned; every setter below needs result to be non-null.
            result = null;
            return returnMe;
        }

        public override Builder MergeFrom(IMessage other)
        {
            if (other is DeviceEx)
            {
                return MergeFrom((DeviceEx)other);
            }
            else
            {
                // Messages of any other type fall back to the base class's generic merge.
                base.MergeFrom(other);
                return this;
            }
        }

        public override Builder MergeFrom(DeviceEx other)
        {
            // Reference check: the default instance has nothing set, so there is nothing to copy.
            if (other == DeviceEx.DefaultInstance) return this;
            // Set scalar fields in other overwrite ours; unset ones leave ours untouched.
            if (other.HasUdid)
            {
                Udid = other.Udid;
            }
            if (other.HasFullSize)
            {
                FullSize = other.FullSize;
            }
            // Backups are appended, not replaced: two existing entries plus one from other gives
            // three.
            if (other.backup_.Count > 0)
            {
                base.AddRange(other.backup_, result.backup_);
            }
            if (other.HasDevice)
            {
                // Device is merged field by field instead of being replaced.
                MergeDevice(other.Device);
            }
            if (other.HasKeysLastModified)
            {
                KeysLastModified = other.KeysLastModified;
            }
            this.MergeUnknownFields(other.UnknownFields);
            return this;
        }

        public override Builder MergeFrom(pb::CodedInputStream input)
        {
            return MergeFrom(input, pb::ExtensionRegistry.Empty);
        }

        public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
        {
            UnknownFieldSet.Builder unknownFields = null;
            while (true)
            {
                // Tag 0 ends the loop; 10 is field 1 length-delimited, 16 field 2 varint, 26 and
                // 34 fields 3 and 4 length-delimited, 40 field 5 varint.
                uint tag = input.ReadTag();
                switch (tag)
                {
                    case 0:
                        {
                            if (unknownFields != null)
                            {
                                this.UnknownFields = unknownFields.Build();
                            }
                            return this;
                        }
                    default:
                        {
                            // An end-group tag ends this message when it is read as part of an
                            // enclosing group.
                            if (pb::WireFormat.IsEndGroupTag(tag))
                            {
                                if (unknownFields != null)
                                {
                                    this.UnknownFields = unknownFields.Build();
                                }
                                return this;
                            }
                            // The unknown-field builder is created lazily and seeded with existing
                            // unknown fields, so earlier ones are not lost.
                            if (unknownFields == null)
                            {
                                unknownFields = UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                            break;
                        }
                    case 10:
                        {
                            Udid = input.ReadBytes();
                            break;
                        }
                    case 16:
                        {
                            FullSize = input.ReadInt64();
                            break;
                        }
                    case 26:
                        {
                            // Each field-3 occurrence adds a new Backup; BuildPartial lets an
                            // incomplete Backup through at parse time.
                            LormeMex.Backup.Builder subBuilder = LormeMex.Backup.CreateBuilder();
                            input.ReadMessage(subBuilder, extensionRegistry);
                            AddBackup(subBuilder.BuildPartial());
                            break;
                        }
                    case 34:
                        {
                            DeviceInfo.Builder subBuilder = DeviceInfo.CreateBuilder();
                            // A repeated field-4 occurrence merges into the Device already read
                            // instead of replacing it.
                            if (HasDevice)
                            {
                                subBuilder.MergeFrom(Device);
                            }
                            input.ReadMessage(subBuilder, extensionRegistry);
                            Device = subBuilder.BuildPartial();
                            break;
                        }
                    case 40:
                        {
                            KeysLastModified = input.ReadInt64();
                            break;
                        }
                }
            }
        }


        public int BackupCount
        {
            get { return result.BackupCount; }
        }
        /// <summary>
        /// Returns the live list, so changes go straight into the message being built.
        /// </summary>
        public IPopsicleList<LormeMex.Backup> BackupList
        {
            get { return result.backup_; }
        }
        public LormeMex.Backup GetBackup(int index)
        {
            return result.GetBackup(index);
        }
        public Builder SetBackup(int index, LormeMex.Backup value)
        {
            // Null values are rejected before the list is touched.
            ThrowHelper.ThrowIfNull(value, "value");
            result.backup_[index] = value;


            return this;
        }
        public Builder SetBackup(int index, LormeMex.Backup.Builder builderForValue)
        {
            ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            // Uses the full Build of the sub-builder, unlike the parse loop, which uses
            // BuildPartial.
            result.backup_[index] = builderForValue.Build();


            return this;
        }
        public Builder AddBackup(LormeMex.Backup value)
        {
            ThrowHelper.ThrowIfNull(value, "value");
            result.backup_.Add(value);


            return this;
        }
        public Builder AddBackup(LormeMex.Backup.Builder builderForValue)
        {
            ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            result.backup_.Add(builderForValue.Build());


            return this;
        }
        public Builder AddRangeBackup(scg::IEnumerable<LormeMex.Backup> values)
        {
            base.AddRange<LormeMex.Backup>(values, result.backup_);


            return this;
        }
        public Builder ClearBackup()
        {
            result.backup_.Clear();


            return this;
        }



        public bool HasDevice
        {
            get { return result.HasDevice; }
        }
        public DeviceInfo Device
        {
            get { return result.Device; }
            // Goes through SetDevice, so assigning null throws instead of clearing.
            set { SetDevice(value); }
        }
        public Builder SetDevice(DeviceInfo value)
        {
            ThrowHelper.ThrowIfNull(value, "value");
            result.hasDevice = true;
            result.device_ = value;


            return this;
        }
        public Builder SetDevice(DeviceInfo.Builder builderForValue)
        {
            ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            result.hasDevice = true;
            result.device_ = builderForValue.Build();


            return this;
        }
        public Builder MergeDevice(DeviceInfo value)
        {
            ThrowHelper.ThrowIfNull(value, "value");
            // Only a set, non-default Device is merged into; otherwise the given object reference
            // is stored as it is.
            if (result.HasDevice &&
                result.device_ != global::DeviceInfo.DefaultInstance)
            {
                result.device_ =
                    global::DeviceInfo.CreateBuilder(result.device_).MergeFrom(value).BuildPartial();
            }
            else
            {
                result.device_ = value;
            }
            result.hasDevice = true;
            return this;
        }
        public Builder ClearDevice()
        {
            result.hasDevice = false;
            // Back to the default instance, so the Device getter stays non-null.
            result.device_ = DeviceInfo.DefaultInstance;


            return this;
        }

        public bool HasUdid
        {
            get { return result.HasUdid; }
        }
        public Google.ProtocolBuffers.ByteString Udid
        {
            get { return result.Udid; }
            set { SetUdid(value); }
        }
      
        public Builder SetUdid(Google.ProtocolBuffers.ByteString value)
        {
            // An Empty value still counts as set, so HasUdid becomes true and the field is
            // written.
            ThrowHelper.ThrowIfNull(value, "value");
            result.hasUdid = true;
            result.udid_ = value;


            return this;
        }
        public Builder ClearUdid()
        {
            result.hasUdid = false;
            result.udid_ = Google.ProtocolBuffers.ByteString.Empty;
            return this;
        }
        

        public bool HasFullSize
        {
            get { return result.HasFullSize; }
        }
        public long FullSize
        {
            get { return result.FullSize; }
            set { SetFullSize(value); }
        }
        public Builder SetFullSize(long value)
        {
            // Any long, 0 included, marks the field as set.
            result.hasFullSize = true;
            result.fullSize_ = value;


            return this;
        }
        public Builder ClearFullSize()
        {
            result.hasFullSize = false;
            result.fullSize_ = 0L;


            return this;
        }

        public bool HasKeysLastModified
        {
            get { return result.HasKeysLastModified; }
        }
        public long KeysLastModified
        {
            get { return result.KeysLastModified; }
            set { SetKeysLastModified(value); }
        }
        public Builder SetKeysLastModified(long value)
        {
            result.hasKeysLastModified = true;
            result.keysLastModified_ = value;


            return this;
        }
        public Builder ClearKeysLastModified()
        {
            // With the flag false, the field is left out of WriteTo and SerializedSize.
            result.hasKeysLastModified = false;
            result.keysLastModified_ = 0L;


            return this;
        }
    }
}
