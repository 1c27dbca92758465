/*
 * Defines the two wire messages of an admin call that sets up an automator. The request carries an
 * id, a state, two encrypted enterprise private keys, an encrypted tree key and a list of skill
 * types; the response carries a success flag, a text message, the id, the state and the
 * automator's ECC public key. WriteTo and MergeFrom(CodedInputStream) pass through
 * Google.Protobuf's buffer path, which calls back into InternalWriteTo and InternalMergeFrom.
 * Fields holding their default value are skipped on write, on size and on merge, so CalculateSize
 * must match InternalWriteTo field for field.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Automator {
  #region Messages

  /// <summary>
  /// Request message. Its static Parser creates an empty instance through the parameterless
  /// constructor and then fills it through InternalMergeFrom.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class AdminSetupAutomatorRequest : pb::IMessage<AdminSetupAutomatorRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<AdminSetupAutomatorRequest> _parser = new pb::MessageParser<AdminSetupAutomatorRequest>(() => new AdminSetupAutomatorRequest());
    /// <summary>
    /// Stays null until a tag with no matching case is parsed. For that reason every use is either
    /// null-checked or goes through UnknownFieldSet's static helpers.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<AdminSetupAutomatorRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 is this message's position among the file's message types; reordering messages in
      // the schema shifts it.
      get { return global::Automator.AutomatorReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorRequest() {
    }

    /// <summary>
    /// ByteString and enum values are immutable, so sharing them between copies is harmless. The
    /// repeated skill list is cloned, so adding to the copy's SkillTypes leaves the source
    /// untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorRequest(AdminSetupAutomatorRequest other) : this() {
      automatorId_ = other.automatorId_;
      automatorState_ = other.automatorState_;
      encryptedEccEnterprisePrivateKey_ = other.encryptedEccEnterprisePrivateKey_;
      encryptedRsaEnterprisePrivateKey_ = other.encryptedRsaEnterprisePrivateKey_;
      skillTypes_ = other.skillTypes_.Clone();
      encryptedTreeKey_ = other.encryptedTreeKey_;
      // Unknown fields are cloned as well, so a copy re-emits the same unrecognized bytes as its
      // source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorRequest Clone() {
      return new AdminSetupAutomatorRequest(this);
    }

    /// <summary>Field number for the "automator_id" field.</summary>
    public const int AutomatorIdFieldNumber = 1;
    private long automatorId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long AutomatorId {
      get { return automatorId_; }
      set {
        automatorId_ = value;
      }
    }

    /// <summary>Field number for the "automator_state" field.</summary>
    public const int AutomatorStateFieldNumber = 2;
    /// <summary>
    /// Connecting is treated as the unset value. A request whose state is Connecting sends no bytes
    /// for field 2, and a reader that finds no field 2 gets Connecting back.
    /// </summary>
    private global::Automator.AutomatorState automatorState_ = global::Automator.AutomatorState.Connecting;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Automator.AutomatorState AutomatorState {
      get { return automatorState_; }
      set {
        automatorState_ = value;
      }
    }

    /// <summary>Field number for the "encrypted_ecc_enterprise_private_key" field.</summary>
    public const int EncryptedEccEnterprisePrivateKeyFieldNumber = 3;
    /// <summary>
    /// Starts as ByteString.Empty instead of null, so the Length checks elsewhere need no null
    /// guard. The setter keeps this true by throwing on null.
    /// </summary>
    private pb::ByteString encryptedEccEnterprisePrivateKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncryptedEccEnterprisePrivateKey {
      get { return encryptedEccEnterprisePrivateKey_; }
      set {
        encryptedEccEnterprisePrivateKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "encrypted_rsa_enterprise_private_key" field.</summary>
    public const int EncryptedRsaEnterprisePrivateKeyFieldNumber = 4;
    private pb::ByteString encryptedRsaEnterprisePrivateKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncryptedRsaEnterprisePrivateKey {
      get { return encryptedRsaEnterprisePrivateKey_; }
      set {
        encryptedRsaEnterprisePrivateKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "skill_types" field.</summary>
    public const int SkillTypesFieldNumber = 5;
    /// <summary>
    /// Codec tag 42 is field 5 with wire type 2 (5 &lt;&lt; 3 | 2 = 42). Skill types are therefore
    /// written packed: one tag, one byte length, then each enum value as a varint.
    /// </summary>
    private static readonly pb::FieldCodec<global::Automator.SkillType> _repeated_skillTypes_codec
        = pb::FieldCodec.ForEnum(42, x => (int) x, x => (global::Automator.SkillType) x);
    /// <summary>
    /// Has no setter. Callers change the list in place, and MergeFrom appends to it rather than
    /// replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::Automator.SkillType> skillTypes_ = new pbc::RepeatedField<global::Automator.SkillType>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Automator.SkillType> SkillTypes {
      get { return skillTypes_; }
    }

    /// <summary>Field number for the "encrypted_tree_key" field.</summary>
    public const int EncryptedTreeKeyFieldNumber = 6;
    /// <summary>
    /// Same empty-not-null rule as the two key fields: an empty tree key is never written and never
    /// overwrites a value in MergeFrom.
    /// </summary>
    private pb::ByteString encryptedTreeKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncryptedTreeKey {
      get { return encryptedTreeKey_; }
      set {
        encryptedTreeKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as AdminSetupAutomatorRequest);
    }

    /// <summary>
    /// ByteString fields are compared by content through its == operator, and the skill list by
    /// count, order and value. Unknown fields also take part, so two requests with the same known
    /// fields but different unrecognized data are unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(AdminSetupAutomatorRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AutomatorId != other.AutomatorId) return false;
      if (AutomatorState != other.AutomatorState) return false;
      if (EncryptedEccEnterprisePrivateKey != other.EncryptedEccEnterprisePrivateKey) return false;
      if (EncryptedRsaEnterprisePrivateKey != other.EncryptedRsaEnterprisePrivateKey) return false;
      if(!skillTypes_.Equals(other.skillTypes_)) return false;
      if (EncryptedTreeKey != other.EncryptedTreeKey) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields. A default field adds nothing, which keeps
      // the hash consistent with Equals.
      int hash = 1;
      if (AutomatorId != 0L) hash ^= AutomatorId.GetHashCode();
      if (AutomatorState != global::Automator.AutomatorState.Connecting) hash ^= AutomatorState.GetHashCode();
      if (EncryptedEccEnterprisePrivateKey.Length != 0) hash ^= EncryptedEccEnterprisePrivateKey.GetHashCode();
      if (EncryptedRsaEnterprisePrivateKey.Length != 0) hash ^= EncryptedRsaEnterprisePrivateKey.GetHashCode();
      // The skill list is always mixed in, even when empty.
      hash ^= skillTypes_.GetHashCode();
      if (EncryptedTreeKey.Length != 0) hash ^= EncryptedTreeKey.GetHashCode();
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
      // Hands off to the buffer writer, which ends up in InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Each raw tag is the field number shifted left three bits, OR'd with the wire type. 8 and 16
    /// are fields 1 and 2 as varints; 26, 34 and 50 are fields 3, 4 and 6 as length-delimited
    /// bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (AutomatorId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(AutomatorId);
      }
      if (AutomatorState != global::Automator.AutomatorState.Connecting) {
        output.WriteRawTag(16);
        output.WriteEnum((int) AutomatorState);
      }
      if (EncryptedEccEnterprisePrivateKey.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(EncryptedEccEnterprisePrivateKey);
      }
      if (EncryptedRsaEnterprisePrivateKey.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(EncryptedRsaEnterprisePrivateKey);
      }
      // Writes nothing when the list is empty. Otherwise it writes tag 42, the total byte length
      // of all values, then the values.
      skillTypes_.WriteTo(ref output, _repeated_skillTypes_codec);
      if (EncryptedTreeKey.Length != 0) {
        output.WriteRawTag(50);
        output.WriteBytes(EncryptedTreeKey);
      }
      // Unknown fields always go last, after every known field, whatever position they had in the
      // input.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each present field costs one tag byte plus its encoded value, because every field number
      // is below 16. For example, AutomatorId 300 costs 1 + 2 = 3 bytes, while any negative id
      // costs 1 + 10.
      int size = 0;
      if (AutomatorId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(AutomatorId);
      }
      if (AutomatorState != global::Automator.AutomatorState.Connecting) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AutomatorState);
      }
      if (EncryptedEccEnterprisePrivateKey.Length != 0) {
        // ComputeBytesSize includes the varint length prefix. A 32-byte key therefore costs 1 + 1
        // + 32 = 34 bytes.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedEccEnterprisePrivateKey);
      }
      if (EncryptedRsaEnterprisePrivateKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedRsaEnterprisePrivateKey);
      }
      // Counts the tag, the length prefix and every packed value, or 0 for an empty list, matching
      // the WriteTo call above.
      size += skillTypes_.CalculateSize(_repeated_skillTypes_codec);
      if (EncryptedTreeKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedTreeKey);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(AdminSetupAutomatorRequest other) {
      // A null source is ignored instead of throwing.
      if (other == null) {
        return;
      }
      // Scalars and bytes are copied only when the source holds a non-default value. Merging can
      // therefore never reset a field to 0, Connecting or empty.
      if (other.AutomatorId != 0L) {
        AutomatorId = other.AutomatorId;
      }
      if (other.AutomatorState != global::Automator.AutomatorState.Connecting) {
        AutomatorState = other.AutomatorState;
      }
      if (other.EncryptedEccEnterprisePrivateKey.Length != 0) {
        EncryptedEccEnterprisePrivateKey = other.EncryptedEccEnterprisePrivateKey;
      }
      if (other.EncryptedRsaEnterprisePrivateKey.Length != 0) {
        EncryptedRsaEnterprisePrivateKey = other.EncryptedRsaEnterprisePrivateKey;
      }
      // Appends rather than replaces. Merging the same request twice doubles the skill list.
      skillTypes_.Add(other.skillTypes_);
      if (other.EncryptedTreeKey.Length != 0) {
        EncryptedTreeKey = other.EncryptedTreeKey;
      }
      // Combines both sets of unrecognized fields and stays null when neither side has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the enclosing length-limited message,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits are the wire type, and 4 closes a group.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Covers unrecognized field numbers and known numbers arriving with an unexpected wire
            // type. Both are kept for re-emission instead of failing the parse.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // When a field appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            AutomatorId = input.ReadInt64();
            break;
          }
          case 16: {
            // The cast has no range check. A number outside the declared states is kept as it is
            // and written back unchanged.
            AutomatorState = (global::Automator.AutomatorState) input.ReadEnum();
            break;
          }
          case 26: {
            EncryptedEccEnterprisePrivateKey = input.ReadBytes();
            break;
          }
          case 34: {
            EncryptedRsaEnterprisePrivateKey = input.ReadBytes();
            break;
          }
          // 40 is field 5 as a single varint (5 << 3 | 0) and 42 is the packed form. Accepting
          // both lets either encoding be read.
          case 42:
          case 40: {
            // Adds to the existing entries, so several field-5 occurrences in one input accumulate
            // in order.
            skillTypes_.AddEntriesFrom(ref input, _repeated_skillTypes_codec);
            break;
          }
          case 50: {
            EncryptedTreeKey = input.ReadBytes();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Response message, with the same serialization pattern as the request. Field numbers here
  /// differ: automator id is 3 and state is 4.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class AdminSetupAutomatorResponse : pb::IMessage<AdminSetupAutomatorResponse>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<AdminSetupAutomatorResponse> _parser = new pb::MessageParser<AdminSetupAutomatorResponse>(() => new AdminSetupAutomatorResponse());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<AdminSetupAutomatorResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 is this message's position among the file's message types; reordering messages in
      // the schema shifts it.
      get { return global::Automator.AutomatorReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorResponse() {
    }

    /// <summary>
    /// Every field is a value type, a string or a ByteString, so a field-by-field copy is enough.
    /// Only the unknown fields are cloned.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorResponse(AdminSetupAutomatorResponse other) : this() {
      success_ = other.success_;
      message_ = other.message_;
      automatorId_ = other.automatorId_;
      automatorState_ = other.automatorState_;
      automatorEccPublicKey_ = other.automatorEccPublicKey_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AdminSetupAutomatorResponse Clone() {
      return new AdminSetupAutomatorResponse(this);
    }

    /// <summary>Field number for the "success" field.</summary>
    public const int SuccessFieldNumber = 1;
    /// <summary>
    /// False is the unset value. A false Success is not written, and MergeFrom never lets it clear
    /// a true one.
    /// </summary>
    private bool success_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Success {
      get { return success_; }
      set {
        success_ = value;
      }
    }

    /// <summary>Field number for the "message" field.</summary>
    public const int MessageFieldNumber = 2;
    /// <summary>
    /// Empty string is the unset value. An empty Message is neither written nor merged over an
    /// existing one.
    /// </summary>
    private string message_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Message {
      get { return message_; }
      set {
        message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "automator_id" field.</summary>
    public const int AutomatorIdFieldNumber = 3;
    private long automatorId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long AutomatorId {
      get { return automatorId_; }
      set {
        automatorId_ = value;
      }
    }

    /// <summary>Field number for the "automator_state" field.</summary>
    public const int AutomatorStateFieldNumber = 4;
    private global::Automator.AutomatorState automatorState_ = global::Automator.AutomatorState.Connecting;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Automator.AutomatorState AutomatorState {
      get { return automatorState_; }
      set {
        automatorState_ = value;
      }
    }

    /// <summary>Field number for the "automator_ecc_public_key" field.</summary>
    public const int AutomatorEccPublicKeyFieldNumber = 5;
    /// <summary>
    /// Empty means absent on the wire, so a response that carries no public key and one that
    /// carries a zero-length key read back the same.
    /// </summary>
    private pb::ByteString automatorEccPublicKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString AutomatorEccPublicKey {
      get { return automatorEccPublicKey_; }
      set {
        automatorEccPublicKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as AdminSetupAutomatorResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(AdminSetupAutomatorResponse other) {
      // Strings are compared by ordinal content and ByteString by bytes, so two responses parsed
      // from identical input compare equal.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Success != other.Success) return false;
      if (Message != other.Message) return false;
      if (AutomatorId != other.AutomatorId) return false;
      if (AutomatorState != other.AutomatorState) return false;
      if (AutomatorEccPublicKey != other.AutomatorEccPublicKey) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // As in the request, only non-default fields are mixed in. Success contributes only when it
      // is true.
      int hash = 1;
      if (Success != false) hash ^= Success.GetHashCode();
      if (Message.Length != 0) hash ^= Message.GetHashCode();
      if (AutomatorId != 0L) hash ^= AutomatorId.GetHashCode();
      if (AutomatorState != global::Automator.AutomatorState.Connecting) hash ^= AutomatorState.GetHashCode();
      if (AutomatorEccPublicKey.Length != 0) hash ^= AutomatorEccPublicKey.GetHashCode();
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
    /// <summary>
    /// Tags 8, 24 and 32 are fields 1, 3 and 4 as varints; 18 and 42 are fields 2 and 5 as
    /// length-delimited. Here 42 is one bytes field, unlike in the request, where it heads the
    /// packed skill list.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Success != false) {
        output.WriteRawTag(8);
        output.WriteBool(Success);
      }
      if (Message.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Message);
      }
      if (AutomatorId != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(AutomatorId);
      }
      if (AutomatorState != global::Automator.AutomatorState.Connecting) {
        output.WriteRawTag(32);
        output.WriteEnum((int) AutomatorState);
      }
      if (AutomatorEccPublicKey.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(AutomatorEccPublicKey);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Success != false) {
        // A true bool is one tag byte plus one value byte, so 2.
        size += 1 + 1;
      }
      if (Message.Length != 0) {
        // ComputeStringSize counts the UTF-8 byte length plus its length prefix. "ok" therefore
        // costs 1 + 1 + 2 = 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
      }
      if (AutomatorId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(AutomatorId);
      }
      if (AutomatorState != global::Automator.AutomatorState.Connecting) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AutomatorState);
      }
      if (AutomatorEccPublicKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AutomatorEccPublicKey);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(AdminSetupAutomatorResponse other) {
      // A null source leaves this response unchanged.
      if (other == null) {
        return;
      }
      if (other.Success != false) {
        Success = other.Success;
      }
      if (other.Message.Length != 0) {
        Message = other.Message;
      }
      if (other.AutomatorId != 0L) {
        AutomatorId = other.AutomatorId;
      }
      if (other.AutomatorState != global::Automator.AutomatorState.Connecting) {
        AutomatorState = other.AutomatorState;
      }
      // An empty public key in the source leaves any key already held here in place.
      if (other.AutomatorEccPublicKey.Length != 0) {
        AutomatorEccPublicKey = other.AutomatorEccPublicKey;
      }
      // Unknown fields from both sides are kept; a null result means neither had any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // The loop runs until ReadTag returns 0, and the end-group check below stops it early.
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag outside the five known ones is preserved, so a newer sender's extra fields
            // survive a read followed by a write.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Success = input.ReadBool();
            break;
          }
          case 18: {
            // ReadString decodes the length-prefixed bytes as UTF-8.
            Message = input.ReadString();
            break;
          }
          case 24: {
            AutomatorId = input.ReadInt64();
            break;
          }
          case 32: {
            // As in the request, any enum number is accepted unchecked and kept.
            AutomatorState = (global::Automator.AutomatorState) input.ReadEnum();
            break;
          }
          case 42: {
            AutomatorEccPublicKey = input.ReadBytes();
            break;
          }
        }
      }
    }
  }

  #endregion
}

#endregion Designer generated code
