/*
 * Holds one protobuf message made of a byte-string confirmation token, a 64-bit TokenExpiresAt
 * value, a repeated list of RemoveResult entries and an error string, and moves it between objects
 * and the protobuf wire format. Writing goes from WriteTo into InternalWriteTo, which skips any
 * scalar still at its default (empty bytes, zero, empty string). CalculateSize skips the same
 * fields, so its count matches the bytes written. Reading goes from MergeFrom(CodedInputStream)
 * into InternalMergeFrom, which overwrites scalars and appends list entries. Tags it does not
 * recognise are kept in _unknownFields and written back out.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Folder.V3.Remove {

  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class RemoveResponse : pb::IMessage<RemoveResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser is shared by every caller; its factory gives a fresh empty instance for each
    /// parse, which the library then fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<RemoveResponse> _parser = new pb::MessageParser<RemoveResponse>(() => new RemoveResponse());
    /// <summary>
    /// Holds wire fields whose tags match no case in InternalMergeFrom. It stays null until such a
    /// field arrives, so the write, size and hash paths test for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RemoveResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 0 in the descriptor list of the remove schema; reordering messages there would
      // point this at the wrong type.
      get { return global::Folder.V3.Remove.RemoveReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResponse(RemoveResponse other) : this() {
      // ByteString and string are immutable, so sharing these references is enough. Only the list
      // is cloned, so adding to or removing from one instance's Results does not change the other.
      confirmationToken_ = other.confirmationToken_;
      tokenExpiresAt_ = other.tokenExpiresAt_;
      results_ = other.results_.Clone();
      errorMessage_ = other.errorMessage_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RemoveResponse Clone() {
      return new RemoveResponse(this);
    }

    /// <summary>Field number for the "confirmation_token" field.</summary>
    public const int ConfirmationTokenFieldNumber = 1;
    /// <summary>
    /// Starts as the empty byte string rather than null, so the Length checks in the write, size,
    /// hash and merge paths need no null test.
    /// </summary>
    private pb::ByteString confirmationToken_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString ConfirmationToken {
      get { return confirmationToken_; }
      set {
        // Null is rejected here. Assigning ByteString.Empty clears the field, and an empty value
        // is then left off the wire.
        confirmationToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "token_expires_at" field.</summary>
    public const int TokenExpiresAtFieldNumber = 2;
    private long tokenExpiresAt_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long TokenExpiresAt {
      get { return tokenExpiresAt_; }
      set {
        // Any long is accepted, but zero counts as unset and is not serialized, so after a round
        // trip a zero value cannot be told apart from one never set.
        tokenExpiresAt_ = value;
      }
    }

    /// <summary>Field number for the "results" field.</summary>
    public const int ResultsFieldNumber = 3;
    /// <summary>
    /// The 26 is the full wire tag: field 3 shifted left three bits, ORed with wire type 2 for
    /// length-delimited data (3*8+2 = 26). It must stay equal to case 26 in InternalMergeFrom.
    /// </summary>
    private static readonly pb::FieldCodec<global::Folder.V3.Remove.RemoveResult> _repeated_results_codec
        = pb::FieldCodec.ForMessage(26, global::Folder.V3.Remove.RemoveResult.Parser);
    /// <summary>
    /// Read-only and never null; callers add to or clear the list through Results instead of
    /// replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::Folder.V3.Remove.RemoveResult> results_ = new pbc::RepeatedField<global::Folder.V3.Remove.RemoveResult>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::Folder.V3.Remove.RemoveResult> Results {
      get { return results_; }
    }

    /// <summary>Field number for the "error_message" field.</summary>
    public const int ErrorMessageFieldNumber = 4;
    private string errorMessage_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string ErrorMessage {
      get { return errorMessage_; }
      set {
        // Same null rule as ConfirmationToken; the empty default means no error text is written.
        errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as RemoveResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RemoveResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString equality compares contents, not references.
      if (ConfirmationToken != other.ConfirmationToken) return false;
      if (TokenExpiresAt != other.TokenExpiresAt) return false;
      // The lists must hold equal elements in the same order, so the same results in a different
      // order make the messages unequal.
      if(!results_.Equals(other.results_)) return false;
      if (ErrorMessage != other.ErrorMessage) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Fields at their default are left out of the hash, as they are left off the wire, so a
      // default field and one never set hash the same.
      if (ConfirmationToken.Length != 0) hash ^= ConfirmationToken.GetHashCode();
      if (TokenExpiresAt != 0L) hash ^= TokenExpiresAt.GetHashCode();
      hash ^= results_.GetHashCode();
      if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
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
      if (ConfirmationToken.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (1*8+2). Tag 16 below is field 2 as a varint (2*8+0),
        // and 34 is field 4 length-delimited (4*8+2).
        output.WriteRawTag(10);
        output.WriteBytes(ConfirmationToken);
      }
      if (TokenExpiresAt != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(TokenExpiresAt);
      }
      // Writes each entry with its own tag 26 and length prefix; an empty list writes nothing.
      results_.WriteTo(ref output, _repeated_results_codec);
      if (ErrorMessage.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ErrorMessage);
      }
      if (_unknownFields != null) {
        // Unknown fields are written last, so they follow the known fields in the output whatever
        // their numbers.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ConfirmationToken.Length != 0) {
        // The 1 counts the tag byte. Every field number here is below 16, so each tag fits in a
        // single varint byte.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ConfirmationToken);
      }
      if (TokenExpiresAt != 0L) {
        // ComputeInt64Size counts the varint form, so a negative value takes ten bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(TokenExpiresAt);
      }
      size += results_.CalculateSize(_repeated_results_codec);
      if (ErrorMessage.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RemoveResponse other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source fields overwrite this one, so a merge cannot reset a field to
      // empty or zero.
      if (other.ConfirmationToken.Length != 0) {
        ConfirmationToken = other.ConfirmationToken;
      }
      if (other.TokenExpiresAt != 0L) {
        TokenExpiresAt = other.TokenExpiresAt;
      }
      // Entries are appended, not replaced: merging a response with 2 results into one with 3
      // leaves 5.
      results_.Add(other.results_);
      if (other.ErrorMessage.Length != 0) {
        ErrorMessage = other.ErrorMessage;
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
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag hold its wire type, and type 4 marks the close of a group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag with no case is kept here rather than dropped. This includes a known field
            // number sent with a different wire type, because the switch matches the full tag.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If a scalar tag appears more than once, each occurrence replaces the earlier value,
            // so the last one wins.
            ConfirmationToken = input.ReadBytes();
            break;
          }
          case 16: {
            TokenExpiresAt = input.ReadInt64();
            break;
          }
          case 26: {
            // Appends rather than replaces, so each occurrence of tag 26 adds one entry.
            results_.AddEntriesFrom(ref input, _repeated_results_codec);
            break;
          }
          case 34: {
            ErrorMessage = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
