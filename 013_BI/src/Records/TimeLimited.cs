/*
 * Protocol Buffers message classes for two records: a request that grants time-limited access to
 * accounts, teams or records, and a status that pairs a uid with a text message. Each class keeps
 * its fields in private backing fields and exposes them through properties. InternalWriteTo and
 * CalculateSize skip the same default-valued fields, so the size they report matches the bytes
 * written. InternalMergeFrom reads tags until the input ends, or until an end-group tag appears.
 * Tags it does not recognise go into an UnknownFieldSet, which is written back out on
 * serialisation, so they survive a parse and re-serialise round trip.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using System.Diagnostics;

namespace Records;

/// <summary>
/// Message with three repeated byte-string uid lists and four singular scalars (shared object uid,
/// access type, expiration, notification type).
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class TimeLimitedAccessRequest: IMessage<TimeLimitedAccessRequest>, IBufferMessage
{
    /// <summary>
    /// Stays null until an unrecognised tag is parsed or a merge brings unknown fields in. Equals,
    /// GetHashCode, size and write all handle the null case.
    /// </summary>
    private UnknownFieldSet _unknownFields;
    /// <summary>
    /// Field numbers from the schema. Each wire tag below is (number &lt;&lt; 3) | wireType. For
    /// example, field 1 with length-delimited wire type 2 gives tag 10.
    /// </summary>
    public const int AccountUidFieldNumber = 1;
    public const int TeamUidFieldNumber = 2;
    public const int RecordUidFieldNumber = 3;
    public const int SharedObjectUidFieldNumber = 4;
    public const int TimeLimitedAccessTypeFieldNumber = 5;
    public const int ExpirationFieldNumber = 6;
    public const int TimerNotificationTypeFieldNumber = 7;

    [DebuggerNonUserCode]
    public static MessageParser<TimeLimitedAccessRequest> Parser { get { return _parser; } }

    /// <summary>
    /// Index 2 is this message's position in RecordReflection's file descriptor. It must stay in
    /// step with the order of messages in that descriptor.
    /// </summary>
    [DebuggerNonUserCode]
    public static MessageDescriptor Descriptor => RecordReflection.Descriptor.MessageTypes[2];

    [DebuggerNonUserCode]
    MessageDescriptor IMessage.Descriptor => Descriptor;

    [DebuggerNonUserCode]
    public TimeLimitedAccessRequest() { }

    /// <summary>
    /// Deep-copies the three repeated lists so that later edits to the clone do not change the
    /// source. ByteString values are immutable, so the scalar fields can be shared.
    /// </summary>
    [DebuggerNonUserCode]
    public TimeLimitedAccessRequest(TimeLimitedAccessRequest other) : this()
    {
        accountUid_ = other.accountUid_.Clone();
        teamUid_ = other.teamUid_.Clone();
        recordUid_ = other.recordUid_.Clone();
        sharedObjectUid_ = other.sharedObjectUid_;
        timeLimitedAccessType_ = other.timeLimitedAccessType_;
        expiration_ = other.expiration_;
        timerNotificationType_ = other.timerNotificationType_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public TimeLimitedAccessRequest Clone() => new(this);

    /// <summary>
    /// Parser that builds new empty instances. Parser.ParseFrom fills them through
    /// InternalMergeFrom.
    /// </summary>
    private static readonly MessageParser<TimeLimitedAccessRequest> _parser = new(() => new TimeLimitedAccessRequest());
    /// <summary>
    /// Repeated fields are readonly and never null. Callers change their contents through the
    /// getter, and a merge appends to them.
    /// </summary>
    private readonly RepeatedField<ByteString> accountUid_ = [];
    [DebuggerNonUserCode] public RepeatedField<ByteString> AccountUid => accountUid_;
    private readonly RepeatedField<ByteString> teamUid_ = [];
    [DebuggerNonUserCode] public RepeatedField<ByteString> TeamUid => teamUid_;
    private readonly RepeatedField<ByteString> recordUid_ = [];
    [DebuggerNonUserCode] public RepeatedField<ByteString> RecordUid => recordUid_;
    private ByteString sharedObjectUid_ = ByteString.Empty;
    [DebuggerNonUserCode]
    public  ByteString SharedObjectUid
    {
        get => sharedObjectUid_;
        // Passing null throws. An unset value is represented by ByteString.Empty, not by null.
        set => sharedObjectUid_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
    }
    /// <summary>
    /// The enum's zero value counts as "unset". It is never written to the wire and is ignored when
    /// merging.
    /// </summary>
    private TimeLimitedAccessType timeLimitedAccessType_ = default;
    [DebuggerNonUserCode]
    public  TimeLimitedAccessType TimeLimitedAccessType
    {
        get => timeLimitedAccessType_;
        set => timeLimitedAccessType_ = value;
    }
    private long expiration_;
    [DebuggerNonUserCode]
    public  long Expiration
    {
        get => expiration_;
        set => expiration_ = value;
    }
    private TimerNotificationType timerNotificationType_ = default;
    [DebuggerNonUserCode]
    public  TimerNotificationType TimerNotificationType
    {
        get => timerNotificationType_;
        set => timerNotificationType_ = value;
    }

    [DebuggerNonUserCode]
    public override bool Equals(object? other) => Equals(other as TimeLimitedAccessRequest);
    [DebuggerNonUserCode]
    public bool Equals(TimeLimitedAccessRequest? other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        // RepeatedField equality compares elements in order, so the same uids in a different order
        // make the messages unequal.
        if (!accountUid_.Equals(other.accountUid_)) return false;
        if (!teamUid_.Equals(other.teamUid_)) return false;
        if (!recordUid_.Equals(other.recordUid_)) return false;
        if (SharedObjectUid != other.SharedObjectUid) return false;
        if (TimeLimitedAccessType != other.TimeLimitedAccessType) return false;
        if (Expiration != other.Expiration) return false;
        if (TimerNotificationType != other.TimerNotificationType) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public override int GetHashCode()
    {
        // XORs the hashes of the non-default fields. Equal messages give equal hashes because
        // Equals compares the same fields.
        int hash = 1;
        hash ^= accountUid_.GetHashCode();
        hash ^= teamUid_.GetHashCode();
        hash ^= recordUid_.GetHashCode();
        if (SharedObjectUid.Length != 0) hash ^= SharedObjectUid.GetHashCode();
        if (TimeLimitedAccessType != default) hash ^= TimeLimitedAccessType.GetHashCode();
        if (Expiration != 0L) hash ^= Expiration.GetHashCode();
        if (TimerNotificationType != default) hash ^= TimerNotificationType.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    public override string ToString() => JsonFormatter.ToDiagnosticString(this);

    [DebuggerNonUserCode]
    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    /// <summary>
    /// Tags 10, 18 and 26 are fields 1, 2 and 3 with wire type 2. Each list element is written as
    /// its own tag-plus-length entry.
    /// </summary>
    private static readonly FieldCodec<ByteString> _repeated_accountUid_codec
        = FieldCodec.ForBytes(10);
    private static readonly FieldCodec<ByteString> _repeated_teamUid_codec
        = FieldCodec.ForBytes(18);
    private static readonly FieldCodec<ByteString> _repeated_recordUid_codec
        = FieldCodec.ForBytes(26);

    /// <summary>
    /// Writes fields in field-number order, then the unknown fields. Default scalars are left out,
    /// and an empty repeated list writes nothing.
    /// </summary>
    [DebuggerNonUserCode]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        accountUid_.WriteTo(ref output, _repeated_accountUid_codec);
        teamUid_.WriteTo(ref output, _repeated_teamUid_codec);
        recordUid_.WriteTo(ref output, _repeated_recordUid_codec);
        if (SharedObjectUid.Length != 0) {
            output.WriteRawTag(34);
            output.WriteBytes(SharedObjectUid);
        }
        if (TimeLimitedAccessType != default) {
            output.WriteRawTag(40);
            output.WriteEnum((int) TimeLimitedAccessType);
        }
        // Expiration of 300 writes tag 48 (field 6, varint) and then the two-byte varint 300,
        // three bytes in all. A negative value takes ten varint bytes.
        if (Expiration != 0L) {
            output.WriteRawTag(48);
            output.WriteInt64(Expiration);
        }
        if (TimerNotificationType != default) {
            output.WriteRawTag(56);
            output.WriteEnum((int) TimerNotificationType);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
        }
    }

    /// <summary>
    /// Must skip exactly the same fields as InternalWriteTo. The leading 1 is the single tag byte,
    /// which is enough for field numbers up to 15.
    /// </summary>
    [DebuggerNonUserCode]
    public int CalculateSize()
    {
        int size = 0;
        size += accountUid_.CalculateSize(_repeated_accountUid_codec);
        size += teamUid_.CalculateSize(_repeated_teamUid_codec);
        size += recordUid_.CalculateSize(_repeated_recordUid_codec);
        if (SharedObjectUid.Length != 0) {
            size += 1 + CodedOutputStream.ComputeBytesSize(SharedObjectUid);
        }
        if (TimeLimitedAccessType != default) {
            size += 1 + CodedOutputStream.ComputeEnumSize((int) TimeLimitedAccessType);
        }
        if (Expiration != 0L) {
            size += 1 + CodedOutputStream.ComputeInt64Size(Expiration);
        }
        if (TimerNotificationType != default) {
            size += 1 + CodedOutputStream.ComputeEnumSize((int) TimerNotificationType);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    /// <summary>
    /// Repeated lists are appended, not replaced. A scalar is overwritten only when the other
    /// message's value is non-default, so a merge can never reset a field to empty or zero. A null
    /// argument leaves this message unchanged.
    /// </summary>
    [DebuggerNonUserCode]
    public void MergeFrom(TimeLimitedAccessRequest other)
    {
        if (other == null) {
            return;
        }
        accountUid_.Add(other.accountUid_);
        teamUid_.Add(other.teamUid_);
        recordUid_.Add(other.recordUid_);
        if (other.SharedObjectUid.Length != 0) {
            SharedObjectUid = other.SharedObjectUid;
        }
        if (other.TimeLimitedAccessType != default) {
            TimeLimitedAccessType = other.TimeLimitedAccessType;
        }
        if (other.Expiration != 0L) {
            Expiration = other.Expiration;
        }
        if (other.TimerNotificationType != default) {
            TimerNotificationType = other.TimerNotificationType;
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    [DebuggerNonUserCode]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop.
        while ((tag = input.ReadTag()) != 0) {
            // Wire type 4 is end-group. Returning here lets this message be parsed when it is
            // embedded as a group.
            if ((tag & 7) == 4) {
                return;
            }
            switch (tag)
            {
            // Any unmatched tag, including a known field number sent with an unexpected wire type,
            // is kept as an unknown field.
            default:
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
            case 10: {
                // AddEntriesFrom appends each element it reads. Repeated occurrences of tag 10 in
                // the input accumulate, in the order they arrive.
                accountUid_.AddEntriesFrom(ref input, _repeated_accountUid_codec);
                break;
            }
            case 18: {
                teamUid_.AddEntriesFrom(ref input, _repeated_teamUid_codec);
                break;
            }
            case 26: {
                recordUid_.AddEntriesFrom(ref input, _repeated_recordUid_codec);
                break;
            }
            case 34: {
                // A later occurrence of a singular field replaces an earlier one, so the last
                // value in the input wins.
                SharedObjectUid = input.ReadBytes();
                break;
            }
            case 40: {
                // The numeric value is cast without range checking. An undefined number is stored
                // as-is in the enum property.
                TimeLimitedAccessType = (TimeLimitedAccessType) input.ReadEnum();
                break;
            }
            case 48: {
                Expiration = input.ReadInt64();
                break;
            }
            case 56: {
                TimerNotificationType = (TimerNotificationType) input.ReadEnum();
                break;
            }
            }
        }
    }
}

/// <summary>
/// Message with a byte-string uid (field 1) and a string message (field 2).
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public sealed class TimeLimitedAccessStatus : IMessage<TimeLimitedAccessStatus>, IBufferMessage
{
    private UnknownFieldSet _unknownFields;
    public const int UidFieldNumber = 1;
    public const int MessageFieldNumber = 2;

    [DebuggerNonUserCode]
    public static MessageParser<TimeLimitedAccessStatus> Parser { get { return _parser; } }

    /// <summary>
    /// Index 3 ties this class to the fourth message in RecordReflection's descriptor.
    /// </summary>
    [DebuggerNonUserCode]
    public static MessageDescriptor Descriptor => RecordReflection.Descriptor.MessageTypes[3];

    [DebuggerNonUserCode]
    MessageDescriptor IMessage.Descriptor => Descriptor;

    [DebuggerNonUserCode]
    public TimeLimitedAccessStatus() { }

    [DebuggerNonUserCode]
    public TimeLimitedAccessStatus(TimeLimitedAccessStatus other) : this()
    {
        // Both fields are immutable types, so assigning them copies the values.
        uid_ = other.uid_;
        message_ = other.message_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public TimeLimitedAccessStatus Clone() => new(this);

    private static readonly MessageParser<TimeLimitedAccessStatus> _parser = new(() => new TimeLimitedAccessStatus());
    private ByteString uid_ = ByteString.Empty;
    [DebuggerNonUserCode]
    public  ByteString Uid
    {
        get => uid_;
        set => uid_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
    }
    /// <summary>
    /// The empty string means unset. The setter rejects null, just as the Uid setter does.
    /// </summary>
    private string message_ = "";
    [DebuggerNonUserCode]
    public  string Message
    {
        get => message_;
        set => message_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
    }

    [DebuggerNonUserCode]
    public override bool Equals(object? other) => Equals(other as TimeLimitedAccessStatus);
    [DebuggerNonUserCode]
    public bool Equals(TimeLimitedAccessStatus? other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (Uid != other.Uid) return false;
        if (Message != other.Message) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public override int GetHashCode() {
        int hash = 1;
        if (Uid.Length != 0) hash ^= Uid.GetHashCode();
        if (Message.Length != 0) hash ^= Message.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }
        
    [DebuggerNonUserCode]
    public override string ToString() => JsonFormatter.ToDiagnosticString(this);
    [DebuggerNonUserCode]
    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

    [DebuggerNonUserCode]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        // Uid goes under tag 10 (field 1, length-delimited) and Message under tag 18 (field 2,
        // length-delimited). Empty values are left out.
        if (Uid.Length != 0) {
            output.WriteRawTag(10);
            output.WriteBytes(Uid);
        }
        if (Message.Length != 0) {
            output.WriteRawTag(18);
            output.WriteString(Message);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    public  int CalculateSize()
    {
        // For a 3-byte Uid: 1 tag byte + 1 length byte + 3 data bytes = 5. Message is encoded as
        // UTF-8, so its size counts bytes, not characters.
        int size = 0;
        if (Uid.Length != 0) {
            size += 1 + CodedOutputStream.ComputeBytesSize(Uid);
        }
        if (Message.Length != 0) {
            size += 1 + CodedOutputStream.ComputeStringSize(Message);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    public void MergeFrom(TimeLimitedAccessStatus other)
    {
        // Only non-empty values from the other message overwrite this one. Unknown fields from
        // both messages are combined.
        if (other == null) {
            return;
        }
        if (other.Uid.Length != 0) {
            Uid = other.Uid;
        }
        if (other.Message.Length != 0) {
            Message = other.Message;
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

    [DebuggerNonUserCode]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // Same loop as the request parser: stop at end of input or at an end-group tag, keep
        // unmatched tags, and let the last occurrence of a field win.
        while ((tag = input.ReadTag()) != 0) {
            if ((tag & 7) == 4) {
                return;
            }
            switch (tag)
            {
            default:
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
            case 10: {
                Uid = input.ReadBytes();
                break;
            }
            case 18: {
                Message = input.ReadString();
                break;
            }
            }
        }
    }
}
