/*
 * Holds a protobuf message with three fields: an enterprise user id, an encrypted data key kept as
 * bytes, and a key type id. It converts the message to and from the protobuf wire format. Writing
 * runs from WriteTo into the buffer-based InternalWriteTo, which emits only fields that differ
 * from their defaults, and CalculateSize must count exactly those same fields so that length
 * prefixes stay correct. Reading runs from MergeFrom(CodedInputStream) into InternalMergeFrom,
 * which assigns known tags to properties and keeps all other fields in _unknownFields so
 * InternalWriteTo can write them back out. Equality, hashing, cloning and merging all take those
 * unknown fields into account.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Enterprise {
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class EnterpriseUserDataKeyLight : pb::IMessage<EnterpriseUserDataKeyLight>
    , pb::IBufferMessage
{
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in, so each use either checks for
    /// null or goes through an UnknownFieldSet helper that accepts null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<EnterpriseUserDataKeyLight> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor
    {
        // Relies on this message being the first message type in EnterpriseReflection's file
        // descriptor, so that order must hold.
        get { return global::Enterprise.EnterpriseReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EnterpriseUserDataKeyLight()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EnterpriseUserDataKeyLight(EnterpriseUserDataKeyLight other) : this()
    {
        enterpriseUserId_ = other.enterpriseUserId_;
        userEncryptedDataKey_ = other.userEncryptedDataKey_;
        keyTypeId_ = other.keyTypeId_;
        // The scalar fields and the immutable ByteString reference are copied directly, while the
        // unknown field set is cloned so that later merges into the copy leave the source
        // untouched.
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public EnterpriseUserDataKeyLight Clone()
    {
        return new EnterpriseUserDataKeyLight(this);
    }

    /// <summary>Field number for the "enterprise_user_id" field.</summary>
    public const int EnterpriseUserIdFieldNumber = 1;
    private long enterpriseUserId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long EnterpriseUserId {
      get { return enterpriseUserId_; }
      set {
        enterpriseUserId_ = value;
      }
    }

    /// <summary>Field number for the "user_encrypted_data_key" field.</summary>
    public const int UserEncryptedDataKeyFieldNumber = 2;
    /// <summary>
    /// Starts as ByteString.Empty rather than null, and the setter rejects null, so the Length
    /// checks below never need a null guard.
    /// </summary>
    private pb::ByteString userEncryptedDataKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString UserEncryptedDataKey {
      get { return userEncryptedDataKey_; }
      set {
        userEncryptedDataKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "key_type_id" field.</summary>
    public const int KeyTypeIdFieldNumber = 3;
    private int keyTypeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int KeyTypeId {
      get { return keyTypeId_; }
      set {
        keyTypeId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as EnterpriseUserDataKeyLight);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(EnterpriseUserDataKeyLight other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (EnterpriseUserId != other.EnterpriseUserId) return false;
      // ByteString overloads the != operator to compare contents, so two keys holding equal bytes
      // count as equal.
      if (UserEncryptedDataKey != other.UserEncryptedDataKey) return false;
      if (KeyTypeId != other.KeyTypeId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Default values are left out of the hash just as they are left out on the wire, and
      // non-default values are XORed into a starting value of 1.
      if (EnterpriseUserId != 0L) hash ^= EnterpriseUserId.GetHashCode();
      if (UserEncryptedDataKey.Length != 0) hash ^= UserEncryptedDataKey.GetHashCode();
      if (KeyTypeId != 0) hash ^= KeyTypeId.GetHashCode();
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
      // Each tag is the field number shifted left three bits, plus the wire type. 8 is field 1 as
      // a varint, 18 is field 2 as a length-delimited value (2<<3|2), and 24 is field 3 as a
      // varint. Zero values and an empty key are skipped, so a default message with no unknown
      // fields writes no bytes.
      if (EnterpriseUserId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(EnterpriseUserId);
      }
      if (UserEncryptedDataKey.Length != 0) {
        output.WriteRawTag(18);
        output.WriteBytes(UserEncryptedDataKey);
      }
      if (KeyTypeId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(KeyTypeId);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (EnterpriseUserId != 0L) {
        // Each field present adds one byte for its tag, because every tag here is below 128 and
        // fits in a single varint byte, plus the encoded value. ComputeBytesSize also counts the
        // length prefix. For example, an EnterpriseUserId of 300 takes two varint bytes, so it
        // adds 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(EnterpriseUserId);
      }
      if (UserEncryptedDataKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserEncryptedDataKey);
      }
      if (KeyTypeId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(KeyTypeId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(EnterpriseUserDataKeyLight other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite this message's values, so merging in a KeyTypeId of 0
      // cannot reset a KeyTypeId that is already set.
      if (other.EnterpriseUserId != 0L) {
        EnterpriseUserId = other.EnterpriseUserId;
      }
      if (other.UserEncryptedDataKey.Length != 0) {
        UserEncryptedDataKey = other.UserEncryptedDataKey;
      }
      if (other.KeyTypeId != 0) {
        KeyTypeId = other.KeyTypeId;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group; returning here leaves that tag for the enclosing
        // group's parser.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not matched below is preserved here. This includes a known field number sent
            // with a different wire type, such as field 1 arriving as tag 10.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a field appears more than once, each later occurrence overwrites the earlier one,
            // so the last value wins.
            EnterpriseUserId = input.ReadInt64();
            break;
          }
          case 18: {
            UserEncryptedDataKey = input.ReadBytes();
            break;
          }
          case 24: {
            KeyTypeId = input.ReadInt32();
            break;
          }
        }
      }
    }

    /// <summary>
    /// The parser creates an empty instance through the parameterless constructor and then merges
    /// the input into it, so fields absent from the input keep their defaults.
    /// </summary>
    private static readonly pb::MessageParser<EnterpriseUserDataKeyLight> _parser = new pb::MessageParser<EnterpriseUserDataKeyLight>(() => new EnterpriseUserDataKeyLight());
}
#endregion
}
