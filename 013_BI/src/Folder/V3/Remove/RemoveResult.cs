/*
 * Holds one per-item outcome made of ItemUid and FolderUid byte strings, a RemoveStatus value and
 * optional nested Impact and ItemError messages, and converts it to and from the protobuf wire
 * format. The nested messages are null until they are set, read or merged, and the copy, hash,
 * write, size and merge paths test them for null first. Status counts as unset when it equals
 * RemoveStatus.Unspecified, and writing, sizing and hashing skip it then, just as they skip empty
 * byte strings. Parsing overwrites scalars, merges into nested messages that already exist and
 * keeps unrecognised tags in _unknownFields. Those fields are written back after the known ones.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Folder.V3.Remove {

  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class RemoveResult : pb::IMessage<RemoveResult>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser is shared by every caller; each parse starts from a new empty RemoveResult that
    /// InternalMergeFrom fills.
    /// </summary>
    private static readonly pb::MessageParser<RemoveResult> _parser = new pb::MessageParser<RemoveResult>(() => new RemoveResult());
    /// <summary>
    /// Stays null until a tag with no matching case is read; the write, size and hash paths check
    /// for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RemoveResult> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 1 in the descriptor list of the remove schema; it must stay in step with the
      // message order there.
      get { return global::Folder.V3.Remove.RemoveReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResult() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResult(RemoveResult other) : this() {
      itemUid_ = other.itemUid_;
      folderUid_ = other.folderUid_;
      status_ = other.status_;
      // Nested messages are cloned, not shared, so editing Impact or Error on the copy leaves the
      // source intact; a null stays null.
      impact_ = other.impact_ != null ? other.impact_.Clone() : null;
      error_ = other.error_ != null ? other.error_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResult Clone() {
      return new RemoveResult(this);
    }

    /// <summary>Field number for the "item_uid" field.</summary>
    public const int ItemUidFieldNumber = 1;
    /// <summary>
    /// Starts as the empty byte string, not null, so the Length tests elsewhere never meet a null
    /// value.
    /// </summary>
    private pb::ByteString itemUid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString ItemUid {
      get { return itemUid_; }
      set {
        // Null is rejected; assigning ByteString.Empty clears the field and keeps it off the wire.
        itemUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "folder_uid" field.</summary>
    public const int FolderUidFieldNumber = 2;
    private pb::ByteString folderUid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString FolderUid {
      get { return folderUid_; }
      set {
        folderUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "status" field.</summary>
    public const int StatusFieldNumber = 3;
    /// <summary>
    /// Left at the enum's default value until set. The paths below compare it with
    /// RemoveStatus.Unspecified to decide whether it is written, hashed or merged.
    /// </summary>
    private global::Folder.V3.Remove.RemoveStatus status_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Folder.V3.Remove.RemoveStatus Status {
      get { return status_; }
      set {
        // Not range-checked. Any value cast to RemoveStatus is stored, including one read from the
        // wire that names no declared member, and it is written back as that same number.
        status_ = value;
      }
    }

    /// <summary>Field number for the "impact" field.</summary>
    public const int ImpactFieldNumber = 4;
    /// <summary>
    /// Null means absent. Unlike the byte-string fields, this setter accepts null, which clears the
    /// field.
    /// </summary>
    private global::Folder.V3.Remove.Impact impact_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Folder.V3.Remove.Impact Impact {
      get { return impact_; }
      set {
        impact_ = value;
      }
    }

    /// <summary>Field number for the "error" field.</summary>
    public const int ErrorFieldNumber = 5;
    /// <summary>
    /// Same null-means-absent rule as impact_.
    /// </summary>
    private global::Folder.V3.Remove.ItemError error_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Folder.V3.Remove.ItemError Error {
      get { return error_; }
      set {
        error_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as RemoveResult);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RemoveResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ItemUid != other.ItemUid) return false;
      if (FolderUid != other.FolderUid) return false;
      if (Status != other.Status) return false;
      // object.Equals handles either side being null and otherwise uses the nested message's
      // Equals, so two results that both lack an Impact match on that field.
      if (!object.Equals(Impact, other.Impact)) return false;
      if (!object.Equals(Error, other.Error)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (ItemUid.Length != 0) hash ^= ItemUid.GetHashCode();
      if (FolderUid.Length != 0) hash ^= FolderUid.GetHashCode();
      // Defaults stay out of the hash as they stay off the wire, so an Unspecified status and a
      // never-set one hash alike.
      if (Status != global::Folder.V3.Remove.RemoveStatus.Unspecified) hash ^= Status.GetHashCode();
      if (impact_ != null) hash ^= Impact.GetHashCode();
      if (error_ != null) hash ^= Error.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ItemUid.Length != 0) {
        // Tag 10 is field 1 length-delimited (1*8+2), and 18 is field 2 the same way (2*8+2).
        output.WriteRawTag(10);
        output.WriteBytes(ItemUid);
      }
      if (FolderUid.Length != 0) {
        output.WriteRawTag(18);
        output.WriteBytes(FolderUid);
      }
      if (Status != global::Folder.V3.Remove.RemoveStatus.Unspecified) {
        // Tag 24 is field 3 as a varint (3*8+0); the enum goes out as its integer value.
        output.WriteRawTag(24);
        output.WriteEnum((int) Status);
      }
      if (impact_ != null) {
        // Tag 34 is field 4 length-delimited (4*8+2). WriteMessage writes the nested message's
        // length before its bytes, and ComputeMessageSize below counts that prefix.
        output.WriteRawTag(34);
        output.WriteMessage(Impact);
      }
      if (error_ != null) {
        // Tag 42 is field 5 length-delimited (5*8+2).
        output.WriteRawTag(42);
        output.WriteMessage(Error);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ItemUid.Length != 0) {
        // The 1 is the tag byte. Every field number here is below 16, so each tag fits in one
        // varint byte.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ItemUid);
      }
      if (FolderUid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(FolderUid);
      }
      if (Status != global::Folder.V3.Remove.RemoveStatus.Unspecified) {
        // ComputeEnumSize counts the value as a varint, so a negative enum value takes ten bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (impact_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Impact);
      }
      if (error_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Error);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RemoveResult other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source fields are copied, so a merge never blanks ItemUid, FolderUid or
      // Status.
      if (other.ItemUid.Length != 0) {
        ItemUid = other.ItemUid;
      }
      if (other.FolderUid.Length != 0) {
        FolderUid = other.FolderUid;
      }
      if (other.Status != global::Folder.V3.Remove.RemoveStatus.Unspecified) {
        Status = other.Status;
      }
      if (other.impact_ != null) {
        // A missing nested message is created first, so the source's fields are copied into a new
        // instance rather than sharing the source's object.
        if (impact_ == null) {
          Impact = new global::Folder.V3.Remove.Impact();
        }
        // When both sides have an Impact, the two are merged field by field rather than replaced,
        // so a source Impact with only some fields set leaves the other fields in place.
        Impact.MergeFrom(other.Impact);
      }
      if (other.error_ != null) {
        if (error_ == null) {
          Error = new global::Folder.V3.Remove.ItemError();
        }
        Error.MergeFrom(other.Error);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag without a case is kept here, including a known field number that arrives
            // with another wire type, because the switch matches the full tag.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated scalar tag overwrites the earlier value, so the last one wins.
            ItemUid = input.ReadBytes();
            break;
          }
          case 18: {
            FolderUid = input.ReadBytes();
            break;
          }
          case 24: {
            // The integer from the wire is cast without a check, so unknown numbers are kept as
            // they are.
            Status = (global::Folder.V3.Remove.RemoveStatus) input.ReadEnum();
            break;
          }
          case 34: {
            // If tag 34 appears more than once, later occurrences merge into the same Impact
            // instead of replacing it.
            if (impact_ == null) {
              Impact = new global::Folder.V3.Remove.Impact();
            }
            input.ReadMessage(Impact);
            break;
          }
          case 42: {
            // Error follows the same rule: it is created once, and later occurrences of tag 42
            // merge into it.
            if (error_ == null) {
              Error = new global::Folder.V3.Remove.ItemError();
            }
            input.ReadMessage(Error);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
