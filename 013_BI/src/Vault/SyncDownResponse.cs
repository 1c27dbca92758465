/*
 * Defines the protobuf message that carries one page of a vault sync-down reply: a continuation
 * token and a has-more flag, a cache status, and many repeated lists of added and removed items,
 * plus five optional nested messages. The static parser or MergeFrom reads wire data through
 * InternalMergeFrom, which maps each decoded tag to a field. WriteTo and CalculateSize walk the
 * same fields in field-number order, so a size computed by one must match the bytes produced by
 * the other. Tags it does not recognize are kept in _unknownFields and written back, so data
 * survives a read and rewrite unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Vault {

#region Messages
/// <summary>
/// The debugger shows each instance through ToString, which renders the message as diagnostic JSON.
/// The class is sealed and implements IBufferMessage, so the library serializes it through the
/// span-based InternalWriteTo and InternalMergeFrom instead of stream methods.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class SyncDownResponse : pb::IMessage<SyncDownResponse>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared by every caller of Parser; the factory builds an empty instance that the parser then
    /// fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<SyncDownResponse> _parser = new pb::MessageParser<SyncDownResponse>(() => new SyncDownResponse());
    /// <summary>
    /// Stays null until parsing meets a tag this class has no case for, or until a merge or clone
    /// brings unknown fields in; the methods below check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// continuation token for additional sync down request
    /// </summary>
    public const int ContinuationTokenFieldNumber = 1;
    /// <summary>
    /// Starts as the empty ByteString rather than null, so Length can be read without a null check;
    /// an empty token is treated as unset and is never written.
    /// </summary>
    private pb::ByteString continuationToken_ = pb::ByteString.Empty;

    /// <summary>
    /// if set to true then issue another sync down request
    /// </summary>
    public const int HasMoreFieldNumber = 2;
    /// <summary>
    /// Proto3 scalar with no presence tracking: false cannot be told apart from absent, so it is
    /// only written when true.
    /// </summary>
    private bool hasMore_;

    public const int CacheStatusFieldNumber = 3;
    /// <summary>
    /// KeyCacheUnchanged is the value this class treats as the default; it is skipped when writing,
    /// hashing and merging, so a reply that carries it looks the same as one that leaves the field
    /// out.
    /// </summary>
    private global::Vault.CacheStatus cacheStatus_ = global::Vault.CacheStatus.KeyCacheUnchanged;

    public const int UserFoldersFieldNumber = 4;
    /// <summary>
    /// The codec tag is the field number shifted left three bits, ORed with wire type 2
    /// (length-delimited): 4 * 8 + 2 = 34. The same codec writes each element with that tag and
    /// reads elements in the case 34 branch.
    /// </summary>
    private static readonly pb::FieldCodec<global::Vault.UserFolder> _repeated_userFolders_codec
        = pb::FieldCodec.ForMessage(34, global::Vault.UserFolder.Parser);
    /// <summary>
    /// The list is readonly and exposed only through a getter, so callers add to or clear it in
    /// place and never replace it. Only the copy constructor assigns a new list, which C# allows
    /// for readonly fields inside a constructor.
    /// </summary>
    private readonly pbc::RepeatedField<global::Vault.UserFolder> userFolders_ = new pbc::RepeatedField<global::Vault.UserFolder>();

    public const int SharedFoldersFieldNumber = 5;
    /// <summary>
    /// Tag 42 is 5 * 8 + 2; each repeated message field follows this pattern, so a field's tag can
    /// be checked from its number alone.
    /// </summary>
    private static readonly pb::FieldCodec<global::Vault.SharedFolder> _repeated_sharedFolders_codec
        = pb::FieldCodec.ForMessage(42, global::Vault.SharedFolder.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolder> sharedFolders_ = new pbc::RepeatedField<global::Vault.SharedFolder>();

    public const int UserFolderSharedFoldersFieldNumber = 6;
    private static readonly pb::FieldCodec<global::Vault.UserFolderSharedFolder> _repeated_userFolderSharedFolders_codec
        = pb::FieldCodec.ForMessage(50, global::Vault.UserFolderSharedFolder.Parser);
    private readonly pbc::RepeatedField<global::Vault.UserFolderSharedFolder> userFolderSharedFolders_ = new pbc::RepeatedField<global::Vault.UserFolderSharedFolder>();

    public const int SharedFolderFoldersFieldNumber = 7;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderFolder> _repeated_sharedFolderFolders_codec
        = pb::FieldCodec.ForMessage(58, global::Vault.SharedFolderFolder.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderFolder> sharedFolderFolders_ = new pbc::RepeatedField<global::Vault.SharedFolderFolder>();

    public const int RecordsFieldNumber = 8;
    private static readonly pb::FieldCodec<global::Vault.Record> _repeated_records_codec
        = pb::FieldCodec.ForMessage(66, global::Vault.Record.Parser);
    private readonly pbc::RepeatedField<global::Vault.Record> records_ = new pbc::RepeatedField<global::Vault.Record>();

    public const int RecordMetaDataFieldNumber = 9;
    private static readonly pb::FieldCodec<global::Vault.RecordMetaData> _repeated_recordMetaData_codec
        = pb::FieldCodec.ForMessage(74, global::Vault.RecordMetaData.Parser);
    private readonly pbc::RepeatedField<global::Vault.RecordMetaData> recordMetaData_ = new pbc::RepeatedField<global::Vault.RecordMetaData>();

    public const int NonSharedDataFieldNumber = 10;
    private static readonly pb::FieldCodec<global::Vault.NonSharedData> _repeated_nonSharedData_codec
        = pb::FieldCodec.ForMessage(82, global::Vault.NonSharedData.Parser);
    private readonly pbc::RepeatedField<global::Vault.NonSharedData> nonSharedData_ = new pbc::RepeatedField<global::Vault.NonSharedData>();

    public const int RecordLinksFieldNumber = 11;
    private static readonly pb::FieldCodec<global::Vault.RecordLink> _repeated_recordLinks_codec
        = pb::FieldCodec.ForMessage(90, global::Vault.RecordLink.Parser);
    private readonly pbc::RepeatedField<global::Vault.RecordLink> recordLinks_ = new pbc::RepeatedField<global::Vault.RecordLink>();

    public const int UserFolderRecordsFieldNumber = 12;
    private static readonly pb::FieldCodec<global::Vault.UserFolderRecord> _repeated_userFolderRecords_codec
        = pb::FieldCodec.ForMessage(98, global::Vault.UserFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.UserFolderRecord> userFolderRecords_ = new pbc::RepeatedField<global::Vault.UserFolderRecord>();

    public const int SharedFolderRecordsFieldNumber = 13;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderRecord> _repeated_sharedFolderRecords_codec
        = pb::FieldCodec.ForMessage(106, global::Vault.SharedFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderRecord> sharedFolderRecords_ = new pbc::RepeatedField<global::Vault.SharedFolderRecord>();

    public const int SharedFolderFolderRecordsFieldNumber = 14;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderFolderRecord> _repeated_sharedFolderFolderRecords_codec
        = pb::FieldCodec.ForMessage(114, global::Vault.SharedFolderFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderFolderRecord> sharedFolderFolderRecords_ = new pbc::RepeatedField<global::Vault.SharedFolderFolderRecord>();

    public const int SharedFolderUsersFieldNumber = 15;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderUser> _repeated_sharedFolderUsers_codec
        = pb::FieldCodec.ForMessage(122, global::Vault.SharedFolderUser.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderUser> sharedFolderUsers_ = new pbc::RepeatedField<global::Vault.SharedFolderUser>();

    public const int SharedFolderTeamsFieldNumber = 16;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderTeam> _repeated_sharedFolderTeams_codec
        = pb::FieldCodec.ForMessage(130, global::Vault.SharedFolderTeam.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderTeam> sharedFolderTeams_ = new pbc::RepeatedField<global::Vault.SharedFolderTeam>();

    public const int RecordAddAuditDataFieldNumber = 17;
    /// <summary>
    /// ForBytes rather than ForMessage: each element is an opaque byte string with tag 17 * 8 + 2 =
    /// 138, and its contents are never parsed by this class.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_recordAddAuditData_codec
        = pb::FieldCodec.ForBytes(138);
    private readonly pbc::RepeatedField<pb::ByteString> recordAddAuditData_ = new pbc::RepeatedField<pb::ByteString>();

    public const int TeamsFieldNumber = 18;
    /// <summary>
    /// Tags for fields 16 and up no longer fit in one byte: 146 is written as two varint bytes, but
    /// the codec and the parse switch both use the decoded value.
    /// </summary>
    private static readonly pb::FieldCodec<global::Vault.Team> _repeated_teams_codec
        = pb::FieldCodec.ForMessage(146, global::Vault.Team.Parser);
    private readonly pbc::RepeatedField<global::Vault.Team> teams_ = new pbc::RepeatedField<global::Vault.Team>();

    public const int SharingChangesFieldNumber = 19;
    private static readonly pb::FieldCodec<global::Vault.SharingChange> _repeated_sharingChanges_codec
        = pb::FieldCodec.ForMessage(154, global::Vault.SharingChange.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharingChange> sharingChanges_ = new pbc::RepeatedField<global::Vault.SharingChange>();

    public const int ProfileFieldNumber = 20;
    /// <summary>
    /// Nullable because a singular message field has presence: null means absent, and it is then
    /// left out of the output, the hash and the merge.
    /// </summary>
    private global::Vault.Profile? profile_;

    public const int ProfilePicFieldNumber = 21;
    private global::Vault.ProfilePic? profilePic_;

    public const int PendingTeamMembersFieldNumber = 22;
    private static readonly pb::FieldCodec<global::Vault.PendingTeamMember> _repeated_pendingTeamMembers_codec
        = pb::FieldCodec.ForMessage(178, global::Vault.PendingTeamMember.Parser);
    private readonly pbc::RepeatedField<global::Vault.PendingTeamMember> pendingTeamMembers_ = new pbc::RepeatedField<global::Vault.PendingTeamMember>();

    public const int BreachWatchRecordsFieldNumber = 23;
    private static readonly pb::FieldCodec<global::Vault.BreachWatchRecord> _repeated_breachWatchRecords_codec
        = pb::FieldCodec.ForMessage(186, global::Vault.BreachWatchRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.BreachWatchRecord> breachWatchRecords_ = new pbc::RepeatedField<global::Vault.BreachWatchRecord>();

    /// <summary>
    /// Field 16 gives tag 16 * 8 + 2 = 130, the first tag in this message that needs two bytes on
    /// the wire (130, 1), because varint bytes carry only seven bits each.
    /// </summary>
    public const int UserAuthsFieldNumber = 24;
    private static readonly pb::FieldCodec<global::Vault.UserAuth> _repeated_userAuths_codec
        = pb::FieldCodec.ForMessage(194, global::Vault.UserAuth.Parser);
    private readonly pbc::RepeatedField<global::Vault.UserAuth> userAuths_ = new pbc::RepeatedField<global::Vault.UserAuth>();

    public const int BreachWatchSecurityDataFieldNumber = 25;
    private static readonly pb::FieldCodec<global::Vault.BreachWatchSecurityData> _repeated_breachWatchSecurityData_codec
        = pb::FieldCodec.ForMessage(202, global::Vault.BreachWatchSecurityData.Parser);
    private readonly pbc::RepeatedField<global::Vault.BreachWatchSecurityData> breachWatchSecurityData_ = new pbc::RepeatedField<global::Vault.BreachWatchSecurityData>();

    public const int ReusedPasswordsFieldNumber = 26;
    private global::Vault.ReusedPasswords? reusedPasswords_;

    public const int RemovedUserFoldersFieldNumber = 27;
    /// <summary>
    /// Removals are sent as raw byte strings with tag 27 * 8 + 2 = 218, while the added items above
    /// are full messages; code that reads them must treat the bytes as opaque values.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_removedUserFolders_codec
        = pb::FieldCodec.ForBytes(218);
    private readonly pbc::RepeatedField<pb::ByteString> removedUserFolders_ = new pbc::RepeatedField<pb::ByteString>();

    public const int RemovedSharedFoldersFieldNumber = 28;
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_removedSharedFolders_codec
        = pb::FieldCodec.ForBytes(226);
    private readonly pbc::RepeatedField<pb::ByteString> removedSharedFolders_ = new pbc::RepeatedField<pb::ByteString>();

    public const int RemovedUserFolderSharedFoldersFieldNumber = 29;
    /// <summary>
    /// Same element type as field 6 but a separate list with its own tag, 29 * 8 + 2 = 234, so
    /// additions and removals of the same kind never mix during parsing.
    /// </summary>
    private static readonly pb::FieldCodec<global::Vault.UserFolderSharedFolder> _repeated_removedUserFolderSharedFolders_codec
        = pb::FieldCodec.ForMessage(234, global::Vault.UserFolderSharedFolder.Parser);
    private readonly pbc::RepeatedField<global::Vault.UserFolderSharedFolder> removedUserFolderSharedFolders_ = new pbc::RepeatedField<global::Vault.UserFolderSharedFolder>();

    public const int RemovedSharedFolderFoldersFieldNumber = 30;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderFolder> _repeated_removedSharedFolderFolders_codec
        = pb::FieldCodec.ForMessage(242, global::Vault.SharedFolderFolder.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderFolder> removedSharedFolderFolders_ = new pbc::RepeatedField<global::Vault.SharedFolderFolder>();

    public const int RemovedRecordsFieldNumber = 31;
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_removedRecords_codec
        = pb::FieldCodec.ForBytes(250);
    private readonly pbc::RepeatedField<pb::ByteString> removedRecords_ = new pbc::RepeatedField<pb::ByteString>();

    public const int RemovedRecordLinksFieldNumber = 32;
    private static readonly pb::FieldCodec<global::Vault.RecordLink> _repeated_removedRecordLinks_codec
        = pb::FieldCodec.ForMessage(258, global::Vault.RecordLink.Parser);
    private readonly pbc::RepeatedField<global::Vault.RecordLink> removedRecordLinks_ = new pbc::RepeatedField<global::Vault.RecordLink>();

    public const int RemovedUserFolderRecordsFieldNumber = 33;
    private static readonly pb::FieldCodec<global::Vault.UserFolderRecord> _repeated_removedUserFolderRecords_codec
        = pb::FieldCodec.ForMessage(266, global::Vault.UserFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.UserFolderRecord> removedUserFolderRecords_ = new pbc::RepeatedField<global::Vault.UserFolderRecord>();

    public const int RemovedSharedFolderRecordsFieldNumber = 34;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderRecord> _repeated_removedSharedFolderRecords_codec
        = pb::FieldCodec.ForMessage(274, global::Vault.SharedFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderRecord> removedSharedFolderRecords_ = new pbc::RepeatedField<global::Vault.SharedFolderRecord>();

    public const int RemovedSharedFolderFolderRecordsFieldNumber = 35;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderFolderRecord> _repeated_removedSharedFolderFolderRecords_codec
        = pb::FieldCodec.ForMessage(282, global::Vault.SharedFolderFolderRecord.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderFolderRecord> removedSharedFolderFolderRecords_ = new pbc::RepeatedField<global::Vault.SharedFolderFolderRecord>();

    public const int RemovedSharedFolderUsersFieldNumber = 36;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderUser> _repeated_removedSharedFolderUsers_codec
        = pb::FieldCodec.ForMessage(290, global::Vault.SharedFolderUser.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderUser> removedSharedFolderUsers_ = new pbc::RepeatedField<global::Vault.SharedFolderUser>();

    public const int RemovedSharedFolderTeamsFieldNumber = 37;
    private static readonly pb::FieldCodec<global::Vault.SharedFolderTeam> _repeated_removedSharedFolderTeams_codec
        = pb::FieldCodec.ForMessage(298, global::Vault.SharedFolderTeam.Parser);
    private readonly pbc::RepeatedField<global::Vault.SharedFolderTeam> removedSharedFolderTeams_ = new pbc::RepeatedField<global::Vault.SharedFolderTeam>();

    public const int RemovedTeamsFieldNumber = 38;
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_removedTeams_codec
        = pb::FieldCodec.ForBytes(306);
    private readonly pbc::RepeatedField<pb::ByteString> removedTeams_ = new pbc::RepeatedField<pb::ByteString>();

    public const int KsmAppSharesFieldNumber = 39;
    /// <summary>
    /// Fields 39 and 40 share the KsmChange type but use different tags (314 and 322), so each list
    /// is filled only from its own tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::Vault.KsmChange> _repeated_ksmAppShares_codec
        = pb::FieldCodec.ForMessage(314, global::Vault.KsmChange.Parser);
    private readonly pbc::RepeatedField<global::Vault.KsmChange> ksmAppShares_ = new pbc::RepeatedField<global::Vault.KsmChange>();

    public const int KsmAppClientsFieldNumber = 40;
    private static readonly pb::FieldCodec<global::Vault.KsmChange> _repeated_ksmAppClients_codec
        = pb::FieldCodec.ForMessage(322, global::Vault.KsmChange.Parser);
    private readonly pbc::RepeatedField<global::Vault.KsmChange> ksmAppClients_ = new pbc::RepeatedField<global::Vault.KsmChange>();

    public const int ShareInvitationsFieldNumber = 41;
    private static readonly pb::FieldCodec<global::Vault.ShareInvitation> _repeated_shareInvitations_codec
        = pb::FieldCodec.ForMessage(330, global::Vault.ShareInvitation.Parser);
    private readonly pbc::RepeatedField<global::Vault.ShareInvitation> shareInvitations_ = new pbc::RepeatedField<global::Vault.ShareInvitation>();

    public const int DiagnosticsFieldNumber = 42;
    /// <summary>
    /// Nullable nested message for field 42; its wire tag is 42 * 8 + 2 = 338.
    /// </summary>
    private global::Vault.SyncDiagnostics? diagnostics_;

    public const int RecordRotationsFieldNumber = 43;
    private static readonly pb::FieldCodec<global::Vault.RecordRotation> _repeated_recordRotations_codec
        = pb::FieldCodec.ForMessage(346, global::Vault.RecordRotation.Parser);
    private readonly pbc::RepeatedField<global::Vault.RecordRotation> recordRotations_ = new pbc::RepeatedField<global::Vault.RecordRotation>();

    public const int UsersFieldNumber = 44;
    private static readonly pb::FieldCodec<global::Vault.User> _repeated_users_codec
        = pb::FieldCodec.ForMessage(354, global::Vault.User.Parser);
    private readonly pbc::RepeatedField<global::Vault.User> users_ = new pbc::RepeatedField<global::Vault.User>();

    public const int RemovedUsersFieldNumber = 45;
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_removedUsers_codec
        = pb::FieldCodec.ForBytes(362);
    private readonly pbc::RepeatedField<pb::ByteString> removedUsers_ = new pbc::RepeatedField<pb::ByteString>();

    public const int SecurityScoreDataFieldNumber = 46;
    private static readonly pb::FieldCodec<global::Vault.SecurityScoreData> _repeated_securityScoreData_codec
        = pb::FieldCodec.ForMessage(370, global::Vault.SecurityScoreData.Parser);
    private readonly pbc::RepeatedField<global::Vault.SecurityScoreData> securityScoreData_ = new pbc::RepeatedField<global::Vault.SecurityScoreData>();

    public const int NotificationSyncFieldNumber = 47;
    /// <summary>
    /// Element type comes from the NotificationCenter namespace, not Vault; parsing uses that
    /// type's own static parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::NotificationCenter.NotificationWrapper> _repeated_notificationSync_codec
        = pb::FieldCodec.ForMessage(378, global::NotificationCenter.NotificationWrapper.Parser);
    private readonly pbc::RepeatedField<global::NotificationCenter.NotificationWrapper> notificationSync_ = new pbc::RepeatedField<global::NotificationCenter.NotificationWrapper>();

    public const int KeeperDriveDataFieldNumber = 48;
    /// <summary>
    /// Last field, number 48; any new field must be handled in the copy constructor, Equals,
    /// GetHashCode, InternalWriteTo, CalculateSize, both MergeFrom paths and this field list.
    /// </summary>
    private global::Vault.KeeperDriveData? keeperDriveData_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<SyncDownResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Reads index 1 of the message types in the SyncDownReflection file descriptor, so it
      // depends on this message's position in that descriptor.
      get { return global::Vault.SyncDownReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field at its initializer: empty token, false, KeyCacheUnchanged, empty lists
    /// and null nested messages.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SyncDownResponse() {
    }

    /// <summary>
    /// Deep copy: each list is cloned and each present nested message is cloned, so changing the
    /// copy does not affect the source. Scalars and the enum are copied by value.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SyncDownResponse(SyncDownResponse other) : this() {
      // ByteString is immutable, so both instances can share the same token object.
      continuationToken_ = other.continuationToken_;
      hasMore_ = other.hasMore_;
      cacheStatus_ = other.cacheStatus_;
      // RepeatedField.Clone also clones message elements, so a nested object edited in the copy's
      // list stays unchanged in the source.
      userFolders_ = other.userFolders_.Clone();
      sharedFolders_ = other.sharedFolders_.Clone();
      userFolderSharedFolders_ = other.userFolderSharedFolders_.Clone();
      sharedFolderFolders_ = other.sharedFolderFolders_.Clone();
      records_ = other.records_.Clone();
      recordMetaData_ = other.recordMetaData_.Clone();
      nonSharedData_ = other.nonSharedData_.Clone();
      recordLinks_ = other.recordLinks_.Clone();
      userFolderRecords_ = other.userFolderRecords_.Clone();
      sharedFolderRecords_ = other.sharedFolderRecords_.Clone();
      sharedFolderFolderRecords_ = other.sharedFolderFolderRecords_.Clone();
      sharedFolderUsers_ = other.sharedFolderUsers_.Clone();
      sharedFolderTeams_ = other.sharedFolderTeams_.Clone();
      recordAddAuditData_ = other.recordAddAuditData_.Clone();
      teams_ = other.teams_.Clone();
      sharingChanges_ = other.sharingChanges_.Clone();
      // A null nested message stays null in the copy, so presence is kept; Clone is only called
      // when a value exists.
      profile_ = other.profile_ != null ? other.profile_.Clone() : null;
      profilePic_ = other.profilePic_ != null ? other.profilePic_.Clone() : null;
      pendingTeamMembers_ = other.pendingTeamMembers_.Clone();
      breachWatchRecords_ = other.breachWatchRecords_.Clone();
      userAuths_ = other.userAuths_.Clone();
      breachWatchSecurityData_ = other.breachWatchSecurityData_.Clone();
      reusedPasswords_ = other.reusedPasswords_ != null ? other.reusedPasswords_.Clone() : null;
      removedUserFolders_ = other.removedUserFolders_.Clone();
      removedSharedFolders_ = other.removedSharedFolders_.Clone();
      removedUserFolderSharedFolders_ = other.removedUserFolderSharedFolders_.Clone();
      removedSharedFolderFolders_ = other.removedSharedFolderFolders_.Clone();
      removedRecords_ = other.removedRecords_.Clone();
      removedRecordLinks_ = other.removedRecordLinks_.Clone();
      removedUserFolderRecords_ = other.removedUserFolderRecords_.Clone();
      removedSharedFolderRecords_ = other.removedSharedFolderRecords_.Clone();
      removedSharedFolderFolderRecords_ = other.removedSharedFolderFolderRecords_.Clone();
      removedSharedFolderUsers_ = other.removedSharedFolderUsers_.Clone();
      removedSharedFolderTeams_ = other.removedSharedFolderTeams_.Clone();
      removedTeams_ = other.removedTeams_.Clone();
      ksmAppShares_ = other.ksmAppShares_.Clone();
      ksmAppClients_ = other.ksmAppClients_.Clone();
      shareInvitations_ = other.shareInvitations_.Clone();
      diagnostics_ = other.diagnostics_ != null ? other.diagnostics_.Clone() : null;
      recordRotations_ = other.recordRotations_.Clone();
      users_ = other.users_.Clone();
      removedUsers_ = other.removedUsers_.Clone();
      securityScoreData_ = other.securityScoreData_.Clone();
      notificationSync_ = other.notificationSync_.Clone();
      keeperDriveData_ = other.keeperDriveData_ != null ? other.keeperDriveData_.Clone() : null;
      // Unknown fields are copied too, so a clone writes back exactly the extra tags that the
      // source had parsed.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public SyncDownResponse Clone() {
      return new SyncDownResponse(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString ContinuationToken {
      get { return continuationToken_; }
      set {
        // Null is rejected with an ArgumentNullException; to clear the token, assign
        // ByteString.Empty, which is then omitted from the output.
        continuationToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasMore {
      get { return hasMore_; }
      set {
        // Setting false makes the field count as absent for writing, hashing and MergeFrom.
        hasMore_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.CacheStatus CacheStatus {
      get { return cacheStatus_; }
      set {
        // Values outside the declared enum names are accepted, since C# enums allow any underlying
        // integer; the parser can also store such values.
        cacheStatus_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserFolder> UserFolders {
      // No setter; InternalMergeFrom and MergeFrom add entries to this same list instance.
      get { return userFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolder> SharedFolders {
      get { return sharedFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserFolderSharedFolder> UserFolderSharedFolders {
      get { return userFolderSharedFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderFolder> SharedFolderFolders {
      get { return sharedFolderFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.Record> Records {
      get { return records_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.RecordMetaData> RecordMetaData {
      get { return recordMetaData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.NonSharedData> NonSharedData {
      get { return nonSharedData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.RecordLink> RecordLinks {
      get { return recordLinks_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserFolderRecord> UserFolderRecords {
      get { return userFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderRecord> SharedFolderRecords {
      get { return sharedFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderFolderRecord> SharedFolderFolderRecords {
      get { return sharedFolderFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderUser> SharedFolderUsers {
      get { return sharedFolderUsers_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderTeam> SharedFolderTeams {
      get { return sharedFolderTeams_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RecordAddAuditData {
      // Elements are raw bytes, as with the removal lists that use ForBytes.
      get { return recordAddAuditData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.Team> Teams {
      get { return teams_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharingChange> SharingChanges {
      get { return sharingChanges_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.Profile Profile {
      // The setter takes null without a check, which marks the field absent. A later read through
      // MergeFrom or parsing creates a new instance when it finds the field null.
      get { return profile_; }
      set {
        profile_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.ProfilePic ProfilePic {
      get { return profilePic_; }
      set {
        profilePic_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.PendingTeamMember> PendingTeamMembers {
      get { return pendingTeamMembers_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.BreachWatchRecord> BreachWatchRecords {
      get { return breachWatchRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserAuth> UserAuths {
      get { return userAuths_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.BreachWatchSecurityData> BreachWatchSecurityData {
      get { return breachWatchSecurityData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.ReusedPasswords ReusedPasswords {
      get { return reusedPasswords_; }
      set {
        reusedPasswords_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RemovedUserFolders {
      get { return removedUserFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RemovedSharedFolders {
      get { return removedSharedFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserFolderSharedFolder> RemovedUserFolderSharedFolders {
      get { return removedUserFolderSharedFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderFolder> RemovedSharedFolderFolders {
      get { return removedSharedFolderFolders_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RemovedRecords {
      get { return removedRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.RecordLink> RemovedRecordLinks {
      get { return removedRecordLinks_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.UserFolderRecord> RemovedUserFolderRecords {
      get { return removedUserFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderRecord> RemovedSharedFolderRecords {
      get { return removedSharedFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderFolderRecord> RemovedSharedFolderFolderRecords {
      get { return removedSharedFolderFolderRecords_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderUser> RemovedSharedFolderUsers {
      get { return removedSharedFolderUsers_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SharedFolderTeam> RemovedSharedFolderTeams {
      get { return removedSharedFolderTeams_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RemovedTeams {
      get { return removedTeams_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.KsmChange> KsmAppShares {
      get { return ksmAppShares_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.KsmChange> KsmAppClients {
      get { return ksmAppClients_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.ShareInvitation> ShareInvitations {
      get { return shareInvitations_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.SyncDiagnostics Diagnostics {
      // Nullable like the other singular messages; null means field 42 is not present.
      get { return diagnostics_; }
      set {
        diagnostics_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.RecordRotation> RecordRotations {
      get { return recordRotations_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.User> Users {
      get { return users_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> RemovedUsers {
      get { return removedUsers_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Vault.SecurityScoreData> SecurityScoreData {
      get { return securityScoreData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::NotificationCenter.NotificationWrapper> NotificationSync {
      get { return notificationSync_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Vault.KeeperDriveData KeeperDriveData {
      get { return keeperDriveData_; }
      set {
        keeperDriveData_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as SyncDownResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(SyncDownResponse other) {
      // Null is never equal; the same reference is equal at once, which skips comparing every
      // field.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString overloads != to compare contents, so two tokens with the same bytes held in
      // different objects are equal.
      if (ContinuationToken != other.ContinuationToken) return false;
      if (HasMore != other.HasMore) return false;
      if (CacheStatus != other.CacheStatus) return false;
      // RepeatedField.Equals compares count and elements in order, so the same items in a
      // different order make the messages unequal.
      if(!userFolders_.Equals(other.userFolders_)) return false;
      if(!sharedFolders_.Equals(other.sharedFolders_)) return false;
      if(!userFolderSharedFolders_.Equals(other.userFolderSharedFolders_)) return false;
      if(!sharedFolderFolders_.Equals(other.sharedFolderFolders_)) return false;
      if(!records_.Equals(other.records_)) return false;
      if(!recordMetaData_.Equals(other.recordMetaData_)) return false;
      if(!nonSharedData_.Equals(other.nonSharedData_)) return false;
      if(!recordLinks_.Equals(other.recordLinks_)) return false;
      if(!userFolderRecords_.Equals(other.userFolderRecords_)) return false;
      if(!sharedFolderRecords_.Equals(other.sharedFolderRecords_)) return false;
      if(!sharedFolderFolderRecords_.Equals(other.sharedFolderFolderRecords_)) return false;
      if(!sharedFolderUsers_.Equals(other.sharedFolderUsers_)) return false;
      if(!sharedFolderTeams_.Equals(other.sharedFolderTeams_)) return false;
      if(!recordAddAuditData_.Equals(other.recordAddAuditData_)) return false;
      if(!teams_.Equals(other.teams_)) return false;
      if(!sharingChanges_.Equals(other.sharingChanges_)) return false;
      // object.Equals handles nulls: two absent profiles are equal, and one absent with one
      // present is not equal, with no risk of a null dereference.
      if (!object.Equals(Profile, other.Profile)) return false;
      if (!object.Equals(ProfilePic, other.ProfilePic)) return false;
      if(!pendingTeamMembers_.Equals(other.pendingTeamMembers_)) return false;
      if(!breachWatchRecords_.Equals(other.breachWatchRecords_)) return false;
      if(!userAuths_.Equals(other.userAuths_)) return false;
      if(!breachWatchSecurityData_.Equals(other.breachWatchSecurityData_)) return false;
      if (!object.Equals(ReusedPasswords, other.ReusedPasswords)) return false;
      if(!removedUserFolders_.Equals(other.removedUserFolders_)) return false;
      if(!removedSharedFolders_.Equals(other.removedSharedFolders_)) return false;
      if(!removedUserFolderSharedFolders_.Equals(other.removedUserFolderSharedFolders_)) return false;
      if(!removedSharedFolderFolders_.Equals(other.removedSharedFolderFolders_)) return false;
      if(!removedRecords_.Equals(other.removedRecords_)) return false;
      if(!removedRecordLinks_.Equals(other.removedRecordLinks_)) return false;
      if(!removedUserFolderRecords_.Equals(other.removedUserFolderRecords_)) return false;
      if(!removedSharedFolderRecords_.Equals(other.removedSharedFolderRecords_)) return false;
      if(!removedSharedFolderFolderRecords_.Equals(other.removedSharedFolderFolderRecords_)) return false;
      if(!removedSharedFolderUsers_.Equals(other.removedSharedFolderUsers_)) return false;
      if(!removedSharedFolderTeams_.Equals(other.removedSharedFolderTeams_)) return false;
      if(!removedTeams_.Equals(other.removedTeams_)) return false;
      if(!ksmAppShares_.Equals(other.ksmAppShares_)) return false;
      if(!ksmAppClients_.Equals(other.ksmAppClients_)) return false;
      if(!shareInvitations_.Equals(other.shareInvitations_)) return false;
      if (!object.Equals(Diagnostics, other.Diagnostics)) return false;
      if(!recordRotations_.Equals(other.recordRotations_)) return false;
      if(!users_.Equals(other.users_)) return false;
      if(!removedUsers_.Equals(other.removedUsers_)) return false;
      if(!securityScoreData_.Equals(other.securityScoreData_)) return false;
      if(!notificationSync_.Equals(other.notificationSync_)) return false;
      if (!object.Equals(KeeperDriveData, other.KeeperDriveData)) return false;
      // Unknown fields take part in equality, so two messages with the same known fields but
      // different unknown tags are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each part's hash; a field that compares equal adds the same value,
      // which keeps the hash consistent with Equals.
      int hash = 1;
      // Default scalars add nothing, which matches how they are skipped elsewhere; a token of zero
      // length leaves the hash at its previous value.
      if (ContinuationToken.Length != 0) hash ^= ContinuationToken.GetHashCode();
      if (HasMore != false) hash ^= HasMore.GetHashCode();
      if (CacheStatus != global::Vault.CacheStatus.KeyCacheUnchanged) hash ^= CacheStatus.GetHashCode();
      // Lists are always mixed in, even when empty; an empty RepeatedField still gives a fixed
      // hash, so empty lists in two messages still match.
      hash ^= userFolders_.GetHashCode();
      hash ^= sharedFolders_.GetHashCode();
      hash ^= userFolderSharedFolders_.GetHashCode();
      hash ^= sharedFolderFolders_.GetHashCode();
      hash ^= records_.GetHashCode();
      hash ^= recordMetaData_.GetHashCode();
      hash ^= nonSharedData_.GetHashCode();
      hash ^= recordLinks_.GetHashCode();
      hash ^= userFolderRecords_.GetHashCode();
      hash ^= sharedFolderRecords_.GetHashCode();
      hash ^= sharedFolderFolderRecords_.GetHashCode();
      hash ^= sharedFolderUsers_.GetHashCode();
      hash ^= sharedFolderTeams_.GetHashCode();
      hash ^= recordAddAuditData_.GetHashCode();
      hash ^= teams_.GetHashCode();
      hash ^= sharingChanges_.GetHashCode();
      // Nested messages add to the hash only when present; the private field is tested and the
      // property is used to read it.
      if (profile_ != null) hash ^= Profile.GetHashCode();
      if (profilePic_ != null) hash ^= ProfilePic.GetHashCode();
      hash ^= pendingTeamMembers_.GetHashCode();
      hash ^= breachWatchRecords_.GetHashCode();
      hash ^= userAuths_.GetHashCode();
      hash ^= breachWatchSecurityData_.GetHashCode();
      if (reusedPasswords_ != null) hash ^= ReusedPasswords.GetHashCode();
      hash ^= removedUserFolders_.GetHashCode();
      hash ^= removedSharedFolders_.GetHashCode();
      hash ^= removedUserFolderSharedFolders_.GetHashCode();
      hash ^= removedSharedFolderFolders_.GetHashCode();
      hash ^= removedRecords_.GetHashCode();
      hash ^= removedRecordLinks_.GetHashCode();
      hash ^= removedUserFolderRecords_.GetHashCode();
      hash ^= removedSharedFolderRecords_.GetHashCode();
      hash ^= removedSharedFolderFolderRecords_.GetHashCode();
      hash ^= removedSharedFolderUsers_.GetHashCode();
      hash ^= removedSharedFolderTeams_.GetHashCode();
      hash ^= removedTeams_.GetHashCode();
      hash ^= ksmAppShares_.GetHashCode();
      hash ^= ksmAppClients_.GetHashCode();
      hash ^= shareInvitations_.GetHashCode();
      if (diagnostics_ != null) hash ^= Diagnostics.GetHashCode();
      hash ^= recordRotations_.GetHashCode();
      hash ^= users_.GetHashCode();
      hash ^= removedUsers_.GetHashCode();
      hash ^= securityScoreData_.GetHashCode();
      hash ^= notificationSync_.GetHashCode();
      if (keeperDriveData_ != null) hash ^= KeeperDriveData.GetHashCode();
      // Unknown fields change the hash only when any were kept, in line with Equals comparing
      // them.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON through the diagnostic formatter, which does not throw on content that
      // strict JSON formatting would reject; this string also feeds the debugger display.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the library, which calls InternalWriteTo with a write context around the
      // stream.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Proto3 omits default values: an empty token, a false flag and KeyCacheUnchanged produce no
      // bytes, so a message of defaults serializes to zero bytes.
      if (ContinuationToken.Length != 0) {
        // Tag 10 = field 1 * 8 + wire type 2, followed by a length and the token bytes.
        output.WriteRawTag(10);
        output.WriteBytes(ContinuationToken);
      }
      if (HasMore != false) {
        // Tag 16 = field 2 * 8 + wire type 0 (varint); the bool takes one byte.
        output.WriteRawTag(16);
        output.WriteBool(HasMore);
      }
      if (CacheStatus != global::Vault.CacheStatus.KeyCacheUnchanged) {
        // Tag 24 = field 3 * 8 + 0; the enum is written as its integer value, which is a varint.
        output.WriteRawTag(24);
        output.WriteEnum((int) CacheStatus);
      }
      // Each list writes one tag-and-length entry per element; an empty list writes nothing. The
      // order here follows field number, as a reader in this class does not depend on it but
      // CalculateSize must cover the same fields.
      userFolders_.WriteTo(ref output, _repeated_userFolders_codec);
      sharedFolders_.WriteTo(ref output, _repeated_sharedFolders_codec);
      userFolderSharedFolders_.WriteTo(ref output, _repeated_userFolderSharedFolders_codec);
      sharedFolderFolders_.WriteTo(ref output, _repeated_sharedFolderFolders_codec);
      records_.WriteTo(ref output, _repeated_records_codec);
      recordMetaData_.WriteTo(ref output, _repeated_recordMetaData_codec);
      nonSharedData_.WriteTo(ref output, _repeated_nonSharedData_codec);
      recordLinks_.WriteTo(ref output, _repeated_recordLinks_codec);
      userFolderRecords_.WriteTo(ref output, _repeated_userFolderRecords_codec);
      sharedFolderRecords_.WriteTo(ref output, _repeated_sharedFolderRecords_codec);
      sharedFolderFolderRecords_.WriteTo(ref output, _repeated_sharedFolderFolderRecords_codec);
      sharedFolderUsers_.WriteTo(ref output, _repeated_sharedFolderUsers_codec);
      sharedFolderTeams_.WriteTo(ref output, _repeated_sharedFolderTeams_codec);
      recordAddAuditData_.WriteTo(ref output, _repeated_recordAddAuditData_codec);
      teams_.WriteTo(ref output, _repeated_teams_codec);
      sharingChanges_.WriteTo(ref output, _repeated_sharingChanges_codec);
      if (profile_ != null) {
        // Field 20 as a raw varint tag: 20 * 8 + 2 = 162, split into seven-bit groups as (162 &
        // 127) | 128 = 162 and 162 >> 7 = 1, giving bytes 162, 1.
        output.WriteRawTag(162, 1);
        output.WriteMessage(Profile);
      }
      if (profilePic_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(ProfilePic);
      }
      pendingTeamMembers_.WriteTo(ref output, _repeated_pendingTeamMembers_codec);
      breachWatchRecords_.WriteTo(ref output, _repeated_breachWatchRecords_codec);
      userAuths_.WriteTo(ref output, _repeated_userAuths_codec);
      breachWatchSecurityData_.WriteTo(ref output, _repeated_breachWatchSecurityData_codec);
      if (reusedPasswords_ != null) {
        // Field 26: 26 * 8 + 2 = 210 encodes as 210, 1, the same way as above.
        output.WriteRawTag(210, 1);
        output.WriteMessage(ReusedPasswords);
      }
      removedUserFolders_.WriteTo(ref output, _repeated_removedUserFolders_codec);
      removedSharedFolders_.WriteTo(ref output, _repeated_removedSharedFolders_codec);
      removedUserFolderSharedFolders_.WriteTo(ref output, _repeated_removedUserFolderSharedFolders_codec);
      removedSharedFolderFolders_.WriteTo(ref output, _repeated_removedSharedFolderFolders_codec);
      removedRecords_.WriteTo(ref output, _repeated_removedRecords_codec);
      removedRecordLinks_.WriteTo(ref output, _repeated_removedRecordLinks_codec);
      removedUserFolderRecords_.WriteTo(ref output, _repeated_removedUserFolderRecords_codec);
      removedSharedFolderRecords_.WriteTo(ref output, _repeated_removedSharedFolderRecords_codec);
      removedSharedFolderFolderRecords_.WriteTo(ref output, _repeated_removedSharedFolderFolderRecords_codec);
      removedSharedFolderUsers_.WriteTo(ref output, _repeated_removedSharedFolderUsers_codec);
      removedSharedFolderTeams_.WriteTo(ref output, _repeated_removedSharedFolderTeams_codec);
      removedTeams_.WriteTo(ref output, _repeated_removedTeams_codec);
      ksmAppShares_.WriteTo(ref output, _repeated_ksmAppShares_codec);
      ksmAppClients_.WriteTo(ref output, _repeated_ksmAppClients_codec);
      shareInvitations_.WriteTo(ref output, _repeated_shareInvitations_codec);
      if (diagnostics_ != null) {
        // Field 42: 42 * 8 + 2 = 338; 338 & 127 = 82, ORed with 128 gives 210, and 338 >> 7 = 2,
        // so the bytes are 210, 2. The parser sees 338 in its switch.
        output.WriteRawTag(210, 2);
        output.WriteMessage(Diagnostics);
      }
      recordRotations_.WriteTo(ref output, _repeated_recordRotations_codec);
      users_.WriteTo(ref output, _repeated_users_codec);
      removedUsers_.WriteTo(ref output, _repeated_removedUsers_codec);
      securityScoreData_.WriteTo(ref output, _repeated_securityScoreData_codec);
      notificationSync_.WriteTo(ref output, _repeated_notificationSync_codec);
      if (keeperDriveData_ != null) {
        // Field 48: 48 * 8 + 2 = 386 encodes as (386 & 127) | 128 = 130 and 386 >> 7 = 3.
        output.WriteRawTag(130, 3);
        output.WriteMessage(KeeperDriveData);
      }
      // Unknown fields go last, after all known fields, so tags this class did not recognize are
      // kept and passed on when it writes.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must match InternalWriteTo byte for byte: the library sizes buffers and length prefixes
      // from this result. A field added to one method but not the other gives output of the wrong
      // length.
      int size = 0;
      if (ContinuationToken.Length != 0) {
        // One byte for tag 10, plus ComputeBytesSize, which counts the length varint and the
        // payload: a 20-byte token adds 1 + 1 + 20 = 22.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ContinuationToken);
      }
      if (HasMore != false) {
        // One tag byte and one byte for true; false was skipped above and adds nothing.
        size += 1 + 1;
      }
      if (CacheStatus != global::Vault.CacheStatus.KeyCacheUnchanged) {
        // Enum size depends on the value, since it is a varint: small non-negative values take one
        // byte, and negative values take ten.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CacheStatus);
      }
      // The codec counts its own tag size and each element's length prefix, so no tag bytes are
      // added here.
      size += userFolders_.CalculateSize(_repeated_userFolders_codec);
      size += sharedFolders_.CalculateSize(_repeated_sharedFolders_codec);
      size += userFolderSharedFolders_.CalculateSize(_repeated_userFolderSharedFolders_codec);
      size += sharedFolderFolders_.CalculateSize(_repeated_sharedFolderFolders_codec);
      size += records_.CalculateSize(_repeated_records_codec);
      size += recordMetaData_.CalculateSize(_repeated_recordMetaData_codec);
      size += nonSharedData_.CalculateSize(_repeated_nonSharedData_codec);
      size += recordLinks_.CalculateSize(_repeated_recordLinks_codec);
      size += userFolderRecords_.CalculateSize(_repeated_userFolderRecords_codec);
      size += sharedFolderRecords_.CalculateSize(_repeated_sharedFolderRecords_codec);
      size += sharedFolderFolderRecords_.CalculateSize(_repeated_sharedFolderFolderRecords_codec);
      size += sharedFolderUsers_.CalculateSize(_repeated_sharedFolderUsers_codec);
      size += sharedFolderTeams_.CalculateSize(_repeated_sharedFolderTeams_codec);
      size += recordAddAuditData_.CalculateSize(_repeated_recordAddAuditData_codec);
      size += teams_.CalculateSize(_repeated_teams_codec);
      size += sharingChanges_.CalculateSize(_repeated_sharingChanges_codec);
      if (profile_ != null) {
        // Two bytes for tag 162 (field 20 needs a two-byte tag), plus the nested message size and
        // its length prefix.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Profile);
      }
      if (profilePic_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ProfilePic);
      }
      size += pendingTeamMembers_.CalculateSize(_repeated_pendingTeamMembers_codec);
      size += breachWatchRecords_.CalculateSize(_repeated_breachWatchRecords_codec);
      size += userAuths_.CalculateSize(_repeated_userAuths_codec);
      size += breachWatchSecurityData_.CalculateSize(_repeated_breachWatchSecurityData_codec);
      if (reusedPasswords_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ReusedPasswords);
      }
      size += removedUserFolders_.CalculateSize(_repeated_removedUserFolders_codec);
      size += removedSharedFolders_.CalculateSize(_repeated_removedSharedFolders_codec);
      size += removedUserFolderSharedFolders_.CalculateSize(_repeated_removedUserFolderSharedFolders_codec);
      size += removedSharedFolderFolders_.CalculateSize(_repeated_removedSharedFolderFolders_codec);
      size += removedRecords_.CalculateSize(_repeated_removedRecords_codec);
      size += removedRecordLinks_.CalculateSize(_repeated_removedRecordLinks_codec);
      size += removedUserFolderRecords_.CalculateSize(_repeated_removedUserFolderRecords_codec);
      size += removedSharedFolderRecords_.CalculateSize(_repeated_removedSharedFolderRecords_codec);
      size += removedSharedFolderFolderRecords_.CalculateSize(_repeated_removedSharedFolderFolderRecords_codec);
      size += removedSharedFolderUsers_.CalculateSize(_repeated_removedSharedFolderUsers_codec);
      size += removedSharedFolderTeams_.CalculateSize(_repeated_removedSharedFolderTeams_codec);
      size += removedTeams_.CalculateSize(_repeated_removedTeams_codec);
      size += ksmAppShares_.CalculateSize(_repeated_ksmAppShares_codec);
      size += ksmAppClients_.CalculateSize(_repeated_ksmAppClients_codec);
      size += shareInvitations_.CalculateSize(_repeated_shareInvitations_codec);
      if (diagnostics_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Diagnostics);
      }
      size += recordRotations_.CalculateSize(_repeated_recordRotations_codec);
      size += users_.CalculateSize(_repeated_users_codec);
      size += removedUsers_.CalculateSize(_repeated_removedUsers_codec);
      size += securityScoreData_.CalculateSize(_repeated_securityScoreData_codec);
      size += notificationSync_.CalculateSize(_repeated_notificationSync_codec);
      if (keeperDriveData_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(KeeperDriveData);
      }
      if (_unknownFields != null) {
        // Adds the exact byte count of any kept unknown tags, matching the final write step in
        // InternalWriteTo.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(SyncDownResponse other) {
      // Merging null is a no-op and does not throw.
      if (other == null) {
        return;
      }
      // Scalars are copied only when the source holds a non-default value, so merging a message
      // with HasMore false never clears a true flag here; the same holds for an empty token and
      // KeyCacheUnchanged.
      if (other.ContinuationToken.Length != 0) {
        ContinuationToken = other.ContinuationToken;
      }
      if (other.HasMore != false) {
        HasMore = other.HasMore;
      }
      if (other.CacheStatus != global::Vault.CacheStatus.KeyCacheUnchanged) {
        CacheStatus = other.CacheStatus;
      }
      // Lists are appended, not replaced: merging two pages that each hold 3 user folders leaves 6
      // here, including duplicates.
      userFolders_.Add(other.userFolders_);
      sharedFolders_.Add(other.sharedFolders_);
      userFolderSharedFolders_.Add(other.userFolderSharedFolders_);
      sharedFolderFolders_.Add(other.sharedFolderFolders_);
      records_.Add(other.records_);
      recordMetaData_.Add(other.recordMetaData_);
      nonSharedData_.Add(other.nonSharedData_);
      recordLinks_.Add(other.recordLinks_);
      userFolderRecords_.Add(other.userFolderRecords_);
      sharedFolderRecords_.Add(other.sharedFolderRecords_);
      sharedFolderFolderRecords_.Add(other.sharedFolderFolderRecords_);
      sharedFolderUsers_.Add(other.sharedFolderUsers_);
      sharedFolderTeams_.Add(other.sharedFolderTeams_);
      recordAddAuditData_.Add(other.recordAddAuditData_);
      teams_.Add(other.teams_);
      sharingChanges_.Add(other.sharingChanges_);
      // A present nested message is merged field by field into this one, and one is created first
      // when this side is null; an absent source leaves this side untouched.
      if (other.profile_ != null) {
        if (profile_ == null) {
          Profile = new global::Vault.Profile();
        }
        Profile.MergeFrom(other.Profile);
      }
      if (other.profilePic_ != null) {
        if (profilePic_ == null) {
          ProfilePic = new global::Vault.ProfilePic();
        }
        ProfilePic.MergeFrom(other.ProfilePic);
      }
      pendingTeamMembers_.Add(other.pendingTeamMembers_);
      breachWatchRecords_.Add(other.breachWatchRecords_);
      userAuths_.Add(other.userAuths_);
      breachWatchSecurityData_.Add(other.breachWatchSecurityData_);
      if (other.reusedPasswords_ != null) {
        if (reusedPasswords_ == null) {
          ReusedPasswords = new global::Vault.ReusedPasswords();
        }
        ReusedPasswords.MergeFrom(other.ReusedPasswords);
      }
      removedUserFolders_.Add(other.removedUserFolders_);
      removedSharedFolders_.Add(other.removedSharedFolders_);
      removedUserFolderSharedFolders_.Add(other.removedUserFolderSharedFolders_);
      removedSharedFolderFolders_.Add(other.removedSharedFolderFolders_);
      removedRecords_.Add(other.removedRecords_);
      removedRecordLinks_.Add(other.removedRecordLinks_);
      removedUserFolderRecords_.Add(other.removedUserFolderRecords_);
      removedSharedFolderRecords_.Add(other.removedSharedFolderRecords_);
      removedSharedFolderFolderRecords_.Add(other.removedSharedFolderFolderRecords_);
      removedSharedFolderUsers_.Add(other.removedSharedFolderUsers_);
      removedSharedFolderTeams_.Add(other.removedSharedFolderTeams_);
      removedTeams_.Add(other.removedTeams_);
      ksmAppShares_.Add(other.ksmAppShares_);
      ksmAppClients_.Add(other.ksmAppClients_);
      shareInvitations_.Add(other.shareInvitations_);
      if (other.diagnostics_ != null) {
        if (diagnostics_ == null) {
          Diagnostics = new global::Vault.SyncDiagnostics();
        }
        Diagnostics.MergeFrom(other.Diagnostics);
      }
      recordRotations_.Add(other.recordRotations_);
      users_.Add(other.users_);
      removedUsers_.Add(other.removedUsers_);
      securityScoreData_.Add(other.securityScoreData_);
      notificationSync_.Add(other.notificationSync_);
      if (other.keeperDriveData_ != null) {
        if (keeperDriveData_ == null) {
          KeeperDriveData = new global::Vault.KeeperDriveData();
        }
        KeeperDriveData.MergeFrom(other.KeeperDriveData);
      }
      // Unknown fields from both sides are combined, so tags this class did not recognize are kept
      // through a merge.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Routes through the library's parse context, which calls InternalMergeFrom; data already in
      // this instance is merged with what is read, not cleared.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; each pass handles one
      // field occurrence.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 ends a group; returning here stops this message's fields at that point, so the
      // caller's reader can go on from the group's end.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag without a case, such as a field from a newer schema, is stored in
            // _unknownFields instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // The setter's null check never fails here because ReadBytes returns a ByteString;
            // when the field appears twice, the last value wins.
            ContinuationToken = input.ReadBytes();
            break;
          }
          case 16: {
            HasMore = input.ReadBool();
            break;
          }
          case 24: {
            // The integer read is cast straight to the enum, so numbers without a declared name
            // are kept as they are instead of being rejected.
            CacheStatus = (global::Vault.CacheStatus) input.ReadEnum();
            break;
          }
          case 34: {
            // Each occurrence of tag 34 adds one parsed UserFolder to the list; repeated
            // occurrences keep adding in wire order.
            userFolders_.AddEntriesFrom(ref input, _repeated_userFolders_codec);
            break;
          }
          case 42: {
            sharedFolders_.AddEntriesFrom(ref input, _repeated_sharedFolders_codec);
            break;
          }
          case 50: {
            userFolderSharedFolders_.AddEntriesFrom(ref input, _repeated_userFolderSharedFolders_codec);
            break;
          }
          case 58: {
            sharedFolderFolders_.AddEntriesFrom(ref input, _repeated_sharedFolderFolders_codec);
            break;
          }
          case 66: {
            records_.AddEntriesFrom(ref input, _repeated_records_codec);
            break;
          }
          case 74: {
            recordMetaData_.AddEntriesFrom(ref input, _repeated_recordMetaData_codec);
            break;
          }
          case 82: {
            nonSharedData_.AddEntriesFrom(ref input, _repeated_nonSharedData_codec);
            break;
          }
          case 90: {
            recordLinks_.AddEntriesFrom(ref input, _repeated_recordLinks_codec);
            break;
          }
          case 98: {
            userFolderRecords_.AddEntriesFrom(ref input, _repeated_userFolderRecords_codec);
            break;
          }
          case 106: {
            sharedFolderRecords_.AddEntriesFrom(ref input, _repeated_sharedFolderRecords_codec);
            break;
          }
          case 114: {
            sharedFolderFolderRecords_.AddEntriesFrom(ref input, _repeated_sharedFolderFolderRecords_codec);
            break;
          }
          case 122: {
            sharedFolderUsers_.AddEntriesFrom(ref input, _repeated_sharedFolderUsers_codec);
            break;
          }
          case 130: {
            sharedFolderTeams_.AddEntriesFrom(ref input, _repeated_sharedFolderTeams_codec);
            break;
          }
          case 138: {
            // Each occurrence of tag 138 adds one raw byte string; the contents are not parsed.
            recordAddAuditData_.AddEntriesFrom(ref input, _repeated_recordAddAuditData_codec);
            break;
          }
          case 146: {
            teams_.AddEntriesFrom(ref input, _repeated_teams_codec);
            break;
          }
          case 154: {
            sharingChanges_.AddEntriesFrom(ref input, _repeated_sharingChanges_codec);
            break;
          }
          case 162: {
            // The nested message is created only on first sight; a second occurrence of tag 162
            // merges into the existing instance, as protobuf requires for singular message fields.
            if (profile_ == null) {
              Profile = new global::Vault.Profile();
            }
            input.ReadMessage(Profile);
            break;
          }
          case 170: {
            if (profilePic_ == null) {
              ProfilePic = new global::Vault.ProfilePic();
            }
            input.ReadMessage(ProfilePic);
            break;
          }
          case 178: {
            pendingTeamMembers_.AddEntriesFrom(ref input, _repeated_pendingTeamMembers_codec);
            break;
          }
          case 186: {
            breachWatchRecords_.AddEntriesFrom(ref input, _repeated_breachWatchRecords_codec);
            break;
          }
          case 194: {
            userAuths_.AddEntriesFrom(ref input, _repeated_userAuths_codec);
            break;
          }
          case 202: {
            breachWatchSecurityData_.AddEntriesFrom(ref input, _repeated_breachWatchSecurityData_codec);
            break;
          }
          case 210: {
            // Tag 210 is the decoded value for field 26, the same number that InternalWriteTo
            // writes as bytes 210, 1.
            if (reusedPasswords_ == null) {
              ReusedPasswords = new global::Vault.ReusedPasswords();
            }
            input.ReadMessage(ReusedPasswords);
            break;
          }
          case 218: {
            removedUserFolders_.AddEntriesFrom(ref input, _repeated_removedUserFolders_codec);
            break;
          }
          case 226: {
            removedSharedFolders_.AddEntriesFrom(ref input, _repeated_removedSharedFolders_codec);
            break;
          }
          case 234: {
            removedUserFolderSharedFolders_.AddEntriesFrom(ref input, _repeated_removedUserFolderSharedFolders_codec);
            break;
          }
          case 242: {
            removedSharedFolderFolders_.AddEntriesFrom(ref input, _repeated_removedSharedFolderFolders_codec);
            break;
          }
          case 250: {
            removedRecords_.AddEntriesFrom(ref input, _repeated_removedRecords_codec);
            break;
          }
          case 258: {
            removedRecordLinks_.AddEntriesFrom(ref input, _repeated_removedRecordLinks_codec);
            break;
          }
          case 266: {
            removedUserFolderRecords_.AddEntriesFrom(ref input, _repeated_removedUserFolderRecords_codec);
            break;
          }
          case 274: {
            removedSharedFolderRecords_.AddEntriesFrom(ref input, _repeated_removedSharedFolderRecords_codec);
            break;
          }
          case 282: {
            removedSharedFolderFolderRecords_.AddEntriesFrom(ref input, _repeated_removedSharedFolderFolderRecords_codec);
            break;
          }
          case 290: {
            removedSharedFolderUsers_.AddEntriesFrom(ref input, _repeated_removedSharedFolderUsers_codec);
            break;
          }
          case 298: {
            removedSharedFolderTeams_.AddEntriesFrom(ref input, _repeated_removedSharedFolderTeams_codec);
            break;
          }
          case 306: {
            removedTeams_.AddEntriesFrom(ref input, _repeated_removedTeams_codec);
            break;
          }
          case 314: {
            ksmAppShares_.AddEntriesFrom(ref input, _repeated_ksmAppShares_codec);
            break;
          }
          case 322: {
            ksmAppClients_.AddEntriesFrom(ref input, _repeated_ksmAppClients_codec);
            break;
          }
          case 330: {
            shareInvitations_.AddEntriesFrom(ref input, _repeated_shareInvitations_codec);
            break;
          }
          // Case 338 is field 42 after varint decoding of the bytes 210, 2 written by
          // InternalWriteTo.
          case 338: {
            if (diagnostics_ == null) {
              Diagnostics = new global::Vault.SyncDiagnostics();
            }
            input.ReadMessage(Diagnostics);
            break;
          }
          case 346: {
            recordRotations_.AddEntriesFrom(ref input, _repeated_recordRotations_codec);
            break;
          }
          case 354: {
            users_.AddEntriesFrom(ref input, _repeated_users_codec);
            break;
          }
          case 362: {
            removedUsers_.AddEntriesFrom(ref input, _repeated_removedUsers_codec);
            break;
          }
          case 370: {
            securityScoreData_.AddEntriesFrom(ref input, _repeated_securityScoreData_codec);
            break;
          }
          case 378: {
            notificationSync_.AddEntriesFrom(ref input, _repeated_notificationSync_codec);
            break;
          }
          // Case 386 is field 48 (bytes 130, 3 on the wire); like the other singular messages,
          // repeated occurrences merge into one instance.
          case 386: {
            if (keeperDriveData_ == null) {
              KeeperDriveData = new global::Vault.KeeperDriveData();
            }
            input.ReadMessage(KeeperDriveData);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
