/*
 * Holds a sync configuration as a Protocol Buffers message: a network id, two flags, a list of
 * PAMUniversalSyncFolder messages and two optional byte strings. It implements binary encoding,
 * cloning, merging and equality. The flags track presence in the _hasBits0 bit mask, and the
 * optional byte strings track it by being null, so an explicit false or empty value is still
 * written. NetworkUid has no presence and is written only when non-empty. Writing runs WriteTo
 * into InternalWriteTo in field-number order, and CalculateSize applies the same conditions.
 * Parsing runs MergeFrom(CodedInputStream) into InternalMergeFrom and keeps unrecognised tags in
 * _unknownFields.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace PAM;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class PAMUniversalSyncConfig : IMessage<PAMUniversalSyncConfig>, IEquatable<PAMUniversalSyncConfig>, IDeepCloneable<PAMUniversalSyncConfig>, IBufferMessage
{
    public const int NetworkUidFieldNumber = 1;
    public const int EnabledFieldNumber = 2;
    public const int DryRunEnabledFieldNumber = 3;
    public const int FoldersFieldNumber = 4;
    public const int SyncIdentityFieldNumber = 5;
    public const int VaultNameFieldNumber = 6;

    private static readonly MessageParser<PAMUniversalSyncConfig> _parser =
        new MessageParser<PAMUniversalSyncConfig>(() => new PAMUniversalSyncConfig());

    private static readonly bool EnabledDefaultValue = false;
    private static readonly bool DryRunEnabledDefaultValue = false;

    /// <summary>
    /// 34 is the tag of field 4 with wire type 2 (length-delimited); the codec writes and reads
    /// each folder as an embedded message under that tag.
    /// </summary>
    private static readonly FieldCodec<PAMUniversalSyncFolder> _repeated_folders_codec =
        FieldCodec.ForMessage(34u, PAMUniversalSyncFolder.Parser);

    private static readonly ByteString SyncIdentityDefaultValue = ByteString.Empty;
    private static readonly ByteString VaultNameDefaultValue = ByteString.Empty;

    private UnknownFieldSet? _unknownFields;
    /// <summary>
    /// Bit 1 records that Enabled was set and bit 2 that DryRunEnabled was set; while a bit is
    /// clear, the matching getter returns its default.
    /// </summary>
    private int _hasBits0;
    private ByteString networkUid_ = ByteString.Empty;
    private bool enabled_;
    private bool dryRunEnabled_;
    private readonly RepeatedField<PAMUniversalSyncFolder> folders_ = new RepeatedField<PAMUniversalSyncFolder>();
    /// <summary>
    /// For this field and vaultName_ alike, null means unset: the getter then returns
    /// ByteString.Empty and the Has property is false.
    /// </summary>
    private ByteString? syncIdentity_;
    private ByteString? vaultName_;

    public PAMUniversalSyncConfig()
    {
    }

    public PAMUniversalSyncConfig(PAMUniversalSyncConfig other) : this()
    {
        _hasBits0 = other._hasBits0;
        networkUid_ = other.networkUid_;
        enabled_ = other.enabled_;
        dryRunEnabled_ = other.dryRunEnabled_;
        // RepeatedField.Clone deep-clones the folder messages. The ByteString fields are
        // immutable, so copying their references is enough.
        folders_ = other.folders_.Clone();
        syncIdentity_ = other.syncIdentity_;
        vaultName_ = other.vaultName_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public static MessageParser<PAMUniversalSyncConfig> Parser => _parser;

    public static MessageDescriptor Descriptor => PamReflection.Descriptor.MessageTypes[33];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public ByteString NetworkUid
    {
        get => networkUid_;
        // Null is rejected with ArgumentNullException. To clear the field, assign
        // ByteString.Empty, which the serializer then omits.
        set => networkUid_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public bool Enabled
    {
        get => (_hasBits0 & 1) != 0 ? enabled_ : EnabledDefaultValue;
        set
        {
            // Setting marks presence even for false, so Enabled = false is still written as tag 16
            // followed by a 0 byte.
            _hasBits0 |= 1;
            enabled_ = value;
        }
    }

    public bool HasEnabled => (_hasBits0 & 1) != 0;

    public void ClearEnabled()
    {
        // Only the presence bit is cleared; enabled_ keeps its old value, but the getter no longer
        // returns it.
        _hasBits0 &= ~1;
    }

    public bool DryRunEnabled
    {
        get => (_hasBits0 & 2) != 0 ? dryRunEnabled_ : DryRunEnabledDefaultValue;
        set
        {
            _hasBits0 |= 2;
            dryRunEnabled_ = value;
        }
    }

    public bool HasDryRunEnabled => (_hasBits0 & 2) != 0;

    public void ClearDryRunEnabled()
    {
        _hasBits0 &= ~2;
    }

    public RepeatedField<PAMUniversalSyncFolder> Folders => folders_;

    public ByteString SyncIdentity
    {
        get => syncIdentity_ ?? SyncIdentityDefaultValue;
        // Any non-null value, even ByteString.Empty, makes HasSyncIdentity true and is serialized.
        set => syncIdentity_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public bool HasSyncIdentity => syncIdentity_ != null;

    public void ClearSyncIdentity()
    {
        syncIdentity_ = null;
    }

    public ByteString VaultName
    {
        get => vaultName_ ?? VaultNameDefaultValue;
        set => vaultName_ = ProtoPreconditions.CheckNotNull(value, "value");
    }

    public bool HasVaultName => vaultName_ != null;

    public void ClearVaultName()
    {
        vaultName_ = null;
    }

    public PAMUniversalSyncConfig Clone()
    {
        return new PAMUniversalSyncConfig(this);
    }

    public override bool Equals(object? other)
    {
        return Equals(other as PAMUniversalSyncConfig);
    }

    public bool Equals(PAMUniversalSyncConfig? otherSyncConfig)
    {
        if (otherSyncConfig is null) return false;
        if (ReferenceEquals(otherSyncConfig, this)) return true;

        // Comparisons go through the getters, so an unset flag and one explicitly set to false
        // compare equal.
        if (NetworkUid != otherSyncConfig.NetworkUid) return false;
        if (Enabled != otherSyncConfig.Enabled) return false;
        if (DryRunEnabled != otherSyncConfig.DryRunEnabled) return false;
        // RepeatedField equality compares the folders element by element, in order.
        if (!folders_.Equals(otherSyncConfig.folders_)) return false;
        if (SyncIdentity != otherSyncConfig.SyncIdentity) return false;
        if (VaultName != otherSyncConfig.VaultName) return false;

        return Equals(_unknownFields, otherSyncConfig._unknownFields);
    }

    public override int GetHashCode()
    {
        var hash = 1;
        if (NetworkUid.Length != 0) hash ^= NetworkUid.GetHashCode();
        if (HasEnabled) hash ^= Enabled.GetHashCode();
        if (HasDryRunEnabled) hash ^= DryRunEnabled.GetHashCode();
        // The folder list contributes to the hash even when it is empty.
        hash ^= folders_.GetHashCode();
        if (HasSyncIdentity) hash ^= SyncIdentity.GetHashCode();
        if (HasVaultName) hash ^= VaultName.GetHashCode();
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
        if (NetworkUid.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteBytes(NetworkUid);
        }

        if (HasEnabled)
        {
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
        }

        if (HasDryRunEnabled)
        {
            output.WriteRawTag(24);
            output.WriteBool(DryRunEnabled);
        }

        // An empty list writes nothing; otherwise one tag-34 embedded message is written per
        // folder, at this point so the output stays in field-number order.
        folders_.WriteTo(ref output, _repeated_folders_codec);
        if (HasSyncIdentity)
        {
            output.WriteRawTag(42);
            output.WriteBytes(SyncIdentity);
        }

        if (HasVaultName)
        {
            output.WriteRawTag(50);
            output.WriteBytes(VaultName);
        }

        if (_unknownFields != null) _unknownFields.WriteTo(ref output);
    }

    public int CalculateSize()
    {
        var size = 0;
        if (NetworkUid.Length != 0) size += 1 + CodedOutputStream.ComputeBytesSize(NetworkUid);
        // A bool costs one tag byte plus one value byte.
        if (HasEnabled) size += 2;
        if (HasDryRunEnabled) size += 2;
        size += folders_.CalculateSize(_repeated_folders_codec);
        if (HasSyncIdentity) size += 1 + CodedOutputStream.ComputeBytesSize(SyncIdentity);
        // For example, VaultName set to ByteString.Empty adds 1 tag byte + 1 length byte + 0 data
        // bytes = 2 bytes.
        if (HasVaultName) size += 1 + CodedOutputStream.ComputeBytesSize(VaultName);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }

    public void MergeFrom(PAMUniversalSyncConfig? other)
    {
        if (other == null) return;
        // Only a non-empty NetworkUid from other replaces this one. The flags and byte strings
        // replace whenever other has them set, even to false or empty.
        if (other.NetworkUid.Length != 0) NetworkUid = other.NetworkUid;
        if (other.HasEnabled) Enabled = other.Enabled;
        if (other.HasDryRunEnabled) DryRunEnabled = other.DryRunEnabled;
        // Folders from other are appended after the existing ones rather than replacing them.
        folders_.Add(other.folders_);
        if (other.HasSyncIdentity) SyncIdentity = other.SyncIdentity;
        if (other.HasVaultName) VaultName = other.VaultName;
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint num;
        while ((num = input.ReadTag()) != 0U)
            if ((num & 7U) == 4U)
            {
                // Abort on any end group tag.
                return;
            }
            else
            {
                // The tags are split at 24 into two switches. A tag that matches no case in its
                // half falls through to the unknown-field store below.
                if (num <= 24U)
                {
                    switch (num)
                    {
                        case 10:
                            NetworkUid = input.ReadBytes();
                            continue;
                        case 16:
                            Enabled = input.ReadBool();
                            continue;
                        case 24:
                            DryRunEnabled = input.ReadBool();
                            continue;
                    }
                }
                else
                {
                    switch (num)
                    {
                        case 34:
                            // Each tag-34 occurrence adds folders to the list, so repeated
                            // occurrences accumulate.
                            folders_.AddEntriesFrom(ref input, _repeated_folders_codec);
                            continue;
                        case 42:
                            SyncIdentity = input.ReadBytes();
                            continue;
                        case 50:
                            VaultName = input.ReadBytes();
                            continue;
                    }
                }

                // Unmatched tags are preserved here and written back after the known fields. This
                // includes a known field number arriving with an unexpected wire type.
                _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            }
    }
}
