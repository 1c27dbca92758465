using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Enterprise
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class ComplianceReportCriteria : IMessage<ComplianceReportCriteria>, Google.Protobuf.IMessage, IEquatable<ComplianceReportCriteria>, IDeepCloneable<ComplianceReportCriteria>, IBufferMessage
    {
        private static readonly MessageParser<ComplianceReportCriteria> _parser = new MessageParser<ComplianceReportCriteria>(() => new ComplianceReportCriteria());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<ComplianceReportCriteria> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => EnterpriseReflection.Descriptor.MessageTypes[4];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor Google.Protobuf.IMessage.Descriptor => Descriptor;

        public const int JobTitlesFieldNumber = 1;
        private static readonly FieldCodec<string> _repeated_jobTitles_codec = FieldCodec.ForString(10u);
        private readonly RepeatedField<string> jobTitles_ = new RepeatedField<string>();

        public const int EnterpriseUserIdsFieldNumber = 2;
        private static readonly FieldCodec<long> _repeated_enterpriseUserIds_codec = FieldCodec.ForInt64(18u);
        private readonly RepeatedField<long> enterpriseUserIds_ = new RepeatedField<long>();

        public const int IncludeNonSharedFieldNumber = 3;
        private bool includeNonShared_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteria()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteria(ComplianceReportCriteria other)
            : this()
        {
            jobTitles_ = other.jobTitles_.Clone();
            enterpriseUserIds_ = other.enterpriseUserIds_.Clone();
            includeNonShared_ = other.includeNonShared_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteria Clone()
        {
            return new ComplianceReportCriteria(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<string> JobTitles
        {
            get { return jobTitles_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<long> EnterpriseUserIds
        {
            get { return enterpriseUserIds_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IncludeNonShared
        {
            get { return includeNonShared_; }
            set { includeNonShared_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ComplianceReportCriteria);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(ComplianceReportCriteria other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!jobTitles_.Equals(other.jobTitles_))
            {
                return false;
            }
            if (!enterpriseUserIds_.Equals(other.enterpriseUserIds_))
            {
                return false;
            }
            if (IncludeNonShared != other.IncludeNonShared)
            {
                return false;
            }
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int num = 1;
            num ^= jobTitles_.GetHashCode();
            num ^= enterpriseUserIds_.GetHashCode();
            if (IncludeNonShared)
            {
                num ^= IncludeNonShared.GetHashCode();
            }
            if (_unknownFields != null)
            {
                num ^= _unknownFields.GetHashCode();
            }
            return num;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            jobTitles_.WriteTo(ref output, _repeated_jobTitles_codec);
            enterpriseUserIds_.WriteTo(ref output, _repeated_enterpriseUserIds_codec);
            if (IncludeNonShared)
            {
                output.WriteRawTag(24);
                output.WriteBool(IncludeNonShared);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int num = 0;
            num += jobTitles_.CalculateSize(_repeated_jobTitles_codec);
            num += enterpriseUserIds_.CalculateSize(_repeated_enterpriseUserIds_codec);
            if (IncludeNonShared)
            {
                num += 2;
            }
            if (_unknownFields != null)
            {
                num += _unknownFields.CalculateSize();
            }
            return num;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(ComplianceReportCriteria other)
        {
            if (other == null)
            {
                return;
            }
            jobTitles_.Add(other.jobTitles_);
            enterpriseUserIds_.Add(other.enterpriseUserIds_);
            if (other.IncludeNonShared)
            {
                IncludeNonShared = other.IncludeNonShared;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint num;
            while ((num = input.ReadTag()) != 0)
            {
                if ((num & 7u) == 4u)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (num)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10u:
                        jobTitles_.AddEntriesFrom(ref input, _repeated_jobTitles_codec);
                        break;
                    case 16u:
                    case 18u:
                        enterpriseUserIds_.AddEntriesFrom(ref input, _repeated_enterpriseUserIds_codec);
                        break;
                    case 24u:
                        IncludeNonShared = input.ReadBool();
                        break;
                }
            }
        }
    }
}
