/*
 * Acknowledges a survey submission with an empty body: it declares no fields, so every parsed
 * field is kept in an unknown-field set. Reading passes from MergeFrom(CodedInputStream) to
 * InternalMergeFrom, and writing from WriteTo to InternalWriteTo, which emits that set again.
 * CalculateSize must report exactly what InternalWriteTo writes. Equality, hashing, cloning and
 * merging all turn on the unknown set alone.
 */
using System;
using Google.Protobuf;

namespace BI
{
    /// <summary>
    /// Response after submitting a Net Promoter Score survey.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class NetPromoterScoreSurveySubmissionResponse : IMessage<NetPromoterScoreSurveySubmissionResponse>, IMessage, IEquatable<NetPromoterScoreSurveySubmissionResponse>, IDeepCloneable<NetPromoterScoreSurveySubmissionResponse>, IBufferMessage
    {
        private UnknownFieldSet _unknownFields;
        private static readonly MessageParser<NetPromoterScoreSurveySubmissionResponse> _parser =
            new MessageParser<NetPromoterScoreSurveySubmissionResponse>(() => new NetPromoterScoreSurveySubmissionResponse());

        public static MessageParser<NetPromoterScoreSurveySubmissionResponse> Parser => _parser;
        /// <summary>
        /// Position in the package descriptor's message list; reflection relies on it pointing at
        /// this message.
        /// </summary>
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[45];

        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor => Descriptor;

        public NetPromoterScoreSurveySubmissionResponse() { }

        public NetPromoterScoreSurveySubmissionResponse(NetPromoterScoreSurveySubmissionResponse other) : this()
        {
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public NetPromoterScoreSurveySubmissionResponse Clone() => new NetPromoterScoreSurveySubmissionResponse(this);

        public override bool Equals(object other) => Equals(other as NetPromoterScoreSurveySubmissionResponse);

        public bool Equals(NetPromoterScoreSurveySubmissionResponse other)
        {
            if (other == null) return false;
            if (ReferenceEquals(other, this)) return true;
            // Two responses are equal exactly when their unknown-field sets are equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            // Seeded with 1 and changed only when unknown fields exist, so an empty response
            // always hashes to 1.
            int hash = 1;
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            // Nothing else to write; with no unknown fields the serialised form is zero bytes.
            if (_unknownFields != null) _unknownFields.WriteTo(ref output);
        }

        public int CalculateSize()
        {
            int size = 0;
            // Mirrors InternalWriteTo: zero when there are no unknown fields, otherwise the size
            // of that set.
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        public void MergeFrom(NetPromoterScoreSurveySubmissionResponse other)
        {
            if (other == null) return;
            // Combines other's unknown fields with this instance's; a null other is skipped by the
            // guard above.
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            // A zero tag means end of input and ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                // End-group wire type; stop so the enclosing reader resumes.
                if ((tag & 7) == 4) break;
                // Every field read here is unknown to this message and goes into the set.
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
        }
    }
}
