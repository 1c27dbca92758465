/*
 * Defines two protocol buffer message types that hold their field values and can copy, compare,
 * hash, write and parse themselves with Google.Protobuf. WriteTo passes the message to
 * CodedOutputStream.WriteRawMessage, which reaches InternalWriteTo. MergeFrom(CodedInputStream)
 * passes it to ReadRawMessage, which reaches InternalMergeFrom. Fields left at their default
 * (empty bytes, empty string, false, zero) are not written and do not overwrite when merging, so a
 * default value cannot be told apart from an unset one. Tags that a message does not recognise are
 * kept in its unknown field set and written back out.
 */
using System;
using System.Diagnostics;
using pb = Google.Protobuf;
using pbr = Google.Protobuf.Reflection;

namespace Enterprise
{
    /// <summary>
    /// Share information of a record for a single user.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class SharedRecordEvent : pb::IMessage<SharedRecordEvent>, IEquatable<SharedRecordEvent>, pb::IDeepCloneable<SharedRecordEvent>, pb::IBufferMessage
    {
        /// <summary>
        /// One parser is shared by all callers; its factory creates a fresh empty instance for each
        /// parse, and the parse then merges into it.
        /// </summary>
        private static readonly pb::MessageParser<SharedRecordEvent> _parser = new pb::MessageParser<SharedRecordEvent>(() => new SharedRecordEvent());
        /// <summary>
        /// Stays null until InternalMergeFrom meets a tag it does not handle, so every use of it
        /// checks for null first.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// Each wire tag is (field number &lt;&lt; 3) | wire type. RecordUid is 1 with
        /// length-delimited type 2, giving 10. CanEdit is 3 with varint type 0, giving 24.
        /// ShareFrom gives 40. These values must match the cases in InternalMergeFrom and the tags
        /// in InternalWriteTo.
        /// </summary>
        public const int RecordUidFieldNumber = 1;
        public const int UserNameFieldNumber = 2;
        public const int CanEditFieldNumber = 3;
        public const int CanReshareFieldNumber = 4;
        public const int ShareFromFieldNumber = 5;

        /// <summary>
        /// The setters reject null, so these fields are never null and the Length checks below
        /// cannot throw.
        /// </summary>
        private pb::ByteString recordUid_ = pb::ByteString.Empty;
        private string userName_ = "";
        private bool canEdit_;
        private bool canReshare_;
        private int shareFrom_;

        public static pb::MessageParser<SharedRecordEvent> Parser => _parser;

        /// <summary>
        /// Index 1 is this message's position in the file descriptor's message list and must stay
        /// in step with it.
        /// </summary>
        public static pbr::MessageDescriptor Descriptor => EnterpriseReflection.Descriptor.MessageTypes[1];

        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        public SharedRecordEvent()
        {
        }

        /// <summary>
        /// ByteString and string are immutable, so sharing their references leaves the copy
        /// independent; only the unknown field set is cloned.
        /// </summary>
        public SharedRecordEvent(SharedRecordEvent other) : this()
        {
            recordUid_ = other.recordUid_;
            userName_ = other.userName_;
            canEdit_ = other.canEdit_;
            canReshare_ = other.canReshare_;
            shareFrom_ = other.shareFrom_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public SharedRecordEvent Clone()
        {
            return new SharedRecordEvent(this);
        }

        public pb::ByteString RecordUid
        {
            get => recordUid_;
            // CheckNotNull throws ArgumentNullException for null; to clear the field, assign
            // ByteString.Empty.
            set => recordUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }

        public string UserName
        {
            get => userName_;
            set => userName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }

        public bool CanEdit
        {
            get => canEdit_;
            set => canEdit_ = value;
        }

        public bool CanReshare
        {
            get => canReshare_;
            set => canReshare_ = value;
        }

        public int ShareFrom
        {
            get => shareFrom_;
            set => shareFrom_ = value;
        }

        public override bool Equals(object other)
        {
            return Equals(other as SharedRecordEvent);
        }

        /// <summary>
        /// ByteString equality compares contents, not references, so two separately parsed messages
        /// with the same bytes are equal.
        /// </summary>
        public bool Equals(SharedRecordEvent other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (RecordUid != other.RecordUid) return false;
            if (UserName != other.UserName) return false;
            if (CanEdit != other.CanEdit) return false;
            if (CanReshare != other.CanReshare) return false;
            if (ShareFrom != other.ShareFrom) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// Only non-default fields are mixed in, matching what gets serialized, so messages that
        /// are equal under Equals get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 1;
            if (RecordUid.Length != 0) hash ^= RecordUid.GetHashCode();
            if (UserName.Length != 0) hash ^= UserName.GetHashCode();
            if (CanEdit) hash ^= CanEdit.GetHashCode();
            if (CanReshare) hash ^= CanReshare.GetHashCode();
            if (ShareFrom != 0) hash ^= ShareFrom.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// Fields are written in field-number order and defaults are skipped. Example: UserName "a"
        /// and CanEdit true give tag 18, length 1, 'a', then tag 24 and 1. Any change here must be
        /// matched in CalculateSize.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            if (RecordUid.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteBytes(RecordUid);
            }
            if (UserName.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(UserName);
            }
            if (CanEdit)
            {
                output.WriteRawTag(24);
                output.WriteBool(CanEdit);
            }
            if (CanReshare)
            {
                output.WriteRawTag(32);
                output.WriteBool(CanReshare);
            }
            if (ShareFrom != 0)
            {
                output.WriteRawTag(40);
                output.WriteInt32(ShareFrom);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        /// <summary>
        /// Every tag costs one byte because all field numbers are below 16. A bool payload is
        /// always one byte when written, since only true is written.
        /// </summary>
        public int CalculateSize()
        {
            var size = 0;
            if (RecordUid.Length != 0) size += 1 + pb::CodedOutputStream.ComputeBytesSize(RecordUid);
            if (UserName.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(UserName);
            if (CanEdit) size += 1 + 1;
            if (CanReshare) size += 1 + 1;
            // A varint int32 takes one to five bytes for non-negative values. Example: ShareFrom
            // 300 needs 2 bytes, plus 1 for the tag, so 3. A negative value is sign-extended to 10
            // bytes.
            if (ShareFrom != 0) size += 1 + pb::CodedOutputStream.ComputeInt32Size(ShareFrom);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        /// <summary>
        /// A null argument is ignored. Only non-default values in other overwrite this message, so
        /// a false CanEdit in other never clears a true one here.
        /// </summary>
        public void MergeFrom(SharedRecordEvent other)
        {
            if (other == null) return;
            if (other.RecordUid.Length != 0) RecordUid = other.RecordUid;
            if (other.UserName.Length != 0) UserName = other.UserName;
            if (other.CanEdit) CanEdit = other.CanEdit;
            if (other.CanReshare) CanReshare = other.CanReshare;
            if (other.ShareFrom != 0) ShareFrom = other.ShareFrom;
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// ReadTag returns 0 at the end of the input or of the current length limit, which stops
        /// the loop. If a field repeats, the last value read wins.
        /// </summary>
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 marks the end of a group. Returning here leaves that tag for the
                // enclosing parser when this message is read as a group.
                if ((tag & 7) == 4) return;
                switch (tag)
                {
                    case 10:
                        RecordUid = input.ReadBytes();
                        break;
                    case 18:
                        UserName = input.ReadString();
                        break;
                    case 24:
                        CanEdit = input.ReadBool();
                        break;
                    case 32:
                        CanReshare = input.ReadBool();
                        break;
                    case 40:
                        ShareFrom = input.ReadInt32();
                        break;
                    default:
                        // The field is read according to its wire type and stored, so fields this
                        // code does not define survive a parse-and-write round trip.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Request to restrict visibility for a node.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class SetRestrictVisibilityRequest : pb::IMessage<SetRestrictVisibilityRequest>, IEquatable<SetRestrictVisibilityRequest>, pb::IDeepCloneable<SetRestrictVisibilityRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// One shared parser; it builds a new instance for each parse, as in SharedRecordEvent.
        /// </summary>
        private static readonly pb::MessageParser<SetRestrictVisibilityRequest> _parser = new pb::MessageParser<SetRestrictVisibilityRequest>(() => new SetRestrictVisibilityRequest());
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// NodeId's tag is (1 &lt;&lt; 3) | 0 = 8, a varint.
        /// </summary>
        public const int NodeIdFieldNumber = 1;
        private long nodeId_;

        public static pb::MessageParser<SetRestrictVisibilityRequest> Parser => _parser;

        /// <summary>
        /// Index 2 is this message's position in the file descriptor's message list and must stay
        /// in step with it.
        /// </summary>
        public static pbr::MessageDescriptor Descriptor => EnterpriseReflection.Descriptor.MessageTypes[2];

        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        public SetRestrictVisibilityRequest()
        {
        }

        public SetRestrictVisibilityRequest(SetRestrictVisibilityRequest other) : this()
        {
            // A long is copied by value, and the unknown fields are cloned, so the copy shares
            // nothing that can be changed.
            nodeId_ = other.nodeId_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public SetRestrictVisibilityRequest Clone()
        {
            return new SetRestrictVisibilityRequest(this);
        }

        public long NodeId
        {
            get => nodeId_;
            set => nodeId_ = value;
        }

        public override bool Equals(object other)
        {
            return Equals(other as SetRestrictVisibilityRequest);
        }

        public bool Equals(SetRestrictVisibilityRequest other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (NodeId != other.NodeId) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            var hash = 1;
            // A zero NodeId adds nothing, just as it is left out when written.
            if (NodeId != 0L) hash ^= NodeId.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // A zero NodeId produces no bytes at all, so an empty request serializes to zero
            // length.
            if (NodeId != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(NodeId);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            var size = 0;
            // A varint int64 takes one to ten bytes. Example: NodeId 1 gives 1 byte plus the tag,
            // so 2. A negative value always takes 10 bytes.
            if (NodeId != 0L) size += 1 + pb::CodedOutputStream.ComputeInt64Size(NodeId);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        public void MergeFrom(SetRestrictVisibilityRequest other)
        {
            if (other == null) return;
            // A zero NodeId in other leaves the current value in place.
            if (other.NodeId != 0L) NodeId = other.NodeId;
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4) return;
                // Only tag 8 (field 1, varint) is handled. Field 1 arriving with any other wire
                // type is treated as unknown.
                if (tag == 8)
                {
                    NodeId = input.ReadInt64();
                }
                else
                {
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                }
            }
        }
    }
}
