/*
 * Holds one Protocol Buffers reply from an automator and converts it to and from the wire format.
 * The reply has scalar fields (id, enabled flag, timestamp, state enum, public key bytes), an
 * optional Version submessage, and a "response" oneof that carries at most one of six payload
 * messages. Parsing enters through Parser or MergeFrom(CodedInputStream), which route to
 * InternalMergeFrom. Writing enters through WriteTo, which routes to InternalWriteTo, and
 * CalculateSize must count exactly the bytes that method emits. The oneof state lives in the
 * shared pair response_ and responseCase_, and every oneof accessor reads or updates both
 * together.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Automator
{
#region Messages

/// <summary>
/// The debugger shows ToString, which is the diagnostic JSON form of the message.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class AutomatorResponse : pb::IMessage<AutomatorResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// The factory returns a new, empty instance for each parse, so parsed messages never share
  /// state.
  /// </summary>
  private static readonly pb::MessageParser<AutomatorResponse> _parser = new pb::MessageParser<AutomatorResponse>(() => new AutomatorResponse());
  /// <summary>
  /// Keeps fields whose tags this class does not recognise, so they survive a parse and
  /// re-serialize round trip; it stays null until such a field is read or merged.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// Field number 1
  public const int AutomatorIdFieldNumber = 1;
  long automatorId_;
  /// Field number 2
  public const int EnabledFieldNumber = 2;
  bool enabled_;
  /// Field number 3
  public const int TimestampFieldNumber = 3;
  long timestamp_;
  /// Field number 4
  public const int ApproveDeviceFieldNumber = 4;

  /// Field number 5
  public const int StatusFieldNumber = 5;

  /// Field number 6
  public const int NotInitializedFieldNumber = 6;

  /// Field number 7
  public const int ErrorFieldNumber = 7;

  public const int ApproveTeamsForUserFieldNumber = 10;

  public const int ApproveTeamsFieldNumber = 11;

  public const int AutomatorStateFieldNumber = 8;
  /// <summary>
  /// Zero is the enum default; a zero state is treated as unset and is never written, hashed or
  /// merged.
  /// </summary>
  AutomatorState automatorState_ = default(AutomatorState);
  public const int AutomatorPublicEccKeyFieldNumber = 9;
  public const int VersionFieldNumber = 12;
  /// <summary>
  /// Null means the Version field is absent; a non-null but empty Version is still written as a
  /// zero-length submessage.
  /// </summary>
  SemanticVersion.Version version_;

  /// <summary>
  /// Holds the payload of the active oneof member; its runtime type is only meaningful together
  /// with responseCase_, which the getters check before casting.
  /// </summary>
  private object response_;
  /// <summary>Enum of possible cases for the "response" oneof.</summary>
  public enum ResponseOneofCase {
    /// <summary>
    /// None is the state of a new message and the state after ClearResponse or after assigning null
    /// to any member.
    /// </summary>
    None = 0,
    ApproveDevice = 4,
    Status = 5,
    NotInitialized = 6,
    Error = 7,
    /// <summary>
    /// Each case value equals its field number, so ApproveTeamsForUser is 10 and ApproveTeams is
    /// 11, even though field numbers 8 and 9 sit outside the oneof.
    /// </summary>
    ApproveTeamsForUser = ApproveTeamsForUserFieldNumber,
    ApproveTeams = ApproveTeamsFieldNumber,
  }

  public static global::Google.Protobuf.MessageParser<AutomatorResponse> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Index 1 is this message's position in the file descriptor's type list. It has to follow any
    // reordering of messages in the schema.
    get { return global::Automator.AutomatorReflection.Descriptor.MessageTypes[1]; }
  }
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  public AutomatorResponse() {
  }
  /// <summary>
  /// Makes a deep copy: Version and the active oneof payload are cloned, while the key ByteString
  /// is assigned directly because ByteString is immutable.
  /// </summary>
  public AutomatorResponse(AutomatorResponse other) : this() {
    automatorId_ = other.automatorId_;
    enabled_ = other.enabled_;
    timestamp_ = other.timestamp_;
    automatorState_ = other.automatorState_;
    automatorPublicEccKey_ = other.automatorPublicEccKey_;
    version_ = other.version_ != null ? other.version_.Clone() : null;
    // Only the active member is cloned; when the case is None no branch runs, and response_ stays
    // null from the field initializer.
    switch (other.ResponseCase) {
      case ResponseOneofCase.ApproveDevice:
        ApproveDevice = other.ApproveDevice.Clone();
        break;
      case ResponseOneofCase.Status:
        Status = other.Status.Clone();
        break;
      case ResponseOneofCase.NotInitialized:
        NotInitialized = other.NotInitialized.Clone();
        break;
      case ResponseOneofCase.Error:
        Error = other.Error.Clone();
        break;
      case ResponseOneofCase.ApproveTeamsForUser:
        ApproveTeamsForUser = other.ApproveTeamsForUser.Clone();
        break;
      case ResponseOneofCase.ApproveTeams:
        ApproveTeams = other.ApproveTeams.Clone();
        break;
    }

    // Unknown fields are cloned too, so later merges into either copy do not affect the other.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }
  public AutomatorResponse Clone() {
    return new AutomatorResponse(this);
  }

  public long AutomatorId {
    get { return automatorId_; }
    set {
      automatorId_ = (long) value;
    }
  }

  public bool Enabled {
    get { return enabled_; }
    set {
      enabled_ = (bool) value;
    }
  }

  public long Timestamp {
    get { return timestamp_; }
    set {
      timestamp_ = (long) value;
    }
  }

  /// <summary>
  /// Assigning any oneof member overwrites the shared response_. For example, setting Status and
  /// then ApproveDevice makes Status return null and ResponseCase return ApproveDevice. Assigning
  /// null resets the case to None.
  /// </summary>
  public ApproveDeviceResponse ApproveDevice {
    get { return responseCase_ == ResponseOneofCase.ApproveDevice ? (ApproveDeviceResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ApproveDevice;
    }
  }

  public StatusResponse Status {
    get { return responseCase_ == ResponseOneofCase.Status ? (StatusResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.Status;
    }
  }

  public NotInitializedResponse NotInitialized {
    get { return responseCase_ == ResponseOneofCase.NotInitialized ? (NotInitializedResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.NotInitialized;
    }
  }

  public ErrorResponse Error {
    get { return responseCase_ == ResponseOneofCase.Error ? (ErrorResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.Error;
    }
  }

  public ApproveTeamsForUserResponse ApproveTeamsForUser {
    get { return responseCase_ == ResponseOneofCase.ApproveTeamsForUser ? (ApproveTeamsForUserResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ApproveTeamsForUser;
    }
  }

  public ApproveTeamsResponse ApproveTeams {
    get { return responseCase_ == ResponseOneofCase.ApproveTeams ? (ApproveTeamsResponse) response_ : null; }
    set {
      response_ = value;
      responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ApproveTeams;
    }
  }

  public AutomatorState AutomatorState {
    get { return automatorState_; }
    set {
      automatorState_ = value;
    }
  }

  private pb::ByteString automatorPublicEccKey_ = pb::ByteString.Empty;
  public pb::ByteString AutomatorPublicEccKey {
    get { return automatorPublicEccKey_; }
    set {
      // A null key throws ArgumentNullException; assign ByteString.Empty to clear the field
      // instead.
      automatorPublicEccKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public SemanticVersion.Version Version {
    get { return version_; }
    set {
      version_ = value;
    }
  }

  private ResponseOneofCase responseCase_ = ResponseOneofCase.None;
  public ResponseOneofCase ResponseCase {
    get { return responseCase_; }
  }

  /// <summary>
  /// Drops the active payload and resets the case, leaving all fields outside the oneof untouched.
  /// </summary>
  public void ClearResponse() {
    responseCase_ = ResponseOneofCase.None;
    response_ = null;
  }

  public override bool Equals(object other) {
    return Equals(other as AutomatorResponse);
  }

  /// <summary>
  /// Every oneof getter returns null unless its case is active, so two messages with different
  /// active members already differ at the first mismatching getter; the ResponseCase check also
  /// catches the remaining mismatches.
  /// </summary>
  public bool Equals(AutomatorResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (AutomatorId != other.AutomatorId) return false;
    if (Enabled != other.Enabled) return false;
    if (Timestamp != other.Timestamp) return false;
    if (!object.Equals(ApproveDevice, other.ApproveDevice)) return false;
    if (!object.Equals(Status, other.Status)) return false;
    if (!object.Equals(NotInitialized, other.NotInitialized)) return false;
    if (!object.Equals(Error, other.Error)) return false;
    if (!object.Equals(ApproveTeamsForUser, other.ApproveTeamsForUser)) return false;
    if (!object.Equals(ApproveTeams, other.ApproveTeams)) return false;
    if (AutomatorState != other.AutomatorState) return false;
    if (AutomatorPublicEccKey != other.AutomatorPublicEccKey) return false;
    if (!object.Equals(Version, other.Version)) return false;
    if (ResponseCase != other.ResponseCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// XORs in the hash of each non-default field, starting from 1. Fields skipped here are exactly
  /// the ones at their default values, so messages that compare equal also hash equally.
  /// </summary>
  public override int GetHashCode() {
    int hash = 1;
    if (AutomatorId != 0L) hash ^= AutomatorId.GetHashCode();
    if (Enabled != false) hash ^= Enabled.GetHashCode();
    if (Timestamp != 0L) hash ^= Timestamp.GetHashCode();
    if (responseCase_ == ResponseOneofCase.ApproveDevice) hash ^= ApproveDevice.GetHashCode();
    if (responseCase_ == ResponseOneofCase.Status) hash ^= Status.GetHashCode();
    if (responseCase_ == ResponseOneofCase.NotInitialized) hash ^= NotInitialized.GetHashCode();
    if (responseCase_ == ResponseOneofCase.Error) hash ^= Error.GetHashCode();
    if (responseCase_ == ResponseOneofCase.ApproveTeamsForUser) hash ^= ApproveTeamsForUser.GetHashCode();
    if (responseCase_ == ResponseOneofCase.ApproveTeams) hash ^= ApproveTeams.GetHashCode();
    if (AutomatorState != default(AutomatorState)) hash ^= AutomatorState.GetHashCode();
    if (AutomatorPublicEccKey.Length != 0) hash ^= AutomatorPublicEccKey.GetHashCode();
    if (version_ != null) hash ^= Version.GetHashCode();
    // Folding in the case number separates a message with no active member from one whose active
    // member hashes to zero.
    hash ^= (int) responseCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  /// <summary>
  /// The output is meant for logs and debugging, not for parsing back.
  /// </summary>
  public override string ToString() {
    return JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  /// <summary>
  /// Each tag is field number shifted left three bits, ORed with the wire type. For example, 8 is
  /// field 1 as varint (1&lt;&lt;3|0), 34 is field 4 as length-delimited (4&lt;&lt;3|2), and 98 is
  /// field 12 (12&lt;&lt;3|2). Fields go out in ascending field number, which is why the state (8)
  /// and key (9) come between the oneof members 7 and 10.
  /// </summary>
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (AutomatorId != 0L) {
      output.WriteRawTag(8);
      output.WriteInt64(AutomatorId);
    }
    if (Enabled != false) {
      output.WriteRawTag(16);
      output.WriteBool(Enabled);
    }
    if (Timestamp != 0L) {
      output.WriteRawTag(24);
      output.WriteInt64(Timestamp);
    }
    if (responseCase_ == ResponseOneofCase.ApproveDevice) {
      output.WriteRawTag(34);
      output.WriteMessage(ApproveDevice);
    }
    if (responseCase_ == ResponseOneofCase.Status) {
      output.WriteRawTag(42);
      output.WriteMessage(Status);
    }
    if (responseCase_ == ResponseOneofCase.NotInitialized) {
      output.WriteRawTag(50);
      output.WriteMessage(NotInitialized);
    }
    if (responseCase_ == ResponseOneofCase.Error) {
      output.WriteRawTag(58);
      output.WriteMessage(Error);
    }
    // The enum is written as its integer value, so values outside the declared members still
    // round-trip.
    if (AutomatorState != default(AutomatorState)) {
      output.WriteRawTag(64);
      output.WriteEnum((int) AutomatorState);
    }
    if (AutomatorPublicEccKey.Length != 0) {
      output.WriteRawTag(74);
      output.WriteBytes(AutomatorPublicEccKey);
    }
    if (responseCase_ == ResponseOneofCase.ApproveTeamsForUser) {
      output.WriteRawTag(82);
      output.WriteMessage(ApproveTeamsForUser);
    }
    if (responseCase_ == ResponseOneofCase.ApproveTeams) {
      output.WriteRawTag(90);
      output.WriteMessage(ApproveTeams);
    }
    if (version_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(Version);
    }
    // Unknown fields are appended last, after all known fields.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Every tag here costs one byte, because every field number is below 16 and so fits in a
  /// one-byte varint tag; that is the leading 1 in each term.
  /// </summary>
  public int CalculateSize() {
    var size = 0;
    if (AutomatorId != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(AutomatorId);
    }
    if (Enabled != false) {
      // A bool is always a single varint byte, and only true is ever written.
      size += 1 + 1;
    }
    if (Timestamp != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(Timestamp);
    }
    if (responseCase_ == ResponseOneofCase.ApproveDevice) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ApproveDevice);
    }
    if (responseCase_ == ResponseOneofCase.Status) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Status);
    }
    if (responseCase_ == ResponseOneofCase.NotInitialized) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(NotInitialized);
    }
    if (responseCase_ == ResponseOneofCase.Error) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Error);
    }
    if (responseCase_ == ResponseOneofCase.ApproveTeamsForUser) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ApproveTeamsForUser);
    }
    if (responseCase_ == ResponseOneofCase.ApproveTeams) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ApproveTeams);
    }
    if (AutomatorState != default(AutomatorState)) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AutomatorState);
    }
    if (AutomatorPublicEccKey.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(AutomatorPublicEccKey);
    }
    if (version_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Version);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Scalars are copied only when the other value is non-default, so a merge can never reset a
  /// field back to zero, false or empty. Version is merged field by field into any existing
  /// instance.
  /// </summary>
  public void MergeFrom(AutomatorResponse other) {
    if (other == null) {
      return;
    }
    if (other.AutomatorId != 0L) {
      AutomatorId = other.AutomatorId;
    }
    if (other.Enabled != false) {
      Enabled = other.Enabled;
    }
    if (other.Timestamp != 0L) {
      Timestamp = other.Timestamp;
    }
    if (other.AutomatorState != default(AutomatorState)) {
      AutomatorState = other.AutomatorState;
    }
    if (other.AutomatorPublicEccKey.Length != 0) {
      AutomatorPublicEccKey = other.AutomatorPublicEccKey;
    }
    if (other.version_ != null) {
      if (version_ == null) {
        Version = new SemanticVersion.Version();
      }
      Version.MergeFrom(other.Version);
    }
    // If the other message has the same case active, its payload is merged into the existing one.
    // If the case differs, the getter returns null, so a new instance replaces whatever member was
    // active.
    switch (other.ResponseCase) {
      case ResponseOneofCase.ApproveDevice:
        if (ApproveDevice == null) {
          ApproveDevice = new ApproveDeviceResponse();
        }
        ApproveDevice.MergeFrom(other.ApproveDevice);
        break;
      case ResponseOneofCase.Status:
        if (Status == null) {
          Status = new StatusResponse();
        }
        Status.MergeFrom(other.Status);
        break;
      case ResponseOneofCase.NotInitialized:
        if (NotInitialized == null) {
          NotInitialized = new NotInitializedResponse();
        }
        NotInitialized.MergeFrom(other.NotInitialized);
        break;
      case ResponseOneofCase.Error:
        if (Error == null) {
          Error = new ErrorResponse();
        }
        Error.MergeFrom(other.Error);
        break;
      case ResponseOneofCase.ApproveTeamsForUser:
        if (ApproveTeamsForUser == null) {
          ApproveTeamsForUser = new ApproveTeamsForUserResponse();
        }
        ApproveTeamsForUser.MergeFrom(other.ApproveTeamsForUser);
        break;
      case ResponseOneofCase.ApproveTeams:
        if (ApproveTeams == null) {
          ApproveTeams = new ApproveTeamsResponse();
        }
        ApproveTeams.MergeFrom(other.ApproveTeams);
        break;
    }

    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  /// <summary>
  /// Reads tags until ReadTag returns 0, the end of the current input or length limit. A field that
  /// repeats is applied again, so the last scalar value wins and submessages accumulate.
  /// </summary>
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    // Wire type 4 marks an end group. Returning here hands control back to the caller that is
    // reading the enclosing group.
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Any tag not matched below, including a known field number sent with an unexpected wire
          // type, is stored as an unknown field instead of failing.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          AutomatorId = input.ReadInt64();
          break;
        }
        case 16: {
          Enabled = input.ReadBool();
          break;
        }
        case 24: {
          Timestamp = input.ReadInt64();
          break;
        }
        // When ApproveDevice is already active, its content is copied into the new builder first,
        // so repeated occurrences of field 4 merge rather than replace. If another member was
        // active, the assignment on the last line of this case displaces it.
        case 34: {
          global::Automator.ApproveDeviceResponse subBuilder = new global::Automator.ApproveDeviceResponse();
          if (responseCase_ == ResponseOneofCase.ApproveDevice) {
            subBuilder.MergeFrom(ApproveDevice);
          }
          input.ReadMessage(subBuilder);
          ApproveDevice = subBuilder;
          break;
        }
        case 42: {
          global::Automator.StatusResponse subBuilder = new global::Automator.StatusResponse();
          if (responseCase_ == ResponseOneofCase.Status) {
            subBuilder.MergeFrom(Status);
          }
          input.ReadMessage(subBuilder);
          Status = subBuilder;
          break;
        }
        case 50: {
          global::Automator.NotInitializedResponse subBuilder = new global::Automator.NotInitializedResponse();
          if (responseCase_ == ResponseOneofCase.NotInitialized) {
            subBuilder.MergeFrom(NotInitialized);
          }
          input.ReadMessage(subBuilder);
          NotInitialized = subBuilder;
          break;
        }
        case 58: {
          global::Automator.ErrorResponse subBuilder = new global::Automator.ErrorResponse();
          if (responseCase_ == ResponseOneofCase.Error) {
            subBuilder.MergeFrom(Error);
          }
          input.ReadMessage(subBuilder);
          Error = subBuilder;
          break;
        }
        case 64: {
          // The integer is cast without checking, so numbers that no enum member names are kept as
          // they are.
          AutomatorState = (global::Automator.AutomatorState) input.ReadEnum();
          break;
        }
        case 74: {
          // The key is replaced outright, never appended to.
          AutomatorPublicEccKey = input.ReadBytes();
          break;
        }
        case 82: {
          global::Automator.ApproveTeamsForUserResponse subBuilder = new global::Automator.ApproveTeamsForUserResponse();
          if (responseCase_ == ResponseOneofCase.ApproveTeamsForUser) {
            subBuilder.MergeFrom(ApproveTeamsForUser);
          }
          input.ReadMessage(subBuilder);
          ApproveTeamsForUser = subBuilder;
          break;
        }
        case 90: {
          global::Automator.ApproveTeamsResponse subBuilder = new global::Automator.ApproveTeamsResponse();
          if (responseCase_ == ResponseOneofCase.ApproveTeams) {
            subBuilder.MergeFrom(ApproveTeams);
          }
          input.ReadMessage(subBuilder);
          ApproveTeams = subBuilder;
          break;
        }
        // Version is read into the existing instance when there is one, so repeated occurrences of
        // field 12 merge their contents.
        case 98: {
          if (version_ == null) {
            Version = new SemanticVersion.Version();
          }
          input.ReadMessage(Version);
          break;
        }
      }
    }
  }

}

#endregion

}
