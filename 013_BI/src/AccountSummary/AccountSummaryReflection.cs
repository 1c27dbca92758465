#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace AccountSummary {

    /// <summary>Holder for reflection information generated from AccountSummary.proto</summary>
    public static partial class AccountSummaryReflection {

        #region Descriptor
        /// <summary>File descriptor for AccountSummary.proto</summary>
        public static pbr::FileDescriptor Descriptor {
            // The runtime runs the static constructor before this getter's first access, so
            // callers never see the field before it has been assigned. If building the descriptor
            // throws, this access throws TypeInitializationException instead of returning null.
            // Every later use of the type then throws the same way.
            get { return descriptor; }
        }
        /// <summary>
        /// Only the static constructor assigns this, once, and no setter exists. Every caller
        /// therefore receives the same descriptor instance for the life of the type.
        /// </summary>
        private static pbr::FileDescriptor descriptor;

        /// <summary>
        /// The runtime guarantees that this type initializer runs at most once, even when several
        /// threads touch the class at the same time. Its steps depend on each other in order. First
        /// the bytes are decoded. Then the dependency descriptor is read, which runs
        /// APIRequestReflection's own initializer if it has not already run. Finally the two are
        /// combined into the descriptor, which is stored. A failure in any step, including the
        /// dependency's initializer, leaves this type unusable.
        /// </summary>
        static AccountSummaryReflection() {
            // string.Concat joins the chunks into one Base64 string, and FromBase64String turns
            // that string into the serialized descriptor. Changing any chunk by hand shifts the
            // decoded bytes. A wrong length or a character outside the Base64 alphabet makes
            // FromBase64String throw FormatException. Valid Base64 that no longer parses as a
            // descriptor fails later, in FromGeneratedCode. Either failure surfaces as a type
            // initialization error.
            byte[] descriptorData = global::System.Convert.FromBase64String(
                string.Concat(
                    "ChRBY2NvdW50U3VtbWFyeS5wcm90bxIOQWNjb3VudFN1bW1hcnkaEEFQSVJl",
                    "cXVlc3QucHJvdG8iTgoVQWNjb3VudFN1bW1hcnlSZXF1ZXN0EhYKDnN1bW1h",
                    "cnlWZXJzaW9uGAEgASgFEh0KFWluY2x1ZGVSZWNlbnRBY3Rpdml0eRgCIAEo",
                    "CCLMBQoWQWNjb3VudFN1bW1hcnlFbGVtZW50cxIRCgljbGllbnRLZXkYASAB",
                    "KAwSKgoIc2V0dGluZ3MYAiABKAsyGC5BY2NvdW50U3VtbWFyeS5TZXR0aW5n",
                    "cxIqCghrZXlzSW5mbxgDIAEoCzIYLkFjY291bnRTdW1tYXJ5LktleXNJbmZv",
                    "EikKCHN5bmNMb2dzGAQgAygLMhcuQWNjb3VudFN1bW1hcnkuU3luY0xvZxIZ",
                    "ChFpc0VudGVycHJpc2VBZG1pbhgFIAEoCBIoCgdsaWNlbnNlGAYgASgLMhcu",
                    "QWNjb3VudFN1bW1hcnkuTGljZW5zZRIkCgVncm91cBgHIAEoCzIVLkFjY291",
                    "bnRTdW1tYXJ5Lkdyb3VwEjIKDEVuZm9yY2VtZW50cxgIIAEoCzIcLkFjY291",
                    "bnRTdW1tYXJ5LkVuZm9yY2VtZW50cxIoCgZJbWFnZXMYCSADKAsyGC5BY2Nv",
                    "dW50U3VtbWFyeS5LZXlWYWx1ZRIwCg9wZXJzb25hbExpY2Vuc2UYCiABKAsy",
                    "Fy5BY2NvdW50U3VtbWFyeS5MaWNlbnNlEh4KFmZpeFNoYXJlZEZvbGRlclJl",
                    "Y29yZHMYCyABKAgSEQoJdXNlcm5hbWVzGAwgAygJEisKB2RldmljZXMYDSAD",
                    "KAsyGi5BY2NvdW50U3VtbWFyeS5EZXZpY2VJbmZvEhQKDGlzU2hhcmVBZG1p",
                    "bhgOIAEoCBIXCg9hY2NvdW50UmVjb3ZlcnkYDyABKAgSHQoVYWNjb3VudFJl",
                    "Y292ZXJ5UHJvbXB0GBAgASgIEicKH21pbk1hc3RlclBhc3N3b3JkTGVuZ3Ro",
                    "Tm9Qcm9tcHQYESABKAUSFgoOZm9yYmlkS2V5VHlwZTIYEiABKAgSFgoOZm9y",
                    "YmlkS2V5VHlwZTEYEyABKAgSGgoSZGlzYWxsb3dlZEZlYXR1cmVzGBQgAygJ",
                    "IosDCgpEZXZpY2VJbmZvEhwKFGVuY3J5cHRlZERldmljZVRva2VuGAEgASgM",
                    "EhIKCmRldmljZU5hbWUYAiABKAkSMgoMZGV2aWNlU3RhdHVzGAMgASgOMhwu",
                    "QXV0aGVudGljYXRpb24uRGV2aWNlU3RhdHVzEhcKD2RldmljZVB1YmxpY0tl",
                    "eRgEIAEoDBIgChhlbmNyeXB0ZWREYXRhS2V5RG9Ob3RVc2UYBSABKAwSFQoN",
                    "Y2xpZW50VmVyc2lvbhgGIAEoCRIQCgh1c2VybmFtZRgHIAEoCRIRCglpcEFk",
                    "ZHJlc3MYCCABKAkSGgoSYXBwcm92ZVJlcXVlc3RUaW1lGAkgASgDEh8KF2Vu",
                    "Y3J5cHRlZERhdGFLZXlQcmVzZW50GAogASgIEg8KB2dyb3VwSWQYCyABKAMS",
                    "FgoOZGV2aWNlUGxhdGZvcm0YDCABKAkSOgoQY2xpZW50Rm9ybUZhY3RvchgN",
                    "IAEoDjIgLkF1dGhlbnRpY2F0aW9uLkNsaWVudEZvcm1GYWN0b3IiwQEKCEtl",
                    "eXNJbmZvEhgKEGVuY3J5cHRpb25QYXJhbXMYASABKAwSGAoQZW5jcnlwdGVk",
                    "RGF0YUtleRgCIAEoDBIZChFkYXRhS2V5QmFja3VwRGF0ZRgDIAEoARITCgt1",
                    "c2VyQXV0aFVpZBgEIAEoDBIbChNlbmNyeXB0ZWRQcml2YXRlS2V5GAUgASgM",
                    "Eh4KFmVuY3J5cHRlZEVjY1ByaXZhdGVLZXkYBiABKAwSFAoMZWNjUHVibGlj",
                    "S2V5GAcgASgMIoEBCgdTeW5jTG9nEhMKC2NvdW50cnlOYW1lGAEgASgJEhIK",
                    "CnNlY29uZHNBZ28YAiABKAMSEgoKZGV2aWNlTmFtZRgDIAEoCRITCgtjb3Vu",
                    "dHJ5Q29kZRgEIAEoCRIRCglkZXZpY2VVSUQYBSABKAwSEQoJaXBBZGRyZXNz",
                    "GAYgASgJIv0GCgdMaWNlbnNlEhgKEHN1YnNjcmlwdGlvbkNvZGUYASABKAkS",
                    "FQoNcHJvZHVjdFR5cGVJZBgCIAEoBRIXCg9wcm9kdWN0VHlwZU5hbWUYAyAB",
                    "KAkSFgoOZXhwaXJhdGlvbkRhdGUYBCABKAkSHgoWc2Vjb25kc1VudGlsRXhw",
                    "aXJhdGlvbhgFIAEoAxISCgptYXhEZXZpY2VzGAYgASgFEhQKDGZpbGVQbGFu",
                    "VHlwZRgHIAEoBRIRCglieXRlc1VzZWQYCCABKAMSEgoKYnl0ZXNUb3RhbBgJ",
                    "IAEoAxIlCh1zZWNvbmRzVW50aWxTdG9yYWdlRXhwaXJhdGlvbhgKIAEoAxId",
                    "ChVzdG9yYWdlRXhwaXJhdGlvbkRhdGUYCyABKAkSLAokaGFzQXV0b1JlbmV3",
                    "YWJsZUFwcHN0b3JlU3Vic2NyaXB0aW9uGAwgASgIEhMKC2FjY291bnRUeXBl",
                    "GA0gASgFEhgKEHVwbG9hZHNSZW1haW5pbmcYDiABKAUSFAoMZW50ZXJwcmlz",
                    "ZUlkGA8gASgFEhMKC2NoYXRFbmFibGVkGBAgASgIEiAKGGF1ZGl0QW5kUmVw",
                    "b3J0aW5nRW5hYmxlZBgRIAEoCBIhChlicmVhY2hXYXRjaEZlYXR1cmVEaXNh",
                    "YmxlGBIgASgIEhIKCmFjY291bnRVaWQYEyABKAwSHAoUYWxsb3dQZXJzb25h",
                    "bExpY2Vuc2UYFCABKAgSEgoKbGljZW5zZWRCeRgVIAEoCRINCgVlbWFpbBgW",
                    "IAEoCRIaChJicmVhY2hXYXRjaEVuYWJsZWQYFyABKAgSGgoSYnJlYWNoV2F0",
                    "Y2hTY2FubmVkGBggASgIEh0KFWJyZWFjaFdhdGNoRXhwaXJhdGlvbhgZIAEo",
                    "AxIeChZicmVhY2hXYXRjaERhdGVDcmVhdGVkGBogASgDEiUKBWVycm9yGBsg",
                    "ASgLMhYuQWNjb3VudFN1bW1hcnkuUmVzdWx0EhIKCmV4cGlyYXRpb24YHSAB",
                    "KAMSGQoRc3RvcmFnZUV4cGlyYXRpb24YHiABKAMSFAoMdXBsb2Fkc0NvdW50",
                    "GB8gASgFEg0KBXVuaXRzGCAgASgFEhkKEXBlbmRpbmdFbnRlcnByaXNlGCEg",
                    "ASgIEhQKDGlzUGFtRW5hYmxlZBgiIAEoCBIUCgxpc0tzbUVuYWJsZWQYIyAB",
                    "KAgiowEKBUFkZE9uEhQKDGxpY2Vuc2VLZXlJZBgBIAEoBRIMCgRuYW1lGAIg",
                    "ASgJEhYKDmV4cGlyYXRpb25EYXRlGAMgASgDEhMKC2NyZWF0ZWREYXRlGAQg",
                    "ASgDEg8KB2lzVHJpYWwYBSABKAgSDwoHZW5hYmxlZBgGIAEoCBIPCgdzY2Fu",
                    "bmVkGAcgASgIEhYKDmZlYXR1cmVEaXNhYmxlGAggASgIIvQJCghTZXR0aW5n",
                    "cxINCgVhdWRpdBgBIAEoCBIhChltdXN0UGVyZm9ybUFjY291bnRTaGFyZUJ5",
                    "GAIgASgDEj4KDnNoYXJlQWNjb3VudFRvGAMgAygLMiYuQWNjb3VudFN1bW1h",
                    "cnkuTWlzc2luZ0FjY291bnRTaGFyZUtleRIrCgVydWxlcxgEIAMoCzIcLkFj",
                    "Y291bnRTdW1tYXJ5LlBhc3N3b3JkUnVsZRIaChJwYXNzd29yZFJ1bGVzSW50",
                    "cm8YBSABKAkSFgoOYXV0b0JhY2t1cERheXMYBiABKAUSDQoFdGhlbWUYByAB",
                    "KAkSDwoHY2hhbm5lbBgIIAEoCRIUCgxjaGFubmVsVmFsdWUYCSABKAkSFQoN",
                    "cnNhQ29uZmlndXJlZBgKIAEoCBIVCg1lbWFpbFZlcmlmaWVkGAsgASgIEiIK",
                    "Gm1hc3RlclBhc3N3b3JkTGFzdE1vZGlmaWVkGAwgASgBEhgKEGFjY291bnRG",
                    "b2xkZXJLZXkYDSABKAwSMQoMc2VjdXJpdHlLZXlzGA4gAygLMhsuQWNjb3Vu",
                    "dFN1bW1hcnkuU2VjdXJpdHlLZXkSKwoJa2V5VmFsdWVzGA8gAygLMhguQWNj",
                    "b3VudFN1bW1hcnkuS2V5VmFsdWUSDwoHc3NvVXNlchgQIAEoCBIYChBvbmxp",
                    "bmVBY2Nlc3NPbmx5GBEgASgIEhwKFG1hc3RlclBhc3N3b3JkRXhwaXJ5GBIg",
                    "ASgFEhkKEXR3b0ZhY3RvclJlcXVpcmVkGBMgASgIEhYKDmRpc2FsbG93RXhw",
                    "b3J0GBQgASgIEhUKDXJlc3RyaWN0RmlsZXMYFSABKAgSGgoScmVzdHJpY3RB",
                    "bGxTaGFyaW5nGBYgASgIEhcKD3Jlc3RyaWN0U2hhcmluZxgXIAEoCBIiChpy",
                    "ZXN0cmljdFNoYXJpbmdJbmNvbWluZ0FsbBgYIAEoCBIpCiFyZXN0cmljdFNo",
                    "YXJpbmdJbmNvbWluZ0VudGVycHJpc2UYGSABKAgSEwoLbG9nb3V0VGltZXIY",
                    "GiABKAMSFwoPcGVyc2lzdGVudExvZ2luGBsgASgIEhwKFGlwRGlzYWJsZUF1",
                    "dG9BcHByb3ZlGBwgASgIEiQKHHNoYXJlRGF0YUtleVdpdGhFY2NQdWJsaWNL",
                    "ZXkYHSABKAgSJwofc2hhcmVEYXRhS2V5V2l0aERldmljZVB1YmxpY0tleRge",
                    "IAEoCBIaChJSZWNvcmRUeXBlc0NvdW50ZXIYHyABKAUSJAocUmVjb3JkVHlw",
                    "ZXNFbnRlcnByaXNlQ291bnRlchggIAEoBRIaChJyZWNvcmRUeXBlc0VuYWJs",
                    "ZWQYISABKAgSHAoUY2FuTWFuYWdlUmVjb3JkVHlwZXMYIiABKAgSHQoVcmVj",
                    "b3JkVHlwZXNQQU1Db3VudGVyGCMgASgFEhoKEmxvZ291dFRpbWVyTWludXRl",
                    "cxgkIAEoBRIgChhzZWN1cml0eUtleXNOb1VzZXJWZXJpZnkYJSABKAgSNgoI",
                    "Y2hhbm5lbHMYJiADKA4yJC5BdXRoZW50aWNhdGlvbi5Ud29GYWN0b3JDaGFu",
                    "bmVsVHlwZRIZChFwZXJzb25hbFVzZXJuYW1lcxgnIAMoCRIVCg1tYXhJcERp",
                    "c3RhbmNlGCggASgFEh4KFm1heElwRGlzdGFuY2VFZmZlY3RpdmUYKSABKAUi",
                    "JgoIS2V5VmFsdWUSCwoDa2V5GAEgASgJEg0KBXZhbHVlGAIgASgJIi0KD0tl",
                    "eVZhbHVlQm9vbGVhbhILCgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAgiKgoM",
                    "S2V5VmFsdWVMb25nEgsKA2tleRgBIAEoCRINCgV2YWx1ZRgCIAEoAyI9CgZS",
                    "ZXN1bHQSEgoKcmVzdWx0Q29kZRgBIAEoCRIPCgdtZXNzYWdlGAIgASgJEg4K",
                    "BnJlc3VsdBgDIAEoCSLCAQoMRW5mb3JjZW1lbnRzEikKB3N0cmluZ3MYASAD",
                    "KAsyGC5BY2NvdW50U3VtbWFyeS5LZXlWYWx1ZRIxCghib29sZWFucxgCIAMo",
                    "CzIfLkFjY291bnRTdW1tYXJ5LktleVZhbHVlQm9vbGVhbhIrCgVsb25ncxgD",
                    "IAMoCzIcLkFjY291bnRTdW1tYXJ5LktleVZhbHVlTG9uZxInCgVqc29ucxgE",
                    "IAMoCzIYLkFjY291bnRTdW1tYXJ5LktleVZhbHVlIjwKFk1pc3NpbmdBY2Nv",
                    "dW50U2hhcmVLZXkSDwoHcm9sZV9pZBgBIAEoAxIRCglwdWJsaWNLZXkYAiAB",
                    "KAwidQoMUGFzc3dvcmRSdWxlEhAKCHJ1bGVUeXBlGAEgASgJEg8KB3BhdHRl",
                    "cm4YAiABKAkSDQoFbWF0Y2gYAyABKAgSDwoHbWluaW11bRgEIAEoBRITCgtk",
                    "ZXNjcmlwdGlvbhgFIAEoCRINCgV2YWx1ZRgGIAEoCSKXAQoLU2VjdXJpdHlL",
                    "ZXkSEAoIZGV2aWNlSWQYASABKAMSEgoKZGV2aWNlTmFtZRgCIAEoCRIRCglk",
                    "YXRlQWRkZWQYAyABKAMSDwoHaXNWYWxpZBgEIAEoCBI+ChJkZXZpY2VSZWdp",
                    "c3RyYXRpb24YBSABKAsyIi5BY2NvdW50U3VtbWFyeS5EZXZpY2VSZWdpc3Ry",
                    "YXRpb24ieQoSRGV2aWNlUmVnaXN0cmF0aW9uEhEKCWtleUhhbmRsZRgBIAEo",
                    "CRIRCglwdWJsaWNLZXkYAiABKAwSFwoPYXR0ZXN0YXRpb25DZXJ0GAMgASgJ",
                    "Eg8KB2NvdW50ZXIYBCABKAMSEwoLY29tcHJvbWlzZWQYBSABKAgiawoFR3Jv",
                    "dXASDQoFYWRtaW4YASABKAgSHQoVZ3JvdXBWZXJpZmljYXRpb25Db2RlGAIg",
                    "ASgJEjQKDWFkbWluaXN0cmF0b3IYBCABKAsyHS5BY2NvdW50U3VtbWFyeS5B",
                    "ZG1pbmlzdHJhdG9yIsABCg1BZG1pbmlzdHJhdG9yEhEKCWZpcnN0TmFtZRgB",
                    "IAEoCRIQCghsYXN0TmFtZRgCIAEoCRINCgVlbWFpbBgDIAEoCRIcChRjdXJy",
                    "ZW50TnVtYmVyT2ZVc2VycxgEIAEoBRIVCg1udW1iZXJPZlVzZXJzGAUgASgF",
                    "EhgKEHN1YnNjcmlwdGlvbkNvZGUYByABKAkSFgoOZXhwaXJhdGlvbkRhdGUY",
                    "CCABKAkSFAoMcHVyY2hhc2VEYXRlGAkgASgJQioKGGNvbS5rZWVwZXJzZWN1",
                    "cml0eS5wcm90b0IOQWNjb3VudFN1bW1hcnliBnByb3RvMw=="));
            // The dependency array lets field types imported from the Authentication file be
            // resolved. The outer GeneratedClrTypeInfo's two nulls mean this file has no top-level
            // enums or extensions. Each inner entry is matched by index to a top-level message in
            // the descriptor, so reordering or inserting entries would bind the wrong class. Each
            // name array is matched by index to that message's fields, so KeyValue's "Key" and
            // "Value" map to its first and second fields. The four trailing nulls mean no oneofs,
            // nested enums, extensions or nested messages. "Result_" has an underscore because a
            // C# member cannot share its enclosing class's name, Result.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { global::Authentication.APIRequestReflection.Descriptor, },
                new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.AccountSummaryRequest), global::AccountSummary.AccountSummaryRequest.Parser, new[]{ "SummaryVersion", "IncludeRecentActivity" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.AccountSummaryElements), global::AccountSummary.AccountSummaryElements.Parser, new[]{ "ClientKey", "Settings", "KeysInfo", "SyncLogs", "IsEnterpriseAdmin", "License", "Group", "Enforcements", "Images", "PersonalLicense", "FixSharedFolderRecords", "Usernames", "Devices", "IsShareAdmin", "AccountRecovery", "AccountRecoveryPrompt", "MinMasterPasswordLengthNoPrompt", "ForbidKeyType2", "ForbidKeyType1", "DisallowedFeatures" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.DeviceInfo), global::AccountSummary.DeviceInfo.Parser, new[]{ "EncryptedDeviceToken", "DeviceName", "DeviceStatus", "DevicePublicKey", "EncryptedDataKeyDoNotUse", "ClientVersion", "Username", "IpAddress", "ApproveRequestTime", "EncryptedDataKeyPresent", "GroupId", "DevicePlatform", "ClientFormFactor" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.KeysInfo), global::AccountSummary.KeysInfo.Parser, new[]{ "EncryptionParams", "EncryptedDataKey", "DataKeyBackupDate", "UserAuthUid", "EncryptedPrivateKey", "EncryptedEccPrivateKey", "EccPublicKey" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.SyncLog), global::AccountSummary.SyncLog.Parser, new[]{ "CountryName", "SecondsAgo", "DeviceName", "CountryCode", "DeviceUID", "IpAddress" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.License), global::AccountSummary.License.Parser, new[]{ "SubscriptionCode", "ProductTypeId", "ProductTypeName", "ExpirationDate", "SecondsUntilExpiration", "MaxDevices", "FilePlanType", "BytesUsed", "BytesTotal", "SecondsUntilStorageExpiration", "StorageExpirationDate", "HasAutoRenewableAppstoreSubscription", "AccountType", "UploadsRemaining", "EnterpriseId", "ChatEnabled", "AuditAndReportingEnabled", "BreachWatchFeatureDisable", "AccountUid", "AllowPersonalLicense", "LicensedBy", "Email", "BreachWatchEnabled", "BreachWatchScanned", "BreachWatchExpiration", "BreachWatchDateCreated", "Error", "Expiration", "StorageExpiration", "UploadsCount", "Units", "PendingEnterprise", "IsPamEnabled", "IsKsmEnabled" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.AddOn), global::AccountSummary.AddOn.Parser, new[]{ "LicenseKeyId", "Name", "ExpirationDate", "CreatedDate", "IsTrial", "Enabled", "Scanned", "FeatureDisable" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.Settings), global::AccountSummary.Settings.Parser, new[]{ "Audit", "MustPerformAccountShareBy", "ShareAccountTo", "Rules", "PasswordRulesIntro", "AutoBackupDays", "Theme", "Channel", "ChannelValue", "RsaConfigured", "EmailVerified", "MasterPasswordLastModified", "AccountFolderKey", "SecurityKeys", "KeyValues", "SsoUser", "OnlineAccessOnly", "MasterPasswordExpiry", "TwoFactorRequired", "DisallowExport", "RestrictFiles", "RestrictAllSharing", "RestrictSharing", "RestrictSharingIncomingAll", "RestrictSharingIncomingEnterprise", "LogoutTimer", "PersistentLogin", "IpDisableAutoApprove", "ShareDataKeyWithEccPublicKey", "ShareDataKeyWithDevicePublicKey", "RecordTypesCounter", "RecordTypesEnterpriseCounter", "RecordTypesEnabled", "CanManageRecordTypes", "RecordTypesPAMCounter", "LogoutTimerMinutes", "SecurityKeysNoUserVerify", "Channels", "PersonalUsernames", "MaxIpDistance", "MaxIpDistanceEffective" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.KeyValue), global::AccountSummary.KeyValue.Parser, new[]{ "Key", "Value" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.KeyValueBoolean), global::AccountSummary.KeyValueBoolean.Parser, new[]{ "Key", "Value" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.KeyValueLong), global::AccountSummary.KeyValueLong.Parser, new[]{ "Key", "Value" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.Result), global::AccountSummary.Result.Parser, new[]{ "ResultCode", "Message", "Result_" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.Enforcements), global::AccountSummary.Enforcements.Parser, new[]{ "Strings", "Booleans", "Longs", "Jsons" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.MissingAccountShareKey), global::AccountSummary.MissingAccountShareKey.Parser, new[]{ "RoleId", "PublicKey" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.PasswordRule), global::AccountSummary.PasswordRule.Parser, new[]{ "RuleType", "Pattern", "Match", "Minimum", "Description", "Value" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.SecurityKey), global::AccountSummary.SecurityKey.Parser, new[]{ "DeviceId", "DeviceName", "DateAdded", "IsValid", "DeviceRegistration" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.DeviceRegistration), global::AccountSummary.DeviceRegistration.Parser, new[]{ "KeyHandle", "PublicKey", "AttestationCert", "Counter", "Compromised" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.Group), global::AccountSummary.Group.Parser, new[]{ "Admin", "GroupVerificationCode", "Administrator" }, null, null, null, null),
                    new pbr::GeneratedClrTypeInfo(typeof(global::AccountSummary.Administrator), global::AccountSummary.Administrator.Parser, new[]{ "FirstName", "LastName", "Email", "CurrentNumberOfUsers", "NumberOfUsers", "SubscriptionCode", "ExpirationDate", "PurchaseDate" }, null, null, null, null)
                }));
        }
        #endregion

    }
}

#endregion Designer generated code
