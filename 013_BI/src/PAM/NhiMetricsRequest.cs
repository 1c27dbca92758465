/*
 * Holds a pair of 64-bit values, StartTime and EndTime, as a Protocol Buffers message, and
 * implements its binary encoding, copying, merging and equality. Writing runs WriteTo into
 * InternalWriteTo, and parsing runs MergeFrom(CodedInputStream) into InternalMergeFrom. The writer
 * and CalculateSize both skip any field equal to zero, so a zero value and an absent one encode
 * identically. Tags the parser does not recognise are kept in _unknownFields and written back
 * after the known fields.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace PAM;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class NhiMetricsRequest : IMessage<NhiMetricsRequest>, IEquatable<NhiMetricsRequest>, IDeepCloneable<NhiMetricsRequest>, IBufferMessage
{
    public const int StartTimeFieldNumber = 1;
    public const int EndTimeFieldNumber = 2;

    private static readonly MessageParser<NhiMetricsRequest> _parser =
        new MessageParser<NhiMetricsRequest>(() => new NhiMetricsRequest());

    /// <summary>
    /// Null until an unrecognised field is parsed or merged in; every method here treats null as
    /// having no unknown fields.
    /// </summary>
    private UnknownFieldSet? _unknownFields;
    private long startTime_;
    private long endTime_;

    public NhiMetricsRequest()
    {
    }

    public NhiMetricsRequest(NhiMetricsRequest other) : this()
    {
        startTime_ = other.startTime_;
        endTime_ = other.endTime_;
        // The unknown set is cloned rather than shared, so later merges into this copy leave the
        // source message unchanged.
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public static MessageParser<NhiMetricsRequest> Parser => _parser;

    public static MessageDescriptor Descriptor => PamReflection.Descriptor.MessageTypes[34];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public long StartTime
    {
        get => startTime_;
        set => startTime_ = value;
    }

    public long EndTime
    {
        get => endTime_;
        set => endTime_ = value;
    }

    public NhiMetricsRequest Clone()
    {
        return new NhiMetricsRequest(this);
    }

    public override bool Equals(object? other)
    {
        return Equals(other as NhiMetricsRequest);
    }

    public bool Equals(NhiMetricsRequest? otherMetricsRequest)
    {
        if (otherMetricsRequest is null) return false;
        if (ReferenceEquals(otherMetricsRequest, this)) return true;

        if (StartTime != otherMetricsRequest.StartTime) return false;
        if (EndTime != otherMetricsRequest.EndTime) return false;

        return Equals(_unknownFields, otherMetricsRequest._unknownFields);
    }

    public override int GetHashCode()
    {
        var hash = 1;
        // Skipping zero fields mirrors the serializer, and messages that compare equal in Equals
        // still produce the same hash.
        if (StartTime != 0L) hash ^= StartTime.GetHashCode();
        if (EndTime != 0L) hash ^= EndTime.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (StartTime != 0L)
        {
            // Tag 8 is (field 1 << 3) | wire type 0 (varint); EndTime's tag 16 is field 2 with the
            // same wire type.
            output.WriteRawTag(8);
            output.WriteInt64(StartTime);
        }

        if (EndTime != 0L)
        {
            output.WriteRawTag(16);
            output.WriteInt64(EndTime);
        }

        if (_unknownFields != null) _unknownFields.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        var size = 0;
        // Each field costs one tag byte plus its varint length. StartTime 300 costs 1 + 2 = 3
        // bytes, and any negative value costs 1 + 10 = 11 bytes because int64 is not
        // zigzag-encoded.
        if (StartTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(StartTime);
        if (EndTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(EndTime);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(NhiMetricsRequest? other)
    {
        if (other == null) return;
        // A zero in other cannot be told apart from an unset field, so it never overwrites a value
        // already held here.
        if (other.StartTime != 0L) StartTime = other.StartTime;
        if (other.EndTime != 0L) EndTime = other.EndTime;
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint num;
        // ReadTag returns 0 at the end of the input or of the enclosing length-limited message,
        // which ends the loop.
        while ((num = input.ReadTag()) != 0U)
            if ((num & 7U) == 4U)
            {
                // Abort on any end group tag.
                return;
            }
            else
            {
                switch (num)
                {
                    case 8:
                        StartTime = input.ReadInt64();
                        continue;
                    case 16:
                        EndTime = input.ReadInt64();
                        continue;
                }

                // Any other tag is stored here so it survives re-serialization. This includes
                // field 1 or 2 arriving with an unexpected wire type, such as tag 9.
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
    }
}
