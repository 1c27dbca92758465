/*
 * Defines a Protocol Buffers message with twelve scalar fields, plus the copy, equality, hashing,
 * binary write, size and parse logic that the Google.Protobuf runtime calls through IMessage and
 * IBufferMessage. Parsing enters through Parser or MergeFrom(CodedInputStream), which hands off to
 * InternalMergeFrom. Writing enters through WriteTo, which hands off to InternalWriteTo, and
 * CalculateSize must agree byte for byte with what InternalWriteTo emits. Every field follows
 * proto3 default rules: a zero, empty or AC_NONE value is never written, hashed or copied by
 * MergeFrom, so it cannot be told apart from an unset field. Tags the parser does not recognise
 * are kept in _unknownFields and written back out, so a parse and write round trip preserves them.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
namespace PAM {

  #region Messages
  /// <summary>
  /// The debugger shows the JSON diagnostic text from ToString, without surrounding quotes.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class PAMController : pb::IMessage<PAMController>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser is shared by all callers, and its factory builds a fresh empty instance for each
    /// parse, so parsed messages never share field state.
    /// </summary>
    private static readonly pb::MessageParser<PAMController> _parser = new pb::MessageParser<PAMController>(() => new PAMController());
    /// <summary>
    /// Stays null until an unrecognised tag is parsed or merged in, which is why every use below
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PAMController> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The index must match this message's position among PamReflection's message types; a wrong
      // index would hand reflection-based code, such as the JSON formatter behind ToString, the
      // schema of a different message.
      get { return global::PAM.PamReflection.Descriptor.MessageTypes[20]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PAMController() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PAMController(PAMController other) : this() {
      // Strings and ByteStrings are immutable, so sharing the references gives an independent copy
      // without duplicating their contents.
      controllerUid_ = other.controllerUid_;
      controllerName_ = other.controllerName_;
      deviceToken_ = other.deviceToken_;
      deviceName_ = other.deviceName_;
      nodeId_ = other.nodeId_;
      created_ = other.created_;
      lastModified_ = other.lastModified_;
      applicationUid_ = other.applicationUid_;
      appClientType_ = other.appClientType_;
      isInitialized_ = other.isInitialized_;
      maxInstanceCount_ = other.maxInstanceCount_;
      lastSeen_ = other.lastSeen_;
      // The unknown-field set is mutable, so it is cloned rather than shared; otherwise a later
      // merge into the copy would also change the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PAMController Clone() {
      // Returns an independent copy through the copy constructor above.
      return new PAMController(this);
    }

    /// <summary>Field number for the "controller_uid" field.</summary>
    public const int ControllerUidFieldNumber = 1;
    private pb::ByteString controllerUid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString ControllerUid {
      get { return controllerUid_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so this field is never null; that is
        // what lets the Length checks in hashing, writing, sizing and merging run without a null
        // test.
        controllerUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "controller_name" field.</summary>
    public const int ControllerNameFieldNumber = 2;
    private string controllerName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ControllerName {
      get { return controllerName_; }
      set {
        // Same null rule as ControllerUid; an empty string is the unset value and is never
        // written.
        controllerName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "device_token" field.</summary>
    public const int DeviceTokenFieldNumber = 3;
    private string deviceToken_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DeviceToken {
      get { return deviceToken_; }
      set {
        deviceToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "device_name" field.</summary>
    public const int DeviceNameFieldNumber = 4;
    private string deviceName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DeviceName {
      get { return deviceName_; }
      set {
        deviceName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "node_id" field.</summary>
    public const int NodeIdFieldNumber = 5;
    /// <summary>
    /// Zero is the unset value for this and the other 64-bit fields, so an explicit 0 is never
    /// written or merged.
    /// </summary>
    private long nodeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long NodeId {
      get { return nodeId_; }
      set {
        nodeId_ = value;
      }
    }

    /// <summary>Field number for the "created" field.</summary>
    public const int CreatedFieldNumber = 6;
    private long created_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Created {
      get { return created_; }
      set {
        created_ = value;
      }
    }

    /// <summary>Field number for the "last_modified" field.</summary>
    public const int LastModifiedFieldNumber = 7;
    private long lastModified_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long LastModified {
      get { return lastModified_; }
      set {
        lastModified_ = value;
      }
    }

    /// <summary>Field number for the "application_uid" field.</summary>
    public const int ApplicationUidFieldNumber = 8;
    private pb::ByteString applicationUid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString ApplicationUid {
      get { return applicationUid_; }
      set {
        applicationUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "app_client_type" field.</summary>
    public const int AppClientTypeFieldNumber = 9;
    /// <summary>
    /// AC_NONE is treated as the unset value throughout: it is never written, hashed or merged.
    /// </summary>
    private global::Enterprise.AppClientType appClientType_ = global::Enterprise.AppClientType.AC_NONE;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Enterprise.AppClientType AppClientType {
      get { return appClientType_; }
      set {
        appClientType_ = value;
      }
    }

    /// <summary>Field number for the "is_initialized" field.</summary>
    public const int IsInitializedFieldNumber = 10;
    /// <summary>
    /// A plain message field with false as its unset value; setting it has no effect on parsing or
    /// validation.
    /// </summary>
    private bool isInitialized_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsInitialized {
      get { return isInitialized_; }
      set {
        isInitialized_ = value;
      }
    }

    /// <summary>Field number for the "max_instance_count" field.</summary>
    public const int MaxInstanceCountFieldNumber = 11;
    /// <summary>
    /// Negative values are legal here but cost ten bytes on the wire, as CalculateSize accounts
    /// for.
    /// </summary>
    private int maxInstanceCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int MaxInstanceCount {
      get { return maxInstanceCount_; }
      set {
        maxInstanceCount_ = value;
      }
    }

    /// <summary>Field number for the "last_seen" field.</summary>
    public const int LastSeenFieldNumber = 12;
    private long lastSeen_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long LastSeen {
      get { return lastSeen_; }
      set {
        lastSeen_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, so the typed overload returns false for it.
      return Equals(other as PAMController);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PAMController other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString's != compares contents, not references, so two separately parsed but identical
      // UIDs compare equal.
      if (ControllerUid != other.ControllerUid) return false;
      if (ControllerName != other.ControllerName) return false;
      if (DeviceToken != other.DeviceToken) return false;
      if (DeviceName != other.DeviceName) return false;
      if (NodeId != other.NodeId) return false;
      if (Created != other.Created) return false;
      if (LastModified != other.LastModified) return false;
      if (ApplicationUid != other.ApplicationUid) return false;
      if (AppClientType != other.AppClientType) return false;
      if (IsInitialized != other.IsInitialized) return false;
      if (MaxInstanceCount != other.MaxInstanceCount) return false;
      if (LastSeen != other.LastSeen) return false;
      // The static object.Equals returns true when both sets are null, so two messages that never
      // saw unknown tags still match.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-default field; skipping defaults keeps this
      // consistent with Equals. Example: with only NodeId = 5 set, long's hash of 5 is 5, so the
      // result is 1 ^ 5 = 4.
      int hash = 1;
      if (ControllerUid.Length != 0) hash ^= ControllerUid.GetHashCode();
      if (ControllerName.Length != 0) hash ^= ControllerName.GetHashCode();
      if (DeviceToken.Length != 0) hash ^= DeviceToken.GetHashCode();
      if (DeviceName.Length != 0) hash ^= DeviceName.GetHashCode();
      if (NodeId != 0L) hash ^= NodeId.GetHashCode();
      if (Created != 0L) hash ^= Created.GetHashCode();
      if (LastModified != 0L) hash ^= LastModified.GetHashCode();
      if (ApplicationUid.Length != 0) hash ^= ApplicationUid.GetHashCode();
      if (AppClientType != global::Enterprise.AppClientType.AC_NONE) hash ^= AppClientType.GetHashCode();
      if (IsInitialized != false) hash ^= IsInitialized.GetHashCode();
      if (MaxInstanceCount != 0) hash ^= MaxInstanceCount.GetHashCode();
      if (LastSeen != 0L) hash ^= LastSeen.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON through the descriptor, which is why the Descriptor index has
      // to be right.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, so all field encoding lives there.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each raw tag is the field number shifted left three bits, ORed with the wire type.
      // ControllerUid is field 1 with length-delimited type 2, giving 8 | 2 = 10; NodeId is field
      // 5 with varint type 0, giving 40. Fields are written in ascending field-number order.
      if (ControllerUid.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(ControllerUid);
      }
      if (ControllerName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ControllerName);
      }
      if (DeviceToken.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(DeviceToken);
      }
      if (DeviceName.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(DeviceName);
      }
      if (NodeId != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(NodeId);
      }
      if (Created != 0L) {
        output.WriteRawTag(48);
        output.WriteInt64(Created);
      }
      if (LastModified != 0L) {
        output.WriteRawTag(56);
        output.WriteInt64(LastModified);
      }
      if (ApplicationUid.Length != 0) {
        output.WriteRawTag(66);
        output.WriteBytes(ApplicationUid);
      }
      if (AppClientType != global::Enterprise.AppClientType.AC_NONE) {
        output.WriteRawTag(72);
        output.WriteEnum((int) AppClientType);
      }
      if (IsInitialized != false) {
        output.WriteRawTag(80);
        output.WriteBool(IsInitialized);
      }
      if (MaxInstanceCount != 0) {
        output.WriteRawTag(88);
        output.WriteInt32(MaxInstanceCount);
      }
      if (LastSeen != 0L) {
        output.WriteRawTag(96);
        output.WriteInt64(LastSeen);
      }
      // Unknown fields go after all known ones, so re-serialising a parsed message keeps the data
      // the parser did not understand.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each 1 + counts a one-byte tag, which holds because every field number here is at most 15,
      // keeping each tag below 128. Example: ControllerName "abc" adds 1 tag byte, 1 length byte
      // and 3 content bytes, for 5.
      int size = 0;
      if (ControllerUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ControllerUid);
      }
      if (ControllerName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ControllerName);
      }
      if (DeviceToken.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DeviceToken);
      }
      if (DeviceName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DeviceName);
      }
      if (NodeId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(NodeId);
      }
      if (Created != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Created);
      }
      if (LastModified != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(LastModified);
      }
      if (ApplicationUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ApplicationUid);
      }
      if (AppClientType != global::Enterprise.AppClientType.AC_NONE) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AppClientType);
      }
      if (IsInitialized != false) {
        // A bool always encodes as a single varint byte, so no size call is needed.
        size += 1 + 1;
      }
      if (MaxInstanceCount != 0) {
        // A negative int32 is sign-extended to 64 bits on the wire, so -1 takes ten bytes here,
        // not four.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxInstanceCount);
      }
      if (LastSeen != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(LastSeen);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PAMController other) {
      // Merging null is a no-op and leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging can never reset a field to empty, zero or
      // false; clearing a field requires assigning it directly.
      if (other.ControllerUid.Length != 0) {
        ControllerUid = other.ControllerUid;
      }
      if (other.ControllerName.Length != 0) {
        ControllerName = other.ControllerName;
      }
      if (other.DeviceToken.Length != 0) {
        DeviceToken = other.DeviceToken;
      }
      if (other.DeviceName.Length != 0) {
        DeviceName = other.DeviceName;
      }
      if (other.NodeId != 0L) {
        NodeId = other.NodeId;
      }
      if (other.Created != 0L) {
        Created = other.Created;
      }
      if (other.LastModified != 0L) {
        LastModified = other.LastModified;
      }
      if (other.ApplicationUid.Length != 0) {
        ApplicationUid = other.ApplicationUid;
      }
      if (other.AppClientType != global::Enterprise.AppClientType.AC_NONE) {
        AppClientType = other.AppClientType;
      }
      if (other.IsInitialized != false) {
        IsInitialized = other.IsInitialized;
      }
      if (other.MaxInstanceCount != 0) {
        MaxInstanceCount = other.MaxInstanceCount;
      }
      if (other.LastSeen != 0L) {
        LastSeen = other.LastSeen;
      }
      // Combines both unknown-field sets rather than replacing this one.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads into the existing values without clearing them first; parsed fields overwrite, and
      // absent fields keep what they held.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop normally.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group; returning here lets an enclosing group parser
        // consume it.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        // Matching on the full tag, not just the field number, means a known field number arriving
        // with an unexpected wire type falls to default and is stored as unknown, rather than
        // being misread.
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 10: {
              ControllerUid = input.ReadBytes();
              break;
            }
            case 18: {
              ControllerName = input.ReadString();
              break;
            }
            case 26: {
              DeviceToken = input.ReadString();
              break;
            }
            case 34: {
              DeviceName = input.ReadString();
              break;
            }
            case 40: {
              NodeId = input.ReadInt64();
              break;
            }
            case 48: {
              Created = input.ReadInt64();
              break;
            }
            case 56: {
              LastModified = input.ReadInt64();
              break;
            }
            case 66: {
              ApplicationUid = input.ReadBytes();
              break;
            }
            case 72: {
              // C# enums accept any int, so a numeric value missing from AppClientType is kept as
              // is and written back unchanged.
              AppClientType = (global::Enterprise.AppClientType) input.ReadEnum();
              break;
            }
            case 80: {
              IsInitialized = input.ReadBool();
              break;
            }
            case 88: {
              MaxInstanceCount = input.ReadInt32();
              break;
            }
            case 96: {
              // Repeated occurrences of the same tag overwrite each other, so the last value in
              // the stream wins.
              LastSeen = input.ReadInt64();
              break;
            }
        }
      }
    }
  }
}
#endregion
