/*
 * Holds the settings of one Automator initialize request as a protocol buffers message and
 * converts it to and from the binary wire format. Twenty-two scalar, string and byte properties
 * each treat their empty value (0, false, "" or ByteString.Empty) as unset, and the write, size,
 * hash and merge methods walk them in field-number order, skipping any field still at that
 * default. Parsing enters through the static Parser or MergeFrom(CodedInputStream), both of which
 * end in InternalMergeFrom. Writing enters through WriteTo, which ends in InternalWriteTo, and
 * CalculateSize must agree byte for byte with what InternalWriteTo emits. Tags the class does not
 * recognize are kept in _unknownFields, so they survive a parse, clone, merge and re-write.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Automator {

  #region Messages
  /// <summary>
  /// @category Request
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class InitializeRequest : pb::IMessage<InitializeRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds fields read from input whose tag matches no case in InternalMergeFrom, so they can be
    /// written back out unchanged. It stays null until such a field is seen, which is why every
    /// direct use checks for null first.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Shared parser backed by _parser. Each parse starts from a fresh empty instance made by its
    /// factory and merges the input into it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<InitializeRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the type up by position 0 in the reflection descriptor's message list, so it depends
      // on this message being the first message type listed there.
      get { return global::Automator.AutomatorReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit IMessage implementation, so code that holds only the interface gets the same
      // static descriptor.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field at its initializer default (0, false, empty string or ByteString.Empty)
    /// with no unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InitializeRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InitializeRequest(InitializeRequest other) : this() {
      // Copies field by field. Strings and ByteString values are immutable, so the new message can
      // share them, while unknown fields go through UnknownFieldSet.Clone rather than being shared
      // by reference.
      automatorId_ = other.automatorId_;
      idpMetadata_ = other.idpMetadata_;
      idpSigningCertificate_ = other.idpSigningCertificate_;
      ssoEntityId_ = other.ssoEntityId_;
      emailMapping_ = other.emailMapping_;
      firstnameMapping_ = other.firstnameMapping_;
      lastnameMapping_ = other.lastnameMapping_;
      disabled_ = other.disabled_;
      serverEccPublicKeyId_ = other.serverEccPublicKeyId_;
      config_ = other.config_;
      sslMode_ = other.sslMode_;
      persistState_ = other.persistState_;
      disableSniCheck_ = other.disableSniCheck_;
      sslCertificateFilename_ = other.sslCertificateFilename_;
      sslCertificateFilePassword_ = other.sslCertificateFilePassword_;
      sslCertificateKeyPassword_ = other.sslCertificateKeyPassword_;
      sslCertificateContents_ = other.sslCertificateContents_;
      automatorHost_ = other.automatorHost_;
      automatorPort_ = other.automatorPort_;
      ipAllow_ = other.ipAllow_;
      ipDeny_ = other.ipDeny_;
      isEccOnly_ = other.isEccOnly_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public InitializeRequest Clone() {
      // Builds the copy through the copy constructor; assigning a property on the clone later
      // leaves the original as it was.
      return new InitializeRequest(this);
    }

    /// <summary>Field number for the "automator_id" field.</summary>
    public const int AutomatorIdFieldNumber = 1;
    /// <summary>
    /// Zero means unset: it is not written, not hashed, and does not overwrite a target in
    /// MergeFrom. Wire tag 8 = (1 &lt;&lt; 3) | 0, a varint.
    /// </summary>
    private long automatorId_;
    /// <summary>
    /// The Automator ID. This ID MUST be unique per account.
    /// For new accounts, this device ID is generated on login.
    /// For existing accounts, retrieve the device ID through API.
    /// Automator supports multiple unique device ids per account.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long AutomatorId {
      get { return automatorId_; }
      set {
        automatorId_ = value;
      }
    }

    /// <summary>Field number for the "idp_metadata" field.</summary>
    public const int IdpMetadataFieldNumber = 2;
    /// <summary>
    /// An empty string means unset. Wire tag 18 = (2 &lt;&lt; 3) | 2, length-delimited UTF-8.
    /// </summary>
    private string idpMetadata_ = "";
    /// <summary>
    /// The IdP metadata XML output as a string
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string IdpMetadata {
      get { return idpMetadata_; }
      set {
        // CheckNotNull throws on null, so this field is never null and the Length checks elsewhere
        // cannot fail on it; assign the empty string to clear it. The other string setters follow
        // the same rule.
        idpMetadata_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "idp_signing_certificate" field.</summary>
    public const int IdpSigningCertificateFieldNumber = 3;
    /// <summary>
    /// Raw bytes, compared by content in Equals. Wire tag 26 = (3 &lt;&lt; 3) | 2.
    /// </summary>
    private pb::ByteString idpSigningCertificate_ = pb::ByteString.Empty;
    /// <summary>
    /// The IdP signing certificate or key in base64 encoding. This is the public part of the
    /// asymmetric key pair the IdP will use to sign the authentication assertions. The public
    /// part must be embedded in the metadata XML, the private part must be send to Automator
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString IdpSigningCertificate {
      get { return idpSigningCertificate_; }
      set {
        // Null is rejected as in the string setters; assign ByteString.Empty to clear the field.
        idpSigningCertificate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "sso_entity_id" field.</summary>
    public const int SsoEntityIdFieldNumber = 4;
    /// <summary>
    /// Wire tag 34 = (4 &lt;&lt; 3) | 2.
    /// </summary>
    private string ssoEntityId_ = "";
    /// <summary>
    /// The SSO entity id of the IdP. This must match the entityID attribute value in the IdP
    /// metadata XML
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string SsoEntityId {
      get { return ssoEntityId_; }
      set {
        ssoEntityId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "email_mapping" field.</summary>
    public const int EmailMappingFieldNumber = 5;
    /// <summary>
    /// Wire tag 42 = (5 &lt;&lt; 3) | 2.
    /// </summary>
    private string emailMapping_ = "";
    /// <summary>
    /// How the SAML persistent name ID should be mapped to the account email address
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string EmailMapping {
      get { return emailMapping_; }
      set {
        emailMapping_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "firstname_mapping" field.</summary>
    public const int FirstnameMappingFieldNumber = 6;
    /// <summary>
    /// Wire tag 50 = (6 &lt;&lt; 3) | 2.
    /// </summary>
    private string firstnameMapping_ = "";
    /// <summary>
    /// How the SAML Assertion with firstname attribute should be mapped to the account firstname
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string FirstnameMapping {
      get { return firstnameMapping_; }
      set {
        firstnameMapping_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "lastname_mapping" field.</summary>
    public const int LastnameMappingFieldNumber = 7;
    /// <summary>
    /// Wire tag 58 = (7 &lt;&lt; 3) | 2.
    /// </summary>
    private string lastnameMapping_ = "";
    /// <summary>
    /// How the SAML Assertion with lastname attribute should be mapped to the account lastname
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string LastnameMapping {
      get { return lastnameMapping_; }
      set {
        lastnameMapping_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "disabled" field.</summary>
    public const int DisabledFieldNumber = 8;
    /// <summary>
    /// False means unset, so false is never written. Wire tag 64 = (8 &lt;&lt; 3) | 0, and true
    /// takes one value byte, as CalculateSize counts.
    /// </summary>
    private bool disabled_;
    /// <summary>
    /// Disable Automator
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Disabled {
      get { return disabled_; }
      set {
        disabled_ = value;
      }
    }

    /// <summary>Field number for the "server_ecc_public_key_id" field.</summary>
    public const int ServerEccPublicKeyIdFieldNumber = 9;
    /// <summary>
    /// Written with WriteInt32, so a negative id is sign-extended to a ten-byte varint. Wire tag 72
    /// = (9 &lt;&lt; 3) | 0.
    /// </summary>
    private int serverEccPublicKeyId_;
    /// <summary>
    /// The server ECC public key id to use for ECIES encryption the server is expected to decrypt
    /// with
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ServerEccPublicKeyId {
      get { return serverEccPublicKeyId_; }
      set {
        serverEccPublicKeyId_ = value;
      }
    }

    /// <summary>Field number for the "config" field.</summary>
    public const int ConfigFieldNumber = 10;
    /// <summary>
    /// Wire tag 82 = (10 &lt;&lt; 3) | 2. An empty byte string is treated as no config and is
    /// skipped when writing.
    /// </summary>
    private pb::ByteString config_ = pb::ByteString.Empty;
    /// <summary>
    /// The config as JSON as raw bytes
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Config {
      get { return config_; }
      set {
        config_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ssl_mode" field.</summary>
    public const int SslModeFieldNumber = 11;
    /// <summary>
    /// Wire tag 90 = (11 &lt;&lt; 3) | 2.
    /// </summary>
    private string sslMode_ = "";
    /// <summary>
    /// The SSL mode for server key pairs
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string SslMode {
      get { return sslMode_; }
      set {
        sslMode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "persist_state" field.</summary>
    public const int PersistStateFieldNumber = 12;
    /// <summary>
    /// Wire tag 96 = (12 &lt;&lt; 3) | 0.
    /// </summary>
    private bool persistState_;
    /// <summary>
    /// Whether or not to persist the initial state (disk, db) with the SAML relay state
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool PersistState {
      get { return persistState_; }
      set {
        persistState_ = value;
      }
    }

    /// <summary>Field number for the "disable_sni_check" field.</summary>
    public const int DisableSniCheckFieldNumber = 13;
    /// <summary>
    /// Wire tag 104 = (13 &lt;&lt; 3) | 0.
    /// </summary>
    private bool disableSniCheck_;
    /// <summary>
    /// Whether or not to disable the Server Name Indication TLS check
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool DisableSniCheck {
      get { return disableSniCheck_; }
      set {
        disableSniCheck_ = value;
      }
    }

    /// <summary>Field number for the "ssl_certificate_filename" field.</summary>
    public const int SslCertificateFilenameFieldNumber = 14;
    /// <summary>
    /// Wire tag 114 = (14 &lt;&lt; 3) | 2.
    /// </summary>
    private string sslCertificateFilename_ = "";
    /// <summary>
    /// The certifcate filename for certificates with formats
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string SslCertificateFilename {
      get { return sslCertificateFilename_; }
      set {
        sslCertificateFilename_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ssl_certificate_file_password" field.</summary>
    public const int SslCertificateFilePasswordFieldNumber = 15;
    /// <summary>
    /// Wire tag 122 = (15 &lt;&lt; 3) | 2, the last tag in this message that fits in a single
    /// varint byte.
    /// </summary>
    private string sslCertificateFilePassword_ = "";
    /// <summary>
    /// The certifcate password for certificates with formats
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string SslCertificateFilePassword {
      get { return sslCertificateFilePassword_; }
      set {
        sslCertificateFilePassword_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ssl_certificate_key_password" field.</summary>
    public const int SslCertificateKeyPasswordFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first whose tag no longer fits in one byte. (16 &lt;&lt; 3) | 2 = 130 is
    /// written as the two bytes 130, 1, which is why its size term is 2 rather than 1.
    /// </summary>
    private string sslCertificateKeyPassword_ = "";
    /// <summary>
    /// The certificate key password for certificates with formats
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string SslCertificateKeyPassword {
      get { return sslCertificateKeyPassword_; }
      set {
        sslCertificateKeyPassword_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ssl_certificate_contents" field.</summary>
    public const int SslCertificateContentsFieldNumber = 17;
    /// <summary>
    /// Wire tag 138 = (17 &lt;&lt; 3) | 2, written as bytes 138, 1.
    /// </summary>
    private pb::ByteString sslCertificateContents_ = pb::ByteString.Empty;
    /// <summary>
    /// The certificate contents as raw bytes for certificates with formats
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString SslCertificateContents {
      get { return sslCertificateContents_; }
      set {
        sslCertificateContents_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "automator_host" field.</summary>
    public const int AutomatorHostFieldNumber = 18;
    /// <summary>
    /// Wire tag 146 = (18 &lt;&lt; 3) | 2.
    /// </summary>
    private string automatorHost_ = "";
    /// <summary>
    /// The automator host override
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string AutomatorHost {
      get { return automatorHost_; }
      set {
        automatorHost_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "automator_port" field.</summary>
    public const int AutomatorPortFieldNumber = 19;
    /// <summary>
    /// Kept as a string, so any text is accepted and no numeric range check happens in this class.
    /// Wire tag 154 = (19 &lt;&lt; 3) | 2.
    /// </summary>
    private string automatorPort_ = "";
    /// <summary>
    /// The automator port override
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string AutomatorPort {
      get { return automatorPort_; }
      set {
        automatorPort_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ip_allow" field.</summary>
    public const int IpAllowFieldNumber = 20;
    /// <summary>
    /// Wire tag 162 = (20 &lt;&lt; 3) | 2. The text is stored as given; no splitting or address
    /// parsing happens here.
    /// </summary>
    private string ipAllow_ = "";
    /// <summary>
    /// Comma delimited IP list for whitelisted IP/CIDR IP Address ranges
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string IpAllow {
      get { return ipAllow_; }
      set {
        ipAllow_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ip_deny" field.</summary>
    public const int IpDenyFieldNumber = 21;
    /// <summary>
    /// Wire tag 170 = (21 &lt;&lt; 3) | 2.
    /// </summary>
    private string ipDeny_ = "";
    /// <summary>
    /// Comma delimited IP list for blacklisted IP/CIDR
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string IpDeny {
      get { return ipDeny_; }
      set {
        ipDeny_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "is_ecc_only" field.</summary>
    public const int IsEccOnlyFieldNumber = 22;
    /// <summary>
    /// Wire tag 176 = (22 &lt;&lt; 3) | 0, written as bytes 176, 1.
    /// </summary>
    private bool isEccOnly_;
    /// <summary>
    /// Whether or not this is an ECC only request e.g cant fallback to RSA
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsEccOnly {
      get { return isEccOnly_; }
      set {
        isEccOnly_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns any object that is not an InitializeRequest into null, which the typed
      // overload answers with false.
      return Equals(other as InitializeRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(InitializeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same reference skips the field-by-field comparison.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Every field is compared, defaults included, in field-number order; the first difference
      // returns false.
      if (AutomatorId != other.AutomatorId) return false;
      if (IdpMetadata != other.IdpMetadata) return false;
      // ByteString's inequality operator compares contents, so two separately read certificates
      // with the same bytes count as equal.
      if (IdpSigningCertificate != other.IdpSigningCertificate) return false;
      if (SsoEntityId != other.SsoEntityId) return false;
      if (EmailMapping != other.EmailMapping) return false;
      if (FirstnameMapping != other.FirstnameMapping) return false;
      if (LastnameMapping != other.LastnameMapping) return false;
      if (Disabled != other.Disabled) return false;
      if (ServerEccPublicKeyId != other.ServerEccPublicKeyId) return false;
      if (Config != other.Config) return false;
      if (SslMode != other.SslMode) return false;
      if (PersistState != other.PersistState) return false;
      if (DisableSniCheck != other.DisableSniCheck) return false;
      if (SslCertificateFilename != other.SslCertificateFilename) return false;
      if (SslCertificateFilePassword != other.SslCertificateFilePassword) return false;
      if (SslCertificateKeyPassword != other.SslCertificateKeyPassword) return false;
      if (SslCertificateContents != other.SslCertificateContents) return false;
      if (AutomatorHost != other.AutomatorHost) return false;
      if (AutomatorPort != other.AutomatorPort) return false;
      if (IpAllow != other.IpAllow) return false;
      if (IpDeny != other.IpDeny) return false;
      if (IsEccOnly != other.IsEccOnly) return false;
      // Unknown fields take part in equality, so two messages with identical known fields differ
      // if only one carried an extra unrecognized field. The static object.Equals treats two null
      // sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-default field, so a field at its default
      // contributes nothing. Equal messages have equal defaults, so they still produce equal
      // hashes.
      int hash = 1;
      if (AutomatorId != 0L) hash ^= AutomatorId.GetHashCode();
      if (IdpMetadata.Length != 0) hash ^= IdpMetadata.GetHashCode();
      if (IdpSigningCertificate.Length != 0) hash ^= IdpSigningCertificate.GetHashCode();
      if (SsoEntityId.Length != 0) hash ^= SsoEntityId.GetHashCode();
      if (EmailMapping.Length != 0) hash ^= EmailMapping.GetHashCode();
      if (FirstnameMapping.Length != 0) hash ^= FirstnameMapping.GetHashCode();
      if (LastnameMapping.Length != 0) hash ^= LastnameMapping.GetHashCode();
      if (Disabled != false) hash ^= Disabled.GetHashCode();
      if (ServerEccPublicKeyId != 0) hash ^= ServerEccPublicKeyId.GetHashCode();
      if (Config.Length != 0) hash ^= Config.GetHashCode();
      if (SslMode.Length != 0) hash ^= SslMode.GetHashCode();
      if (PersistState != false) hash ^= PersistState.GetHashCode();
      if (DisableSniCheck != false) hash ^= DisableSniCheck.GetHashCode();
      if (SslCertificateFilename.Length != 0) hash ^= SslCertificateFilename.GetHashCode();
      if (SslCertificateFilePassword.Length != 0) hash ^= SslCertificateFilePassword.GetHashCode();
      if (SslCertificateKeyPassword.Length != 0) hash ^= SslCertificateKeyPassword.GetHashCode();
      if (SslCertificateContents.Length != 0) hash ^= SslCertificateContents.GetHashCode();
      if (AutomatorHost.Length != 0) hash ^= AutomatorHost.GetHashCode();
      if (AutomatorPort.Length != 0) hash ^= AutomatorPort.GetHashCode();
      if (IpAllow.Length != 0) hash ^= IpAllow.GetHashCode();
      if (IpDeny.Length != 0) hash ^= IpDeny.GetHashCode();
      if (IsEccOnly != false) hash ^= IsEccOnly.GetHashCode();
      // Unknown fields are folded in to match their part in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Formats the message as JSON text for diagnostics; the DebuggerDisplay attribute on the
      // class shows this string in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Delegates to WriteRawMessage, which reaches InternalWriteTo below through the
      // IBufferMessage interface.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each field is emitted in ascending field number, only when non-default, as its fixed tag
      // followed by the value. For example, AutomatorId 5 becomes the bytes 8, 5.
      if (AutomatorId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(AutomatorId);
      }
      if (IdpMetadata.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(IdpMetadata);
      }
      if (IdpSigningCertificate.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(IdpSigningCertificate);
      }
      if (SsoEntityId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(SsoEntityId);
      }
      if (EmailMapping.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(EmailMapping);
      }
      if (FirstnameMapping.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(FirstnameMapping);
      }
      if (LastnameMapping.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(LastnameMapping);
      }
      if (Disabled != false) {
        output.WriteRawTag(64);
        output.WriteBool(Disabled);
      }
      if (ServerEccPublicKeyId != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(ServerEccPublicKeyId);
      }
      if (Config.Length != 0) {
        output.WriteRawTag(82);
        output.WriteBytes(Config);
      }
      if (SslMode.Length != 0) {
        output.WriteRawTag(90);
        output.WriteString(SslMode);
      }
      if (PersistState != false) {
        output.WriteRawTag(96);
        output.WriteBool(PersistState);
      }
      if (DisableSniCheck != false) {
        output.WriteRawTag(104);
        output.WriteBool(DisableSniCheck);
      }
      if (SslCertificateFilename.Length != 0) {
        output.WriteRawTag(114);
        output.WriteString(SslCertificateFilename);
      }
      if (SslCertificateFilePassword.Length != 0) {
        output.WriteRawTag(122);
        output.WriteString(SslCertificateFilePassword);
      }
      if (SslCertificateKeyPassword.Length != 0) {
        // Two-byte tag for field 16: 130 & 127 = 2 with the continuation bit gives the first byte
        // 130, and 130 >> 7 = 1 gives the second.
        output.WriteRawTag(130, 1);
        output.WriteString(SslCertificateKeyPassword);
      }
      if (SslCertificateContents.Length != 0) {
        output.WriteRawTag(138, 1);
        output.WriteBytes(SslCertificateContents);
      }
      if (AutomatorHost.Length != 0) {
        output.WriteRawTag(146, 1);
        output.WriteString(AutomatorHost);
      }
      if (AutomatorPort.Length != 0) {
        output.WriteRawTag(154, 1);
        output.WriteString(AutomatorPort);
      }
      if (IpAllow.Length != 0) {
        output.WriteRawTag(162, 1);
        output.WriteString(IpAllow);
      }
      if (IpDeny.Length != 0) {
        output.WriteRawTag(170, 1);
        output.WriteString(IpDeny);
      }
      if (IsEccOnly != false) {
        // Same scheme for field 22: 176 & 127 = 48 with the continuation bit gives 176, and 176 >>
        // 7 = 1.
        output.WriteRawTag(176, 1);
        output.WriteBool(IsEccOnly);
      }
      // Unrecognized fields read earlier are appended after all known ones, so they round-trip,
      // though possibly at a different position than in the input.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each present field adds its tag length plus its encoded value, mirroring the conditions in
      // InternalWriteTo exactly; a mismatch would give a wrong size for the written message.
      int size = 0;
      if (AutomatorId != 0L) {
        // For example, AutomatorId 300 costs 1 tag byte plus a 2-byte varint, 3 bytes in total.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(AutomatorId);
      }
      if (IdpMetadata.Length != 0) {
        // ComputeStringSize includes the length prefix, so a 5-character ASCII string costs 1 + (1
        // + 5) = 7 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(IdpMetadata);
      }
      if (IdpSigningCertificate.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(IdpSigningCertificate);
      }
      if (SsoEntityId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SsoEntityId);
      }
      if (EmailMapping.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EmailMapping);
      }
      if (FirstnameMapping.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(FirstnameMapping);
      }
      if (LastnameMapping.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(LastnameMapping);
      }
      if (Disabled != false) {
        // One tag byte plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (ServerEccPublicKeyId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ServerEccPublicKeyId);
      }
      if (Config.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Config);
      }
      if (SslMode.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SslMode);
      }
      if (PersistState != false) {
        size += 1 + 1;
      }
      if (DisableSniCheck != false) {
        size += 1 + 1;
      }
      if (SslCertificateFilename.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SslCertificateFilename);
      }
      if (SslCertificateFilePassword.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SslCertificateFilePassword);
      }
      if (SslCertificateKeyPassword.Length != 0) {
        // Fields 16 to 22 have two-byte tags, hence 2 instead of 1 from here on.
        size += 2 + pb::CodedOutputStream.ComputeStringSize(SslCertificateKeyPassword);
      }
      if (SslCertificateContents.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeBytesSize(SslCertificateContents);
      }
      if (AutomatorHost.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(AutomatorHost);
      }
      if (AutomatorPort.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(AutomatorPort);
      }
      if (IpAllow.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(IpAllow);
      }
      if (IpDeny.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(IpDeny);
      }
      if (IsEccOnly != false) {
        // Two-byte tag plus one byte for true, 3 bytes in total.
        size += 2 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(InitializeRequest other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default source values overwrite, so a merge cannot reset a field. If this has
      // Disabled true and other has false, Disabled stays true, while a non-empty other.SslMode
      // replaces this one's.
      if (other.AutomatorId != 0L) {
        AutomatorId = other.AutomatorId;
      }
      if (other.IdpMetadata.Length != 0) {
        IdpMetadata = other.IdpMetadata;
      }
      if (other.IdpSigningCertificate.Length != 0) {
        IdpSigningCertificate = other.IdpSigningCertificate;
      }
      if (other.SsoEntityId.Length != 0) {
        SsoEntityId = other.SsoEntityId;
      }
      if (other.EmailMapping.Length != 0) {
        EmailMapping = other.EmailMapping;
      }
      if (other.FirstnameMapping.Length != 0) {
        FirstnameMapping = other.FirstnameMapping;
      }
      if (other.LastnameMapping.Length != 0) {
        LastnameMapping = other.LastnameMapping;
      }
      if (other.Disabled != false) {
        Disabled = other.Disabled;
      }
      if (other.ServerEccPublicKeyId != 0) {
        ServerEccPublicKeyId = other.ServerEccPublicKeyId;
      }
      if (other.Config.Length != 0) {
        Config = other.Config;
      }
      if (other.SslMode.Length != 0) {
        SslMode = other.SslMode;
      }
      if (other.PersistState != false) {
        PersistState = other.PersistState;
      }
      if (other.DisableSniCheck != false) {
        DisableSniCheck = other.DisableSniCheck;
      }
      if (other.SslCertificateFilename.Length != 0) {
        SslCertificateFilename = other.SslCertificateFilename;
      }
      if (other.SslCertificateFilePassword.Length != 0) {
        SslCertificateFilePassword = other.SslCertificateFilePassword;
      }
      if (other.SslCertificateKeyPassword.Length != 0) {
        SslCertificateKeyPassword = other.SslCertificateKeyPassword;
      }
      if (other.SslCertificateContents.Length != 0) {
        SslCertificateContents = other.SslCertificateContents;
      }
      if (other.AutomatorHost.Length != 0) {
        AutomatorHost = other.AutomatorHost;
      }
      if (other.AutomatorPort.Length != 0) {
        AutomatorPort = other.AutomatorPort;
      }
      if (other.IpAllow.Length != 0) {
        IpAllow = other.IpAllow;
      }
      if (other.IpDeny.Length != 0) {
        IpDeny = other.IpDeny;
      }
      if (other.IsEccOnly != false) {
        IsEccOnly = other.IsEccOnly;
      }
      // Unknown fields of both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to ReadRawMessage, which drives InternalMergeFrom. Reading into an existing
      // message merges, so values already set survive unless the input carries that field.
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// The factory gives each parse a new empty message; this one parser instance is shared by
    /// every caller of Parser.
    /// </summary>
    private static readonly pb::MessageParser<InitializeRequest> _parser = new pb::MessageParser<InitializeRequest>(() => new InitializeRequest());

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or current limit, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits of a tag hold its wire type, and type 4 marks the end of a group, so
        // this message's parse stops there.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        // A field seen twice keeps the last value read, because each case simply assigns. A known
        // field arriving with another wire type yields a different tag (field 1 as
        // length-delimited is 10, not 8) and so falls to the default case.
        switch(tag) {
          default: {
            // Unknown tags are stored with their data, so InternalWriteTo and CalculateSize can
            // account for them later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          }
          case 8: {
            AutomatorId = input.ReadInt64();
            break;
          }
          case 18: {
            IdpMetadata = input.ReadString();
            break;
          }
          case 26: {
            IdpSigningCertificate = input.ReadBytes();
            break;
          }
          case 34: {
            SsoEntityId = input.ReadString();
            break;
          }
          case 42: {
            EmailMapping = input.ReadString();
            break;
          }
          case 50: {
            FirstnameMapping = input.ReadString();
            break;
          }
          case 58: {
            LastnameMapping = input.ReadString();
            break;
          }
          case 64: {
            Disabled = input.ReadBool();
            break;
          }
          case 72: {
            // ReadInt32 reads a varint and keeps its low 32 bits, which undoes the ten-byte
            // sign-extended form WriteInt32 uses for negatives.
            ServerEccPublicKeyId = input.ReadInt32();
            break;
          }
          case 82: {
            Config = input.ReadBytes();
            break;
          }
          case 90: {
            SslMode = input.ReadString();
            break;
          }
          case 96: {
            PersistState = input.ReadBool();
            break;
          }
          case 104: {
            DisableSniCheck = input.ReadBool();
            break;
          }
          case 114: {
            SslCertificateFilename = input.ReadString();
            break;
          }
          case 122: {
            SslCertificateFilePassword = input.ReadString();
            break;
          }
          // Case 130 is the whole decoded tag of field 16, not the first byte on the wire; ReadTag
          // has already joined the bytes 130, 1 back into 130.
          case 130: {
            SslCertificateKeyPassword = input.ReadString();
            break;
          }
          case 138: {
            SslCertificateContents = input.ReadBytes();
            break;
          }
          case 146: {
            AutomatorHost = input.ReadString();
            break;
          }
          case 154: {
            AutomatorPort = input.ReadString();
            break;
          }
          case 162: {
            IpAllow = input.ReadString();
            break;
          }
          case 170: {
            IpDeny = input.ReadString();
            break;
          }
          case 176: {
            // The last known field. Anything after it is either another known tag, an unknown tag
            // kept by the default case, or end of input.
            IsEccOnly = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
