using System;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Records;

namespace Vault
{
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class SharedFolderFolder : IMessage<SharedFolderFolder>, IEquatable<SharedFolderFolder>, IDeepCloneable<SharedFolderFolder>, IBufferMessage
    {
        private static readonly MessageParser<SharedFolderFolder> _parser = new MessageParser<SharedFolderFolder>(() => new SharedFolderFolder());
        private UnknownFieldSet _unknownFields;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<SharedFolderFolder> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return SyncDownReflection.Descriptor.MessageTypes[8]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderFolder()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderFolder(SharedFolderFolder other) : this()
        {
            sharedFolderUid_ = other.sharedFolderUid_;
            folderUid_ = other.folderUid_;
            parentUid_ = other.parentUid_;
            sharedFolderFolderKey_ = other.sharedFolderFolderKey_;
            keyType_ = other.keyType_;
            revision_ = other.revision_;
            data_ = other.data_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderFolder Clone()
        {
            return new SharedFolderFolder(this);
        }

        public const int SharedFolderUidFieldNumber = 1;
        private ByteString sharedFolderUid_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString SharedFolderUid
        {
            get { return sharedFolderUid_; }
            set { sharedFolderUid_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int FolderUidFieldNumber = 2;
        private ByteString folderUid_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString FolderUid
        {
            get { return folderUid_; }
            set { folderUid_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int ParentUidFieldNumber = 3;
        private ByteString parentUid_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString ParentUid
        {
            get { return parentUid_; }
            set { parentUid_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int SharedFolderFolderKeyFieldNumber = 4;
        private ByteString sharedFolderFolderKey_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString SharedFolderFolderKey
        {
            get { return sharedFolderFolderKey_; }
            set { sharedFolderFolderKey_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int KeyTypeFieldNumber = 5;
        private RecordKeyType keyType_;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RecordKeyType KeyType
        {
            get { return keyType_; }
            set { keyType_ = value; }
        }

        public const int RevisionFieldNumber = 6;
        private long revision_;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long Revision
        {
            get { return revision_; }
            set { revision_ = value; }
        }

        public const int DataFieldNumber = 7;
        private ByteString data_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString Data
        {
            get { return data_; }
            set { data_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as SharedFolderFolder);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(SharedFolderFolder other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (SharedFolderUid != other.SharedFolderUid) return false;
            if (FolderUid != other.FolderUid) return false;
            if (ParentUid != other.ParentUid) return false;
            if (SharedFolderFolderKey != other.SharedFolderFolderKey) return false;
            if (KeyType != other.KeyType) return false;
            if (Revision != other.Revision) return false;
            if (Data != other.Data) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (SharedFolderUid.Length != 0) hash ^= SharedFolderUid.GetHashCode();
            if (FolderUid.Length != 0) hash ^= FolderUid.GetHashCode();
            if (ParentUid.Length != 0) hash ^= ParentUid.GetHashCode();
            if (SharedFolderFolderKey.Length != 0) hash ^= SharedFolderFolderKey.GetHashCode();
            if (KeyType != default(RecordKeyType)) hash ^= KeyType.GetHashCode();
            if (Revision != 0L) hash ^= Revision.GetHashCode();
            if (Data.Length != 0) hash ^= Data.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (SharedFolderUid.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteBytes(SharedFolderUid);
            }
            if (FolderUid.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteBytes(FolderUid);
            }
            if (ParentUid.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteBytes(ParentUid);
            }
            if (SharedFolderFolderKey.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteBytes(SharedFolderFolderKey);
            }
            if (KeyType != default(RecordKeyType))
            {
                output.WriteRawTag(40);
                output.WriteEnum((int) KeyType);
            }
            if (Revision != 0L)
            {
                output.WriteRawTag(48);
                output.WriteInt64(Revision);
            }
            if (Data.Length != 0)
            {
                output.WriteRawTag(58);
                output.WriteBytes(Data);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (SharedFolderUid.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(SharedFolderUid);
            }
            if (FolderUid.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(FolderUid);
            }
            if (ParentUid.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(ParentUid);
            }
            if (SharedFolderFolderKey.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(SharedFolderFolderKey);
            }
            if (KeyType != default(RecordKeyType))
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int) KeyType);
            }
            if (Revision != 0L)
            {
                size += 1 + CodedOutputStream.ComputeInt64Size(Revision);
            }
            if (Data.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(Data);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(SharedFolderFolder other)
        {
            if (other == null)
            {
                return;
            }
            if (other.SharedFolderUid.Length != 0)
            {
                SharedFolderUid = other.SharedFolderUid;
            }
            if (other.FolderUid.Length != 0)
            {
                FolderUid = other.FolderUid;
            }
            if (other.ParentUid.Length != 0)
            {
                ParentUid = other.ParentUid;
            }
            if (other.SharedFolderFolderKey.Length != 0)
            {
                SharedFolderFolderKey = other.SharedFolderFolderKey;
            }
            if (other.KeyType != default(RecordKeyType))
            {
                KeyType = other.KeyType;
            }
            if (other.Revision != 0L)
            {
                Revision = other.Revision;
            }
            if (other.Data.Length != 0)
            {
                Data = other.Data;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        SharedFolderUid = input.ReadBytes();
                        break;
                    case 18:
                        FolderUid = input.ReadBytes();
                        break;
                    case 26:
                        ParentUid = input.ReadBytes();
                        break;
                    case 34:
                        SharedFolderFolderKey = input.ReadBytes();
                        break;
                    case 40:
                        KeyType = (RecordKeyType) input.ReadEnum();
                        break;
                    case 48:
                        Revision = input.ReadInt64();
                        break;
                    case 58:
                        Data = input.ReadBytes();
                        break;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class SharedFolderKey : IMessage<SharedFolderKey>, IEquatable<SharedFolderKey>, IDeepCloneable<SharedFolderKey>, IBufferMessage
    {
        private static readonly MessageParser<SharedFolderKey> _parser = new MessageParser<SharedFolderKey>(() => new SharedFolderKey());
        private UnknownFieldSet _unknownFields;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<SharedFolderKey> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return SyncDownReflection.Descriptor.MessageTypes[9]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderKey()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderKey(SharedFolderKey other) : this()
        {
            sharedFolderUid_ = other.sharedFolderUid_;
            sharedFolderKey_ = other.sharedFolderKey_;
            keyType_ = other.keyType_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public SharedFolderKey Clone()
        {
            return new SharedFolderKey(this);
        }

        public const int SharedFolderUidFieldNumber = 1;
        private ByteString sharedFolderUid_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString SharedFolderUid
        {
            get { return sharedFolderUid_; }
            set { sharedFolderUid_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int SharedFolderKey_FieldNumber = 2;
        private ByteString sharedFolderKey_ = ByteString.Empty;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ByteString SharedFolderKey_
        {
            get { return sharedFolderKey_; }
            set { sharedFolderKey_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int KeyTypeFieldNumber = 3;
        private RecordKeyType keyType_;
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RecordKeyType KeyType
        {
            get { return keyType_; }
            set { keyType_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as SharedFolderKey);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(SharedFolderKey other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (SharedFolderUid != other.SharedFolderUid) return false;
            if (SharedFolderKey_ != other.SharedFolderKey_) return false;
            if (KeyType != other.KeyType) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (SharedFolderUid.Length != 0) hash ^= SharedFolderUid.GetHashCode();
            if (SharedFolderKey_.Length != 0) hash ^= SharedFolderKey_.GetHashCode();
            if (KeyType != default(RecordKeyType)) hash ^= KeyType.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (SharedFolderUid.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteBytes(SharedFolderUid);
            }
            if (SharedFolderKey_.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteBytes(SharedFolderKey_);
            }
            if (KeyType != default(RecordKeyType))
            {
                output.WriteRawTag(24);
                output.WriteEnum((int) KeyType);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (SharedFolderUid.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(SharedFolderUid);
            }
            if (SharedFolderKey_.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(SharedFolderKey_);
            }
            if (KeyType != default(RecordKeyType))
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int) KeyType);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(SharedFolderKey other)
        {
            if (other == null)
            {
                return;
            }
            if (other.SharedFolderUid.Length != 0)
            {
                SharedFolderUid = other.SharedFolderUid;
            }
            if (other.SharedFolderKey_.Length != 0)
            {
                SharedFolderKey_ = other.SharedFolderKey_;
            }
            if (other.KeyType != default(RecordKeyType))
            {
                KeyType = other.KeyType;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        SharedFolderUid = input.ReadBytes();
                        break;
                    case 18:
                        SharedFolderKey_ = input.ReadBytes();
                        break;
                    case 24:
                        KeyType = (RecordKeyType) input.ReadEnum();
                        break;
                }
            }
        }
    }
}
