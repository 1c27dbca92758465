/*
 * Holds one account summary record as a protocol buffers message of twenty fields (bytes, nested
 * messages, flags, an int and repeated lists) and converts it to and from the wire format. Writing
 * runs from WriteTo into InternalWriteTo, which emits known fields in field-number order and skips
 * any singular field left at its default. CalculateSize mirrors those same checks so that a length
 * prefix matches the bytes written. Parsing enters through Parser or MergeFrom(CodedInputStream)
 * and reaches InternalMergeFrom, which dispatches on each tag and keeps unrecognized tags in
 * _unknownFields so they survive a rewrite. MergeFrom(other), the copy constructor, Equals and
 * GetHashCode each walk the same field list, so a new field has to be added to every one of them.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace AccountSummary {
  #pragma warning disable CS0675, CS0612, CS1591, CS3021, CS8981, IDE1006
  /// <summary>
  /// Shows the message in the debugger as the JSON text from ToString, without surrounding quotes,
  /// rather than as a list of fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class AccountSummaryElements : pb::IMessage<AccountSummaryElements>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory makes a fresh empty instance for each parse, then merges the
    /// input into it.
    /// </summary>
    private static readonly pb::MessageParser<AccountSummaryElements> _parser = new pb::MessageParser<AccountSummaryElements>(() => new AccountSummaryElements());
    /// <summary>
    /// Holds fields read from input whose tags this class does not recognize. It stays null until
    /// the first such tag, and the members that compare, size, copy, merge or write the message
    /// each check it or pass it along, so those bytes are kept.
    /// </summary>
    private pb::UnknownFieldSet? _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<AccountSummaryElements> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type in the file descriptor held by
      // AccountSummaryReflection, so the index has to follow this message's position in that file.
      get { return global::AccountSummary.AccountSummaryReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AccountSummaryElements() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AccountSummaryElements(AccountSummaryElements other) : this() {
      // Makes a deep copy: nested messages and repeated lists are cloned so that edits to the copy
      // do not reach the source. ByteString, strings, bools and the int are immutable or value
      // types, so they are assigned directly.
      clientKey_ = other.clientKey_;
      // A null source stays null, so an unset nested message stays unset in the copy instead of
      // becoming an empty instance. An empty instance would be written as a tag with zero length
      // and would compare unequal to null.
      settings_ = other.settings_ != null ? other.settings_.Clone() : null;
      keysInfo_ = other.keysInfo_ != null ? other.keysInfo_.Clone() : null;
      // Repeated fields are readonly and initialized at declaration, so no null check is needed
      // here. Clone copies the list itself.
      syncLogs_ = other.syncLogs_.Clone();
      isEnterpriseAdmin_ = other.isEnterpriseAdmin_;
      license_ = other.license_ != null ? other.license_.Clone() : null;
      group_ = other.group_ != null ? other.group_.Clone() : null;
      enforcements_ = other.enforcements_ != null ? other.enforcements_.Clone() : null;
      images_ = other.images_.Clone();
      personalLicense_ = other.personalLicense_ != null ? other.personalLicense_.Clone() : null;
      fixSharedFolderRecords_ = other.fixSharedFolderRecords_;
      usernames_ = other.usernames_.Clone();
      devices_ = other.devices_.Clone();
      isShareAdmin_ = other.isShareAdmin_;
      accountRecovery_ = other.accountRecovery_;
      accountRecoveryPrompt_ = other.accountRecoveryPrompt_;
      minMasterPasswordLengthNoPrompt_ = other.minMasterPasswordLengthNoPrompt_;
      forbidKeyType2_ = other.forbidKeyType2_;
      forbidKeyType1_ = other.forbidKeyType1_;
      disallowedFeatures_ = other.disallowedFeatures_.Clone();
      // Copies the unrecognized data as well, so the clone writes the same bytes as the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public AccountSummaryElements Clone() {
      // Returns a deep copy through the copy constructor; that constructor decides which parts are
      // cloned and which are assigned directly.
      return new AccountSummaryElements(this);
    }

    /// <summary>Field number for the "client_key" field.</summary>
    public const int ClientKeyFieldNumber = 1;
    /// <summary>
    /// Starts as the empty ByteString rather than null, so the ClientKey.Length checks in hashing,
    /// sizing, writing and merging work before any value is set.
    /// </summary>
    private pb::ByteString clientKey_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString ClientKey {
      get { return clientKey_; }
      set {
        // Rejects null by throwing instead of storing it. To clear the key, assign
        // ByteString.Empty, which is then treated as unset and not written.
        clientKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "settings" field.</summary>
    public const int SettingsFieldNumber = 2;
    /// <summary>
    /// Null means the nested message is absent. The getter can return null even though the property
    /// type is non-nullable, so callers must check it before dereferencing.
    /// </summary>
    private global::AccountSummary.Settings? settings_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.Settings Settings {
      get { return settings_; }
      set {
        // Assigning null clears the field. A non-null value is stored by reference, so later
        // changes to the assigned object appear in this message.
        settings_ = value;
      }
    }

    /// <summary>Field number for the "keys_info" field.</summary>
    public const int KeysInfoFieldNumber = 3;
    private global::AccountSummary.KeysInfo? keysInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.KeysInfo KeysInfo {
      get { return keysInfo_; }
      set {
        keysInfo_ = value;
      }
    }

    /// <summary>Field number for the "sync_logs" field.</summary>
    public const int SyncLogsFieldNumber = 4;
    /// <summary>
    /// Tag 34 is field 4 shifted left three bits (32) plus wire type 2 for length-delimited data.
    /// The codec writes and reads one SyncLog per tag occurrence.
    /// </summary>
    private static readonly pb::FieldCodec<global::AccountSummary.SyncLog> _repeated_syncLogs_codec
        = pb::FieldCodec.ForMessage(34, global::AccountSummary.SyncLog.Parser);
    /// <summary>
    /// Readonly and created once, so the list is never null and is edited in place. No setter is
    /// shown, so callers change its contents rather than replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::AccountSummary.SyncLog> syncLogs_ = new pbc::RepeatedField<global::AccountSummary.SyncLog>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::AccountSummary.SyncLog> SyncLogs {
      get { return syncLogs_; }
    }

    /// <summary>Field number for the "is_enterprise_admin" field.</summary>
    public const int IsEnterpriseAdminFieldNumber = 5;
    private bool isEnterpriseAdmin_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsEnterpriseAdmin {
      get { return isEnterpriseAdmin_; }
      set {
        isEnterpriseAdmin_ = value;
      }
    }

    /// <summary>Field number for the "license" field.</summary>
    public const int LicenseFieldNumber = 6;
    private global::AccountSummary.License? license_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.License License {
      get { return license_; }
      set {
        license_ = value;
      }
    }

    /// <summary>Field number for the "group" field.</summary>
    public const int GroupFieldNumber = 7;
    private global::AccountSummary.Group? group_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.Group Group {
      get { return group_; }
      set {
        group_ = value;
      }
    }

    /// <summary>Field number for the "enforcements" field.</summary>
    public const int EnforcementsFieldNumber = 8;
    private global::AccountSummary.Enforcements? enforcements_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.Enforcements Enforcements {
      get { return enforcements_; }
      set {
        enforcements_ = value;
      }
    }

    /// <summary>Field number for the "images" field.</summary>
    public const int ImagesFieldNumber = 9;
    /// <summary>
    /// 74 = 9 &lt;&lt; 3 | 2, so each image entry is its own length-delimited KeyValue message
    /// under field 9.
    /// </summary>
    private static readonly pb::FieldCodec<global::AccountSummary.KeyValue> _repeated_images_codec
        = pb::FieldCodec.ForMessage(74, global::AccountSummary.KeyValue.Parser);
    private readonly pbc::RepeatedField<global::AccountSummary.KeyValue> images_ = new pbc::RepeatedField<global::AccountSummary.KeyValue>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::AccountSummary.KeyValue> Images {
      get { return images_; }
    }

    /// <summary>Field number for the "personal_license" field.</summary>
    public const int PersonalLicenseFieldNumber = 10;
    private global::AccountSummary.License? personalLicense_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::AccountSummary.License PersonalLicense {
      get { return personalLicense_; }
      set {
        personalLicense_ = value;
      }
    }

    /// <summary>Field number for the "fix_shared_folder_records" field.</summary>
    public const int FixSharedFolderRecordsFieldNumber = 11;
    private bool fixSharedFolderRecords_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool FixSharedFolderRecords {
      get { return fixSharedFolderRecords_; }
      set {
        fixSharedFolderRecords_ = value;
      }
    }

    /// <summary>Field number for the "usernames" field.</summary>
    public const int UsernamesFieldNumber = 12;
    /// <summary>
    /// 98 = 12 &lt;&lt; 3 | 2. Each username is written as a separate length-prefixed UTF-8 string
    /// with its own tag.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_usernames_codec
        = pb::FieldCodec.ForString(98);
    private readonly pbc::RepeatedField<string> usernames_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<string> Usernames {
      get { return usernames_; }
    }

    /// <summary>Field number for the "devices" field.</summary>
    public const int DevicesFieldNumber = 13;
    /// <summary>
    /// 106 = 13 &lt;&lt; 3 | 2, with one DeviceInfo message per tag occurrence.
    /// </summary>
    private static readonly pb::FieldCodec<global::AccountSummary.DeviceInfo> _repeated_devices_codec
        = pb::FieldCodec.ForMessage(106, global::AccountSummary.DeviceInfo.Parser);
    private readonly pbc::RepeatedField<global::AccountSummary.DeviceInfo> devices_ = new pbc::RepeatedField<global::AccountSummary.DeviceInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::AccountSummary.DeviceInfo> Devices {
      get { return devices_; }
    }

    /// <summary>Field number for the "is_share_admin" field.</summary>
    public const int IsShareAdminFieldNumber = 14;
    private bool isShareAdmin_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsShareAdmin {
      get { return isShareAdmin_; }
      set {
        isShareAdmin_ = value;
      }
    }

    /// <summary>Field number for the "account_recovery" field.</summary>
    public const int AccountRecoveryFieldNumber = 15;
    private bool accountRecovery_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AccountRecovery {
      get { return accountRecovery_; }
      set {
        accountRecovery_ = value;
      }
    }

    /// <summary>Field number for the "account_recovery_prompt" field.</summary>
    public const int AccountRecoveryPromptFieldNumber = 16;
    private bool accountRecoveryPrompt_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AccountRecoveryPrompt {
      get { return accountRecoveryPrompt_; }
      set {
        accountRecoveryPrompt_ = value;
      }
    }

    /// <summary>Field number for the "min_master_password_length_no_prompt" field.</summary>
    public const int MinMasterPasswordLengthNoPromptFieldNumber = 17;
    /// <summary>
    /// Stored as a plain int32. A negative value is accepted and costs ten bytes on the wire, as
    /// CalculateSize accounts for.
    /// </summary>
    private int minMasterPasswordLengthNoPrompt_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int MinMasterPasswordLengthNoPrompt {
      get { return minMasterPasswordLengthNoPrompt_; }
      set {
        minMasterPasswordLengthNoPrompt_ = value;
      }
    }

    /// <summary>Field number for the "forbid_key_type_2" field.</summary>
    public const int ForbidKeyType2FieldNumber = 18;
    private bool forbidKeyType2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ForbidKeyType2 {
      get { return forbidKeyType2_; }
      set {
        forbidKeyType2_ = value;
      }
    }

    /// <summary>Field number for the "forbid_key_type_1" field.</summary>
    public const int ForbidKeyType1FieldNumber = 19;
    private bool forbidKeyType1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ForbidKeyType1 {
      get { return forbidKeyType1_; }
      set {
        forbidKeyType1_ = value;
      }
    }

    /// <summary>Field number for the "disallowed_features" field.</summary>
    public const int DisallowedFeaturesFieldNumber = 20;
    /// <summary>
    /// 162 = 20 &lt;&lt; 3 | 2. Because 162 is above 127, its varint tag takes two bytes per
    /// element, and the codec counts both.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_disallowedFeatures_codec
        = pb::FieldCodec.ForString(162);
    private readonly pbc::RepeatedField<string> disallowedFeatures_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<string> DisallowedFeatures {
      get { return disallowedFeatures_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns null or an object of another type into null, which the typed overload
      // reports as unequal.
      return Equals(other as AccountSummaryElements);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(AccountSummaryElements? other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString's != compares content, so two distinct instances holding the same bytes count
      // as equal.
      if (ClientKey != other.ClientKey) return false;
      // object.Equals treats two nulls as equal and null against an instance as unequal, so an
      // absent nested message differs from a present empty one.
      if (!object.Equals(Settings, other.Settings)) return false;
      if (!object.Equals(KeysInfo, other.KeysInfo)) return false;
      // RepeatedField equality compares the counts and then the elements pairwise in order, so the
      // same entries in a different order make the messages unequal.
      if(!syncLogs_.Equals(other.syncLogs_)) return false;
      if (IsEnterpriseAdmin != other.IsEnterpriseAdmin) return false;
      if (!object.Equals(License, other.License)) return false;
      if (!object.Equals(Group, other.Group)) return false;
      if (!object.Equals(Enforcements, other.Enforcements)) return false;
      if(!images_.Equals(other.images_)) return false;
      if (!object.Equals(PersonalLicense, other.PersonalLicense)) return false;
      if (FixSharedFolderRecords != other.FixSharedFolderRecords) return false;
      if(!usernames_.Equals(other.usernames_)) return false;
      if(!devices_.Equals(other.devices_)) return false;
      if (IsShareAdmin != other.IsShareAdmin) return false;
      if (AccountRecovery != other.AccountRecovery) return false;
      if (AccountRecoveryPrompt != other.AccountRecoveryPrompt) return false;
      if (MinMasterPasswordLengthNoPrompt != other.MinMasterPasswordLengthNoPrompt) return false;
      if (ForbidKeyType2 != other.ForbidKeyType2) return false;
      if (ForbidKeyType1 != other.ForbidKeyType1) return false;
      if(!disallowedFeatures_.Equals(other.disallowedFeatures_)) return false;
      // Unknown fields count too: two messages that agree on every known field but carry different
      // unrecognized data are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each field's hash. Fields at their default are skipped, so an
      // explicitly set false, zero or empty value hashes the same as one never set, which matches
      // how Equals sees them.
      int hash = 1;
      if (ClientKey.Length != 0) hash ^= ClientKey.GetHashCode();
      if (settings_ != null) hash ^= Settings.GetHashCode();
      if (keysInfo_ != null) hash ^= KeysInfo.GetHashCode();
      // Repeated fields are mixed in without a default check, because an empty list contributes
      // the same hash to every instance.
      hash ^= syncLogs_.GetHashCode();
      if (IsEnterpriseAdmin != false) hash ^= IsEnterpriseAdmin.GetHashCode();
      if (license_ != null) hash ^= License.GetHashCode();
      if (group_ != null) hash ^= Group.GetHashCode();
      if (enforcements_ != null) hash ^= Enforcements.GetHashCode();
      hash ^= images_.GetHashCode();
      if (personalLicense_ != null) hash ^= PersonalLicense.GetHashCode();
      if (FixSharedFolderRecords != false) hash ^= FixSharedFolderRecords.GetHashCode();
      hash ^= usernames_.GetHashCode();
      hash ^= devices_.GetHashCode();
      if (IsShareAdmin != false) hash ^= IsShareAdmin.GetHashCode();
      if (AccountRecovery != false) hash ^= AccountRecovery.GetHashCode();
      if (AccountRecoveryPrompt != false) hash ^= AccountRecoveryPrompt.GetHashCode();
      if (MinMasterPasswordLengthNoPrompt != 0) hash ^= MinMasterPasswordLengthNoPrompt.GetHashCode();
      if (ForbidKeyType2 != false) hash ^= ForbidKeyType2.GetHashCode();
      if (ForbidKeyType1 != false) hash ^= ForbidKeyType1.GetHashCode();
      hash ^= disallowedFeatures_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON text for logs and the debugger display. It is not the binary
      // wire format, which WriteTo produces.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage passes the stream's buffer-based writer to InternalWriteTo below, so the
      // field-by-field logic exists once.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // A singular field is written only when it differs from its default. The tag byte packs
      // field number and wire type, here 10 = 1 << 3 | 2 for length-delimited bytes. As a result,
      // a reader sees an empty key the same way as one never written.
      if (ClientKey.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(ClientKey);
      }
      if (settings_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Settings);
      }
      if (keysInfo_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(KeysInfo);
      }
      // Writes one tagged SyncLog per element using the codec's tag 34; an empty list writes
      // nothing.
      syncLogs_.WriteTo(ref output, _repeated_syncLogs_codec);
      if (IsEnterpriseAdmin != false) {
        // 40 = 5 << 3 | 0, where wire type 0 is a varint. The same pattern gives the tag for each
        // bool and int field below.
        output.WriteRawTag(40);
        output.WriteBool(IsEnterpriseAdmin);
      }
      if (license_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(License);
      }
      if (group_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(Group);
      }
      if (enforcements_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(Enforcements);
      }
      images_.WriteTo(ref output, _repeated_images_codec);
      if (personalLicense_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(PersonalLicense);
      }
      if (FixSharedFolderRecords != false) {
        output.WriteRawTag(88);
        output.WriteBool(FixSharedFolderRecords);
      }
      usernames_.WriteTo(ref output, _repeated_usernames_codec);
      devices_.WriteTo(ref output, _repeated_devices_codec);
      if (IsShareAdmin != false) {
        output.WriteRawTag(112);
        output.WriteBool(IsShareAdmin);
      }
      if (AccountRecovery != false) {
        output.WriteRawTag(120);
        output.WriteBool(AccountRecovery);
      }
      if (AccountRecoveryPrompt != false) {
        // Field 16 makes the tag 16 << 3 | 0 = 128, which needs two varint bytes: 128 with its
        // continuation bit set, then 1. Fields 16 to 20 all use two-byte tags for this reason.
        output.WriteRawTag(128, 1);
        output.WriteBool(AccountRecoveryPrompt);
      }
      if (MinMasterPasswordLengthNoPrompt != 0) {
        output.WriteRawTag(136, 1);
        // A value from 0 to 127 takes one byte; a negative value is sign-extended to ten bytes.
        output.WriteInt32(MinMasterPasswordLengthNoPrompt);
      }
      if (ForbidKeyType2 != false) {
        output.WriteRawTag(144, 1);
        output.WriteBool(ForbidKeyType2);
      }
      if (ForbidKeyType1 != false) {
        output.WriteRawTag(152, 1);
        output.WriteBool(ForbidKeyType1);
      }
      disallowedFeatures_.WriteTo(ref output, _repeated_disallowedFeatures_codec);
      // Unrecognized fields are written after every known field, so bytes kept from parsing are
      // emitted again on output.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must add up to exactly the bytes InternalWriteTo emits, using the same default checks for
      // the same fields. When this message is nested, an enclosing message writes this number as
      // its length prefix, so any mismatch breaks the encoded output.
      int size = 0;
      if (ClientKey.Length != 0) {
        // One tag byte, plus the length varint, plus the data: a 32-byte key gives 1 + (1 + 32) =
        // 34.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ClientKey);
      }
      if (settings_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Settings);
      }
      if (keysInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(KeysInfo);
      }
      size += syncLogs_.CalculateSize(_repeated_syncLogs_codec);
      if (IsEnterpriseAdmin != false) {
        // One tag byte plus one byte for the bool, which is counted only when it is true.
        size += 2;
      }
      if (license_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(License);
      }
      if (group_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Group);
      }
      if (enforcements_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Enforcements);
      }
      size += images_.CalculateSize(_repeated_images_codec);
      if (personalLicense_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PersonalLicense);
      }
      if (FixSharedFolderRecords != false) {
        size += 2;
      }
      size += usernames_.CalculateSize(_repeated_usernames_codec);
      size += devices_.CalculateSize(_repeated_devices_codec);
      if (IsShareAdmin != false) {
        size += 2;
      }
      if (AccountRecovery != false) {
        size += 2;
      }
      if (AccountRecoveryPrompt != false) {
        // Two tag bytes, because field 16's tag is 128, plus one byte for the bool.
        size += 2 + 1;
      }
      if (MinMasterPasswordLengthNoPrompt != 0) {
        // Two tag bytes plus the varint. For example, 12 gives 2 + 1 = 3, 300 gives 2 + 2 = 4, and
        // -1 gives 2 + 10 = 12.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(MinMasterPasswordLengthNoPrompt);
      }
      if (ForbidKeyType2 != false) {
        size += 2 + 1;
      }
      if (ForbidKeyType1 != false) {
        size += 2 + 1;
      }
      size += disallowedFeatures_.CalculateSize(_repeated_disallowedFeatures_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(AccountSummaryElements other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      // Singular scalars are overwritten only when the source holds a non-default value, so a
      // merge cannot reset a field to empty, false or zero. A key already set here survives
      // merging a source whose key is empty.
      if (other.ClientKey.Length != 0) {
        ClientKey = other.ClientKey;
      }
      // A nested message is merged field by field into this message's own instance, creating an
      // empty one first when it is absent, instead of taking the source's reference.
      if (other.settings_ != null) {
        if (settings_ == null) {
          Settings = new global::AccountSummary.Settings();
        }
        Settings.MergeFrom(other.Settings);
      }
      if (other.keysInfo_ != null) {
        if (keysInfo_ == null) {
          KeysInfo = new global::AccountSummary.KeysInfo();
        }
        KeysInfo.MergeFrom(other.KeysInfo);
      }
      // Repeated fields are appended, not replaced: merging a source with two sync logs into a
      // message with three leaves five.
      syncLogs_.Add(other.syncLogs_);
      if (other.IsEnterpriseAdmin != false) {
        IsEnterpriseAdmin = other.IsEnterpriseAdmin;
      }
      if (other.license_ != null) {
        if (license_ == null) {
          License = new global::AccountSummary.License();
        }
        License.MergeFrom(other.License);
      }
      if (other.group_ != null) {
        if (group_ == null) {
          Group = new global::AccountSummary.Group();
        }
        Group.MergeFrom(other.Group);
      }
      if (other.enforcements_ != null) {
        if (enforcements_ == null) {
          Enforcements = new global::AccountSummary.Enforcements();
        }
        Enforcements.MergeFrom(other.Enforcements);
      }
      images_.Add(other.images_);
      if (other.personalLicense_ != null) {
        if (personalLicense_ == null) {
          PersonalLicense = new global::AccountSummary.License();
        }
        PersonalLicense.MergeFrom(other.PersonalLicense);
      }
      if (other.FixSharedFolderRecords != false) {
        FixSharedFolderRecords = other.FixSharedFolderRecords;
      }
      usernames_.Add(other.usernames_);
      devices_.Add(other.devices_);
      if (other.IsShareAdmin != false) {
        IsShareAdmin = other.IsShareAdmin;
      }
      if (other.AccountRecovery != false) {
        AccountRecovery = other.AccountRecovery;
      }
      if (other.AccountRecoveryPrompt != false) {
        AccountRecoveryPrompt = other.AccountRecoveryPrompt;
      }
      if (other.MinMasterPasswordLengthNoPrompt != 0) {
        MinMasterPasswordLengthNoPrompt = other.MinMasterPasswordLengthNoPrompt;
      }
      if (other.ForbidKeyType2 != false) {
        ForbidKeyType2 = other.ForbidKeyType2;
      }
      if (other.ForbidKeyType1 != false) {
        ForbidKeyType1 = other.ForbidKeyType1;
      }
      disallowedFeatures_.Add(other.disallowedFeatures_);
      // Unrecognized data from both sides is combined, so neither message's unknown fields are
      // lost.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage feeds the stream into InternalMergeFrom. Values already in this message are
      // merged with what is read, not cleared first.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; each pass handles one
      // field occurrence.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag are the wire type. Type 4 closes an enclosing group, so
      // control returns to the caller that opened it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag)
        {
        default:
          // Any tag without a case, including a known field number arriving with an unexpected
          // wire type, is kept as an unknown field rather than dropped, so rewriting the message
          // reproduces it.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // If a singular scalar appears more than once in the input, each read overwrites the
          // last, so the final occurrence wins.
          ClientKey = input.ReadBytes();
          break;
        }
        case 18: {
          // If the field appears again, ReadMessage merges into the existing instance rather than
          // replacing it, matching how MergeFrom treats nested messages.
          if (settings_ == null) {
            Settings = new global::AccountSummary.Settings();
          }
          input.ReadMessage(Settings);
          break;
        }
        case 26: {
          if (keysInfo_ == null) {
            KeysInfo = new global::AccountSummary.KeysInfo();
          }
          input.ReadMessage(KeysInfo);
          break;
        }
        case 34: {
          // Each occurrence of tag 34 appends one element, so elements split across the input keep
          // the order in which they were read.
          syncLogs_.AddEntriesFrom(ref input, _repeated_syncLogs_codec);
          break;
        }
        case 40: {
          IsEnterpriseAdmin = input.ReadBool();
          break;
        }
        case 50: {
          if (license_ == null) {
            License = new global::AccountSummary.License();
          }
          input.ReadMessage(License);
          break;
        }
        case 58: {
          if (group_ == null) {
            Group = new global::AccountSummary.Group();
          }
          input.ReadMessage(Group);
          break;
        }
        case 66: {
          if (enforcements_ == null) {
            Enforcements = new global::AccountSummary.Enforcements();
          }
          input.ReadMessage(Enforcements);
          break;
        }
        case 74: {
          images_.AddEntriesFrom(ref input, _repeated_images_codec);
          break;
        }
        case 82: {
          if (personalLicense_ == null) {
            PersonalLicense = new global::AccountSummary.License();
          }
          input.ReadMessage(PersonalLicense);
          break;
        }
        case 88: {
          FixSharedFolderRecords = input.ReadBool();
          break;
        }
        case 98: {
          usernames_.AddEntriesFrom(ref input, _repeated_usernames_codec);
          break;
        }
        case 106: {
          devices_.AddEntriesFrom(ref input, _repeated_devices_codec);
          break;
        }
        case 112: {
          IsShareAdmin = input.ReadBool();
          break;
        }
        case 120: {
          AccountRecovery = input.ReadBool();
          break;
        }
        // ReadTag decodes the two-byte varint 128, 1 back to 128, so this case matches field 16 as
        // InternalWriteTo writes it.
        case 128: {
          AccountRecoveryPrompt = input.ReadBool();
          break;
        }
        case 136: {
          // Reads a varint into an int; a ten-byte negative encoding comes back as the original
          // negative number.
          MinMasterPasswordLengthNoPrompt = input.ReadInt32();
          break;
        }
        case 144: {
          ForbidKeyType2 = input.ReadBool();
          break;
        }
        case 152: {
          ForbidKeyType1 = input.ReadBool();
          break;
        }
        // The highest field number handled; any other tag goes to the default case above.
        case 162: {
          disallowedFeatures_.AddEntriesFrom(ref input, _repeated_disallowedFeatures_codec);
          break;
        }
      }
      }
    }

  }

  #pragma warning restore CS0675, CS0612, CS1591, CS3021, CS8981, IDE1006
}
