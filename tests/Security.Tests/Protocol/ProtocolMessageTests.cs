/*
 * Checks protobuf message classes. A sync-down response must survive a binary round trip
 * unchanged, unknown fields must be kept, and only the last set oneof case may appear in JSON. A
 * hand-written enum must format under its proto name, and each listed message type must be found
 * by name in its file descriptor.
 */
using System;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Vault;
using Xunit;

namespace Security.Tests.Protocol;

public class ProtocolMessageTests
{
    [Fact]
    public void SyncDownResponseRoundTrips()
    {
        var response = new SyncDownResponse
        {
            ContinuationToken = ByteString.CopyFromUtf8("token"),
            HasMore = true,
            Profile = new Profile(),
        };
        response.SharedFolderFolders.Add(new SharedFolderFolder { SharedFolderUid = ByteString.CopyFromUtf8("sf"), FolderUid = ByteString.CopyFromUtf8("f"), Revision = 42 });
        // The record is built by parsing bytes, so it goes through the parser before the outer
        // message is serialized.
        response.Records.Add(Vault.Record.Parser.ParseFrom(new byte[] { 10, 3, 1, 2, 3 }));
        response.UserFolders.Add(new UserFolder());
        response.RemovedRecords.Add(ByteString.CopyFromUtf8("r1"));
        response.RemovedRecords.Add(ByteString.CopyFromUtf8("r2"));

        var bytes = response.ToByteArray();
        var parsed = SyncDownResponse.Parser.ParseFrom(bytes);

        // Equality compares the parsed fields. The byte comparison below also requires
        // reserializing to give the same encoding.
        Assert.Equal(response, parsed);
        Assert.Equal(bytes, parsed.ToByteArray());
        // Repeated fields keep every element, so two separate removed-record entries come back.
        Assert.Equal(2, parsed.RemovedRecords.Count);
    }

    [Fact]
    public void UnknownFieldsSurviveRoundTrip()
    {
        // field 4 (UserFolder, no known fields) holds field 1 bytes and field 2 varint; field 99 is unknown to SyncDownResponse.
        var bytes = new byte[] { 34, 5, 10, 1, 65, 16, 7, 152, 6, 5 };
        // Byte-for-byte equality holds only if the parser keeps the unknown fields at both levels
        // and writes them back in place.
        Assert.Equal(bytes, SyncDownResponse.Parser.ParseFrom(bytes).ToByteArray());
    }

    [Fact]
    public void OneofFormatsAsJson()
    {
        var response = new Automator.AutomatorResponse { AutomatorId = 5, ApproveDevice = new Automator.ApproveDeviceResponse() };
        // ApproveDevice and Status share one oneof, so setting Status clears ApproveDevice and
        // ResponseCase reports only Status.
        response.Status = new Automator.StatusResponse();

        Assert.Equal(Automator.AutomatorResponse.ResponseOneofCase.Status, response.ResponseCase);
        // The cleared case is left out, the 64-bit id is written as a JSON string, and an empty
        // message prints as { }.
        Assert.Equal("{ \"automatorId\": \"5\", \"status\": { } }", JsonFormatter.Default.Format(response));
    }

    [Fact]
    public void HandWrittenEnumFormatsUnderItsOriginalName()
    {
        // WithFormatDefaultValues makes default values appear, so the default enum value is
        // written instead of omitted.
        var formatter = new JsonFormatter(JsonFormatter.Settings.Default.WithFormatDefaultValues(true));
        Assert.Contains("\"AC_NONE\"", formatter.Format(new PAM.PAMController()));
    }

    [Theory]
    [InlineData(typeof(AccountSummary.AccountSummaryElements), typeof(AccountSummary.AccountSummaryReflection))]
    [InlineData(typeof(Authentication.TimeLimitedAccessRequest), typeof(Authentication.APIRequestReflection))]
    [InlineData(typeof(Authentication.LoginToMcRequest), typeof(Authentication.LoginToMcReflection))]
    [InlineData(typeof(Authentication.LoginToMcResponse), typeof(Authentication.LoginToMcReflection))]
    [InlineData(typeof(BI.SingularEventRequest), typeof(BI.BIReflection))]
    [InlineData(typeof(DeviceManagement.Device), typeof(DeviceManagement.DeviceManagementReflection))]
    [InlineData(typeof(PAM.NhiUsageByUser), typeof(PAM.PamReflection))]
    [InlineData(typeof(SyncDownResponse), typeof(SyncDownReflection))]
    [InlineData(typeof(SharedFolderKey), typeof(SyncDownReflection))]
    [InlineData(typeof(Records.TimeLimitedAccessStatus), typeof(Records.RecordReflection))]
    [InlineData(typeof(Enterprise.ComplianceReportCriteria), typeof(Enterprise.EnterpriseReflection))]
    [InlineData(typeof(Folder.RecordAccessData), typeof(Folder.FolderReflection))]
    [InlineData(typeof(Folder.V3.Remove.RemoveResult), typeof(Folder.V3.Remove.RemoveReflection))]
    [InlineData(typeof(PEDM.CollectionLink), typeof(PEDM.PedmReflection))]
    [InlineData(typeof(Automator.AdminSetupAutomatorResponse), typeof(Automator.AutomatorReflection))]
    [InlineData(typeof(PublicApi.GenerateTokenRequest), typeof(PublicApi.PublicapiReflection))]
    [InlineData(typeof(Router.PAMNetworkSettings), typeof(Router.RouterReflection))]
    [InlineData(typeof(Workflow.WorkflowConfig), typeof(Workflow.WorkflowReflection))]
    [InlineData(typeof(NotificationCenter.NotificationWrapper), typeof(NotificationCenter.NotificationCenterReflection))]
    [InlineData(typeof(Common.Tla.TLAProperties), typeof(Common.Tla.TlaReflection))]
    [InlineData(typeof(SemanticVersion.Version), typeof(SemanticVersion.VersionReflection))]
    [InlineData(typeof(GraphSync.GraphSyncRef), typeof(GraphSync.GraphSyncReflection))]
    public void DescriptorIsFoundByName(Type message, Type reflection)
    {
        // Each reflection class exposes its file descriptor through a static Descriptor property.
        var file = (FileDescriptor)reflection.GetProperty("Descriptor")!.GetValue(null)!;
        // The lookup uses the C# class name, so it relies on that name matching the message name
        // in the file.
        var found = file.FindTypeByName<MessageDescriptor>(message.Name);

        // The found descriptor must be the same instance the message type exposes, and it must map
        // back to that type.
        Assert.Same(message.GetProperty("Descriptor")!.GetValue(null), found);
        Assert.Equal(message, found.ClrType);
    }
}
