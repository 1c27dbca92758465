/*
 * Carries a survey submission: an int32 score as field 1 and a text note as field 2, with
 * unrecognised fields kept aside. Zero and the empty string count as unset and are skipped by
 * writing, sizing, hashing and merging alike, so a score of 0 with no notes serialises to nothing
 * beyond unknown fields. InternalWriteTo and CalculateSize apply the same conditions, since the
 * computed size has to match the bytes written. No range is checked on the score; any int32 is
 * accepted.
 */
using System;
using Google.Protobuf;

namespace BI
{
    /// <summary>
    /// Request for submitting a Net Promoter Score survey response.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class NetPromoterScoreSurveySubmissionRequest : IMessage<NetPromoterScoreSurveySubmissionRequest>, IMessage, IEquatable<NetPromoterScoreSurveySubmissionRequest>, IDeepCloneable<NetPromoterScoreSurveySubmissionRequest>, IBufferMessage
    {
        public const int SurveyScoreFieldNumber = 1;
        public const int NotesFieldNumber = 2;

        private UnknownFieldSet _unknownFields;
        private static readonly MessageParser<NetPromoterScoreSurveySubmissionRequest> _parser =
            new MessageParser<NetPromoterScoreSurveySubmissionRequest>(() => new NetPromoterScoreSurveySubmissionRequest());

        public static MessageParser<NetPromoterScoreSurveySubmissionRequest> Parser => _parser;
        /// <summary>
        /// Position in the package descriptor's message list; reflection relies on it pointing at
        /// this message.
        /// </summary>
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[44];

        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor => Descriptor;

        public NetPromoterScoreSurveySubmissionRequest() { }

        public NetPromoterScoreSurveySubmissionRequest(NetPromoterScoreSurveySubmissionRequest other) : this()
        {
            surveyScore_ = other.surveyScore_;
            notes_ = other.notes_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public NetPromoterScoreSurveySubmissionRequest Clone() => new NetPromoterScoreSurveySubmissionRequest(this);

        private int surveyScore_;
        public int SurveyScore { get => surveyScore_; set => surveyScore_ = value; }

        /// <summary>
        /// Starts empty rather than null, and the setter rejects null, so the Length checks below
        /// never meet a null string.
        /// </summary>
        private string notes_ = "";
        public string Notes
        {
            get => notes_;
            // A null value throws ArgumentNullException instead of being stored.
            set => notes_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        public override bool Equals(object other) => Equals(other as NetPromoterScoreSurveySubmissionRequest);

        public bool Equals(NetPromoterScoreSurveySubmissionRequest other)
        {
            if (other == null) return false;
            if (ReferenceEquals(other, this)) return true;
            if (SurveyScore != other.SurveyScore) return false;
            if (Notes != other.Notes) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            int hash = 1;
            // Fields add to the hash only when non-default, so an unset message hashes to 1,
            // consistent with defaults not being serialised.
            if (SurveyScore != 0) hash ^= SurveyScore.GetHashCode();
            if (Notes.Length > 0) hash ^= Notes.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (SurveyScore != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(SurveyScore);
            }
            if (Notes.Length != 0)
            {
                // Tag 18 is field 2 with length-delimited wire type, (2 << 3) | 2.
                output.WriteRawTag(18);
                output.WriteString(Notes);
            }
            if (_unknownFields != null) _unknownFields.WriteTo(ref output);
        }

        public int CalculateSize()
        {
            int size = 0;
            // Tag byte plus varint: a score of 9 gives 1 + 1 = 2 bytes, while a negative score
            // such as -1 is sign-extended to a 10-byte varint, giving 11.
            if (SurveyScore != 0) size += 1 + CodedOutputStream.ComputeInt32Size(SurveyScore);
            // Tag byte plus length prefix plus UTF-8 bytes: notes "ok" give 1 + 1 + 2 = 4.
            if (Notes.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Notes);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        public void MergeFrom(NetPromoterScoreSurveySubmissionRequest other)
        {
            if (other == null) return;
            // A zero score or empty notes in other counts as unset and does not overwrite this
            // instance's values.
            if (other.SurveyScore != 0) SurveyScore = other.SurveyScore;
            if (other.Notes.Length != 0) Notes = other.Notes;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4) break;
                switch (tag)
                {
                    case 8:
                        // A repeated field keeps only its last occurrence on the wire.
                        SurveyScore = input.ReadInt32();
                        break;
                    case 18:
                        Notes = input.ReadString();
                        break;
                    default:
                        // Unmatched tags, including known field numbers with an unexpected wire
                        // type, go to the unknown set.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
