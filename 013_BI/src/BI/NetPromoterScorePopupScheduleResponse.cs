/*
 * Carries one boolean, ShowPopup, as protobuf field 1, alongside any fields it does not recognise.
 * False is the default and is never written or counted, so InternalWriteTo and CalculateSize share
 * that rule, and a true value costs exactly two bytes. Parsing goes through
 * MergeFrom(CodedInputStream) into InternalMergeFrom. Merging from another instance copies
 * ShowPopup only when it is true, so a merge can switch it on but never back off.
 */
using System;
using Google.Protobuf;

namespace BI
{
    /// <summary>
    /// Response from the NPS popup schedule check.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class NetPromoterScorePopupScheduleResponse : IMessage<NetPromoterScorePopupScheduleResponse>, IMessage, IEquatable<NetPromoterScorePopupScheduleResponse>, IDeepCloneable<NetPromoterScorePopupScheduleResponse>, IBufferMessage
    {
        public const int ShowPopupFieldNumber = 1;

        private UnknownFieldSet _unknownFields;
        private static readonly MessageParser<NetPromoterScorePopupScheduleResponse> _parser =
            new MessageParser<NetPromoterScorePopupScheduleResponse>(() => new NetPromoterScorePopupScheduleResponse());

        public static MessageParser<NetPromoterScorePopupScheduleResponse> Parser => _parser;
        /// <summary>
        /// Position in the package descriptor's message list; reflection relies on it pointing at
        /// this message.
        /// </summary>
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[47];

        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor => Descriptor;

        public NetPromoterScorePopupScheduleResponse() { }

        public NetPromoterScorePopupScheduleResponse(NetPromoterScorePopupScheduleResponse other) : this()
        {
            showPopup_ = other.showPopup_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public NetPromoterScorePopupScheduleResponse Clone() => new NetPromoterScorePopupScheduleResponse(this);

        private bool showPopup_;
        public bool ShowPopup { get => showPopup_; set => showPopup_ = value; }

        public override bool Equals(object other) => Equals(other as NetPromoterScorePopupScheduleResponse);

        public bool Equals(NetPromoterScorePopupScheduleResponse other)
        {
            if (other == null) return false;
            if (ReferenceEquals(other, this)) return true;
            if (ShowPopup != other.ShowPopup) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            int hash = 1;
            // Only true alters the hash, so a false response hashes like an empty one, matching
            // that false is never written.
            if (ShowPopup) hash ^= ShowPopup.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (ShowPopup)
            {
                // Tag 8 is field 1 with varint wire type, (1 << 3) | 0.
                output.WriteRawTag(8);
                output.WriteBool(ShowPopup);
            }
            if (_unknownFields != null) _unknownFields.WriteTo(ref output);
        }

        public int CalculateSize()
        {
            int size = 0;
            // One tag byte plus one byte for the encoded true: a true response with no unknown
            // fields is 2 bytes, a false one is 0.
            if (ShowPopup) size += 2;
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        public void MergeFrom(NetPromoterScorePopupScheduleResponse other)
        {
            if (other == null) return;
            // A false in other counts as unset and leaves this value untouched.
            if (other.ShowPopup) ShowPopup = other.ShowPopup;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // End-group wire type; stop so the enclosing reader resumes.
                if ((tag & 7) == 4) break;
                switch (tag)
                {
                    case 8:
                        // If field 1 appears more than once, each read overwrites the last, so the
                        // final value on the wire wins.
                        ShowPopup = input.ReadBool();
                        break;
                    default:
                        // Any other tag, including field 1 sent with a different wire type, is
                        // kept as an unknown field.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
