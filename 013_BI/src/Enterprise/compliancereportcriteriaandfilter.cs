using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Enterprise
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class ComplianceReportCriteriaAndFilter : Google.Protobuf.IMessage<ComplianceReportCriteriaAndFilter>, IMessage, IEquatable<ComplianceReportCriteriaAndFilter>, IDeepCloneable<ComplianceReportCriteriaAndFilter>, IBufferMessage
    {
        private static readonly MessageParser<ComplianceReportCriteriaAndFilter> _parser = new MessageParser<ComplianceReportCriteriaAndFilter>(() => new ComplianceReportCriteriaAndFilter());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<ComplianceReportCriteriaAndFilter> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => EnterpriseReflection.Descriptor.MessageTypes[3];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        public const int NodeIdFieldNumber = 1;
        private long nodeId_;

        public const int CriteriaUidFieldNumber = 2;
        private ByteString criteriaUid_ = ByteString.Empty;

        public const int CriteriaNameFieldNumber = 3;
        private string criteriaName_ = "";

        public const int CriteriaFieldNumber = 4;
        private ComplianceReportCriteria criteria_;

        public const int FiltersFieldNumber = 5;
        private static readonly FieldCodec<ComplianceReportFilter> _repeated_filters_codec = FieldCodec.ForMessage(42u, ComplianceReportFilter.Parser);
        private readonly RepeatedField<ComplianceReportFilter> filters_ = new RepeatedField<ComplianceReportFilter>();

        public const int LastModifiedFieldNumber = 6;
        private long lastModified_;

        public const int NodeEncryptedDataFieldNumber = 7;
        private ByteString nodeEncryptedData_ = ByteString.Empty;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteriaAndFilter()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteriaAndFilter(ComplianceReportCriteriaAndFilter other)
            : this()
        {
            nodeId_ = other.nodeId_;
            criteriaUid_ = other.criteriaUid_;
            criteriaName_ = other.criteriaName_;
            criteria_ = other.criteria_ != null ? other.criteria_.Clone() : null;
            filters_ = other.filters_.Clone();
            lastModified_ = other.lastModified_;
            nodeEncryptedData_ = other.nodeEncryptedData_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteriaAndFilter Clone()
        {
            return new ComplianceReportCriteriaAndFilter(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long NodeId
        {
            get { return nodeId_; }
            set { nodeId_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ByteString CriteriaUid
        {
            get { return criteriaUid_; }
            set { criteriaUid_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string CriteriaName
        {
            get { return criteriaName_; }
            set { criteriaName_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ComplianceReportCriteria Criteria
        {
            get { return criteria_; }
            set { criteria_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<ComplianceReportFilter> Filters
        {
            get { return filters_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long LastModified
        {
            get { return lastModified_; }
            set { lastModified_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ByteString NodeEncryptedData
        {
            get { return nodeEncryptedData_; }
            set { nodeEncryptedData_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ComplianceReportCriteriaAndFilter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(ComplianceReportCriteriaAndFilter other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (NodeId != other.NodeId)
            {
                return false;
            }
            if (CriteriaUid != other.CriteriaUid)
            {
                return false;
            }
            if (CriteriaName != other.CriteriaName)
            {
                return false;
            }
            if (!object.Equals(Criteria, other.Criteria))
            {
                return false;
            }
            if (!filters_.Equals(other.filters_))
            {
                return false;
            }
            if (LastModified != other.LastModified)
            {
                return false;
            }
            if (NodeEncryptedData != other.NodeEncryptedData)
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
            if (NodeId != 0L)
            {
                num ^= NodeId.GetHashCode();
            }
            if (CriteriaUid.Length != 0)
            {
                num ^= CriteriaUid.GetHashCode();
            }
            if (CriteriaName.Length != 0)
            {
                num ^= CriteriaName.GetHashCode();
            }
            if (criteria_ != null)
            {
                num ^= Criteria.GetHashCode();
            }
            num ^= filters_.GetHashCode();
            if (LastModified != 0L)
            {
                num ^= LastModified.GetHashCode();
            }
            if (NodeEncryptedData.Length != 0)
            {
                num ^= NodeEncryptedData.GetHashCode();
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
            if (NodeId != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(NodeId);
            }
            if (CriteriaUid.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteBytes(CriteriaUid);
            }
            if (CriteriaName.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(CriteriaName);
            }
            if (criteria_ != null)
            {
                output.WriteRawTag(34);
                output.WriteMessage(Criteria);
            }
            filters_.WriteTo(ref output, _repeated_filters_codec);
            if (LastModified != 0L)
            {
                output.WriteRawTag(48);
                output.WriteInt64(LastModified);
            }
            if (NodeEncryptedData.Length != 0)
            {
                output.WriteRawTag(58);
                output.WriteBytes(NodeEncryptedData);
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
            if (NodeId != 0L)
            {
                num += 1 + CodedOutputStream.ComputeInt64Size(NodeId);
            }
            if (CriteriaUid.Length != 0)
            {
                num += 1 + CodedOutputStream.ComputeBytesSize(CriteriaUid);
            }
            if (CriteriaName.Length != 0)
            {
                num += 1 + CodedOutputStream.ComputeStringSize(CriteriaName);
            }
            if (criteria_ != null)
            {
                num += 1 + CodedOutputStream.ComputeMessageSize(Criteria);
            }
            num += filters_.CalculateSize(_repeated_filters_codec);
            if (LastModified != 0L)
            {
                num += 1 + CodedOutputStream.ComputeInt64Size(LastModified);
            }
            if (NodeEncryptedData.Length != 0)
            {
                num += 1 + CodedOutputStream.ComputeBytesSize(NodeEncryptedData);
            }
            if (_unknownFields != null)
            {
                num += _unknownFields.CalculateSize();
            }
            return num;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(ComplianceReportCriteriaAndFilter other)
        {
            if (other == null)
            {
                return;
            }
            if (other.NodeId != 0L)
            {
                NodeId = other.NodeId;
            }
            if (other.CriteriaUid.Length != 0)
            {
                CriteriaUid = other.CriteriaUid;
            }
            if (other.CriteriaName.Length != 0)
            {
                CriteriaName = other.CriteriaName;
            }
            if (other.criteria_ != null)
            {
                if (criteria_ == null)
                {
                    Criteria = new ComplianceReportCriteria();
                }
                Criteria.MergeFrom(other.Criteria);
            }
            filters_.Add(other.filters_);
            if (other.LastModified != 0L)
            {
                LastModified = other.LastModified;
            }
            if (other.NodeEncryptedData.Length != 0)
            {
                NodeEncryptedData = other.NodeEncryptedData;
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
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7u) == 4u)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8u:
                        NodeId = input.ReadInt64();
                        break;
                    case 18u:
                        CriteriaUid = input.ReadBytes();
                        break;
                    case 26u:
                        CriteriaName = input.ReadString();
                        break;
                    case 34u:
                        if (criteria_ == null)
                        {
                            Criteria = new ComplianceReportCriteria();
                        }
                        input.ReadMessage(Criteria);
                        break;
                    case 42u:
                        filters_.AddEntriesFrom(ref input, _repeated_filters_codec);
                        break;
                    case 48u:
                        LastModified = input.ReadInt64();
                        break;
                    case 58u:
                        NodeEncryptedData = input.ReadBytes();
                        break;
                }
            }
        }
    }
}
