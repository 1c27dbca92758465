/*
 * Holds two protocol buffer message classes that describe an access workflow and convert it to and
 * from the protobuf binary wire format. WorkflowConfig nests one WorkflowParameters, a repeated
 * list of WorkflowApprover messages and a 64-bit CreatedOn value. WorkflowParameters nests a
 * GraphSync.GraphSyncRef and a TemporalAccessFilter beside scalar flags and counts. Both classes
 * follow one cycle: Parser creates empty instances, InternalMergeFrom reads tags from a stream
 * into fields, CalculateSize and InternalWriteTo emit only non-default fields, and
 * MergeFrom(other) overlays another instance. Fields with tags the class does not know are kept in
 * _unknownFields, so they survive a read-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using pbd = global::Google.Protobuf.WellKnownTypes;
namespace Workflow {

  #region Messages

  /// <summary>
  ///* Defines what kind of workflow will be set up for a given KSM resource.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class WorkflowParameters : pb::IMessage<WorkflowParameters>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory returns a fresh empty WorkflowParameters; parsing then fills
    /// that instance through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<WorkflowParameters> _parser = new pb::MessageParser<WorkflowParameters>(() => new WorkflowParameters());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in; every later use checks for null
    /// or passes it to static UnknownFieldSet helpers that handle null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<WorkflowParameters> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type in the file descriptor built by
      // WorkflowReflection, so this index must match the declaration order in the schema.
      get { return global::Workflow.WorkflowReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowParameters() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowParameters(WorkflowParameters other) : this() {
      // Nested messages are cloned, so editing the copy's Resource or AllowedTimes leaves the
      // source untouched; the scalar fields below are value types and are simply assigned.
      resource_ = other.resource_ != null ? other.resource_.Clone() : null;
      approvalsNeeded_ = other.approvalsNeeded_;
      checkoutNeeded_ = other.checkoutNeeded_;
      startAccessOnApproval_ = other.startAccessOnApproval_;
      requireReason_ = other.requireReason_;
      requireTicket_ = other.requireTicket_;
      requireMFA_ = other.requireMFA_;
      accessLength_ = other.accessLength_;
      allowedTimes_ = other.allowedTimes_ != null ? other.allowedTimes_.Clone() : null;
      // Unknown fields are cloned too, so a copy writes the same bytes as its source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowParameters Clone() {
      return new WorkflowParameters(this);
    }

    /// <summary>Field number for the "resource" field.</summary>
    public const int ResourceFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent: it is then skipped by Equals hashing, by writing and by size
    /// calculation, and the setter accepts null.
    /// </summary>
    private global::GraphSync.GraphSyncRef resource_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::GraphSync.GraphSyncRef Resource {
      get { return resource_; }
      set {
        resource_ = value;
      }
    }

    /// <summary>Field number for the "approvals_needed" field.</summary>
    public const int ApprovalsNeededFieldNumber = 2;
    /// <summary>
    /// Under proto3 rules, 0 is the default and is never written, so a sender cannot tell an
    /// explicit 0 from an unset value.
    /// </summary>
    private int approvalsNeeded_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ApprovalsNeeded {
      get { return approvalsNeeded_; }
      set {
        approvalsNeeded_ = value;
      }
    }

    /// <summary>Field number for the "checkout_needed" field.</summary>
    public const int CheckoutNeededFieldNumber = 3;
    private bool checkoutNeeded_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CheckoutNeeded {
      get { return checkoutNeeded_; }
      set {
        checkoutNeeded_ = value;
      }
    }

    /// <summary>Field number for the "start_access_on_approval" field.</summary>
    public const int StartAccessOnApprovalFieldNumber = 4;
    private bool startAccessOnApproval_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool StartAccessOnApproval {
      get { return startAccessOnApproval_; }
      set {
        startAccessOnApproval_ = value;
      }
    }

    /// <summary>Field number for the "require_reason" field.</summary>
    public const int RequireReasonFieldNumber = 5;
    private bool requireReason_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool RequireReason {
      get { return requireReason_; }
      set {
        requireReason_ = value;
      }
    }

    /// <summary>Field number for the "require_ticket" field.</summary>
    public const int RequireTicketFieldNumber = 6;
    private bool requireTicket_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool RequireTicket {
      get { return requireTicket_; }
      set {
        requireTicket_ = value;
      }
    }

    /// <summary>Field number for the "require_MFA" field.</summary>
    public const int RequireMFAFieldNumber = 7;
    private bool requireMFA_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool RequireMFA {
      get { return requireMFA_; }
      set {
        requireMFA_ = value;
      }
    }

    /// <summary>Field number for the "access_length" field.</summary>
    public const int AccessLengthFieldNumber = 8;
    /// <summary>
    /// Written as a varint; 0 is treated as unset and is left out of the output.
    /// </summary>
    private long accessLength_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long AccessLength {
      get { return accessLength_; }
      set {
        accessLength_ = value;
      }
    }

    /// <summary>Field number for the "allowed_times" field.</summary>
    public const int AllowedTimesFieldNumber = 9;
    /// <summary>
    /// Like Resource, a null here means the filter is absent, and merging or parsing creates an
    /// instance on first use.
    /// </summary>
    private global::Workflow.TemporalAccessFilter allowedTimes_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Workflow.TemporalAccessFilter AllowedTimes {
      get { return allowedTimes_; }
      set {
        allowedTimes_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as WorkflowParameters);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(WorkflowParameters other) {
      // Null never equals an instance, and the same reference short-circuits to true before any
      // field comparison.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two null Resource values as equal and otherwise calls the nested
      // message's own Equals, so the comparison is by value and not by reference.
      if (!object.Equals(Resource, other.Resource)) return false;
      if (ApprovalsNeeded != other.ApprovalsNeeded) return false;
      if (CheckoutNeeded != other.CheckoutNeeded) return false;
      if (StartAccessOnApproval != other.StartAccessOnApproval) return false;
      if (RequireReason != other.RequireReason) return false;
      if (RequireTicket != other.RequireTicket) return false;
      if (RequireMFA != other.RequireMFA) return false;
      if (AccessLength != other.AccessLength) return false;
      if (!object.Equals(AllowedTimes, other.AllowedTimes)) return false;
      // Unknown fields count toward equality, so two messages with the same known fields but
      // different unknown bytes are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Each field is XORed in only when it is not its default, so an unset field and one set to
      // its default give the same hash, just as Equals treats them as the same.
      int hash = 1;
      if (resource_ != null) hash ^= Resource.GetHashCode();
      if (ApprovalsNeeded != 0) hash ^= ApprovalsNeeded.GetHashCode();
      if (CheckoutNeeded != false) hash ^= CheckoutNeeded.GetHashCode();
      if (StartAccessOnApproval != false) hash ^= StartAccessOnApproval.GetHashCode();
      if (RequireReason != false) hash ^= RequireReason.GetHashCode();
      if (RequireTicket != false) hash ^= RequireTicket.GetHashCode();
      if (RequireMFA != false) hash ^= RequireMFA.GetHashCode();
      if (AccessLength != 0L) hash ^= AccessLength.GetHashCode();
      if (allowedTimes_ != null) hash ^= AllowedTimes.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for debugging; the DebuggerDisplay attribute on the class shows this
      // text in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the whole message to the stream, which calls back into InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order, and each one is skipped when it is
      // null, 0 or false.
      if (resource_ != null) {
        // A tag is (field number << 3) | wire type: field 1 with wire type 2 (length-delimited)
        // gives 1*8+2 = 10, followed by the nested message's length and bytes.
        output.WriteRawTag(10);
        output.WriteMessage(Resource);
      }
      if (ApprovalsNeeded != 0) {
        // Tag 16 is field 2 with wire type 0 (varint): 2*8+0 = 16.
        output.WriteRawTag(16);
        output.WriteInt32(ApprovalsNeeded);
      }
      if (CheckoutNeeded != false) {
        output.WriteRawTag(24);
        output.WriteBool(CheckoutNeeded);
      }
      if (StartAccessOnApproval != false) {
        output.WriteRawTag(32);
        output.WriteBool(StartAccessOnApproval);
      }
      if (RequireReason != false) {
        output.WriteRawTag(40);
        output.WriteBool(RequireReason);
      }
      if (RequireTicket != false) {
        output.WriteRawTag(48);
        output.WriteBool(RequireTicket);
      }
      if (RequireMFA != false) {
        output.WriteRawTag(56);
        output.WriteBool(RequireMFA);
      }
      if (AccessLength != 0L) {
        // Tag 64 is field 8 as a varint: 8*8 = 64.
        output.WriteRawTag(64);
        output.WriteInt64(AccessLength);
      }
      if (allowedTimes_ != null) {
        // Tag 74 is field 9, length-delimited: 9*8+2 = 74.
        output.WriteRawTag(74);
        output.WriteMessage(AllowedTimes);
      }
      // Unknown fields go out last, after every known field.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (resource_ != null) {
        // Every tag in this message is below 128, so each tag takes one byte; ComputeMessageSize
        // adds the length prefix plus the nested message's own size.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Resource);
      }
      if (ApprovalsNeeded != 0) {
        // A negative int32 is sign-extended to a 10-byte varint, so ApprovalsNeeded = -1 adds 1+10
        // = 11 bytes, while a value of 3 adds 1+1 = 2.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ApprovalsNeeded);
      }
      if (CheckoutNeeded != false) {
        // A true bool is one tag byte plus the varint 1, always 2 bytes.
        size += 1 + 1;
      }
      if (StartAccessOnApproval != false) {
        size += 1 + 1;
      }
      if (RequireReason != false) {
        size += 1 + 1;
      }
      if (RequireTicket != false) {
        size += 1 + 1;
      }
      if (RequireMFA != false) {
        size += 1 + 1;
      }
      if (AccessLength != 0L) {
        // For example, AccessLength = 300 needs a 2-byte varint, so the field adds 1+2 = 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(AccessLength);
      }
      if (allowedTimes_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(AllowedTimes);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(WorkflowParameters other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Nested messages are merged field by field rather than replaced; an empty target instance
      // is created first when this side has none.
      if (other.resource_ != null) {
        if (resource_ == null) {
          Resource = new global::GraphSync.GraphSyncRef();
        }
        Resource.MergeFrom(other.Resource);
      }
      // Scalars are copied only when the source holds a non-default value, so MergeFrom can never
      // reset a field back to 0 or false.
      if (other.ApprovalsNeeded != 0) {
        ApprovalsNeeded = other.ApprovalsNeeded;
      }
      if (other.CheckoutNeeded != false) {
        CheckoutNeeded = other.CheckoutNeeded;
      }
      if (other.StartAccessOnApproval != false) {
        StartAccessOnApproval = other.StartAccessOnApproval;
      }
      if (other.RequireReason != false) {
        RequireReason = other.RequireReason;
      }
      if (other.RequireTicket != false) {
        RequireTicket = other.RequireTicket;
      }
      if (other.RequireMFA != false) {
        RequireMFA = other.RequireMFA;
      }
      // Same rule: an AccessLength of 0 in other leaves this value unchanged.
      if (other.AccessLength != 0L) {
        AccessLength = other.AccessLength;
      }
      if (other.allowedTimes_ != null) {
        if (allowedTimes_ == null) {
          AllowedTimes = new global::Workflow.TemporalAccessFilter();
        }
        AllowedTimes.MergeFrom(other.AllowedTimes);
      }
      // The UnknownFieldSet helper combines both sets and handles either side being null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads from the stream into this existing instance, which calls back into
      // InternalMergeFrom, so values already set are overlaid and not cleared.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, and this message has no groups, so reading stops
      // there and the caller is left to handle the tag.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag without a case, including a known field number sent with an unexpected wire
            // type, is stored as an unknown field instead of failing.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Tag 10 is Resource; repeated occurrences of it merge into the same instance, following
          // the protobuf rule for repeated embedded messages.
          case 10: {
            if (resource_ == null) {
              Resource = new global::GraphSync.GraphSyncRef();
            }
            input.ReadMessage(Resource);
            break;
          }
          // For scalars, the last occurrence in the stream wins because each read overwrites the
          // field.
          case 16: {
            ApprovalsNeeded = input.ReadInt32();
            break;
          }
          case 24: {
            CheckoutNeeded = input.ReadBool();
            break;
          }
          case 32: {
            StartAccessOnApproval = input.ReadBool();
            break;
          }
          case 40: {
            RequireReason = input.ReadBool();
            break;
          }
          case 48: {
            RequireTicket = input.ReadBool();
            break;
          }
          case 56: {
            RequireMFA = input.ReadBool();
            break;
          }
          case 64: {
            AccessLength = input.ReadInt64();
            break;
          }
          // Tag 74 is AllowedTimes, read and merged the same way as Resource.
          case 74: {
            if (allowedTimes_ == null) {
              AllowedTimes = new global::Workflow.TemporalAccessFilter();
            }
            input.ReadMessage(AllowedTimes);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  ///* Contains info about the specific policy that was applied along with the approvers who are allowed tp approve and the
  ///  workflowParameters.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class WorkflowConfig : pb::IMessage<WorkflowConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser for WorkflowConfig; each parse starts from a new empty instance.
    /// </summary>
    private static readonly pb::MessageParser<WorkflowConfig> _parser = new pb::MessageParser<WorkflowConfig>(() => new WorkflowConfig());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<WorkflowConfig> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 is the third message type in the file descriptor and must match the declaration
      // order in the schema.
      get { return global::Workflow.WorkflowReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowConfig() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowConfig(WorkflowConfig other) : this() {
      // Parameters is cloned when present, so the copy and the source do not share the nested
      // instance.
      parameters_ = other.parameters_ != null ? other.parameters_.Clone() : null;
      // The list is cloned rather than shared, so adding to or removing from one list does not
      // change the other.
      approvers_ = other.approvers_.Clone();
      createdOn_ = other.createdOn_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public WorkflowConfig Clone() {
      return new WorkflowConfig(this);
    }

    /// <summary>Field number for the "parameters" field.</summary>
    public const int ParametersFieldNumber = 1;
    private global::Workflow.WorkflowParameters parameters_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Workflow.WorkflowParameters Parameters {
      get { return parameters_; }
      set {
        parameters_ = value;
      }
    }

    /// <summary>Field number for the "approvers" field.</summary>
    public const int ApproversFieldNumber = 2;
    /// <summary>
    /// The codec fixes tag 18 (field 2, wire type 2: 2*8+2 = 18) and the WorkflowApprover parser
    /// used to read and write each element.
    /// </summary>
    private static readonly pb::FieldCodec<global::Workflow.WorkflowApprover> _repeated_approvers_codec
        = pb::FieldCodec.ForMessage(18, global::Workflow.WorkflowApprover.Parser);
    /// <summary>
    /// Readonly with no setter: callers change the contents through Add, Clear and similar calls,
    /// and the list itself is never null.
    /// </summary>
    private readonly pbc::RepeatedField<global::Workflow.WorkflowApprover> approvers_ = new pbc::RepeatedField<global::Workflow.WorkflowApprover>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Workflow.WorkflowApprover> Approvers {
      get { return approvers_; }
    }

    /// <summary>Field number for the "created_on" field.</summary>
    public const int CreatedOnFieldNumber = 3;
    /// <summary>
    /// A 64-bit value written as a varint and left out when 0.
    /// </summary>
    private long createdOn_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long CreatedOn {
      get { return createdOn_; }
      set {
        createdOn_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as WorkflowConfig);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(WorkflowConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Parameters, other.Parameters)) return false;
      // RepeatedField equality compares count and elements in order, so the same approvers in a
      // different order make the messages unequal.
      if(!approvers_.Equals(other.approvers_)) return false;
      if (CreatedOn != other.CreatedOn) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (parameters_ != null) hash ^= Parameters.GetHashCode();
      // The list's hash is always included, even when it is empty, because the list is never null.
      hash ^= approvers_.GetHashCode();
      if (CreatedOn != 0L) hash ^= CreatedOn.GetHashCode();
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
      if (parameters_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Parameters);
      }
      // Each approver is written as its own tag-18 length-delimited entry; an empty list writes
      // nothing.
      approvers_.WriteTo(ref output, _repeated_approvers_codec);
      if (CreatedOn != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(CreatedOn);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (parameters_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Parameters);
      }
      // Adds one tag byte plus length prefix and body for each element; an empty list contributes
      // 0.
      size += approvers_.CalculateSize(_repeated_approvers_codec);
      if (CreatedOn != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CreatedOn);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(WorkflowConfig other) {
      if (other == null) {
        return;
      }
      if (other.parameters_ != null) {
        if (parameters_ == null) {
          Parameters = new global::Workflow.WorkflowParameters();
        }
        Parameters.MergeFrom(other.Parameters);
      }
      // Approvers from other are appended after the existing ones, not merged by position, so
      // merging twice duplicates entries.
      approvers_.Add(other.approvers_);
      // CreatedOn follows the scalar rule: 0 in other does not overwrite.
      if (other.CreatedOn != 0L) {
        CreatedOn = other.CreatedOn;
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
            if (parameters_ == null) {
              Parameters = new global::Workflow.WorkflowParameters();
            }
            input.ReadMessage(Parameters);
            break;
          }
          case 18: {
            // Each tag-18 entry read adds one approver, so approvers spread across the stream are
            // collected in the order they arrive.
            approvers_.AddEntriesFrom(ref input, _repeated_approvers_codec);
            break;
          }
          case 24: {
            // A later CreatedOn in the same stream replaces an earlier one.
            CreatedOn = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
