/*
 * Represents a Protocol Buffers message with three byte-string fields. Parsing through Parser or
 * MergeFrom(CodedInputStream) reaches InternalMergeFrom, which dispatches on each tag and keeps
 * unrecognised fields in _unknownFields. Serialisation through WriteTo reaches InternalWriteTo,
 * and CalculateSize must match it field by field. AllowedSettings treats an empty value as absent,
 * while IdpConfigUid and AdminUid track presence through a null backing field, so an explicitly
 * set empty value is still written. Equality, hashing, cloning and merging follow these presence
 * rules.
 */
namespace Router
{
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class PAMNetworkSettings : Google.Protobuf.IMessage<PAMNetworkSettings>, System.IEquatable<PAMNetworkSettings>, Google.Protobuf.IDeepCloneable<PAMNetworkSettings>, Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Each parse starts from an instance made by the parameterless constructor and merges
        /// input into it.
        /// </summary>
        private static readonly Google.Protobuf.MessageParser<PAMNetworkSettings> _parser =
            new Google.Protobuf.MessageParser<PAMNetworkSettings>(() => new PAMNetworkSettings());

        /// <summary>
        /// Returned by the getters while the backing field is null, so callers never receive null.
        /// </summary>
        private static readonly Google.Protobuf.ByteString IdpConfigUidDefaultValue = Google.Protobuf.ByteString.Empty;
        private static readonly Google.Protobuf.ByteString AdminUidDefaultValue = Google.Protobuf.ByteString.Empty;

        /// <summary>
        /// Holds fields whose tags InternalMergeFrom does not handle. It stays null until one is
        /// read or merged, and its contents are written back on serialisation.
        /// </summary>
        private Google.Protobuf.UnknownFieldSet _unknownFields;

        public const int AllowedSettingsFieldNumber = 1;
        /// <summary>
        /// Starts empty rather than null, and an empty value counts as absent when writing, hashing
        /// and merging.
        /// </summary>
        private Google.Protobuf.ByteString allowedSettings_ = Google.Protobuf.ByteString.Empty;

        public const int IdpConfigUidFieldNumber = 2;
        /// <summary>
        /// Null means not present, which is what HasIdpConfigUid reports and what ClearIdpConfigUid
        /// restores.
        /// </summary>
        private Google.Protobuf.ByteString idpConfigUid_;

        public const int AdminUidFieldNumber = 3;
        private Google.Protobuf.ByteString adminUid_;

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<PAMNetworkSettings> Parser
        {
            get { return _parser; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            // Index 0 of the message types declared in RouterReflection.Descriptor.
            get { return RouterReflection.Descriptor.MessageTypes[0]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PAMNetworkSettings()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PAMNetworkSettings(PAMNetworkSettings other) : this()
        {
            // ByteString is immutable, so sharing the instances is enough, while the unknown field
            // set is cloned so the copies do not share it.
            allowedSettings_ = other.allowedSettings_;
            idpConfigUid_ = other.idpConfigUid_;
            adminUid_ = other.adminUid_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PAMNetworkSettings Clone()
        {
            return new PAMNetworkSettings(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public Google.Protobuf.ByteString AllowedSettings
        {
            get { return allowedSettings_; }
            // CheckNotNull throws on null, so reset this field by assigning ByteString.Empty.
            set { allowedSettings_ = Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public Google.Protobuf.ByteString IdpConfigUid
        {
            // Both an unset field and one set to empty return an empty value here, so use
            // HasIdpConfigUid to tell them apart.
            get { return idpConfigUid_ ?? IdpConfigUidDefaultValue; }
            set { idpConfigUid_ = Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool HasIdpConfigUid
        {
            get { return idpConfigUid_ != null; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void ClearIdpConfigUid()
        {
            // After clearing, the getter returns empty and the field is skipped on write.
            idpConfigUid_ = null;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public Google.Protobuf.ByteString AdminUid
        {
            get { return adminUid_ ?? AdminUidDefaultValue; }
            set { adminUid_ = Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool HasAdminUid
        {
            get { return adminUid_ != null; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void ClearAdminUid()
        {
            adminUid_ = null;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as PAMNetworkSettings);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(PAMNetworkSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // ByteString compares by content. Because the getters substitute the empty default, an
            // unset uid and one set to empty compare equal here.
            if (AllowedSettings != other.AllowedSettings) return false;
            if (IdpConfigUid != other.IdpConfigUid) return false;
            if (AdminUid != other.AdminUid) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            // Starts from 1 and XORs in only the fields that would be written, plus any unknown
            // fields.
            if (AllowedSettings.Length != 0) hash ^= AllowedSettings.GetHashCode();
            if (HasIdpConfigUid) hash ^= IdpConfigUid.GetHashCode();
            if (HasAdminUid) hash ^= AdminUid.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            // WriteRawMessage routes into InternalWriteTo through the IBufferMessage interface.
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output)
        {
            if (AllowedSettings.Length != 0)
            {
                // Tag 10 is field 1 shifted left by three bits, combined with wire type 2
                // (length-delimited). WriteBytes then emits a varint length followed by the
                // payload.
                output.WriteRawTag(10);
                output.WriteBytes(AllowedSettings);
            }
            // Written even when the value is empty, as long as it was set.
            if (HasIdpConfigUid)
            {
                output.WriteRawTag(18);
                output.WriteBytes(IdpConfigUid);
            }
            if (HasAdminUid)
            {
                output.WriteRawTag(26);
                output.WriteBytes(AdminUid);
            }
            if (_unknownFields != null)
            {
                // Unknown fields are appended after the known fields.
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (AllowedSettings.Length != 0)
            {
                // Each of these tags fits in one byte. ComputeBytesSize adds the varint length and
                // the payload, so a 3-byte value costs 1 + 1 + 3 = 5 bytes.
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeBytesSize(AllowedSettings);
            }
            if (HasIdpConfigUid)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeBytesSize(IdpConfigUid);
            }
            if (HasAdminUid)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeBytesSize(AdminUid);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(PAMNetworkSettings other)
        {
            // Merging from null leaves this instance unchanged.
            if (other == null)
            {
                return;
            }
            // An empty AllowedSettings in other does not overwrite this one. Present uids
            // overwrite even when they are empty.
            if (other.AllowedSettings.Length != 0)
            {
                AllowedSettings = other.AllowedSettings;
            }
            if (other.HasIdpConfigUid)
            {
                IdpConfigUid = other.IdpConfigUid;
            }
            if (other.HasAdminUid)
            {
                AdminUid = other.AdminUid;
            }
            // Combines both unknown field sets and may return a new set when this one was null.
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            // ReadRawMessage drives InternalMergeFrom over the stream.
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input)
        {
            uint tag;
            // ReadTag yields 0 at the end of input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 is an end-group marker, so parsing stops here and the enclosing
                // reader handles it.
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        // Unrecognised tags are kept rather than dropped, so they survive a read
                        // and write round trip.
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        // A repeated occurrence of the same tag replaces the earlier value, so the
                        // last one wins.
                        AllowedSettings = input.ReadBytes();
                        break;
                    case 18:
                        IdpConfigUid = input.ReadBytes();
                        break;
                    case 26:
                        AdminUid = input.ReadBytes();
                        break;
                }
            }
        }
    }
}
