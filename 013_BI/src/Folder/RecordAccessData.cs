/*
 * Holds one access entry for a record as a protobuf message: two byte-string identifiers, two
 * enums, thirteen boolean flags, two 64-bit integers and an optional nested TLAProperties message.
 * Parsing goes through Parser or MergeFrom(CodedInputStream) into InternalMergeFrom, which reads
 * tags until the input ends. Writing goes through WriteTo into InternalWriteTo, and CalculateSize
 * must count exactly the bytes that InternalWriteTo emits. A field holding its default (empty
 * bytes, an Unspecified enum, false, 0 or a null message) is treated as absent throughout: it is
 * not written, sized, hashed or merged. Tags the parser does not recognise are kept in
 * _unknownFields so they survive a parse-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Folder {

  /// <summary>
  /// Sealed message type; implementing IBufferMessage as well as IMessage lets the protobuf library
  /// call the ref-struct InternalWriteTo and InternalMergeFrom directly instead of going through
  /// streams.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class RecordAccessData : pb::IMessage<RecordAccessData>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory makes an empty instance that parsing then fills through
    /// MergeFrom; being static and readonly, one parser serves every caller.
    /// </summary>
    private static readonly pb::MessageParser<RecordAccessData> _parser = new pb::MessageParser<RecordAccessData>(() => new RecordAccessData());
    /// <summary>
    /// Stays null until parsing or merging meets a tag with no matching case; null is handled
    /// everywhere as "no unknown fields".
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "access_type_uid" field.</summary>
    public const int AccessTypeUidFieldNumber = 1;
    /// <summary>
    /// Starts as ByteString.Empty rather than null, and the setter rejects null, so Length can be
    /// read in every method without a null check.
    /// </summary>
    private pb::ByteString accessTypeUid_ = pb::ByteString.Empty;

    /// <summary>Field number for the "access_type" field.</summary>
    public const int AccessTypeFieldNumber = 2;
    /// <summary>
    /// ATUnspecified is the default, and every method compares against it to decide whether the
    /// field counts as present.
    /// </summary>
    private global::Folder.AccessType accessType_ = global::Folder.AccessType.ATUnspecified;

    /// <summary>Field number for the "record_uid" field.</summary>
    public const int RecordUidFieldNumber = 3;
    private pb::ByteString recordUid_ = pb::ByteString.Empty;

    /// <summary>Field number for the "access_role_type" field.</summary>
    public const int AccessRoleTypeFieldNumber = 4;
    private global::Folder.AccessRoleType accessRoleType_ = global::Folder.AccessRoleType.ARTUnspecified;

    /// <summary>Field number for the "owner" field.</summary>
    public const int OwnerFieldNumber = 5;
    /// <summary>
    /// Fields 5 to 17 are plain bools whose default false means absent; each costs two bytes on the
    /// wire when true, one tag byte and one value byte, or three from field 16 on.
    /// </summary>
    private bool owner_;

    /// <summary>Field number for the "inherited" field.</summary>
    public const int InheritedFieldNumber = 6;
    private bool inherited_;

    /// <summary>Field number for the "hidden" field.</summary>
    public const int HiddenFieldNumber = 7;
    private bool hidden_;

    /// <summary>Field number for the "denied_access" field.</summary>
    public const int DeniedAccessFieldNumber = 8;
    private bool deniedAccess_;

    /// <summary>Field number for the "can_view_title" field.</summary>
    public const int CanViewTitleFieldNumber = 9;
    private bool canViewTitle_;

    /// <summary>Field number for the "can_edit" field.</summary>
    public const int CanEditFieldNumber = 10;
    private bool canEdit_;

    /// <summary>Field number for the "can_view" field.</summary>
    public const int CanViewFieldNumber = 11;
    private bool canView_;

    /// <summary>Field number for the "can_list_access" field.</summary>
    public const int CanListAccessFieldNumber = 12;
    private bool canListAccess_;

    /// <summary>Field number for the "can_update_access" field.</summary>
    public const int CanUpdateAccessFieldNumber = 13;
    private bool canUpdateAccess_;

    /// <summary>Field number for the "can_delete" field.</summary>
    public const int CanDeleteFieldNumber = 14;
    private bool canDelete_;

    /// <summary>Field number for the "can_change_ownership" field.</summary>
    public const int CanChangeOwnershipFieldNumber = 15;
    private bool canChangeOwnership_;

    /// <summary>Field number for the "can_request_access" field.</summary>
    public const int CanRequestAccessFieldNumber = 16;
    private bool canRequestAccess_;

    /// <summary>Field number for the "can_approve_access" field.</summary>
    public const int CanApproveAccessFieldNumber = 17;
    private bool canApproveAccess_;

    /// <summary>Field number for the "date_created" field.</summary>
    public const int DateCreatedFieldNumber = 18;
    /// <summary>
    /// Fields 18 and 19 are signed 64-bit values written as plain varints, so a negative value
    /// takes the full ten bytes.
    /// </summary>
    private long dateCreated_;

    /// <summary>Field number for the "last_modified" field.</summary>
    public const int LastModifiedFieldNumber = 19;
    private long lastModified_;

    /// <summary>Field number for the "tla_properties" field.</summary>
    public const int TlaPropertiesFieldNumber = 20;
    /// <summary>
    /// Null means the nested message is absent; it is the only field with that meaning, and it is
    /// cloned or merged rather than assigned wherever a copy is made.
    /// </summary>
    private global::Common.Tla.TLAProperties tlaProperties_;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<RecordAccessData> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up the first message type registered in the file descriptor from FolderReflection,
      // which is where reflection and JSON formatting get field names and numbers.
      get { return global::Folder.FolderReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RecordAccessData() {
    }

    /// <summary>
    /// Copy constructor used by Clone; ByteString values are immutable and can be shared, but the
    /// nested message is cloned so that editing the copy cannot change the source.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RecordAccessData(RecordAccessData other) : this() {
      accessTypeUid_ = other.accessTypeUid_;
      accessType_ = other.accessType_;
      recordUid_ = other.recordUid_;
      accessRoleType_ = other.accessRoleType_;
      owner_ = other.owner_;
      inherited_ = other.inherited_;
      hidden_ = other.hidden_;
      deniedAccess_ = other.deniedAccess_;
      canViewTitle_ = other.canViewTitle_;
      canEdit_ = other.canEdit_;
      canView_ = other.canView_;
      canListAccess_ = other.canListAccess_;
      canUpdateAccess_ = other.canUpdateAccess_;
      canDelete_ = other.canDelete_;
      canChangeOwnership_ = other.canChangeOwnership_;
      canRequestAccess_ = other.canRequestAccess_;
      canApproveAccess_ = other.canApproveAccess_;
      dateCreated_ = other.dateCreated_;
      lastModified_ = other.lastModified_;
      // Deep copy of the nested message, or null when the source has none, so presence carries
      // over exactly.
      tlaProperties_ = other.tlaProperties_ != null ? other.tlaProperties_.Clone() : null;
      // Clone on a null set returns null, so a source without unknown fields yields a copy without
      // them.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public RecordAccessData Clone() {
      // Returns a deep copy built by the copy constructor.
      return new RecordAccessData(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString AccessTypeUid {
      get { return accessTypeUid_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the invariant that this
        // field is never null; an empty ByteString is the way to clear it.
        accessTypeUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Folder.AccessType AccessType {
      get { return accessType_; }
      set {
        accessType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString RecordUid {
      get { return recordUid_; }
      set {
        recordUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Folder.AccessRoleType AccessRoleType {
      get { return accessRoleType_; }
      set {
        accessRoleType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Owner {
      get { return owner_; }
      set {
        owner_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Inherited {
      get { return inherited_; }
      set {
        inherited_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Hidden {
      get { return hidden_; }
      set {
        hidden_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool DeniedAccess {
      get { return deniedAccess_; }
      set {
        deniedAccess_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanViewTitle {
      get { return canViewTitle_; }
      set {
        canViewTitle_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanEdit {
      get { return canEdit_; }
      set {
        canEdit_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanView {
      get { return canView_; }
      set {
        canView_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanListAccess {
      get { return canListAccess_; }
      set {
        canListAccess_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanUpdateAccess {
      get { return canUpdateAccess_; }
      set {
        canUpdateAccess_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanDelete {
      get { return canDelete_; }
      set {
        canDelete_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanChangeOwnership {
      get { return canChangeOwnership_; }
      set {
        canChangeOwnership_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanRequestAccess {
      get { return canRequestAccess_; }
      set {
        canRequestAccess_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CanApproveAccess {
      get { return canApproveAccess_; }
      set {
        canApproveAccess_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long DateCreated {
      get { return dateCreated_; }
      set {
        dateCreated_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long LastModified {
      get { return lastModified_; }
      set {
        lastModified_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Common.Tla.TLAProperties TlaProperties {
      get { return tlaProperties_; }
      set {
        // Unlike the byte-string setters this one accepts null, and assigning null marks the
        // nested message as absent.
        tlaProperties_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Casting with as gives null for any other type, and the typed overload returns false for
      // null.
      return Equals(other as RecordAccessData);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(RecordAccessData other) {
      // A null argument is never equal; the same instance is equal without comparing any fields.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString overloads != to compare contents, so two separately parsed copies of the same
      // bytes count as equal.
      if (AccessTypeUid != other.AccessTypeUid) return false;
      if (AccessType != other.AccessType) return false;
      if (RecordUid != other.RecordUid) return false;
      if (AccessRoleType != other.AccessRoleType) return false;
      if (Owner != other.Owner) return false;
      if (Inherited != other.Inherited) return false;
      if (Hidden != other.Hidden) return false;
      if (DeniedAccess != other.DeniedAccess) return false;
      if (CanViewTitle != other.CanViewTitle) return false;
      if (CanEdit != other.CanEdit) return false;
      if (CanView != other.CanView) return false;
      if (CanListAccess != other.CanListAccess) return false;
      if (CanUpdateAccess != other.CanUpdateAccess) return false;
      if (CanDelete != other.CanDelete) return false;
      if (CanChangeOwnership != other.CanChangeOwnership) return false;
      if (CanRequestAccess != other.CanRequestAccess) return false;
      if (CanApproveAccess != other.CanApproveAccess) return false;
      if (DateCreated != other.DateCreated) return false;
      if (LastModified != other.LastModified) return false;
      // object.Equals returns true when both are null and otherwise calls the nested message's own
      // Equals, so presence and contents are both compared.
      if (!object.Equals(TlaProperties, other.TlaProperties)) return false;
      // Unknown fields take part too, so two messages that differ only in tags this type does not
      // know are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // XORs the hash of each non-default field onto a seed of 1; skipping defaults keeps the
      // result consistent with Equals, where a default and an unset field are the same thing.
      int hash = 1;
      if (AccessTypeUid.Length != 0) hash ^= AccessTypeUid.GetHashCode();
      if (AccessType != global::Folder.AccessType.ATUnspecified) hash ^= AccessType.GetHashCode();
      if (RecordUid.Length != 0) hash ^= RecordUid.GetHashCode();
      if (AccessRoleType != global::Folder.AccessRoleType.ARTUnspecified) hash ^= AccessRoleType.GetHashCode();
      // true.GetHashCode() is 1 for every bool flag, so for example Owner and Inherited both true
      // cancel out and leave the hash at 1; such collisions are allowed, since only equal messages
      // must hash alike.
      if (Owner != false) hash ^= Owner.GetHashCode();
      if (Inherited != false) hash ^= Inherited.GetHashCode();
      if (Hidden != false) hash ^= Hidden.GetHashCode();
      if (DeniedAccess != false) hash ^= DeniedAccess.GetHashCode();
      if (CanViewTitle != false) hash ^= CanViewTitle.GetHashCode();
      if (CanEdit != false) hash ^= CanEdit.GetHashCode();
      if (CanView != false) hash ^= CanView.GetHashCode();
      if (CanListAccess != false) hash ^= CanListAccess.GetHashCode();
      if (CanUpdateAccess != false) hash ^= CanUpdateAccess.GetHashCode();
      if (CanDelete != false) hash ^= CanDelete.GetHashCode();
      if (CanChangeOwnership != false) hash ^= CanChangeOwnership.GetHashCode();
      if (CanRequestAccess != false) hash ^= CanRequestAccess.GetHashCode();
      if (CanApproveAccess != false) hash ^= CanApproveAccess.GetHashCode();
      if (DateCreated != 0L) hash ^= DateCreated.GetHashCode();
      if (LastModified != 0L) hash ^= LastModified.GetHashCode();
      // Reads the backing field for the null check so that an absent nested message adds nothing.
      if (tlaProperties_ != null) hash ^= TlaProperties.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text through the library's diagnostic formatter, which the DebuggerDisplay
      // attribute above the class also shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the library, which calls InternalWriteTo below through IBufferMessage.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order and only when not at their default;
      // each tag is the field number shifted left by three, OR'd with the wire type.
      if (AccessTypeUid.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (1 << 3 | 2), a length-delimited field: the length
        // prefix and then the raw bytes.
        output.WriteRawTag(10);
        output.WriteBytes(AccessTypeUid);
      }
      if (AccessType != global::Folder.AccessType.ATUnspecified) {
        // Tag 16 is field 2 with wire type 0 (2 << 3 | 0), so the enum is written as a varint of
        // its integer value.
        output.WriteRawTag(16);
        output.WriteEnum((int) AccessType);
      }
      if (RecordUid.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(RecordUid);
      }
      if (AccessRoleType != global::Folder.AccessRoleType.ARTUnspecified) {
        output.WriteRawTag(32);
        output.WriteEnum((int) AccessRoleType);
      }
      if (Owner != false) {
        output.WriteRawTag(40);
        output.WriteBool(Owner);
      }
      if (Inherited != false) {
        output.WriteRawTag(48);
        output.WriteBool(Inherited);
      }
      if (Hidden != false) {
        output.WriteRawTag(56);
        output.WriteBool(Hidden);
      }
      if (DeniedAccess != false) {
        output.WriteRawTag(64);
        output.WriteBool(DeniedAccess);
      }
      if (CanViewTitle != false) {
        output.WriteRawTag(72);
        output.WriteBool(CanViewTitle);
      }
      if (CanEdit != false) {
        output.WriteRawTag(80);
        output.WriteBool(CanEdit);
      }
      if (CanView != false) {
        output.WriteRawTag(88);
        output.WriteBool(CanView);
      }
      if (CanListAccess != false) {
        output.WriteRawTag(96);
        output.WriteBool(CanListAccess);
      }
      if (CanUpdateAccess != false) {
        output.WriteRawTag(104);
        output.WriteBool(CanUpdateAccess);
      }
      if (CanDelete != false) {
        output.WriteRawTag(112);
        output.WriteBool(CanDelete);
      }
      if (CanChangeOwnership != false) {
        output.WriteRawTag(120);
        output.WriteBool(CanChangeOwnership);
      }
      if (CanRequestAccess != false) {
        // Field 16 with wire type 0 gives tag 128, which as a varint needs two bytes: 128 & 0x7F
        // with the continuation bit set is 128, then 128 >> 7 is 1.
        output.WriteRawTag(128, 1);
        output.WriteBool(CanRequestAccess);
      }
      if (CanApproveAccess != false) {
        output.WriteRawTag(136, 1);
        output.WriteBool(CanApproveAccess);
      }
      if (DateCreated != 0L) {
        // Field 18 gives tag 18 << 3 = 144, which as a varint is 144 & 0x7F = 16 with the
        // continuation bit, that is 144, followed by 1.
        output.WriteRawTag(144, 1);
        output.WriteInt64(DateCreated);
      }
      if (LastModified != 0L) {
        output.WriteRawTag(152, 1);
        output.WriteInt64(LastModified);
      }
      if (tlaProperties_ != null) {
        // Field 20 with wire type 2 gives tag 162, written as the varint bytes 162 and 1;
        // WriteMessage then writes the nested size prefix and its contents.
        output.WriteRawTag(162, 1);
        output.WriteMessage(TlaProperties);
      }
      if (_unknownFields != null) {
        // Unknown fields are written last, after all known fields, in the order they were read.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must add up the same fields under the same conditions as InternalWriteTo, since the
      // library uses this total to size the output and for the length prefix when this message is
      // nested.
      int size = 0;
      if (AccessTypeUid.Length != 0) {
        // The 1 counts the tag byte; ComputeBytesSize covers the length varint plus the bytes, so
        // a 16-byte value adds 1 + 1 + 16 = 18.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AccessTypeUid);
      }
      if (AccessType != global::Folder.AccessType.ATUnspecified) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AccessType);
      }
      if (RecordUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(RecordUid);
      }
      if (AccessRoleType != global::Folder.AccessRoleType.ARTUnspecified) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AccessRoleType);
      }
      if (Owner != false) {
        // One tag byte plus one byte for the bool value.
        size += 1 + 1;
      }
      if (Inherited != false) {
        size += 1 + 1;
      }
      if (Hidden != false) {
        size += 1 + 1;
      }
      if (DeniedAccess != false) {
        size += 1 + 1;
      }
      if (CanViewTitle != false) {
        size += 1 + 1;
      }
      if (CanEdit != false) {
        size += 1 + 1;
      }
      if (CanView != false) {
        size += 1 + 1;
      }
      if (CanListAccess != false) {
        size += 1 + 1;
      }
      if (CanUpdateAccess != false) {
        size += 1 + 1;
      }
      if (CanDelete != false) {
        size += 1 + 1;
      }
      if (CanChangeOwnership != false) {
        size += 1 + 1;
      }
      if (CanRequestAccess != false) {
        // Fields 16 to 20 have tags of 128 or above, which need two varint bytes, so each true
        // flag costs 2 + 1 = 3 bytes.
        size += 2 + 1;
      }
      if (CanApproveAccess != false) {
        size += 2 + 1;
      }
      if (DateCreated != 0L) {
        size += 2 + pb::CodedOutputStream.ComputeInt64Size(DateCreated);
      }
      if (LastModified != 0L) {
        size += 2 + pb::CodedOutputStream.ComputeInt64Size(LastModified);
      }
      if (tlaProperties_ != null) {
        // Two tag bytes plus the nested message's length prefix and body, as ComputeMessageSize
        // reports them.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TlaProperties);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(RecordAccessData other) {
      // Merging from null leaves this instance unchanged rather than throwing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can set a flag to true but never back to
      // false, and an empty source field keeps the current value.
      if (other.AccessTypeUid.Length != 0) {
        AccessTypeUid = other.AccessTypeUid;
      }
      if (other.AccessType != global::Folder.AccessType.ATUnspecified) {
        AccessType = other.AccessType;
      }
      if (other.RecordUid.Length != 0) {
        RecordUid = other.RecordUid;
      }
      if (other.AccessRoleType != global::Folder.AccessRoleType.ARTUnspecified) {
        AccessRoleType = other.AccessRoleType;
      }
      if (other.Owner != false) {
        Owner = other.Owner;
      }
      if (other.Inherited != false) {
        Inherited = other.Inherited;
      }
      if (other.Hidden != false) {
        Hidden = other.Hidden;
      }
      if (other.DeniedAccess != false) {
        DeniedAccess = other.DeniedAccess;
      }
      if (other.CanViewTitle != false) {
        CanViewTitle = other.CanViewTitle;
      }
      if (other.CanEdit != false) {
        CanEdit = other.CanEdit;
      }
      if (other.CanView != false) {
        CanView = other.CanView;
      }
      if (other.CanListAccess != false) {
        CanListAccess = other.CanListAccess;
      }
      if (other.CanUpdateAccess != false) {
        CanUpdateAccess = other.CanUpdateAccess;
      }
      if (other.CanDelete != false) {
        CanDelete = other.CanDelete;
      }
      if (other.CanChangeOwnership != false) {
        CanChangeOwnership = other.CanChangeOwnership;
      }
      if (other.CanRequestAccess != false) {
        CanRequestAccess = other.CanRequestAccess;
      }
      if (other.CanApproveAccess != false) {
        CanApproveAccess = other.CanApproveAccess;
      }
      if (other.DateCreated != 0L) {
        DateCreated = other.DateCreated;
      }
      if (other.LastModified != 0L) {
        LastModified = other.LastModified;
      }
      if (other.tlaProperties_ != null) {
        // An absent nested message is created empty first, then merged into field by field, so
        // present sub-fields of this instance survive unless the source overrides them.
        if (tlaProperties_ == null) {
          TlaProperties = new global::Common.Tla.TLAProperties();
        }
        TlaProperties.MergeFrom(other.TlaProperties);
      }
      // Adds the source's unknown fields to this instance's set, creating the set if needed; this
      // runs even when every known field was default.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Hands off to the library, which calls InternalMergeFrom below; fields already set stay
      // unless the input overwrites them.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited nested message,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 is end-group; returning here stops reading without consuming further input,
        // leaving the caller to handle the group end.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not matched below, including a known field number arriving with an
            // unexpected wire type, is stored rather than dropped, which keeps it for
            // re-serialisation.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            AccessTypeUid = input.ReadBytes();
            break;
          }
          case 16: {
            // The cast accepts any integer, so a value with no named enum member is kept as that
            // raw number and is written back unchanged.
            AccessType = (global::Folder.AccessType) input.ReadEnum();
            break;
          }
          case 26: {
            RecordUid = input.ReadBytes();
            break;
          }
          case 32: {
            AccessRoleType = (global::Folder.AccessRoleType) input.ReadEnum();
            break;
          }
          case 40: {
            Owner = input.ReadBool();
            break;
          }
          case 48: {
            Inherited = input.ReadBool();
            break;
          }
          case 56: {
            Hidden = input.ReadBool();
            break;
          }
          case 64: {
            DeniedAccess = input.ReadBool();
            break;
          }
          case 72: {
            CanViewTitle = input.ReadBool();
            break;
          }
          case 80: {
            CanEdit = input.ReadBool();
            break;
          }
          case 88: {
            CanView = input.ReadBool();
            break;
          }
          case 96: {
            CanListAccess = input.ReadBool();
            break;
          }
          case 104: {
            CanUpdateAccess = input.ReadBool();
            break;
          }
          case 112: {
            CanDelete = input.ReadBool();
            break;
          }
          case 120: {
            CanChangeOwnership = input.ReadBool();
            break;
          }
          // ReadTag returns the decoded tag value, so field 16's two-byte tag 128, 1 arrives here
          // as 128.
          case 128: {
            CanRequestAccess = input.ReadBool();
            break;
          }
          case 136: {
            CanApproveAccess = input.ReadBool();
            break;
          }
          case 144: {
            DateCreated = input.ReadInt64();
            break;
          }
          case 152: {
            LastModified = input.ReadInt64();
            break;
          }
          case 162: {
            // A repeated occurrence of field 20 merges into the existing nested message instead of
            // replacing it, so the same field appearing twice in the input combines both.
            if (tlaProperties_ == null) {
              TlaProperties = new global::Common.Tla.TLAProperties();
            }
            input.ReadMessage(TlaProperties);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
