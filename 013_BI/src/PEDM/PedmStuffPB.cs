/*
 * Defines two protobuf messages in the PEDM namespace. CollectionNode carries a collection's id
 * bytes, an integer type, an encrypted payload and a 64-bit Created value. CollectionLink pairs a
 * collection id with a linked id and a link type. Each class follows the same cycle: the static
 * Parser creates empty instances, InternalMergeFrom fills them from wire tags, InternalWriteTo
 * writes only fields that differ from their defaults, and CalculateSize counts the same bytes.
 * Fields the parser does not recognise are kept in _unknownFields, so they survive copying,
 * merging, equality checks and re-serialisation.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using sd = global::System.Diagnostics;
using st = global::System.Threading;

namespace PEDM {

  /// <summary>
  /// Collection node.
  ///
  /// Encapsulates metadata about a single collection.
  /// </summary>
  [sd::DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CollectionNode : pb::IMessage<CollectionNode>
      , pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory yields a fresh empty CollectionNode for each parse, which
    /// InternalMergeFrom then fills.
    /// </summary>
    private static readonly pb::MessageParser<CollectionNode> _parser = new pb::MessageParser<CollectionNode>(() => new CollectionNode());
    /// <summary>
    /// Holds fields whose tags this class does not handle. It stays null until one is read or
    /// merged, and every null check below relies on that.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "collection_uid" field.</summary>
    public const int CollectionUidFieldNumber = 1;
    /// <summary>
    /// All four fields default to empty bytes or zero. These are exactly the values that writing
    /// and sizing skip and that MergeFrom does not copy.
    /// </summary>
    private pb::ByteString collectionUid_ = pb::ByteString.Empty;
    /// <summary>Field number for the "collection_type" field.</summary>
    public const int CollectionTypeFieldNumber = 2;
    private int collectionType_;
    /// <summary>Field number for the "encrypted_data" field.</summary>
    public const int EncryptedDataFieldNumber = 3;
    private pb::ByteString encryptedData_ = pb::ByteString.Empty;
    /// <summary>Field number for the "created" field.</summary>
    public const int CreatedFieldNumber = 4;
    private long created_;

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<CollectionNode> Parser { get { return _parser; } }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 is this message's position in the reflection file's message list, so it must
      // change if messages are reordered there.
      get { return global::PEDM.PedmReflection.Descriptor.MessageTypes[2]; }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionNode() {
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionNode(CollectionNode other) : this() {
      // ByteString is immutable, so sharing the same instances between copies is enough; only the
      // unknown-field set gets its own clone.
      collectionUid_ = other.collectionUid_;
      collectionType_ = other.collectionType_;
      encryptedData_ = other.encryptedData_;
      created_ = other.created_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionNode Clone() {
      return new CollectionNode(this);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString CollectionUid {
      get { return collectionUid_; }
      set {
        // Null is rejected with an exception; assign ByteString.Empty to clear the field instead.
        collectionUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CollectionType {
      get { return collectionType_; }
      set {
        collectionType_ = value;
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncryptedData {
      get { return encryptedData_; }
      set {
        encryptedData_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long Created {
      get { return created_; }
      set {
        created_ = value;
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // A non-CollectionNode object becomes null through the as-cast, and the typed overload then
      // returns false.
      return Equals(other as CollectionNode);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CollectionNode other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString's equality operator compares contents, so two nodes holding separate but
      // identical byte buffers are equal.
      if (CollectionUid != other.CollectionUid) return false;
      if (CollectionType != other.CollectionType) return false;
      if (EncryptedData != other.EncryptedData) return false;
      if (Created != other.Created) return false;
      // Unknown fields take part in equality, so two messages with the same known fields but
      // different unrecognised data compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Starting at 1 and XOR-ing in only non-default fields keeps the hash consistent with
      // Equals, since default values add nothing either way.
      if (CollectionUid.Length != 0) hash ^= CollectionUid.GetHashCode();
      if (CollectionType != 0) hash ^= CollectionType.GetHashCode();
      if (EncryptedData.Length != 0) hash ^= EncryptedData.GetHashCode();
      if (Created != 0L) hash ^= Created.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for debugging, which is also what the DebuggerDisplay attribute shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the buffer path, which ends in InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag byte is the field number shifted left by three, ORed with the wire type. So 10 is
      // field 1 length-delimited, 16 is field 2 varint, 26 is field 3 length-delimited and 32 is
      // field 4 varint. Default-valued fields are omitted, so an all-default node writes zero
      // bytes.
      if (CollectionUid.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(CollectionUid);
      }
      if (CollectionType != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(CollectionType);
      }
      if (EncryptedData.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(EncryptedData);
      }
      if (Created != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(Created);
      }
      if (_unknownFields != null) {
        // Unrecognised fields are written after the known ones, so data read from a sender with
        // more fields is passed on unchanged.
        _unknownFields.WriteTo(ref output);
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must match InternalWriteTo field for field: each present field costs one tag byte plus its
      // encoded payload. For example, a 16-byte uid gives 1 + (1 length byte + 16) = 18 bytes, and
      // Created of 300 gives 1 + 2 = 3.
      int size = 0;
      if (CollectionUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(CollectionUid);
      }
      if (CollectionType != 0) {
        // A negative CollectionType is sign-extended to 64 bits on the wire, so it takes ten bytes
        // plus the tag.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CollectionType);
      }
      if (EncryptedData.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedData);
      }
      if (Created != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Created);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CollectionNode other) {
      // A null source is ignored rather than rejected.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite, so a merge can never reset a field back to empty
      // or zero.
      if (other.CollectionUid.Length != 0) {
        CollectionUid = other.CollectionUid;
      }
      if (other.CollectionType != 0) {
        CollectionType = other.CollectionType;
      }
      if (other.EncryptedData.Length != 0) {
        EncryptedData = other.EncryptedData;
      }
      if (other.Created != 0L) {
        Created = other.Created;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads through the buffer path into InternalMergeFrom. Values already set are kept unless
      // the input supplies new ones.
      input.ReadRawMessage(this);
    }
    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reading stops when ReadTag returns 0, which marks the end of the current message or input.
      // A low three bits of 4 is the end-group wire type.
      while ((tag = input.ReadTag()) != 0)
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      } else {
      // Cases use the same tag values as InternalWriteTo. A known field number that arrives with a
      // different wire type falls to default and is stored as unknown rather than read into that
      // field.
      switch(tag) {
          default:
            // MergeFieldFrom consumes the whole field body, so the loop stays aligned on the next
            // tag.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If a field appears more than once in the input, the last value read wins, because
            // the setter overwrites.
            CollectionUid = input.ReadBytes();
            break;
          }
          case 16: {
            CollectionType = input.ReadInt32();
            break;
          }
          case 26: {
            EncryptedData = input.ReadBytes();
            break;
          }
          case 32: {
            Created = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
  /// <summary>
  /// Collection link.
  ///
  /// Encapsulates metadat about the relationship between two collections.
  /// </summary>
  [sd::DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CollectionLink : pb::IMessage<CollectionLink>
      , pb::IBufferMessage {
    /// <summary>
    /// Same parser pattern as CollectionNode, producing empty CollectionLink instances to be
    /// filled.
    /// </summary>
    private static readonly pb::MessageParser<CollectionLink> _parser = new pb::MessageParser<CollectionLink>(() => new CollectionLink());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "collection_uid" field.</summary>
    public const int CollectionUidFieldNumber = 1;
    private pb::ByteString collectionUid_ = pb::ByteString.Empty;
    /// <summary>Field number for the "link_uid" field.</summary>
    public const int LinkUidFieldNumber = 2;
    private pb::ByteString linkUid_ = pb::ByteString.Empty;
    /// <summary>Field number for the "link_type" field.</summary>
    public const int LinkTypeFieldNumber = 3;
    /// <summary>
    /// LinkType defaults to CollectionLinkLegacy, which acts as the unset value: it is not hashed,
    /// written, sized or merged.
    /// </summary>
    private global::PEDM.CollectionLinkType linkType_ = global::PEDM.CollectionLinkType.CollectionLinkLegacy;

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<CollectionLink> Parser { get { return _parser; } }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 is this message's slot in the reflection file's message list.
      get { return global::PEDM.PedmReflection.Descriptor.MessageTypes[3]; }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionLink() {
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionLink(CollectionLink other) : this() {
      // Same shallow copy as CollectionNode; only the unknown-field set is cloned.
      collectionUid_ = other.collectionUid_;
      linkUid_ = other.linkUid_;
      linkType_ = other.linkType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CollectionLink Clone() {
      return new CollectionLink(this);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString CollectionUid {
      get { return collectionUid_; }
      set {
        collectionUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString LinkUid {
      get { return linkUid_; }
      set {
        linkUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::PEDM.CollectionLinkType LinkType {
      get { return linkType_; }
      set {
        // No range check is made, so any integer cast to CollectionLinkType is accepted and
        // stored.
        linkType_ = value;
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as CollectionLink);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CollectionLink other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (CollectionUid != other.CollectionUid) return false;
      if (LinkUid != other.LinkUid) return false;
      // Enum values compare by their underlying integer, so unnamed numbers still compare
      // correctly.
      if (LinkType != other.LinkType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (CollectionUid.Length != 0) hash ^= CollectionUid.GetHashCode();
      if (LinkUid.Length != 0) hash ^= LinkUid.GetHashCode();
      // A link whose type is CollectionLinkLegacy hashes the same as one with no type set,
      // matching how Equals and serialisation treat it.
      if (LinkType != global::PEDM.CollectionLinkType.CollectionLinkLegacy) hash ^= LinkType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (CollectionUid.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(CollectionUid);
      }
      if (LinkUid.Length != 0) {
        // 18 is field 2 length-delimited and 24 is field 3 varint; enums travel as their integer
        // value.
        output.WriteRawTag(18);
        output.WriteBytes(LinkUid);
      }
      if (LinkType != global::PEDM.CollectionLinkType.CollectionLinkLegacy) {
        output.WriteRawTag(24);
        output.WriteEnum((int) LinkType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (CollectionUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(CollectionUid);
      }
      if (LinkUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(LinkUid);
      }
      if (LinkType != global::PEDM.CollectionLinkType.CollectionLinkLegacy) {
        // ComputeEnumSize sizes the value like an int32, so a negative enum number costs ten bytes
        // plus the tag.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) LinkType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CollectionLink other) {
      if (other == null) {
        return;
      }
      if (other.CollectionUid.Length != 0) {
        CollectionUid = other.CollectionUid;
      }
      if (other.LinkUid.Length != 0) {
        LinkUid = other.LinkUid;
      }
      // A source LinkType of CollectionLinkLegacy leaves the target's LinkType unchanged.
      if (other.LinkType != global::PEDM.CollectionLinkType.CollectionLinkLegacy) {
        LinkType = other.LinkType;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [sd::DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Same loop as CollectionNode: stop at tag 0, return on an end-group tag, and keep unknown
      // fields.
      while ((tag = input.ReadTag()) != 0)
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      } else {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            CollectionUid = input.ReadBytes();
            break;
          }
          case 18: {
            LinkUid = input.ReadBytes();
            break;
          }
          case 24: {
            // The cast accepts any integer, so a link type number missing from the enum is kept as
            // its numeric value rather than rejected.
            LinkType = (global::PEDM.CollectionLinkType) input.ReadEnum();
            break;
          }
        }
      }
    }
  }
}
