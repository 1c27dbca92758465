/*
 * Defines a protobuf message with eight scalar fields: five byte strings (deploymentUid, aesKey,
 * ecPublicKey, encryptedData, agentData), a bool (disabled) and two 64-bit integers (created,
 * modified). A field at its default value (empty bytes, false or 0) is not written and is left out
 * of CalculateSize. Such a field is also skipped in the hash and not copied by MergeFrom. Writing
 * and reading go through the stream classes, which call back InternalWriteTo and
 * InternalMergeFrom. Fields that parsing does not recognise are kept in _unknownFields and written
 * after the known ones.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
#pragma warning restore 0618, 0644, 1573
namespace PEDM {

    #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class DeploymentNode : pb::IMessage<DeploymentNode>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory gives each parse a fresh instance with every field at its default.
    /// </summary>
    private static readonly pb::MessageParser<DeploymentNode> _parser = new pb::MessageParser<DeploymentNode>(() => new DeploymentNode());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<DeploymentNode> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type in PedmReflection's file descriptor, so it must
      // match the message order of that file.
      get { return global::PEDM.PedmReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentNode() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentNode(DeploymentNode other) : this() {
      // Plain assignment is enough here, because the byte-string fields hold immutable ByteString
      // values and the others are value types, so neither side can change what the other sees.
      deploymentUid_ = other.deploymentUid_;
      disabled_ = other.disabled_;
      aesKey_ = other.aesKey_;
      ecPublicKey_ = other.ecPublicKey_;
      encryptedData_ = other.encryptedData_;
      agentData_ = other.agentData_;
      created_ = other.created_;
      modified_ = other.modified_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public DeploymentNode Clone() {
      return new DeploymentNode(this);
    }

    /// <summary>Field number for the "deploymentUid" field.</summary>
    public const int DeploymentUidFieldNumber = 1;
    /// <summary>
    /// Starts as ByteString.Empty and never becomes null, so the Length checks elsewhere need no
    /// null test.
    /// </summary>
    private pb::ByteString deploymentUid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString DeploymentUid {
      get { return deploymentUid_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the field non-null; to
        // clear the field, assign ByteString.Empty.
        deploymentUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "disabled" field.</summary>
    public const int DisabledFieldNumber = 2;
    /// <summary>
    /// False is the default and is left off the wire, so a message sent with disabled false reads
    /// back the same as one that never set it.
    /// </summary>
    private bool disabled_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Disabled {
      get { return disabled_; }
      set {
        disabled_ = value;
      }
    }

    /// <summary>Field number for the "aesKey" field.</summary>
    public const int AesKeyFieldNumber = 3;
    private pb::ByteString aesKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString AesKey {
      get { return aesKey_; }
      set {
        aesKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ecPublicKey" field.</summary>
    public const int EcPublicKeyFieldNumber = 4;
    private pb::ByteString ecPublicKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EcPublicKey {
      get { return ecPublicKey_; }
      set {
        ecPublicKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "encryptedData" field.</summary>
    public const int EncryptedDataFieldNumber = 5;
    private pb::ByteString encryptedData_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncryptedData {
      get { return encryptedData_; }
      set {
        encryptedData_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "agentData" field.</summary>
    public const int AgentDataFieldNumber = 6;
    private pb::ByteString agentData_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString AgentData {
      get { return agentData_; }
      set {
        agentData_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "created" field.</summary>
    public const int CreatedFieldNumber = 7;
    /// <summary>
    /// Written as a plain int64 varint with no zigzag encoding, so any negative value takes 10
    /// bytes on the wire.
    /// </summary>
    private long created_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Created {
      get { return created_; }
      set {
        created_ = value;
      }
    }

    /// <summary>Field number for the "modified" field.</summary>
    public const int ModifiedFieldNumber = 8;
    private long modified_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Modified {
      get { return modified_; }
      set {
        modified_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DeploymentNode);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(DeploymentNode other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString inequality compares contents, so two separately read values holding the same
      // bytes count as equal.
      if (DeploymentUid != other.DeploymentUid) return false;
      if (Disabled != other.Disabled) return false;
      if (AesKey != other.AesKey) return false;
      if (EcPublicKey != other.EcPublicKey) return false;
      if (EncryptedData != other.EncryptedData) return false;
      if (AgentData != other.AgentData) return false;
      if (Created != other.Created) return false;
      if (Modified != other.Modified) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Default fields are skipped here, and Equals treats two defaults as equal, so equal
      // messages still give equal hashes.
      if (DeploymentUid.Length != 0) hash ^= DeploymentUid.GetHashCode();
      if (Disabled != false) hash ^= Disabled.GetHashCode();
      if (AesKey.Length != 0) hash ^= AesKey.GetHashCode();
      if (EcPublicKey.Length != 0) hash ^= EcPublicKey.GetHashCode();
      if (EncryptedData.Length != 0) hash ^= EncryptedData.GetHashCode();
      if (AgentData.Length != 0) hash ^= AgentData.GetHashCode();
      if (Created != 0L) hash ^= Created.GetHashCode();
      if (Modified != 0L) hash ^= Modified.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in field-number order, and each tag byte is (field number << 3) | wire
      // type, so 10 is field 1 as length-delimited bytes.
      if (DeploymentUid.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(DeploymentUid);
      }
      if (Disabled != false) {
        // 16 is (2 << 3) | 0, field 2 as a varint, and a true bool is the single byte 1.
        output.WriteRawTag(16);
        output.WriteBool(Disabled);
      }
      if (AesKey.Length != 0) {
        // Tags 26, 34, 42 and 50 are fields 3 to 6, each length-delimited.
        output.WriteRawTag(26);
        output.WriteBytes(AesKey);
      }
      if (EcPublicKey.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(EcPublicKey);
      }
      if (EncryptedData.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(EncryptedData);
      }
      if (AgentData.Length != 0) {
        output.WriteRawTag(50);
        output.WriteBytes(AgentData);
      }
      if (Created != 0L) {
        // Tags 56 and 64 are fields 7 and 8 as varints.
        output.WriteRawTag(56);
        output.WriteInt64(Created);
      }
      if (Modified != 0L) {
        output.WriteRawTag(64);
        output.WriteInt64(Modified);
      }
      // Unknown fields go last, after every known field.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (DeploymentUid.Length != 0) {
        // The cost is one tag byte plus ComputeBytesSize, which covers the length prefix and the
        // bytes, so a 16-byte value costs 1 + (1 + 16) = 18. The single tag byte holds only while
        // field numbers stay at 15 or below.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DeploymentUid);
      }
      if (Disabled != false) {
        // One tag byte plus one byte for the value true.
        size += 1 + 1;
      }
      if (AesKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AesKey);
      }
      if (EcPublicKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EcPublicKey);
      }
      if (EncryptedData.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedData);
      }
      if (AgentData.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AgentData);
      }
      if (Created != 0L) {
        // Varint length depends on magnitude: Created = 300 needs 2 bytes, giving 3 in total,
        // while any negative value needs 10, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Created);
      }
      if (Modified != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Modified);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(DeploymentNode other) {
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge cannot reset a field. Empty bytes, false or
      // 0 in the source leave the current value in place, and Disabled can be turned on by a merge
      // but never back off.
      if (other.DeploymentUid.Length != 0) {
        DeploymentUid = other.DeploymentUid;
      }
      if (other.Disabled != false) {
        Disabled = other.Disabled;
      }
      if (other.AesKey.Length != 0) {
        AesKey = other.AesKey;
      }
      if (other.EcPublicKey.Length != 0) {
        EcPublicKey = other.EcPublicKey;
      }
      if (other.EncryptedData.Length != 0) {
        EncryptedData = other.EncryptedData;
      }
      if (other.AgentData.Length != 0) {
        AgentData = other.AgentData;
      }
      if (other.Created != 0L) {
        Created = other.Created;
      }
      if (other.Modified != 0L) {
        Modified = other.Modified;
      }
      // Unknown fields from both messages are combined instead of one set replacing the other.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; a field that appears twice in
      // the input is overwritten, so the last occurrence wins.
      while ((tag = input.ReadTag()) != 0) {
        // A wire type of 4 in the low three bits marks a group end, which hands the rest of the
        // input back to the enclosing reader.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
            default:
              // Unlisted tags are stored as unknown fields and survive a later write, and that
              // includes a known field number sent with a different wire type.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 10: {
              // Going through the property setter applies the same non-null rule to parsed values
              // as to assigned ones.
              DeploymentUid = input.ReadBytes();
              break;
            }
            case 16: {
              // ReadBool treats any nonzero varint as true.
              Disabled = input.ReadBool();
              break;
            }
            case 26: {
              AesKey = input.ReadBytes();
              break;
            }
            case 34: {
              EcPublicKey = input.ReadBytes();
              break;
            }
            case 42: {
              EncryptedData = input.ReadBytes();
              break;
            }
            case 50: {
              AgentData = input.ReadBytes();
              break;
            }
            case 56: {
              // Read as a plain int64 varint, matching WriteInt64 on the write side.
              Created = input.ReadInt64();
              break;
            }
            case 64: {
              Modified = input.ReadInt64();
              break;
            }
          }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
