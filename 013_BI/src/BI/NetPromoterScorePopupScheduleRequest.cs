/*
 * Holds a message with no declared fields, so whatever bytes it parses are kept only in an
 * unknown-field set and emitted again on serialisation. Parsing runs from
 * MergeFrom(CodedInputStream) into InternalMergeFrom, which files each field it meets into that
 * set. Writing runs from WriteTo into InternalWriteTo, and CalculateSize counts the same bytes, so
 * the two must stay in step. Equality, hashing, cloning and merging all depend on that one set
 * alone.
 */
using System;
using Google.Protobuf;

namespace BI
{
    /// <summary>
    /// Request for scheduling/check whether to show a NPS popup.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class NetPromoterScorePopupScheduleRequest : IMessage<NetPromoterScorePopupScheduleRequest>, IMessage, IEquatable<NetPromoterScorePopupScheduleRequest>, IDeepCloneable<NetPromoterScorePopupScheduleRequest>, IBufferMessage
    {
        private UnknownFieldSet _unknownFields;
        /// <summary>
        /// Shared parser whose factory hands each parse a fresh, empty instance to merge into.
        /// </summary>
        private static readonly MessageParser<NetPromoterScorePopupScheduleRequest> _parser =
            new MessageParser<NetPromoterScorePopupScheduleRequest>(() => new NetPromoterScorePopupScheduleRequest());

        public static MessageParser<NetPromoterScorePopupScheduleRequest> Parser => _parser;
        /// <summary>
        /// Position in the package descriptor's message list; it must match this message's place
        /// there or reflection and diagnostic output will describe another type.
        /// </summary>
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[46];

        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor => Descriptor;

        public NetPromoterScorePopupScheduleRequest() { }

        public NetPromoterScorePopupScheduleRequest(NetPromoterScorePopupScheduleRequest other) : this()
        {
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public NetPromoterScorePopupScheduleRequest Clone() => new NetPromoterScorePopupScheduleRequest(this);

        public override bool Equals(object other) => Equals(other as NetPromoterScorePopupScheduleRequest);

        public bool Equals(NetPromoterScorePopupScheduleRequest other)
        {
            if (other == null) return false;
            if (ReferenceEquals(other, this)) return true;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            // Seeded with 1 and XORed with the set only when present, so any instance without
            // unknown fields hashes to 1.
            int hash = 1;
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (_unknownFields != null) _unknownFields.WriteTo(ref output);
        }

        public int CalculateSize()
        {
            int size = 0;
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        public void MergeFrom(NetPromoterScorePopupScheduleRequest other)
        {
            if (other == null) return;
            // Unknown fields from other are combined with this instance's own; a null other is
            // ignored by the guard above.
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            // ReadTag yields 0 at end of input, which ends the loop normally.
            while ((tag = input.ReadTag()) != 0)
            {
                // Low three bits equal to 4 mark the end of an enclosing group, so reading stops
                // here and leaves the parent's data unread.
                if ((tag & 7) == 4) break;
                // With no known field numbers, every field, whatever its number or wire type,
                // lands in the unknown set.
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
        }
    }
}
