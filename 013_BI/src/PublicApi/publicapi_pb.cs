/*
 * Defines three protobuf message types for the public API. GenerateTokenRequest carries a token
 * name, two 64-bit date values and repeated lists of Role and IntegrationRequest entries, and each
 * nested entry pairs an integer id with an ActionType. Each class finds its schema in
 * PublicapiReflection.Descriptor by index and parses through a static MessageParser. Each writes
 * through WriteTo into InternalWriteTo and reads through MergeFrom into InternalMergeFrom. Scalar
 * fields left at their default are skipped when writing, hashing and merging. Any tag a class does
 * not handle is kept in _unknownFields and written back out unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PublicApi {
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class Role : pb::IMessage<Role>
      , pb::IBufferMessage
      {
    /// <summary>
    /// One shared parser whose factory builds a fresh Role for every parse, so parsed messages
    /// never share field state.
    /// </summary>
    private static readonly pb::MessageParser<Role> _parser = new pb::MessageParser<Role>(() => new Role());
    /// <summary>
    /// Stays null until a parse or merge meets a tag this class does not handle; every use below
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pb::MessageParser<Role> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 must match Role's position among the file descriptor's message types;
      // IntegrationRequest and GenerateTokenRequest use 1 and 2.
      get { return global::PublicApi.PublicapiReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit interface member, so code holding only an IMessage reaches the same static
      // descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public Role() {
      // OnConstruction is a partial hook; with no implementing part the call is dropped and the
      // fields keep their initializers.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public Role(Role other) : this() {
      // Both fields are value types, so assignment alone gives the copy independent values; only
      // the unknown fields need UnknownFieldSet.Clone.
      roleId_ = other.roleId_;
      actionType_ = other.actionType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public Role Clone() {
      return new Role(this);
    }

    /// <summary>Field number for the "role_id" field.</summary>
    public const int RoleIdFieldNumber = 1;
    /// <summary>
    /// Zero is this field's default, so a RoleId of 0 is never written and cannot be told apart on
    /// the wire from an absent one.
    /// </summary>
    private int roleId_;
    /// <summary>
    ///Token Role Id(RoleType anduIntegrationType Id)
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public int RoleId {
      get { return roleId_; }
      set {
        roleId_ = value;
      }
    }

    /// <summary>Field number for the "action_type" field.</summary>
    public const int ActionTypeFieldNumber = 2;
    /// <summary>
    /// Starts at ActionType.All, and every write, size, hash and merge step treats All as the
    /// default, so a Role whose action is All carries no action_type bytes.
    /// </summary>
    private global::PublicApi.ActionType actionType_ = global::PublicApi.ActionType.All;
    /// <summary>
    ///Token Action Type(Read, Write, All)
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public global::PublicApi.ActionType ActionType {
      get { return actionType_; }
      set {
        actionType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override bool Equals(object other) {
      return Equals(other as Role);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public bool Equals(Role other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the fields one by one, then the unknown fields through static object.Equals,
      // which also returns true when both sides are null.
      if (RoleId != other.RoleId) return false;
      if (ActionType != other.ActionType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so equal messages hash alike; a Role with
      // RoleId 0, action All and no unknown fields hashes to exactly 1.
      int hash = 1;
      if (RoleId != 0) hash ^= RoleId.GetHashCode();
      if (ActionType != global::PublicApi.ActionType.All) hash ^= ActionType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override string ToString() {
      // Renders the diagnostic JSON form, which the DebuggerDisplay attribute on the class shows
      // in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the buffer-based writer, which ends up in InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 shifted left three bits with wire type 0 for a varint: 1 << 3 | 0 = 8.
      if (RoleId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(RoleId);
      }
      if (ActionType != global::PublicApi.ActionType.All) {
        // Tag 16 is field 2 as a varint: 2 << 3 | 0 = 16; the enum goes out as its int value.
        output.WriteRawTag(16);
        output.WriteEnum((int) ActionType);
      }
      // Unknown fields are written last, after the known fields in field-number order.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public int CalculateSize() {
      int size = 0;
      if (RoleId != 0) {
        // Each tag fits in one byte because both field numbers are below 16. A RoleId of 300 is a
        // two-byte varint, so this adds 3; a negative RoleId is sign-extended to ten bytes and
        // adds 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RoleId);
      }
      if (ActionType != global::PublicApi.ActionType.All) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ActionType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(Role other) {
      // A null source is ignored rather than rejected.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite, so a merge can never reset RoleId to 0 or
      // ActionType to All. Merging a source with RoleId 0 keeps this message's RoleId.
      if (other.RoleId != 0) {
        RoleId = other.RoleId;
      }
      if (other.ActionType != global::PublicApi.ActionType.All) {
        ActionType = other.ActionType;
      }
      // Unknown fields from both sides are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads through the buffer-based parser, which calls InternalMergeFrom below.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag hold its wire type, and wire type 4 marks the end of a group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below is stored as an unknown field instead of failing the
            // parse. This includes field 1 sent with a different wire type, such as tag 9.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A repeated occurrence of the same field overwrites the earlier value, so the last
            // one on the wire wins.
            RoleId = input.ReadInt32();
            break;
          }
          case 16: {
            // The value is cast without a range check, so a number outside the enum's named
            // members is kept as it is.
            ActionType = (global::PublicApi.ActionType) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class IntegrationRequest : pb::IMessage<IntegrationRequest>
      , pb::IBufferMessage
      {
    /// <summary>
    /// Same parser pattern as Role: a fresh IntegrationRequest for every parse.
    /// </summary>
    private static readonly pb::MessageParser<IntegrationRequest> _parser = new pb::MessageParser<IntegrationRequest>(() => new IntegrationRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pb::MessageParser<IntegrationRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 is this message's position among the descriptor's message types.
      get { return global::PublicApi.PublicapiReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public IntegrationRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public IntegrationRequest(IntegrationRequest other) : this() {
      // Copies the id and action by value and gives the copy its own unknown field set.
      apiIntegrationTypeId_ = other.apiIntegrationTypeId_;
      actionType_ = other.actionType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public IntegrationRequest Clone() {
      return new IntegrationRequest(this);
    }

    /// <summary>Field number for the "api_integration_type_id" field.</summary>
    public const int ApiIntegrationTypeIdFieldNumber = 1;
    /// <summary>
    /// Zero counts as unset: InternalWriteTo, CalculateSize, GetHashCode and MergeFrom all skip it.
    /// </summary>
    private int apiIntegrationTypeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public int ApiIntegrationTypeId {
      get { return apiIntegrationTypeId_; }
      set {
        apiIntegrationTypeId_ = value;
      }
    }

    /// <summary>Field number for the "action_type" field.</summary>
    public const int ActionTypeFieldNumber = 2;
    /// <summary>
    /// All is both the starting value and the value treated as unset, as in Role.
    /// </summary>
    private global::PublicApi.ActionType actionType_ = global::PublicApi.ActionType.All;
    /// <summary>
    ///Token Action Type(Read, Write, All)
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public global::PublicApi.ActionType ActionType {
      get { return actionType_; }
      set {
        actionType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override bool Equals(object other) {
      return Equals(other as IntegrationRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public bool Equals(IntegrationRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Same comparison order as Role: the id, then the action, then the unknown fields.
      if (ApiIntegrationTypeId != other.ApiIntegrationTypeId) return false;
      if (ActionType != other.ActionType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override int GetHashCode() {
      int hash = 1;
      // Only non-default fields are mixed in, so an IntegrationRequest with id 0, action All and
      // no unknown fields hashes to 1.
      if (ApiIntegrationTypeId != 0) hash ^= ApiIntegrationTypeId.GetHashCode();
      if (ActionType != global::PublicApi.ActionType.All) hash ^= ActionType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // The wire layout matches Role's, tags 8 and 16, so a Role and an IntegrationRequest holding
      // the same two numbers encode to identical bytes.
      if (ApiIntegrationTypeId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(ApiIntegrationTypeId);
      }
      if (ActionType != global::PublicApi.ActionType.All) {
        output.WriteRawTag(16);
        output.WriteEnum((int) ActionType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public int CalculateSize() {
      int size = 0;
      if (ApiIntegrationTypeId != 0) {
        // Example: an ApiIntegrationTypeId of 5 is a one-byte varint, so this adds 2; an action of
        // All adds nothing.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ApiIntegrationTypeId);
      }
      if (ActionType != global::PublicApi.ActionType.All) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ActionType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(IntegrationRequest other) {
      if (other == null) {
        return;
      }
      // Non-default source values replace the current ones, and zero or All in the source leaves
      // this message as it is.
      if (other.ApiIntegrationTypeId != 0) {
        ApiIntegrationTypeId = other.ApiIntegrationTypeId;
      }
      if (other.ActionType != global::PublicApi.ActionType.All) {
        ActionType = other.ActionType;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept here, so InternalWriteTo writes them back out after the
            // known fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            ApiIntegrationTypeId = input.ReadInt32();
            break;
          }
          case 16: {
            // Like Role, the enum number is cast as read, so unnamed values survive a round trip.
            ActionType = (global::PublicApi.ActionType) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class GenerateTokenRequest : pb::IMessage<GenerateTokenRequest>
      , pb::IBufferMessage
      {
    /// <summary>
    /// Same parser pattern: a fresh GenerateTokenRequest for every parse.
    /// </summary>
    private static readonly pb::MessageParser<GenerateTokenRequest> _parser = new pb::MessageParser<GenerateTokenRequest>(() => new GenerateTokenRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pb::MessageParser<GenerateTokenRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 is this message's position among the descriptor's message types.
      get { return global::PublicApi.PublicapiReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public GenerateTokenRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public GenerateTokenRequest(GenerateTokenRequest other) : this() {
      // The lists are cloned so the copy owns separate RepeatedField instances; adding to one list
      // then leaves the other unchanged. The string is immutable and the dates are values, so
      // plain assignment is enough for them.
      roles_ = other.roles_.Clone();
      tokenName_ = other.tokenName_;
      issuedDate_ = other.issuedDate_;
      expirationDate_ = other.expirationDate_;
      integrationRequests_ = other.integrationRequests_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public GenerateTokenRequest Clone() {
      return new GenerateTokenRequest(this);
    }

    /// <summary>Field number for the "roles" field.</summary>
    public const int RolesFieldNumber = 1;
    /// <summary>
    /// Codec for field 1 under tag 10, which is 1 &lt;&lt; 3 | 2 with 2 as the length-delimited
    /// wire type. Each Role is written as its own tagged, length-prefixed entry and read back with
    /// Role.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::PublicApi.Role> _repeated_roles_codec
        = pb::FieldCodec.ForMessage(10, global::PublicApi.Role.Parser);
    /// <summary>
    /// Readonly and never null: callers change the contents through Roles instead of assigning a
    /// new list.
    /// </summary>
    private readonly pbc::RepeatedField<global::PublicApi.Role> roles_ = new pbc::RepeatedField<global::PublicApi.Role>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public pbc::RepeatedField<global::PublicApi.Role> Roles {
      get { return roles_; }
    }

    /// <summary>Field number for the "token_name" field.</summary>
    public const int TokenNameFieldNumber = 2;
    /// <summary>
    /// Starts empty and the setter rejects null, so TokenName is never null and the Length checks
    /// below cannot throw.
    /// </summary>
    private string tokenName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public string TokenName {
      get { return tokenName_; }
      set {
        // CheckNotNull throws ArgumentNullException for a null value.
        tokenName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "issued_date" field.</summary>
    public const int IssuedDateFieldNumber = 3;
    /// <summary>
    /// Signed 64-bit value where 0 is the default and is skipped on write, size, hash and merge.
    /// </summary>
    private long issuedDate_;
    /// <summary>
    ///Token issued date
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public long IssuedDate {
      get { return issuedDate_; }
      set {
        issuedDate_ = value;
      }
    }

    /// <summary>Field number for the "expiration_date" field.</summary>
    public const int ExpirationDateFieldNumber = 4;
    /// <summary>
    /// Handled exactly like IssuedDate; nothing here compares or orders the two dates.
    /// </summary>
    private long expirationDate_;
    /// <summary>
    ///Token expiration date
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public long ExpirationDate {
      get { return expirationDate_; }
      set {
        expirationDate_ = value;
      }
    }

    /// <summary>Field number for the "integration_requests" field.</summary>
    public const int IntegrationRequestsFieldNumber = 5;
    /// <summary>
    /// Tag 42 is field 5 with the length-delimited wire type: 5 &lt;&lt; 3 | 2 = 42.
    /// </summary>
    private static readonly pb::FieldCodec<global::PublicApi.IntegrationRequest> _repeated_integrationRequests_codec
        = pb::FieldCodec.ForMessage(42, global::PublicApi.IntegrationRequest.Parser);
    private readonly pbc::RepeatedField<global::PublicApi.IntegrationRequest> integrationRequests_ = new pbc::RepeatedField<global::PublicApi.IntegrationRequest>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public pbc::RepeatedField<global::PublicApi.IntegrationRequest> IntegrationRequests {
      get { return integrationRequests_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override bool Equals(object other) {
      return Equals(other as GenerateTokenRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public bool Equals(GenerateTokenRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField.Equals compares the lists element by element in order, so the same roles in
      // a different order make the messages unequal.
      if(!roles_.Equals(other.roles_)) return false;
      if (TokenName != other.TokenName) return false;
      if (IssuedDate != other.IssuedDate) return false;
      if (ExpirationDate != other.ExpirationDate) return false;
      if(!integrationRequests_.Equals(other.integrationRequests_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override int GetHashCode() {
      int hash = 1;
      // Unlike the scalar fields, the lists are always mixed into the hash, even when empty.
      hash ^= roles_.GetHashCode();
      if (TokenName.Length != 0) hash ^= TokenName.GetHashCode();
      if (IssuedDate != 0L) hash ^= IssuedDate.GetHashCode();
      if (ExpirationDate != 0L) hash ^= ExpirationDate.GetHashCode();
      hash ^= integrationRequests_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in number order: roles (1), name (2), the two dates (3, 4), then integration
      // requests (5). An empty list writes no bytes.
      roles_.WriteTo(ref output, _repeated_roles_codec);
      if (TokenName.Length != 0) {
        // Tag 18 is field 2 as length-delimited (2 << 3 | 2), followed by the byte length and the
        // UTF-8 bytes.
        output.WriteRawTag(18);
        output.WriteString(TokenName);
      }
      if (IssuedDate != 0L) {
        // Tags 24 and 32 are fields 3 and 4 as varints; a negative date is sign-extended and takes
        // ten bytes.
        output.WriteRawTag(24);
        output.WriteInt64(IssuedDate);
      }
      if (ExpirationDate != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(ExpirationDate);
      }
      integrationRequests_.WriteTo(ref output, _repeated_integrationRequests_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public int CalculateSize() {
      int size = 0;
      // Example: one Role with RoleId 7 and action All has a 2-byte body. Adding one tag byte and
      // one length byte makes the roles list add 4.
      size += roles_.CalculateSize(_repeated_roles_codec);
      if (TokenName.Length != 0) {
        // For a TokenName of abc this adds 1 tag byte, 1 length byte and 3 data bytes, 5 in all.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TokenName);
      }
      if (IssuedDate != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(IssuedDate);
      }
      if (ExpirationDate != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ExpirationDate);
      }
      size += integrationRequests_.CalculateSize(_repeated_integrationRequests_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(GenerateTokenRequest other) {
      if (other == null) {
        return;
      }
      // Lists are appended, not replaced: merging a source with two roles into a message with one
      // leaves three, with the existing role first.
      roles_.Add(other.roles_);
      // The scalars follow the nested messages' rule: only a non-empty name or non-zero date in
      // the source replaces the current value.
      if (other.TokenName.Length != 0) {
        TokenName = other.TokenName;
      }
      if (other.IssuedDate != 0L) {
        IssuedDate = other.IssuedDate;
      }
      if (other.ExpirationDate != 0L) {
        ExpirationDate = other.ExpirationDate;
      }
      integrationRequests_.Add(other.integrationRequests_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", "26.0")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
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
            // AddEntriesFrom appends each parsed Role, so every occurrence of tag 10 adds to the
            // list instead of replacing it.
            roles_.AddEntriesFrom(ref input, _repeated_roles_codec);
            break;
          }
          case 18: {
            // A later token_name on the wire replaces an earlier one; the setter's null check
            // never fires here because ReadString returns a string.
            TokenName = input.ReadString();
            break;
          }
          case 24: {
            IssuedDate = input.ReadInt64();
            break;
          }
          case 32: {
            ExpirationDate = input.ReadInt64();
            break;
          }
          case 42: {
            // Same appending rule as roles, for the entries under tag 42.
            integrationRequests_.AddEntriesFrom(ref input, _repeated_integrationRequests_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
