/*
 * Defines two protocol buffer message classes, FileGetStatus and ApplicationAddRequest, which
 * carry record file lookup results and application add requests in the Records namespace. Each
 * class reads wire data through InternalMergeFrom, a tag switch that fills its properties, and
 * writes it back through InternalWriteTo, with CalculateSize predicting the byte count. These
 * three methods must agree field by field: a field equal to its default (empty bytes or string,
 * zero, first enum value, null message) is neither written nor counted. Unrecognised tags are kept
 * in _unknownFields and written back after the known fields, so such data survives a parse and
 * re-serialise. Both classes get their schema by position from RecordReflection's descriptor.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Records {
#region Messages
/// <summary>
/// Result of one record file lookup: the record's uid, a FileGetResult status, a url, an integer
/// status code and the file's key type. Values equal to their defaults are omitted on the wire and
/// read back as those defaults.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class FileGetStatus : pb::IMessage<FileGetStatus>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser that builds each message from a fresh empty instance and then merges wire data
  /// into it.
  /// </summary>
  private static readonly pb::MessageParser<FileGetStatus> _parser = new pb::MessageParser<FileGetStatus>(() => new FileGetStatus());
  /// <summary>
  /// Holds fields read from the wire whose tags this class does not know. It stays null until one
  /// is seen, which is why each user of it checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<FileGetStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 into the message types of the RecordReflection descriptor. It must match this
    // message's position there, or reflection and JSON formatting will use the wrong schema.
    get { return global::Records.RecordReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public FileGetStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public FileGetStatus(FileGetStatus other) : this() {
    // Fields are assigned directly. ByteString and string are immutable, so the copy and the
    // original can safely share them.
    recordUid_ = other.recordUid_;
    status_ = other.status_;
    url_ = other.url_;
    successStatusCode_ = other.successStatusCode_;
    fileKeyType_ = other.fileKeyType_;
    // Unknown fields are cloned, so merging into the copy later does not change the original's
    // set.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public FileGetStatus Clone() {
    return new FileGetStatus(this);
  }

  /// <summary>Field number for the "record_uid" field.</summary>
  public const int RecordUidFieldNumber = 1;
  /// <summary>
  /// Starts as the empty ByteString rather than null. Every length check in this class relies on
  /// that, and the setter keeps it true.
  /// </summary>
  private pb::ByteString recordUid_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString RecordUid {
    get { return recordUid_; }
    set {
      // CheckNotNull throws ArgumentNullException on null, so assigning null fails at once instead
      // of failing later during serialisation.
      recordUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "status" field.</summary>
  public const int StatusFieldNumber = 2;
  /// <summary>
  /// FileGetOk is the default. A status of FileGetOk is therefore never written, and a reader that
  /// finds no status tag sees FileGetOk.
  /// </summary>
  private global::Records.FileGetResult status_ = global::Records.FileGetResult.FileGetOk;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Records.FileGetResult Status {
    get { return status_; }
    set {
      status_ = value;
    }
  }

  /// <summary>Field number for the "url" field.</summary>
  public const int UrlFieldNumber = 3;
  private string url_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Url {
    get { return url_; }
    set {
      url_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "success_status_code" field.</summary>
  public const int SuccessStatusCodeFieldNumber = 4;
  /// <summary>
  /// Zero is the default and is not serialised, so a status code of 0 cannot be told apart from one
  /// that was never set.
  /// </summary>
  private int successStatusCode_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int SuccessStatusCode {
    get { return successStatusCode_; }
    set {
      successStatusCode_ = value;
    }
  }

  /// <summary>Field number for the "file_key_type" field.</summary>
  public const int FileKeyTypeFieldNumber = 5;
  /// <summary>
  /// NoKey is the default, and the wire omits it the same way it omits a FileGetOk status.
  /// </summary>
  private global::Records.RecordKeyType fileKeyType_ = global::Records.RecordKeyType.NoKey;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Records.RecordKeyType FileKeyType {
    get { return fileKeyType_; }
    set {
      fileKeyType_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as FileGetStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(FileGetStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // ByteString's != operator compares contents, not references, so two uids holding the same
    // bytes count as equal.
    if (RecordUid != other.RecordUid) return false;
    if (Status != other.Status) return false;
    if (Url != other.Url) return false;
    if (SuccessStatusCode != other.SuccessStatusCode) return false;
    if (FileKeyType != other.FileKeyType) return false;
    // Equal known fields are not enough. The two messages must also hold the same unknown fields,
    // or both must hold none.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only fields that differ from their defaults. Equal messages always
    // produce equal hashes this way, because a default field adds nothing on either side.
    int hash = 1;
    if (RecordUid.Length != 0) hash ^= RecordUid.GetHashCode();
    if (Status != global::Records.FileGetResult.FileGetOk) hash ^= Status.GetHashCode();
    if (Url.Length != 0) hash ^= Url.GetHashCode();
    if (SuccessStatusCode != 0) hash ^= SuccessStatusCode.GetHashCode();
    if (FileKeyType != global::Records.RecordKeyType.NoKey) hash ^= FileKeyType.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(scoped ref pb::WriteContext output) {
    // Each check here mirrors a check in CalculateSize. If a condition is changed in one method
    // but not the other, the size written out will not match the size that was computed.
    if (RecordUid.Length != 0) {
      // The tag is the field number shifted left three bits OR'ed with the wire type. For field 1
      // with length-delimited type 2, (1 << 3) | 2 = 10.
      output.WriteRawTag(10);
      output.WriteBytes(RecordUid);
    }
    if (Status != global::Records.FileGetResult.FileGetOk) {
      // (2 << 3) | 0 = 16. Wire type 0 is a varint, which is how enums are encoded.
      output.WriteRawTag(16);
      output.WriteEnum((int) Status);
    }
    if (Url.Length != 0) {
      // (3 << 3) | 2 = 26. The string is length-delimited and encoded as UTF-8.
      output.WriteRawTag(26);
      output.WriteString(Url);
    }
    if (SuccessStatusCode != 0) {
      // (4 << 3) | 0 = 32. WriteInt32 sign-extends a negative value, so it takes ten bytes on the
      // wire.
      output.WriteRawTag(32);
      output.WriteInt32(SuccessStatusCode);
    }
    if (FileKeyType != global::Records.RecordKeyType.NoKey) {
      // (5 << 3) | 0 = 40.
      output.WriteRawTag(40);
      output.WriteEnum((int) FileKeyType);
    }
    // Unknown fields are written last, after all known fields, whatever order they arrived in.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (RecordUid.Length != 0) {
      // The leading 1 is the one-byte tag, since any field number from 1 to 15 fits in one varint
      // byte. ComputeBytesSize adds the length prefix, so a 16-byte uid costs 1 + (1 + 16) = 18
      // bytes.
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(RecordUid);
    }
    if (Status != global::Records.FileGetResult.FileGetOk) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
    }
    if (Url.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Url);
    }
    if (SuccessStatusCode != 0) {
      // For non-negative values the varint size grows with magnitude. A code of 200 costs 1 + 2 =
      // 3 bytes, and any negative code costs 1 + 10.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SuccessStatusCode);
    }
    if (FileKeyType != global::Records.RecordKeyType.NoKey) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) FileKeyType);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(FileGetStatus other) {
    // Merging null does nothing and does not throw.
    if (other == null) {
      return;
    }
    // Only non-default values in other overwrite this message. A FileGetOk status, an empty url or
    // a zero code in other can never reset a value that is already set here.
    if (other.RecordUid.Length != 0) {
      RecordUid = other.RecordUid;
    }
    if (other.Status != global::Records.FileGetResult.FileGetOk) {
      Status = other.Status;
    }
    if (other.Url.Length != 0) {
      Url = other.Url;
    }
    if (other.SuccessStatusCode != 0) {
      SuccessStatusCode = other.SuccessStatusCode;
    }
    if (other.FileKeyType != global::Records.RecordKeyType.NoKey) {
      FileKeyType = other.FileKeyType;
    }
    // The unknown fields of both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(scoped ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, and that ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Any tag not in the cases below goes here, including a known field number arriving with
          // an unexpected wire type. Such a tag is kept as an unknown field instead of being
          // rejected.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Each case matches the exact tag that InternalWriteTo emits for that field. A repeated
        // field overwrites the earlier value, so the last one wins.
        case 10: {
          RecordUid = input.ReadBytes();
          break;
        }
        case 16: {
          // The numeric value is cast without checking. A number with no matching FileGetResult
          // member is kept as that raw integer and written back unchanged.
          Status = (global::Records.FileGetResult) input.ReadEnum();
          break;
        }
        case 26: {
          Url = input.ReadString();
          break;
        }
        case 32: {
          SuccessStatusCode = input.ReadInt32();
          break;
        }
        case 40: {
          FileKeyType = (global::Records.RecordKeyType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Request to add a record on behalf of an application. It carries the app uid, a record key, a
/// client-side modified time, the data bytes and an optional nested RecordAudit message.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class ApplicationAddRequest : pb::IMessage<ApplicationAddRequest>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<ApplicationAddRequest> _parser = new pb::MessageParser<ApplicationAddRequest>(() => new ApplicationAddRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<ApplicationAddRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 into the RecordReflection message types. The same positional rule as for
    // FileGetStatus applies.
    get { return global::Records.RecordReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ApplicationAddRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ApplicationAddRequest(ApplicationAddRequest other) : this() {
    appUid_ = other.appUid_;
    recordKey_ = other.recordKey_;
    clientModifiedTime_ = other.clientModifiedTime_;
    data_ = other.data_;
    // Audit is the only field cloned rather than shared, because it is a mutable message. A null
    // audit stays null in the copy.
    audit_ = other.audit_ != null ? other.audit_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ApplicationAddRequest Clone() {
    return new ApplicationAddRequest(this);
  }

  /// <summary>Field number for the "app_uid" field.</summary>
  public const int AppUidFieldNumber = 1;
  private pb::ByteString appUid_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString AppUid {
    get { return appUid_; }
    set {
      appUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "record_key" field.</summary>
  public const int RecordKeyFieldNumber = 2;
  private pb::ByteString recordKey_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString RecordKey {
    get { return recordKey_; }
    set {
      recordKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "client_modified_time" field.</summary>
  public const int ClientModifiedTimeFieldNumber = 3;
  /// <summary>
  /// Zero is the default and is not written, so a modified time of 0 reads back as unset.
  /// </summary>
  private long clientModifiedTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public long ClientModifiedTime {
    get { return clientModifiedTime_; }
    set {
      clientModifiedTime_ = value;
    }
  }

  /// <summary>Field number for the "data" field.</summary>
  public const int DataFieldNumber = 4;
  private pb::ByteString data_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString Data {
    get { return data_; }
    set {
      data_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "audit" field.</summary>
  public const int AuditFieldNumber = 5;
  /// <summary>
  /// Null means no audit. Unlike the byte fields, this setter accepts null, and every method here
  /// treats null as not present.
  /// </summary>
  private global::Records.RecordAudit audit_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Records.RecordAudit Audit {
    get { return audit_; }
    set {
      audit_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as ApplicationAddRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(ApplicationAddRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (AppUid != other.AppUid) return false;
    if (RecordKey != other.RecordKey) return false;
    if (ClientModifiedTime != other.ClientModifiedTime) return false;
    if (Data != other.Data) return false;
    // object.Equals first handles the cases where one or both audits are null, and otherwise calls
    // RecordAudit's own Equals.
    if (!object.Equals(Audit, other.Audit)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (AppUid.Length != 0) hash ^= AppUid.GetHashCode();
    if (RecordKey.Length != 0) hash ^= RecordKey.GetHashCode();
    if (ClientModifiedTime != 0L) hash ^= ClientModifiedTime.GetHashCode();
    if (Data.Length != 0) hash ^= Data.GetHashCode();
    // Audit's hash is mixed in only when it is present, which matches the null checks in Equals.
    if (audit_ != null) hash ^= Audit.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(scoped ref pb::WriteContext output) {
    // Field numbers 1 to 5 are written in ascending order. Byte fields use wire type 2, so their
    // tags are 10, 18 and 34.
    if (AppUid.Length != 0) {
      output.WriteRawTag(10);
      output.WriteBytes(AppUid);
    }
    if (RecordKey.Length != 0) {
      output.WriteRawTag(18);
      output.WriteBytes(RecordKey);
    }
    if (ClientModifiedTime != 0L) {
      // (3 << 3) | 0 = 24. The time is written as a varint by WriteInt64, and a negative value
      // takes ten bytes.
      output.WriteRawTag(24);
      output.WriteInt64(ClientModifiedTime);
    }
    if (Data.Length != 0) {
      output.WriteRawTag(34);
      output.WriteBytes(Data);
    }
    if (audit_ != null) {
      // (5 << 3) | 2 = 42. WriteMessage writes the audit's length and then its bytes, so an empty
      // but non-null audit still costs two bytes: the tag and a zero length.
      output.WriteRawTag(42);
      output.WriteMessage(Audit);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (AppUid.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(AppUid);
    }
    if (RecordKey.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(RecordKey);
    }
    if (ClientModifiedTime != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(ClientModifiedTime);
    }
    if (Data.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(Data);
    }
    if (audit_ != null) {
      // ComputeMessageSize includes the nested message's length prefix. An audit whose own size is
      // 5 adds 1 + (1 + 5) = 7 bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Audit);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(ApplicationAddRequest other) {
    if (other == null) {
      return;
    }
    if (other.AppUid.Length != 0) {
      AppUid = other.AppUid;
    }
    if (other.RecordKey.Length != 0) {
      RecordKey = other.RecordKey;
    }
    if (other.ClientModifiedTime != 0L) {
      ClientModifiedTime = other.ClientModifiedTime;
    }
    if (other.Data.Length != 0) {
      Data = other.Data;
    }
    // A present audit in other is merged into this message's audit rather than replacing it. An
    // audit is created first if there is none, so fields already set here that other leaves at
    // default are kept.
    if (other.audit_ != null) {
      if (audit_ == null) {
        Audit = new global::Records.RecordAudit();
      }
      Audit.MergeFrom(other.Audit);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(scoped ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          AppUid = input.ReadBytes();
          break;
        }
        case 18: {
          RecordKey = input.ReadBytes();
          break;
        }
        case 24: {
          ClientModifiedTime = input.ReadInt64();
          break;
        }
        case 34: {
          Data = input.ReadBytes();
          break;
        }
        case 42: {
          if (audit_ == null) {
            // An existing audit is reused, so when the same tag appears more than once, each
            // occurrence is merged into one RecordAudit instead of the last one replacing the
            // others.
            Audit = new global::Records.RecordAudit();
          }
          // ReadMessage reads the length prefix and parses only that many bytes into Audit. After
          // that, the outer loop continues with the next tag of this message.
          input.ReadMessage(Audit);
          break;
        }
      }
    }
  }
}
#endregion
}

#endregion Designer generated code
