/*
 * Defines two protobuf message classes for a login exchange: a request holding one 32-bit integer
 * and a response holding a byte string and a text string. Each class is built through its static
 * Parser, which creates an empty instance and fills it by reading tags in
 * MergeFrom(CodedInputStream). WriteTo and CalculateSize must skip the same fields so the computed
 * size matches the bytes written. Fields left at their default value (zero or empty) are never
 * written, and unrecognized tags are kept in _unknownFields so a parse-then-write round trip does
 * not drop them. Both descriptors come from LoginToMcReflection, at indexes 0 and 1.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
namespace Authentication {
  /// <summary>
  /// Request message with a single integer field; serialized form is empty when that field is zero.
  /// </summary>
  public sealed class LoginToMcRequest : pb::IMessage<LoginToMcRequest> {
    private static readonly pb::MessageParser<LoginToMcRequest> _parser = new pb::MessageParser<LoginToMcRequest>(() => new LoginToMcRequest());
    /// <summary>
    /// Stays null until an unknown tag is read or merged, so every use below checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<LoginToMcRequest> Parser { get { return _parser; } }

    /// <summary>
    /// Index 0 must match this message's position in the reflection descriptor; the response uses
    /// index 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // LoginToMc is not part of APIRequest.proto; its descriptor comes from login_to_mc.proto.
      get { return global::Authentication.LoginToMcReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcRequest(LoginToMcRequest other) : this() {
      // The int is copied by value and the unknown fields are cloned, so changing the copy does
      // not affect the source.
      mcEnterpriseId_ = other.mcEnterpriseId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcRequest Clone() {
      return new LoginToMcRequest(this);
    }

    /// <summary>Field number for the "mcEnterpriseId" field.</summary>
    public const int McEnterpriseIdFieldNumber = 1;
    /// <summary>
    /// Zero is the protobuf default, so a zero id is omitted on the wire and reads back as zero.
    /// </summary>
    private int mcEnterpriseId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int McEnterpriseId {
      get { return mcEnterpriseId_; }
      set {
        mcEnterpriseId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as LoginToMcRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(LoginToMcRequest other) {
      // Null compares unequal and the same instance compares equal before any field checks run.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (McEnterpriseId != other.McEnterpriseId) return false;
      // Messages with the same id but different preserved unknown fields are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // A zero id adds nothing to the hash, which matches its omission from the wire.
      if (McEnterpriseId != 0) hash ^= McEnterpriseId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (McEnterpriseId != 0) {
        // Tag 8 is (field 1 << 3) | wire type 0 (varint); for example, an id of 5 is written as
        // the two bytes 08 05.
        output.WriteRawTag(8);
        output.WriteInt32(McEnterpriseId);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (McEnterpriseId != 0) {
        // One byte for the tag plus the varint length; for example, 300 takes 2 varint bytes,
        // giving 3. A negative int32 is sign-extended and always takes 10 varint bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(McEnterpriseId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(LoginToMcRequest other) {
      if (other == null) {
        return;
      }
      // A zero in the source leaves this id unchanged, so a merge can never reset the value to
      // zero.
      if (other.McEnterpriseId != 0) {
        McEnterpriseId = other.McEnterpriseId;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or limit, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag other than 8, including field 1 sent with another wire type, is kept as an
            // unknown field.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // If the field appears more than once, the last value read wins.
            McEnterpriseId = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Response message with one bytes field and one string field; both are omitted from the output
  /// when empty.
  /// </summary>
  public sealed class LoginToMcResponse : pb::IMessage<LoginToMcResponse> {
    private static readonly pb::MessageParser<LoginToMcResponse> _parser = new pb::MessageParser<LoginToMcResponse>(() => new LoginToMcResponse());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<LoginToMcResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // LoginToMc is not part of APIRequest.proto; its descriptor comes from login_to_mc.proto.
      get { return global::Authentication.LoginToMcReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcResponse(LoginToMcResponse other) : this() {
      encryptedSessionToken_ = other.encryptedSessionToken_;
      encryptedTreeKey_ = other.encryptedTreeKey_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoginToMcResponse Clone() {
      return new LoginToMcResponse(this);
    }

    /// <summary>Field number for the "encryptedSessionToken" field.</summary>
    public const int EncryptedSessionTokenFieldNumber = 1;
    /// <summary>
    /// Defaults to an empty ByteString, and the setter rejects null through CheckNotNull, so the
    /// getter never returns null.
    /// </summary>
    private pb::ByteString encryptedSessionToken_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pb::ByteString EncryptedSessionToken {
      get { return encryptedSessionToken_; }
      set {
        encryptedSessionToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "encryptedTreeKey" field.</summary>
    public const int EncryptedTreeKeyFieldNumber = 2;
    /// <summary>
    /// Starts as an empty string; null is rejected by the setter, so the Length checks below cannot
    /// throw on null.
    /// </summary>
    private string encryptedTreeKey_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string EncryptedTreeKey {
      get { return encryptedTreeKey_; }
      set {
        encryptedTreeKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as LoginToMcResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(LoginToMcResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString equality compares contents, not references.
      if (EncryptedSessionToken != other.EncryptedSessionToken) return false;
      if (EncryptedTreeKey != other.EncryptedTreeKey) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Empty fields are left out of the hash, matching their omission in WriteTo.
      if (EncryptedSessionToken.Length != 0) hash ^= EncryptedSessionToken.GetHashCode();
      if (EncryptedTreeKey.Length != 0) hash ^= EncryptedTreeKey.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (EncryptedSessionToken.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): the tag, a varint length, then
        // the raw bytes.
        output.WriteRawTag(10);
        output.WriteBytes(EncryptedSessionToken);
      }
      if (EncryptedTreeKey.Length != 0) {
        // Tag 18 is field 2, also length-delimited; the string is written as UTF-8.
        output.WriteRawTag(18);
        output.WriteString(EncryptedTreeKey);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (EncryptedSessionToken.Length != 0) {
        // Tag byte, length prefix and payload; for example, a 16-byte token gives 1 + 1 + 16 = 18.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedSessionToken);
      }
      if (EncryptedTreeKey.Length != 0) {
        // Size is based on the UTF-8 byte count, not the character count, plus the tag and length
        // prefix.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EncryptedTreeKey);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(LoginToMcResponse other) {
      if (other == null) {
        return;
      }
      // Empty values in the source do not clear existing ones; only non-empty fields overwrite.
      if (other.EncryptedSessionToken.Length != 0) {
        EncryptedSessionToken = other.EncryptedSessionToken;
      }
      if (other.EncryptedTreeKey.Length != 0) {
        EncryptedTreeKey = other.EncryptedTreeKey;
      }
      // Unknown fields from both messages are combined instead of replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Each occurrence of tag 10 replaces the previous value, so the last one in the input
            // is kept.
            EncryptedSessionToken = input.ReadBytes();
            break;
          }
          case 18: {
            // ReadString decodes the length-delimited payload as UTF-8.
            EncryptedTreeKey = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Messages
#endregion Designer generated code
