using pb = global::Google.ProtocolBuffers;

/// <summary>
/// A message no file names a field of: all that it carries on the wire is kept as unknown fields
/// and written back. Each such message gives only its descriptor and field accessor table.
/// </summary>
public abstract class FieldlessMessage<TMessage, TBuilder> : pb::GeneratedMessage<TMessage, TBuilder>
    where TMessage : FieldlessMessage<TMessage, TBuilder>, new()
    where TBuilder : FieldlessBuilder<TMessage, TBuilder>, new()
{
    private static TMessage defaultInstance;

    public static TMessage DefaultInstance {
        get { return defaultInstance ?? (defaultInstance = new TMessage()); }
    }

    public override TMessage DefaultInstanceForType {
        get { return DefaultInstance; }
    }

    protected override TMessage ThisMessage {
        get { return (TMessage)this; }
    }

    public override bool IsInitialized {
        get { return true; }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
        UnknownFields.WriteTo(output);
    }

    public override int SerializedSize {
        get { return UnknownFields.SerializedSize; }
    }

    public static TBuilder CreateBuilder() { return new TBuilder(); }
    public override TBuilder ToBuilder() { return CreateBuilder((TMessage)this); }
    public override TBuilder CreateBuilderForType() { return new TBuilder(); }
    public static TBuilder CreateBuilder(TMessage prototype) {
        return new TBuilder().MergeFrom(prototype);
    }
}

public abstract class FieldlessBuilder<TMessage, TBuilder> : pb::GeneratedBuilder<TMessage, TBuilder>
    where TMessage : FieldlessMessage<TMessage, TBuilder>, new()
    where TBuilder : FieldlessBuilder<TMessage, TBuilder>, new()
{
    private TMessage result = new TMessage();

    protected override TBuilder ThisBuilder {
        get { return (TBuilder)this; }
    }

    protected override TMessage MessageBeingBuilt {
        get { return result; }
    }

    public override TBuilder Clear() {
        result = new TMessage();
        return ThisBuilder;
    }

    public override TBuilder Clone() {
        return new TBuilder().MergeFrom(result);
    }

    public override TMessage DefaultInstanceForType {
        get { return FieldlessMessage<TMessage, TBuilder>.DefaultInstance; }
    }

    public override TMessage BuildPartial() {
        if (result == null) {
            throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        TMessage returnMe = result;
        result = null;
        return returnMe;
    }

    public override TBuilder MergeFrom(TMessage other) {
        if (other == FieldlessMessage<TMessage, TBuilder>.DefaultInstance) return ThisBuilder;
        this.MergeUnknownFields(other.UnknownFields);
        return ThisBuilder;
    }

    public override TBuilder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
    }

    public override TBuilder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        while (true) {
            uint tag = input.ReadTag();
            if (tag == 0 || pb::WireFormat.IsEndGroupTag(tag)) {
                if (unknownFields != null) {
                    this.UnknownFields = unknownFields.Build();
                }
                return ThisBuilder;
            }
            if (unknownFields == null) {
                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
            }
            ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
    }
}
