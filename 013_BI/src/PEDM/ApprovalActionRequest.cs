/*
 * Defines a protobuf message that holds three ordered lists of byte strings: approve, deny and
 * remove. The code copies, compares, sizes, writes and reads the message in the protobuf binary
 * format. WriteTo hands the message to the output stream, which calls back InternalWriteTo.
 * Reading works the same way, through MergeFrom(CodedInputStream) and then InternalMergeFrom. Tags
 * met during parsing that match none of the three lists are kept in _unknownFields and written
 * after the known fields, so a parse-then-write round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
#pragma warning restore 0618, 0644, 1573
namespace PEDM {

    #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ApprovalActionRequest : pb::IMessage<ApprovalActionRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory makes an empty instance for each parse; Parser.ParseFrom then
    /// fills that instance through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<ApprovalActionRequest> _parser = new pb::MessageParser<ApprovalActionRequest>(() => new ApprovalActionRequest());
    /// <summary>
    /// Stays null until a merge or parse meets an unrecognised field, and every method that reads
    /// it checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ApprovalActionRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 ties this class to the first message type in the file descriptor held by
      // PedmReflection, so it must follow the message order there or reflection and JSON
      // formatting would describe the wrong type.
      get { return global::PEDM.PedmReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ApprovalActionRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ApprovalActionRequest(ApprovalActionRequest other) : this() {
      // Each list is cloned, so adding to or removing from the copy's lists leaves the source's
      // lists unchanged; the ByteString elements are immutable and can be shared.
      approve_ = other.approve_.Clone();
      deny_ = other.deny_.Clone();
      remove_ = other.remove_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ApprovalActionRequest Clone() {
      return new ApprovalActionRequest(this);
    }

    /// <summary>Field number for the "approve" field.</summary>
    public const int ApproveFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, field 1 with wire type 2 (length-delimited); every element of
    /// the list is written as its own tag, length and bytes.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_approve_codec
        = pb::FieldCodec.ForBytes(10);
    /// <summary>
    /// Readonly and created up front, so Approve never returns null; callers change its content
    /// through the returned list instead of replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<pb::ByteString> approve_ = new pbc::RepeatedField<pb::ByteString>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> Approve {
      get { return approve_; }
    }

    /// <summary>Field number for the "deny" field.</summary>
    public const int DenyFieldNumber = 2;
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2, field 2 as length-delimited entries.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_deny_codec
        = pb::FieldCodec.ForBytes(18);
    private readonly pbc::RepeatedField<pb::ByteString> deny_ = new pbc::RepeatedField<pb::ByteString>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> Deny {
      get { return deny_; }
    }

    /// <summary>Field number for the "remove" field.</summary>
    public const int RemoveFieldNumber = 3;
    /// <summary>
    /// Tag 26 is (3 &lt;&lt; 3) | 2, field 3 as length-delimited entries.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_remove_codec
        = pb::FieldCodec.ForBytes(26);
    private readonly pbc::RepeatedField<pb::ByteString> remove_ = new pbc::RepeatedField<pb::ByteString>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> Remove {
      get { return remove_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as ApprovalActionRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ApprovalActionRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares count and elements in order, so the same byte strings in a
      // different order make two messages unequal.
      if(!approve_.Equals(other.approve_)) return false;
      if(!deny_.Equals(other.deny_)) return false;
      if(!remove_.Equals(other.remove_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Starts at 1 and XORs each list's hash in turn, so two messages with equal lists and
      // unknown fields give the same value.
      hash ^= approve_.GetHashCode();
      hash ^= deny_.GetHashCode();
      hash ^= remove_.GetHashCode();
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
      // Lists are written in field-number order with unknown fields last, and an empty list writes
      // nothing at all.
      approve_.WriteTo(ref output, _repeated_approve_codec);
      deny_.WriteTo(ref output, _repeated_deny_codec);
      remove_.WriteTo(ref output, _repeated_remove_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      // Each list adds, per element, one tag byte plus the length prefix plus the bytes, so two
      // 16-byte entries in Approve add 2 × (1 + 1 + 16) = 36.
      size += approve_.CalculateSize(_repeated_approve_codec);
      size += deny_.CalculateSize(_repeated_deny_codec);
      size += remove_.CalculateSize(_repeated_remove_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ApprovalActionRequest other) {
      if (other == null) {
        return;
      }
      // Merging appends the other message's entries after the existing ones without removing
      // duplicates, so merging the same message twice doubles every list.
      approve_.Add(other.approve_);
      deny_.Add(other.deny_);
      remove_.Add(other.remove_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits of a tag hold the wire type, and 4 marks the end of a group, so a
        // group-encoded message stops here and leaves the rest of the input to its caller.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
            default:
              // Any tag not listed below is kept as an unknown field instead of failing, and that
              // includes a known field number sent with an unexpected wire type.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 10: {
              // Each occurrence of tag 10 adds one more entry, so entries spread across the input
              // build up in the order they are read.
              approve_.AddEntriesFrom(ref input, _repeated_approve_codec);
              break;
            }
            case 18: {
              deny_.AddEntriesFrom(ref input, _repeated_deny_codec);
              break;
            }
            case 26: {
              remove_.AddEntriesFrom(ref input, _repeated_remove_codec);
              break;
            }
          }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
