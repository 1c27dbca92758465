/*
 * Defines two protobuf message classes that each hold a user id plus a set of int32 usage
 * counters, and convert them to and from the protobuf binary wire format. Serialization flows from
 * WriteTo into CodedOutputStream, which calls back into InternalWriteTo, while CalculateSize
 * predicts the byte count of that same output. Parsing flows from MergeFrom(CodedInputStream) or
 * the static Parser into InternalMergeFrom, which sets properties tag by tag. Zero-valued fields
 * are neither written nor merged, so a zero counter and an absent one look the same. Tags the
 * classes do not recognize are kept in _unknownFields and written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PAM {
#region Messages
/// <summary>
/// Nine int32 fields keyed by UserId, all defaulting to zero; each field number fixes the wire tag
/// that InternalWriteTo and InternalMergeFrom use for it.
/// </summary>
public sealed class PamUsageByUser : pb::IMessage<PamUsageByUser>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser whose factory yields an empty instance, which parsing then fills through
    /// InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<PamUsageByUser> _parser = new pb::MessageParser<PamUsageByUser>(() => new PamUsageByUser());
    /// <summary>
    /// Holds fields whose tags no case below matches, so they survive a parse-and-write round trip;
    /// stays null until the first such field arrives.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<PamUsageByUser> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 35 selects this message's schema from the PamReflection descriptor list, so it must
      // match this message's position in that list for reflection and JSON output to describe
      // these fields.
      get { return global::PAM.PamReflection.Descriptor.MessageTypes[35]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PamUsageByUser() {
    }

    /// <summary>
    /// Copy constructor: the int fields copy by value, and the unknown-field set is cloned so the
    /// copy and the original do not share it.
    /// </summary>
    public PamUsageByUser(PamUsageByUser other) : this() {
      userId_ = other.userId_;
      recordRotationScheduledOk_ = other.recordRotationScheduledOk_;
      pamConnectionStarted_ = other.pamConnectionStarted_;
      pamTunnelStarted_ = other.pamTunnelStarted_;
      discoveryJobStarted_ = other.discoveryJobStarted_;
      recordRotationOnDemandOk_ = other.recordRotationOnDemandOk_;
      pamSessionRecordingStarted_ = other.pamSessionRecordingStarted_;
      pamRbiStarted_ = other.pamRbiStarted_;
      pamSessionRbiRecordingStarted_ = other.pamSessionRbiRecordingStarted_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PamUsageByUser Clone() {
      return new PamUsageByUser(this);
    }

    /// <summary>
    /// Field number 1 gives wire tag (1 &lt;&lt; 3) | 0 = 8, the constant tested in
    /// InternalMergeFrom and written in InternalWriteTo; renumbering a field means updating both
    /// tag constants.
    /// </summary>
    public const int UserIdFieldNumber = 1;
    private int userId_;
    public int UserId {
        get { return userId_; }
        set {
          userId_ = value;
        }
      }

    public const int RecordRotationScheduledOkFieldNumber = 2;
    private int recordRotationScheduledOk_;
    public int RecordRotationScheduledOk {
        get { return recordRotationScheduledOk_; }
        set {
          recordRotationScheduledOk_ = value;
        }
      }

    public const int PamConnectionStartedFieldNumber = 3;
    private int pamConnectionStarted_;
    public int PamConnectionStarted {
        get { return pamConnectionStarted_; }
        set {
          pamConnectionStarted_ = value;
        }
      }

    public const int PamTunnelStartedFieldNumber = 4;
    private int pamTunnelStarted_;
    public int PamTunnelStarted {
        get { return pamTunnelStarted_; }
        set {
          pamTunnelStarted_ = value;
        }
      }

    public const int DiscoveryJobStartedFieldNumber = 5;
    private int discoveryJobStarted_;
    public int DiscoveryJobStarted {
        get { return discoveryJobStarted_; }
        set {
          discoveryJobStarted_ = value;
        }
      }

    public const int RecordRotationOnDemandOkFieldNumber = 6;
    private int recordRotationOnDemandOk_;
    public int RecordRotationOnDemandOk {
        get { return recordRotationOnDemandOk_; }
        set {
          recordRotationOnDemandOk_ = value;
        }
      }

    public const int PamSessionRecordingStartedFieldNumber = 7;
    private int pamSessionRecordingStarted_;
    public int PamSessionRecordingStarted {
        get { return pamSessionRecordingStarted_; }
        set {
          pamSessionRecordingStarted_ = value;
        }
      }

    public const int PamRbiStartedFieldNumber = 8;
    private int pamRbiStarted_;
    public int PamRbiStarted {
        get { return pamRbiStarted_; }
        set {
          pamRbiStarted_ = value;
        }
      }

    public const int PamSessionRbiRecordingStartedFieldNumber = 9;
    private int pamSessionRbiRecordingStarted_;
    public int PamSessionRbiRecordingStarted {
        get { return pamSessionRbiRecordingStarted_; }
        set {
          pamSessionRbiRecordingStarted_ = value;
        }
      }

    public override bool Equals(object other) {
      return Equals(other as PamUsageByUser);
    }

    /// <summary>
    /// Compares every counter, then the unknown-field sets, so two messages with equal known values
    /// but different unknown fields are unequal.
    /// </summary>
    public bool Equals(PamUsageByUser other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserId != other.UserId) return false;
      if (RecordRotationScheduledOk != other.RecordRotationScheduledOk) return false;
      if (PamConnectionStarted != other.PamConnectionStarted) return false;
      if (PamTunnelStarted != other.PamTunnelStarted) return false;
      if (DiscoveryJobStarted != other.DiscoveryJobStarted) return false;
      if (RecordRotationOnDemandOk != other.RecordRotationOnDemandOk) return false;
      if (PamSessionRecordingStarted != other.PamSessionRecordingStarted) return false;
      if (PamRbiStarted != other.PamRbiStarted) return false;
      if (PamSessionRbiRecordingStarted != other.PamSessionRbiRecordingStarted) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in each nonzero field; since XOR cancels pairs, UserId 5 with
    /// PamTunnelStarted 5 hashes to 1 ^ h(5) ^ h(5) = 1, the same as an all-zero message.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (UserId != 0) hash ^= UserId.GetHashCode();
      if (RecordRotationScheduledOk != 0) hash ^= RecordRotationScheduledOk.GetHashCode();
      if (PamConnectionStarted != 0) hash ^= PamConnectionStarted.GetHashCode();
      if (PamTunnelStarted != 0) hash ^= PamTunnelStarted.GetHashCode();
      if (DiscoveryJobStarted != 0) hash ^= DiscoveryJobStarted.GetHashCode();
      if (RecordRotationOnDemandOk != 0) hash ^= RecordRotationOnDemandOk.GetHashCode();
      if (PamSessionRecordingStarted != 0) hash ^= PamSessionRecordingStarted.GetHashCode();
      if (PamRbiStarted != 0) hash ^= PamRbiStarted.GetHashCode();
      if (PamSessionRbiRecordingStarted != 0) hash ^= PamSessionRbiRecordingStarted.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON text for logging or debugging.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Hands the message to the stream, which calls back into InternalWriteTo below.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Emits fields in ascending field-number order, each as a one-byte tag followed by a varint
    /// value; a zero field is skipped entirely, so an all-zero message without unknown fields
    /// encodes to zero bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (UserId != 0) {
        // Tag 8 is field 1 shifted left three bits with wire type 0 (varint); each following tag
        // rises by 8 per field number, up to 72 for field 9.
        output.WriteRawTag(8);
        output.WriteInt32(UserId);
      }
      if (RecordRotationScheduledOk != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(RecordRotationScheduledOk);
      }
      if (PamConnectionStarted != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(PamConnectionStarted);
      }
      if (PamTunnelStarted != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(PamTunnelStarted);
      }
      if (DiscoveryJobStarted != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(DiscoveryJobStarted);
      }
      if (RecordRotationOnDemandOk != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(RecordRotationOnDemandOk);
      }
      if (PamSessionRecordingStarted != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(PamSessionRecordingStarted);
      }
      if (PamRbiStarted != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(PamRbiStarted);
      }
      if (PamSessionRbiRecordingStarted != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(PamSessionRbiRecordingStarted);
      }
      // Unknown fields are written after all known ones, so their bytes come last in the output.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must agree byte for byte with InternalWriteTo: each nonzero field costs one tag byte plus
    /// its varint length, so UserId 300 takes 1 + 2 = 3 bytes, and any negative value takes 1 + 10
    /// = 11 because int32 varints are sign-extended.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (UserId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UserId);
      }
      if (RecordRotationScheduledOk != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RecordRotationScheduledOk);
      }
      if (PamConnectionStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PamConnectionStarted);
      }
      if (PamTunnelStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PamTunnelStarted);
      }
      if (DiscoveryJobStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DiscoveryJobStarted);
      }
      if (RecordRotationOnDemandOk != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RecordRotationOnDemandOk);
      }
      if (PamSessionRecordingStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PamSessionRecordingStarted);
      }
      if (PamRbiStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PamRbiStarted);
      }
      if (PamSessionRbiRecordingStarted != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PamSessionRbiRecordingStarted);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Nonzero values in other replace this message's values rather than adding to them, so merging
    /// 3 into 5 yields 3; zeros in other leave values unchanged, so a merge cannot reset a counter
    /// to zero, and a null other does nothing.
    /// </summary>
    public void MergeFrom(PamUsageByUser other) {
      if (other == null) {
        return;
      }
      if (other.UserId != 0) {
        UserId = other.UserId;
      }
      if (other.RecordRotationScheduledOk != 0) {
        RecordRotationScheduledOk = other.RecordRotationScheduledOk;
      }
      if (other.PamConnectionStarted != 0) {
        PamConnectionStarted = other.PamConnectionStarted;
      }
      if (other.PamTunnelStarted != 0) {
        PamTunnelStarted = other.PamTunnelStarted;
      }
      if (other.DiscoveryJobStarted != 0) {
        DiscoveryJobStarted = other.DiscoveryJobStarted;
      }
      if (other.RecordRotationOnDemandOk != 0) {
        RecordRotationOnDemandOk = other.RecordRotationOnDemandOk;
      }
      if (other.PamSessionRecordingStarted != 0) {
        PamSessionRecordingStarted = other.PamSessionRecordingStarted;
      }
      if (other.PamRbiStarted != 0) {
        PamRbiStarted = other.PamRbiStarted;
      }
      if (other.PamSessionRbiRecordingStarted != 0) {
        PamSessionRbiRecordingStarted = other.PamSessionRbiRecordingStarted;
      }
      // Fields from other's unknown set are added to this message's set.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Parses from the stream into this existing instance; only fields present in the input
    /// overwrite current values.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Loops until ReadTag returns 0 at the end of input; if a field appears more than once, the
    /// last value read wins.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits of a tag are its wire type, and type 4 marks an end-group, so parsing
        // stops and returns to the caller.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not matched below lands here, including a known field number with an
            // unexpected wire type (field 1 as length-delimited is tag 10), so it is stored
            // instead of rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            UserId = input.ReadInt32();
            break;
          }
          case 16: {
            RecordRotationScheduledOk = input.ReadInt32();
            break;
          }
          case 24: {
            PamConnectionStarted = input.ReadInt32();
            break;
          }
          case 32: {
            PamTunnelStarted = input.ReadInt32();
            break;
          }
          case 40: {
            DiscoveryJobStarted = input.ReadInt32();
            break;
          }
          case 48: {
            RecordRotationOnDemandOk = input.ReadInt32();
            break;
          }
          case 56: {
            PamSessionRecordingStarted = input.ReadInt32();
            break;
          }
          case 64: {
            PamRbiStarted = input.ReadInt32();
            break;
          }
          case 72: {
            PamSessionRbiRecordingStarted = input.ReadInt32();
            break;
          }
        }
      }
    }
  }

/// <summary>
/// Per-user record with five int32 counters, following the same zero-skipping write, merge and hash
/// rules as PamUsageByUser; its tags 8 through 40 equal that class's first five, so bytes from
/// either parse into the other with fields matched by number alone.
/// </summary>
public sealed class NhiUsageByUser : pb::IMessage<NhiUsageByUser>
    , pb::IBufferMessage
{
    private static readonly pb::MessageParser<NhiUsageByUser> _parser = new pb::MessageParser<NhiUsageByUser>(() => new NhiUsageByUser());
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<NhiUsageByUser> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 36 binds this class to the next entry after PamUsageByUser in the PamReflection
      // descriptor list.
      get { return global::PAM.PamReflection.Descriptor.MessageTypes[36]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public NhiUsageByUser() {
    }

    /// <summary>
    /// Copies the five counters by value and clones the unknown-field set so later changes to one
    /// copy leave the other untouched.
    /// </summary>
    public NhiUsageByUser(NhiUsageByUser other) : this() {
      userId_ = other.userId_;
      rotations_ = other.rotations_;
      tunnels_ = other.tunnels_;
      connections_ = other.connections_;
      discoveryJobs_ = other.discoveryJobs_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public NhiUsageByUser Clone() {
      return new NhiUsageByUser(this);
    }

    /// <summary>
    /// Field number 1 maps to wire tag 8; fields 2 to 5 map to tags 16, 24, 32 and 40.
    /// </summary>
    public const int UserIdFieldNumber = 1;
    private int userId_;
    public int UserId {
        get { return userId_; }
        set {
          userId_ = value;
        }
      }

    public const int RotationsFieldNumber = 2;
    private int rotations_;
    public int Rotations {
        get { return rotations_; }
        set {
          rotations_ = value;
        }
      }

    public const int TunnelsFieldNumber = 3;
    private int tunnels_;
    public int Tunnels {
        get { return tunnels_; }
        set {
          tunnels_ = value;
        }
      }

    public const int ConnectionsFieldNumber = 4;
    private int connections_;
    public int Connections {
        get { return connections_; }
        set {
          connections_ = value;
        }
      }

    public const int DiscoveryJobsFieldNumber = 5;
    private int discoveryJobs_;
    public int DiscoveryJobs {
        get { return discoveryJobs_; }
        set {
          discoveryJobs_ = value;
        }
      }

    public override bool Equals(object other) {
      return Equals(other as NhiUsageByUser);
    }

    /// <summary>
    /// Equal only when all five counters and the unknown-field sets match; a null argument returns
    /// false.
    /// </summary>
    public bool Equals(NhiUsageByUser other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserId != other.UserId) return false;
      if (Rotations != other.Rotations) return false;
      if (Tunnels != other.Tunnels) return false;
      if (Connections != other.Connections) return false;
      if (DiscoveryJobs != other.DiscoveryJobs) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Same XOR scheme starting from 1, so an all-zero message hashes to 1 and equal values in two
    /// fields cancel each other.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (UserId != 0) hash ^= UserId.GetHashCode();
      if (Rotations != 0) hash ^= Rotations.GetHashCode();
      if (Tunnels != 0) hash ^= Tunnels.GetHashCode();
      if (Connections != 0) hash ^= Connections.GetHashCode();
      if (DiscoveryJobs != 0) hash ^= DiscoveryJobs.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes nonzero fields in field-number order, then any unknown fields; the output must stay
    /// in step with CalculateSize below.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (UserId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(UserId);
      }
      if (Rotations != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(Rotations);
      }
      if (Tunnels != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(Tunnels);
      }
      if (Connections != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(Connections);
      }
      if (DiscoveryJobs != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(DiscoveryJobs);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// One tag byte plus varint length per nonzero field, so Rotations 1 adds 2 bytes and
    /// DiscoveryJobs -1 adds 11.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (UserId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UserId);
      }
      if (Rotations != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Rotations);
      }
      if (Tunnels != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Tunnels);
      }
      if (Connections != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Connections);
      }
      if (DiscoveryJobs != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DiscoveryJobs);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Overwrites with each nonzero counter from other and ignores its zeros, so counts are
    /// replaced, not summed; a null argument is a no-op.
    /// </summary>
    public void MergeFrom(NhiUsageByUser other) {
      if (other == null) {
        return;
      }
      if (other.UserId != 0) {
        UserId = other.UserId;
      }
      if (other.Rotations != 0) {
        Rotations = other.Rotations;
      }
      if (other.Tunnels != 0) {
        Tunnels = other.Tunnels;
      }
      if (other.Connections != 0) {
        Connections = other.Connections;
      }
      if (other.DiscoveryJobs != 0) {
        DiscoveryJobs = other.DiscoveryJobs;
      }
      // Carries other's unrecognized fields into this message so they are written out on the next
      // serialization.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Same tag loop as PamUsageByUser; tags above 40 or with a non-varint wire type go to the
    /// unknown set.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 ends a group, so the loop returns instead of reading past that group's end.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Keeps the raw field so a later write reproduces it, rather than dropping or
            // rejecting it.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            UserId = input.ReadInt32();
            break;
          }
          case 16: {
            Rotations = input.ReadInt32();
            break;
          }
          case 24: {
            Tunnels = input.ReadInt32();
            break;
          }
          case 32: {
            Connections = input.ReadInt32();
            break;
          }
          case 40: {
            DiscoveryJobs = input.ReadInt32();
            break;
          }
        }
      }
    }
  }
#endregion
}
#endregion Designer generated code
