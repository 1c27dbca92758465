#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace DeviceManagement {

  /// <summary>Holder for reflection information generated from DeviceManagement.proto</summary>
  public static class DeviceManagementReflection {

    #region Descriptor
    /// <summary>File descriptor for DeviceManagement.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // By the time this getter runs, the CLR has already run the static constructor, so callers
      // need no explicit initialisation call. If that constructor threw, every access to this
      // class raises TypeInitializationException instead of returning a partial descriptor.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor writes this field, and it writes it once. It is shared
    /// process-wide by every message type in the namespace that asks for its schema.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this at most once per application domain and blocks concurrent callers until it
    /// finishes, so the descriptor is built without any explicit locking. Reading
    /// Authentication.APIRequestReflection.Descriptor below starts that class's own static
    /// initialisation first, so the imported descriptor exists before this one is linked to it.
    /// </summary>
    static DeviceManagementReflection() {
      // The chunks are concatenated into a single base64 string before decoding, so a chunk
      // boundary carries no meaning and a break can fall mid-token. Convert.FromBase64String
      // throws FormatException on malformed input, and that exception surfaces as a type
      // initialisation failure. The decoded bytes are a serialized FileDescriptorProto. To change
      // the schema, edit the .proto and rebuild these bytes rather than hand-editing chunks, or
      // the bytes and the type table below will disagree.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZEZXZpY2VNYW5hZ2VtZW50LnByb3RvEhBEZXZpY2VNYW5hZ2VtZW50GhBB",
            "UElSZXF1ZXN0LnByb3RvIpcDCgZEZXZpY2USHAoUZW5jcnlwdGVkRGV2aWNl",
            "VG9rZW4YASABKAwSEgoKZGV2aWNlTmFtZRgCIAEoCRIWCg5kZXZpY2VQbGF0",
            "Zm9ybRgDIAEoCRIyCgxkZXZpY2VTdGF0dXMYBCABKA4yHC5BdXRoZW50aWNh",
            "dGlvbi5EZXZpY2VTdGF0dXMSLgoKbG9naW5TdGF0ZRgFIAEoDjIaLkF1dGhl",
            "bnRpY2F0aW9uLkxvZ2luU3RhdGUSFQoNY2xpZW50VmVyc2lvbhgGIAEoCRIw",
            "CgpjbGllbnRUeXBlGAcgASgOMhwuRGV2aWNlTWFuYWdlbWVudC5DbGllbnRU",
            "eXBlEkAKEmNsaWVudFR5cGVDYXRlZ29yeRgIIAEoDjIkLkRldmljZU1hbmFn",
            "ZW1lbnQuQ2xpZW50VHlwZUNhdGVnb3J5EjoKEGNsaWVudEZvcm1GYWN0b3IY",
            "CSABKA4yIC5BdXRoZW50aWNhdGlvbi5DbGllbnRGb3JtRmFjdG9yEhgKEGxh",
            "c3RNb2RpZmllZFRpbWUYCiABKAMiOAoLRGV2aWNlR3JvdXASKQoHZGV2aWNl",
            "cxgBIAMoCzIYLkRldmljZU1hbmFnZW1lbnQuRGV2aWNlIkkKEkRldmljZVVz",
            "ZXJSZXNwb25zZRIzCgxkZXZpY2VHcm91cHMYASADKAsyHS5EZXZpY2VNYW5h",
            "Z2VtZW50LkRldmljZUdyb3VwIksKE0RldmljZUFjdGlvblJlcXVlc3QSNAoM",
            "ZGV2aWNlQWN0aW9uGAEgAygLMh4uRGV2aWNlTWFuYWdlbWVudC5EZXZpY2VB",
            "Y3Rpb24iagoMRGV2aWNlQWN0aW9uEjwKEGRldmljZUFjdGlvblR5cGUYASAB",
            "KA4yIi5EZXZpY2VNYW5hZ2VtZW50LkRldmljZUFjdGlvblR5cGUSHAoUZW5j",
            "cnlwdGVkRGV2aWNlVG9rZW4YAiADKAwijQEKFERldmljZUFjdGlvblJlc3Bv",
            "bnNlEkAKEmRldmljZUFjdGlvblJlc3VsdBgBIAMoCzIkLkRldmljZU1hbmFn",
            "ZW1lbnQuRGV2aWNlQWN0aW9uUmVzdWx0EjMKDGRldmljZUdyb3VwcxgCIAMo",
            "CzIdLkRldmljZU1hbmFnZW1lbnQuRGV2aWNlR3JvdXAisgEKEkRldmljZUFj",
            "dGlvblJlc3VsdBI8ChBkZXZpY2VBY3Rpb25UeXBlGAEgASgOMiIuRGV2aWNl",
            "TWFuYWdlbWVudC5EZXZpY2VBY3Rpb25UeXBlEhwKFGVuY3J5cHRlZERldmlj",
            "ZVRva2VuGAIgAygMEkAKEmRldmljZUFjdGlvblN0YXR1cxgDIAEoDjIkLkRl",
            "dmljZU1hbmFnZW1lbnQuRGV2aWNlQWN0aW9uU3RhdHVzIksKE0RldmljZVJl",
            "bmFtZVJlcXVlc3QSNAoMZGV2aWNlUmVuYW1lGAEgAygLMh4uRGV2aWNlTWFu",
            "YWdlbWVudC5EZXZpY2VSZW5hbWUiQwoMRGV2aWNlUmVuYW1lEhwKFGVuY3J5",
            "cHRlZERldmljZVRva2VuGAEgASgMEhUKDWRldmljZU5ld05hbWUYAiABKAki",
            "jQEKFERldmljZVJlbmFtZVJlc3BvbnNlEkAKEmRldmljZVJlbmFtZVJlc3Vs",
            "dBgBIAMoCzIkLkRldmljZU1hbmFnZW1lbnQuRGV2aWNlUmVuYW1lUmVzdWx0",
            "EjMKDGRldmljZUdyb3VwcxgCIAMoCzIdLkRldmljZU1hbmFnZW1lbnQuRGV2",
            "aWNlR3JvdXAiiwEKEkRldmljZVJlbmFtZVJlc3VsdBIcChRlbmNyeXB0ZWRE",
            "ZXZpY2VUb2tlbhgBIAEoDBIVCg1kZXZpY2VOZXdOYW1lGAIgASgJEkAKEmRl",
            "dmljZUFjdGlvblN0YXR1cxgDIAEoDjIkLkRldmljZU1hbmFnZW1lbnQuRGV2",
            "aWNlQWN0aW9uU3RhdHVzIi8KEkRldmljZUFkbWluUmVxdWVzdBIZChFlbnRl",
            "cnByaXNlVXNlcklkcxgBIAMoAyJPChNEZXZpY2VBZG1pblJlc3BvbnNlEjgK",
            "DmRldmljZVVzZXJMaXN0GAEgAygLMiAuRGV2aWNlTWFuYWdlbWVudC5EZXZp",
            "Y2VVc2VyTGlzdCJfCg5EZXZpY2VVc2VyTGlzdBIYChBlbnRlcnByaXNlVXNl",
            "cklkGAEgASgDEjMKDGRldmljZUdyb3VwcxgCIAMoCzIdLkRldmljZU1hbmFn",
            "ZW1lbnQuRGV2aWNlR3JvdXAiWgoYRGV2aWNlQWRtaW5BY3Rpb25SZXF1ZXN0",
            "Ej4KEWRldmljZUFkbWluQWN0aW9uGAEgAygLMiMuRGV2aWNlTWFuYWdlbWVu",
            "dC5EZXZpY2VBZG1pbkFjdGlvbiKJAQoRRGV2aWNlQWRtaW5BY3Rpb24SPAoQ",
            "ZGV2aWNlQWN0aW9uVHlwZRgBIAEoDjIiLkRldmljZU1hbmFnZW1lbnQuRGV2",
            "aWNlQWN0aW9uVHlwZRIYChBlbnRlcnByaXNlVXNlcklkGAIgASgDEhwKFGVu",
            "Y3J5cHRlZERldmljZVRva2VuGAMgAygMImgKGURldmljZUFkbWluQWN0aW9u",
            "UmVzcG9uc2USSwoYZGV2aWNlQWRtaW5BY3Rpb25SZXN1bHRzGAEgAygLMiku",
            "RGV2aWNlTWFuYWdlbWVudC5EZXZpY2VBZG1pbkFjdGlvblJlc3VsdCLRAQoX",
            "RGV2aWNlQWRtaW5BY3Rpb25SZXN1bHQSPAoQZGV2aWNlQWN0aW9uVHlwZRgB",
            "IAEoDjIiLkRldmljZU1hbmFnZW1lbnQuRGV2aWNlQWN0aW9uVHlwZRIYChBl",
            "bnRlcnByaXNlVXNlcklkGAIgASgDEhwKFGVuY3J5cHRlZERldmljZVRva2Vu",
            "GAMgAygMEkAKEmRldmljZUFjdGlvblN0YXR1cxgEIAEoDjIkLkRldmljZU1h",
            "bmFnZW1lbnQuRGV2aWNlQWN0aW9uU3RhdHVzKrIBChBEZXZpY2VBY3Rpb25U",
            "eXBlEg4KCkRBX0lOVkFMSUQQABINCglEQV9MT0dPVVQQARINCglEQV9SRU1P",
            "VkUQAhILCgdEQV9MT0NLEAMSDQoJREFfVU5MT0NLEAQSGgoWREFfREVWSUNF",
            "X0FDQ09VTlRfTE9DSxAFEhwKGERBX0RFVklDRV9BQ0NPVU5UX1VOTE9DSxAG",
            "EgsKB0RBX0xJTksQBxINCglEQV9VTkxJTksQCCo/ChJEZXZpY2VBY3Rpb25T",
            "dGF0dXMSCwoHSU5WQUxJRBAAEgsKB1NVQ0NFU1MQARIPCgtOT1RfQUxMT1dF",
            "RBACKuwFCgpDbGllbnRUeXBlEggKBE5PTkUQABILCgdBTkRST0lEEAESDgoK",
            "QkxBQ0tCRVJSWRACEhAKDEJMQUNLQkVSUlkxMBADEgsKB0RFU0tUT1AQBBIH",
            "CgNJT1MQBRILCgdNQUNfQVBQEAYSCwoHV0VCX0FQUBAHEhEKDVdJTkRPV1Nf",
            "UEhPTkUQCBILCgdTVVJGQUNFEAkSCAoEV0lOOBAKEhAKDElFX0VYVEVOU0lP",
            "ThALEhQKEENIUk9NRV9FWFRFTlNJT04QDBIVChFGSVJFRk9YX0VYVEVOU0lP",
            "ThANEhQKEFNBRkFSSV9FWFRFTlNJT04QDhIKCgZET0NPTU8QDxILCgdVTktO",
            "T1dOEBASCgoGU0VSVkVSEBESDQoJQ09NTUFOREVSEBISCgoGQlJJREdFEBMS",
            "IQodRU5URVJQUklTRV9NQU5BR0VNRU5UX0NPTlNPTEUQFBISCg5FREdFX0VY",
            "VEVOU0lPThAVEhAKDFNVUFBPUlRfVE9PTBAWEg8KC1NTT19DT05ORUNUEBcS",
            "FAoQREVTS1RPUF9FTEVDVFJPThAYEhUKEVBBU1NXT1JEX0lNUE9SVEVSEBkS",
            "CAoEQ0hBVBAaEhQKEE1BQ19BUFBfRUxFQ1RST04QGxIMCghDSEFUX0lPUxAc",
            "EhAKDENIQVRfQU5EUk9JRBAdEhAKDENIQVRfV0lORE9XUxAeEgwKCENIQVRf",
            "TUFDEB8SCAoEU0NJTRAgEgoKBkxBTUJEQRAhEh4KGkNPTk5FQ1RXSVNFX0NP",
            "TlRST0xfSEVMUEVSECISGgoWRU5URVJQUklTRV9DTElFTlRfVE9PTBAjEhYK",
            "ElNFQ1JFVFNfTUFOQUdFUl9KUxAkEhoKFlNFQ1JFVFNfTUFOQUdFUl9QWVRI",
            "T04QJRIWChJTRUNSRVRTX01BTkFHRVJfR08QJhIYChRTRUNSRVRTX01BTkFH",
            "RVJfSkFWQRAnEhcKE1NFQ1JFVFNfTUFOQUdFUl9ORVQQKCrLAQoSQ2xpZW50",
            "VHlwZUNhdGVnb3J5EgwKCENBVF9OT05FEAASDQoJQ0FUX0FETUlOEAESDwoL",
            "Q0FUX0RFU0tUT1AQAhIRCg1DQVRfRVhURU5TSU9OEAMSDgoKQ0FUX01PQklM",
            "RRAEEg0KCUNBVF9PVEhFUhAFEhEKDUNBVF9XRUJfVkFVTFQQBhIUChBDQVRf",
            "Q0hBVF9ERVNLVE9QEAcSEwoPQ0FUX0NIQVRfTU9CSUxFEAgSFwoTQ0FUX1NF",
            "Q1JFVFNfTUFOQUdFUhAJQiwKGGNvbS5rZWVwZXJzZWN1cml0eS5wcm90b0IQ",
            "RGV2aWNlTWFuYWdlbWVudGIGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and resolves the imports against the dependency array,
      // which must list descriptors in the same order as the file's imports. It binds CLR types by
      // position, not by name. The first array maps the four file-level enums in declaration
      // order: DeviceActionType, DeviceActionStatus, ClientType, ClientTypeCategory. The last
      // array maps the 18 top-level messages in declaration order, from Device through
      // DeviceAdminActionResult. Inside each entry, the property names match that message's fields
      // one for one. For example, Device has ten names, so its tenth field binds to
      // LastModifiedTime, while DeviceAction's two names bind its first field to DeviceActionType
      // and its second to EncryptedDeviceToken. Swapping, adding or dropping an entry without the
      // same change to the descriptor misbinds accessors or makes reflection fail. The nulls say
      // there are no file-level extensions, and that no message has oneofs, nested enums,
      // extensions or nested messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Authentication.APIRequestReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::DeviceManagement.DeviceActionType), typeof(global::DeviceManagement.DeviceActionStatus), typeof(global::DeviceManagement.ClientType), typeof(global::DeviceManagement.ClientTypeCategory), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.Device), global::DeviceManagement.Device.Parser, new[]{ "EncryptedDeviceToken", "DeviceName", "DevicePlatform", "DeviceStatus", "LoginState", "ClientVersion", "ClientType", "ClientTypeCategory", "ClientFormFactor", "LastModifiedTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceGroup), global::DeviceManagement.DeviceGroup.Parser, new[]{ "Devices" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceUserResponse), global::DeviceManagement.DeviceUserResponse.Parser, new[]{ "DeviceGroups" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceActionRequest), global::DeviceManagement.DeviceActionRequest.Parser, new[]{ "DeviceAction" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAction), global::DeviceManagement.DeviceAction.Parser, new[]{ "DeviceActionType", "EncryptedDeviceToken" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceActionResponse), global::DeviceManagement.DeviceActionResponse.Parser, new[]{ "DeviceActionResult", "DeviceGroups" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceActionResult), global::DeviceManagement.DeviceActionResult.Parser, new[]{ "DeviceActionType", "EncryptedDeviceToken", "DeviceActionStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceRenameRequest), global::DeviceManagement.DeviceRenameRequest.Parser, new[]{ "DeviceRename" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceRename), global::DeviceManagement.DeviceRename.Parser, new[]{ "EncryptedDeviceToken", "DeviceNewName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceRenameResponse), global::DeviceManagement.DeviceRenameResponse.Parser, new[]{ "DeviceRenameResult", "DeviceGroups" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceRenameResult), global::DeviceManagement.DeviceRenameResult.Parser, new[]{ "EncryptedDeviceToken", "DeviceNewName", "DeviceActionStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminRequest), global::DeviceManagement.DeviceAdminRequest.Parser, new[]{ "EnterpriseUserIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminResponse), global::DeviceManagement.DeviceAdminResponse.Parser, new[]{ "DeviceUserList" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceUserList), global::DeviceManagement.DeviceUserList.Parser, new[]{ "EnterpriseUserId", "DeviceGroups" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminActionRequest), global::DeviceManagement.DeviceAdminActionRequest.Parser, new[]{ "DeviceAdminAction" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminAction), global::DeviceManagement.DeviceAdminAction.Parser, new[]{ "DeviceActionType", "EnterpriseUserId", "EncryptedDeviceToken" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminActionResponse), global::DeviceManagement.DeviceAdminActionResponse.Parser, new[]{ "DeviceAdminActionResults" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::DeviceManagement.DeviceAdminActionResult), global::DeviceManagement.DeviceAdminActionResult.Parser, new[]{ "DeviceActionType", "EnterpriseUserId", "EncryptedDeviceToken", "DeviceActionStatus" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
