/*
 * Builds the protobuf reflection descriptor for the PAM message and enum types once, and exposes
 * it through the Descriptor property. The static constructor decodes an embedded base64 blob into
 * serialized descriptor bytes. It then passes those bytes to FileDescriptor.FromGeneratedCode,
 * together with the descriptors of the Enterprise and Records files it depends on and a table
 * pairing each message with its C# type, parser and property names. The first read of Descriptor
 * runs that constructor, so callers need no setup call. The bytes, the enum list and the message
 * table must stay in step, because the library pairs them by position.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PAM {

  /// <summary>Holder for reflection information generated from pam.proto</summary>
  public static partial class PamReflection {

    #region Descriptor
    /// <summary>File descriptor for pam.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The first read of this property triggers the static constructor, so the property returns
      // the fully linked descriptor rather than null. If that constructor threw, this read and
      // every later one raises TypeInitializationException instead. After a successful
      // initialization, every read returns the same instance.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor below writes this backing field, so after type initialization it
    /// holds one shared instance. The field is not marked readonly, so the compiler does not
    /// enforce that single assignment; it holds only as long as no other code in this class assigns
    /// the field.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this constructor at most once and blocks other threads until it finishes, so
    /// the one-time build needs no explicit locking. The dependencies array reads
    /// EnterpriseReflection.Descriptor and RecordReflection.Descriptor, which runs those classes'
    /// initializers first, so their descriptors exist before this descriptor is linked to them. If
    /// either of those classes read this class's Descriptor during its own initialization, the
    /// cycle could observe this field while it is still null.
    /// </summary>
    static PamReflection() {
      // String.Concat joins the literals into one base64 string before decoding, so the split
      // points carry no meaning but every character does. A stray or missing character makes
      // Convert.FromBase64String throw FormatException, or yields bytes that FromGeneratedCode
      // cannot parse. Either failure surfaces as TypeInitializationException on the first read of
      // Descriptor. The decoded bytes are a serialized FileDescriptorProto, which defines the
      // field numbers, names and types that the table below must match.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CglwYW0ucHJvdG8SA1BBTRoQZW50ZXJwcmlzZS5wcm90bxoMcmVjb3JkLnBy",
            "b3RvIoMBChNQQU1Sb3RhdGlvblNjaGVkdWxlEhEKCXJlY29yZFVpZBgBIAEo",
            "DBIYChBjb25maWd1cmF0aW9uVWlkGAIgASgMEhUKDWNvbnRyb2xsZXJVaWQY",
            "AyABKAwSFAoMc2NoZWR1bGVEYXRhGAQgASgJEhIKCm5vU2NoZWR1bGUYBSAB",
            "KAgiSwocUEFNUm90YXRpb25TY2hlZHVsZXNSZXNwb25zZRIrCglzY2hlZHVs",
            "ZXMYASADKAsyGC5QQU0uUEFNUm90YXRpb25TY2hlZHVsZSKUAQoTUEFNT25s",
            "aW5lQ29udHJvbGxlchIVCg1jb250cm9sbGVyVWlkGAEgASgMEhMKC2Nvbm5l",
            "Y3RlZE9uGAIgASgDEhEKCWlwQWRkcmVzcxgDIAEoCRIPCgd2ZXJzaW9uGAQg",
            "ASgJEi0KC2Nvbm5lY3Rpb25zGAUgAygLMhguUEFNLlBBTVdlYlJ0Y0Nvbm5l",
            "Y3Rpb24ipwEKE1BBTVdlYlJ0Y0Nvbm5lY3Rpb24SFQoNY29ubmVjdGlvblVp",
            "ZBgBIAEoDBInCgR0eXBlGAIgASgOMhkuUEFNLldlYlJ0Y0Nvbm5lY3Rpb25U",
            "eXBlEhEKCXJlY29yZFVpZBgDIAEoDBIQCgh1c2VyTmFtZRgEIAEoCRIRCglz",
            "dGFydGVkT24YBSABKAMSGAoQY29uZmlndXJhdGlvblVpZBgGIAEoDCJZChRQ",
            "QU1PbmxpbmVDb250cm9sbGVycxISCgpkZXByZWNhdGVkGAEgAygMEi0KC2Nv",
            "bnRyb2xsZXJzGAIgAygLMhguUEFNLlBBTU9ubGluZUNvbnRyb2xsZXIiOQoQ",
            "UEFNUm90YXRlUmVxdWVzdBISCgpyZXF1ZXN0VWlkGAEgASgMEhEKCXJlY29y",
            "ZFVpZBgCIAEoDCJBChZQQU1Db250cm9sbGVyc1Jlc3BvbnNlEicKC2NvbnRy",
            "b2xsZXJzGAEgAygLMhIuUEFNLlBBTUNvbnRyb2xsZXIiPQoTUEFNUmVtb3Zl",
            "Q29udHJvbGxlchIVCg1jb250cm9sbGVyVWlkGAEgASgMEg8KB21lc3NhZ2UY",
            "AiABKAkiTAobUEFNUmVtb3ZlQ29udHJvbGxlclJlc3BvbnNlEi0KC2NvbnRy",
            "b2xsZXJzGAEgAygLMhguUEFNLlBBTVJlbW92ZUNvbnRyb2xsZXIiPQoQUEFN",
            "TW9kaWZ5UmVxdWVzdBIpCgpvcGVyYXRpb25zGAEgAygLMhUuUEFNLlBBTURh",
            "dGFPcGVyYXRpb24imAEKEFBBTURhdGFPcGVyYXRpb24SLAoNb3BlcmF0aW9u",
            "VHlwZRgBIAEoDjIVLlBBTS5QQU1PcGVyYXRpb25UeXBlEjAKDWNvbmZpZ3Vy",
            "YXRpb24YAiABKAsyGS5QQU0uUEFNQ29uZmlndXJhdGlvbkRhdGESJAoHZWxl",
            "bWVudBgDIAEoCzITLlBBTS5QQU1FbGVtZW50RGF0YSJlChRQQU1Db25maWd1",
            "cmF0aW9uRGF0YRIYChBjb25maWd1cmF0aW9uVWlkGAEgASgMEg4KBm5vZGVJ",
            "ZBgCIAEoAxIVCg1jb250cm9sbGVyVWlkGAMgASgMEgwKBGRhdGEYBCABKAwi",
            "RQoOUEFNRWxlbWVudERhdGESEgoKZWxlbWVudFVpZBgBIAEoDBIRCglwYXJl",
            "bnRVaWQYAiABKAwSDAoEZGF0YRgDIAEoDCJtChlQQU1FbGVtZW50T3BlcmF0",
            "aW9uUmVzdWx0EhIKCmVsZW1lbnRVaWQYASABKAwSKwoGcmVzdWx0GAIgASgO",
            "MhsuUEFNLlBBTU9wZXJhdGlvblJlc3VsdFR5cGUSDwoHbWVzc2FnZRgDIAEo",
            "CSJCCg9QQU1Nb2RpZnlSZXN1bHQSLwoHcmVzdWx0cxgBIAMoCzIeLlBBTS5Q",
            "QU1FbGVtZW50T3BlcmF0aW9uUmVzdWx0IngKClBBTUVsZW1lbnQSEgoKZWxl",
            "bWVudFVpZBgBIAEoDBIMCgRkYXRhGAIgASgMEg8KB2NyZWF0ZWQYAyABKAMS",
            "FAoMbGFzdE1vZGlmaWVkGAQgASgDEiEKCGNoaWxkcmVuGAUgAygLMg8uUEFN",
            "LlBBTUVsZW1lbnQiIwoUUEFNR2VuZXJpY1VpZFJlcXVlc3QSCwoDdWlkGAEg",
            "ASgMIiUKFVBBTUdlbmVyaWNVaWRzUmVxdWVzdBIMCgR1aWRzGAEgAygMIqsB",
            "ChBQQU1Db25maWd1cmF0aW9uEhgKEGNvbmZpZ3VyYXRpb25VaWQYASABKAwS",
            "DgoGbm9kZUlkGAIgASgDEhUKDWNvbnRyb2xsZXJVaWQYAyABKAwSDAoEZGF0",
            "YRgEIAEoDBIPCgdjcmVhdGVkGAUgASgDEhQKDGxhc3RNb2RpZmllZBgGIAEo",
            "AxIhCghjaGlsZHJlbhgHIAMoCzIPLlBBTS5QQU1FbGVtZW50IkIKEVBBTUNv",
            "bmZpZ3VyYXRpb25zEi0KDmNvbmZpZ3VyYXRpb25zGAEgAygLMhUuUEFNLlBB",
            "TUNvbmZpZ3VyYXRpb24iqwIKDVBBTUNvbnRyb2xsZXISFQoNY29udHJvbGxl",
            "clVpZBgBIAEoDBIWCg5jb250cm9sbGVyTmFtZRgCIAEoCRITCgtkZXZpY2VU",
            "b2tlbhgDIAEoCRISCgpkZXZpY2VOYW1lGAQgASgJEg4KBm5vZGVJZBgFIAEo",
            "AxIPCgdjcmVhdGVkGAYgASgDEhQKDGxhc3RNb2RpZmllZBgHIAEoAxIWCg5h",
            "cHBsaWNhdGlvblVpZBgIIAEoDBIwCg1hcHBDbGllbnRUeXBlGAkgASgOMhku",
            "RW50ZXJwcmlzZS5BcHBDbGllbnRUeXBlEhUKDWlzSW5pdGlhbGl6ZWQYCiAB",
            "KAgSGAoQbWF4SW5zdGFuY2VDb3VudBgLIAEoBRIQCghsYXN0U2VlbhgMIAEo",
            "AyJQCh1QQU1TZXRNYXhJbnN0YW5jZUNvdW50UmVxdWVzdBIVCg1jb250cm9s",
            "bGVyVWlkGAEgASgMEhgKEG1heEluc3RhbmNlQ291bnQYAiABKAUiJQoSQ29u",
            "dHJvbGxlclJlc3BvbnNlEg8KB3BheWxvYWQYASABKAkiTQoaUEFNQ29uZmln",
            "dXJhdGlvbkNvbnRyb2xsZXISGAoQY29uZmlndXJhdGlvblVpZBgBIAEoDBIV",
            "Cg1jb250cm9sbGVyVWlkGAIgASgMIqMBChdDb25maWd1cmF0aW9uQWRkUmVx",
            "dWVzdBIYChBjb25maWd1cmF0aW9uVWlkGAEgASgMEhEKCXJlY29yZEtleRgC",
            "IAEoDBIMCgRkYXRhGAMgASgMEigKC3JlY29yZExpbmtzGAQgAygLMhMuUmVj",
            "b3Jkcy5SZWNvcmRMaW5rEiMKBWF1ZGl0GAUgASgLMhQuUmVjb3Jkcy5SZWNv",
            "cmRBdWRpdCJKChBSZWxheUFjY2Vzc0NyZWRzEhAKCHVzZXJuYW1lGAEgASgJ",
            "EhAKCHBhc3N3b3JkGAIgASgJEhIKCnNlcnZlclRpbWUYAyABKAMigQIKFFBB",
            "TVJlY29yZGluZ3NSZXF1ZXN0EhEKCXJlY29yZFVpZBgBIAEoDBIQCghtYXhD",
            "b3VudBgCIAEoBRIXCgpyYW5nZVN0YXJ0GAMgASgDSACIAQESFQoIcmFuZ2VF",
            "bmQYBCABKANIAYgBARIkCgV0eXBlcxgFIAMoDjIVLlBBTS5QQU1SZWNvcmRp",
            "bmdUeXBlEikKBXJpc2tzGAYgAygOMhouUEFNLlBBTVJlY29yZGluZ1Jpc2tM",
            "ZXZlbBIRCglwcm90b2NvbHMYByADKAkSFAoMY2xvc2VSZWFzb25zGAggAygF",
            "Qg0KC19yYW5nZVN0YXJ0QgsKCV9yYW5nZUVuZCLUAgoMUEFNUmVjb3JkaW5n",
            "EhUKDWNvbm5lY3Rpb25VaWQYASABKAwSLAoNcmVjb3JkaW5nVHlwZRgCIAEo",
            "DjIVLlBBTS5QQU1SZWNvcmRpbmdUeXBlEhEKCXJlY29yZFVpZBgDIAEoDBIQ",
            "Cgh1c2VyTmFtZRgEIAEoCRIRCglzdGFydGVkT24YBSABKAMSDgoGbGVuZ3Ro",
            "GAYgASgFEhAKCGZpbGVTaXplGAcgASgDEhEKCWNyZWF0ZWRPbhgIIAEoAxIQ",
            "Cghwcm90b2NvbBgJIAEoCRITCgtjbG9zZVJlYXNvbhgKIAEoBRIZChFyZWNv",
            "cmRpbmdEdXJhdGlvbhgLIAEoBRI2ChJhaU92ZXJhbGxSaXNrTGV2ZWwYDCAB",
            "KA4yGi5QQU0uUEFNUmVjb3JkaW5nUmlza0xldmVsEhgKEGFpT3ZlcmFsbFN1",
            "bW1hcnkYDSABKAwiTwoVUEFNUmVjb3JkaW5nc1Jlc3BvbnNlEiUKCnJlY29y",
            "ZGluZ3MYASADKAsyES5QQU0uUEFNUmVjb3JkaW5nEg8KB2hhc01vcmUYAiAB",
            "KAgiKgoHUEFNRGF0YRIOCgZ2ZXJ0ZXgYASABKAwSDwoHY29udGVudBgCIAEo",
            "DCIXCgdVaWRMaXN0EgwKBHVpZHMYASADKAwitAMKEVBBTVJlc291cmNlQ29u",
            "ZmlnEhEKCXJlY29yZFVpZBgBIAEoDBIXCgpuZXR3b3JrVWlkGAIgASgMSACI",
            "AQESFQoIYWRtaW5VaWQYAyABKAxIAYgBARIRCgRtZXRhGAQgASgMSAKIAQES",
            "HwoSY29ubmVjdGlvblNldHRpbmdzGAUgASgMSAOIAQESJwoMY29ubmVjdFVz",
            "ZXJzGAYgASgLMgwuUEFNLlVpZExpc3RIBIgBARIWCglkb21haW5VaWQYByAB",
            "KAxIBYgBARIYCgtqaXRTZXR0aW5ncxgIIAEoDEgGiAEBEh0KEGtlZXBlckFp",
            "U2V0dGluZ3MYCSABKAxIB4gBARIbCg51cGRhdGVTZXJ2aWNlcxgKIAEoCEgI",
            "iAEBQg0KC19uZXR3b3JrVWlkQgsKCV9hZG1pblVpZEIHCgVfbWV0YUIVChNf",
            "Y29ubmVjdGlvblNldHRpbmdzQg8KDV9jb25uZWN0VXNlcnNCDAoKX2RvbWFp",
            "blVpZEIOCgxfaml0U2V0dGluZ3NCEwoRX2tlZXBlckFpU2V0dGluZ3NCEQoP",
            "X3VwZGF0ZVNlcnZpY2VzIiUKFlBBTVVuaXZlcnNhbFN5bmNGb2xkZXISCwoD",
            "dWlkGAEgASgMIvwBChZQQU1Vbml2ZXJzYWxTeW5jQ29uZmlnEhIKCm5ldHdv",
            "cmtVaWQYASABKAwSFAoHZW5hYmxlZBgCIAEoCEgAiAEBEhoKDWRyeVJ1bkVu",
            "YWJsZWQYAyABKAhIAYgBARIsCgdmb2xkZXJzGAQgAygLMhsuUEFNLlBBTVVu",
            "aXZlcnNhbFN5bmNGb2xkZXISGQoMc3luY0lkZW50aXR5GAUgASgMSAKIAQES",
            "FgoJdmF1bHROYW1lGAYgASgMSAOIAQFCCgoIX2VuYWJsZWRCEAoOX2RyeVJ1",
            "bkVuYWJsZWRCDwoNX3N5bmNJZGVudGl0eUIMCgpfdmF1bHROYW1lIjcKEU5o",
            "aU1ldHJpY3NSZXF1ZXN0EhEKCXN0YXJ0VGltZRgBIAEoAxIPCgdlbmRUaW1l",
            "GAIgASgDIpwCCg5QYW1Vc2FnZUJ5VXNlchIOCgZ1c2VySWQYASABKAUSIQoZ",
            "cmVjb3JkUm90YXRpb25TY2hlZHVsZWRPaxgCIAEoBRIcChRwYW1Db25uZWN0",
            "aW9uU3RhcnRlZBgDIAEoBRIYChBwYW1UdW5uZWxTdGFydGVkGAQgASgFEhsK",
            "E2Rpc2NvdmVyeUpvYlN0YXJ0ZWQYBSABKAUSIAoYcmVjb3JkUm90YXRpb25P",
            "bkRlbWFuZE9rGAYgASgFEiIKGnBhbVNlc3Npb25SZWNvcmRpbmdTdGFydGVk",
            "GAcgASgFEhUKDXBhbVJiaVN0YXJ0ZWQYCCABKAUSJQodcGFtU2Vzc2lvblJi",
            "aVJlY29yZGluZ1N0YXJ0ZWQYCSABKAUicAoOTmhpVXNhZ2VCeVVzZXISDgoG",
            "dXNlcklkGAEgASgFEhEKCXJvdGF0aW9ucxgCIAEoBRIPCgd0dW5uZWxzGAMg",
            "ASgFEhMKC2Nvbm5lY3Rpb25zGAQgASgFEhUKDWRpc2NvdmVyeUpvYnMYBSAB",
            "KAUihAIKEk5oaU1ldHJpY3NSZXNwb25zZRIUCgxlbnRlcnByaXNlSWQYASAB",
            "KAMSEQoJc3RhcnRUaW1lGAIgASgDEg8KB2VuZFRpbWUYAyABKAMSGAoQdW5p",
            "cXVlS3NtRGV2aWNlcxgEIAEoBRIYChBwYW1HYXRld2F5T25saW5lGAUgASgF",
            "Ei8KDnBhbVVzYWdlQnlVc2VyGAYgAygLMhMuUEFNLlBhbVVzYWdlQnlVc2Vy",
            "QgIYARIQCghuaGlDb3VudBgHIAEoBRITCgtrc21OaGlDb3VudBgIIAEoBRIo",
            "Cgt1c2FnZUJ5VXNlchgJIAMoCzITLlBBTS5OaGlVc2FnZUJ5VXNlciJEChZO",
            "aGlCdWxrTWV0cmljc1Jlc3BvbnNlEioKCXJlc3BvbnNlcxgBIAMoCzIXLlBB",
            "TS5OaGlNZXRyaWNzUmVzcG9uc2UiXgoLTmhpVWlkRW50cnkSCwoDdWlkGAEg",
            "ASgJEiIKCGNhdGVnb3J5GAIgASgOMhAuUEFNLk5oaUNhdGVnb3J5Eg4KBmtz",
            "bU5oaRgDIAEoCBIOCgZhcHBVaWQYBCABKAkiNwoRR2V0TmhpVWlkc1JlcXVl",
            "c3QSEQoJc3RhcnRUaW1lGAEgASgDEg8KB2VuZFRpbWUYAiABKAMiNAoSR2V0",
            "TmhpVWlkc1Jlc3BvbnNlEh4KBHVpZHMYASADKAsyEC5QQU0uTmhpVWlkRW50",
            "cnkiNgodU2V0TmhpS3NtRWZmZWN0aXZlRGF0ZVJlcXVlc3QSFQoNZWZmZWN0",
            "aXZlRGF0ZRgBIAEoAyJMCh5HZXROaGlLc21FZmZlY3RpdmVEYXRlUmVzcG9u",
            "c2USFQoNZWZmZWN0aXZlRGF0ZRgBIAEoAxITCgtkZWZhdWx0RGF0ZRgCIAEo",
            "AyJJCh9QQU1Vbml2ZXJzYWxTeW5jUHJlQ2hlY2tSZXF1ZXN0EhIKCm5ldHdv",
            "cmtVaWQYASABKAwSEgoKZm9sZGVyVWlkcxgCIAMoDCJDCh5QQU1Vbml2ZXJz",
            "YWxTeW5jUHJlQ2hlY2tSZXN1bHQSEQoJZm9sZGVyVWlkGAEgASgMEg4KBmlz",
            "VXNlZBgCIAEoCCJYCiBQQU1Vbml2ZXJzYWxTeW5jUHJlQ2hlY2tSZXNwb25z",
            "ZRI0CgdyZXN1bHRzGAEgAygLMiMuUEFNLlBBTVVuaXZlcnNhbFN5bmNQcmVD",
            "aGVja1Jlc3VsdCqeAQoUV2ViUnRjQ29ubmVjdGlvblR5cGUSDgoKQ09OTkVD",
            "VElPThAAEgoKBlRVTk5FTBABEgcKA1NTSBACEgcKA1JEUBADEggKBEhUVFAQ",
            "BBIHCgNWTkMQBRIKCgZURUxORVQQBhIJCgVNWVNRTBAHEg4KClNRTF9TRVJW",
            "RVIQCBIOCgpQT1NUR1JFU1FMEAkSDgoKS1VCRVJORVRFUxAKKkAKEFBBTU9w",
            "ZXJhdGlvblR5cGUSBwoDQUREEAASCgoGVVBEQVRFEAESCwoHUkVQTEFDRRAC",
            "EgoKBkRFTEVURRADKnAKFlBBTU9wZXJhdGlvblJlc3VsdFR5cGUSDwoLUE9U",
            "X1NVQ0NFU1MQABIVChFQT1RfVU5LTk9XTl9FUlJPUhABEhYKElBPVF9BTFJF",
            "QURZX0VYSVNUUxACEhYKElBPVF9ET0VTX05PVF9FWElTVBADKskBChVDb250",
            "cm9sbGVyTWVzc2FnZVR5cGUSDwoLQ01UX0dFTkVSQUwQABIOCgpDTVRfUk9U",
            "QVRFEAESEQoNQ01UX0RJU0NPVkVSWRACEg8KC0NNVF9DT05ORUNUEAMSGQoV",
            "Q01UX0FOQUxZWkVfUkVDT1JESU5HEAQSIQodQ01UX1dPUktGTE9XX0FDQ0VT",
            "U19FTEVWQVRJT04QBRILCgdDTVRfVVNTEAYSDAoIQ01UX0lORk8QBxISCg5D",
            "TVRfQVVUT01BVElPThAIKlYKEFBBTVJlY29yZGluZ1R5cGUSDwoLUFJUX1NF",
            "U1NJT04QABISCg5QUlRfVFlQRVNDUklQVBABEgwKCFBSVF9USU1FEAISDwoL",
            "UFJUX1NVTU1BUlkQAyppChVQQU1SZWNvcmRpbmdSaXNrTGV2ZWwSEwoPUFJS",
            "X1VOU1BFQ0lGSUVEEAASCwoHUFJSX0xPVxABEg4KClBSUl9NRURJVU0QAhIM",
            "CghQUlJfSElHSBADEhAKDFBSUl9DUklUSUNBTBAEKmAKC05oaUNhdGVnb3J5",
            "EhgKFE5ISV9DQVRFR09SWV9VTktOT1dOEAASDAoIUEFNX1VTRVIQARIQCgxQ",
            "QU1fUkVTT1VSQ0UQAhILCgdHQVRFV0FZEAMSCgoGREVWSUNFEARCHwoYY29t",
            "LmtlZXBlcnNlY3VyaXR5LnByb3RvQgNQQU1iBnByb3RvMw=="));
      // FromGeneratedCode pairs the table with the descriptor's declarations by position. The
      // seven enum types follow the declared enum order, each message entry matches the next
      // message, and each property-name array follows that message's fields, so reordering entries
      // within any list would pair accessors with the wrong fields. The nulls mean no extensions
      // and no nested enums or types. The fourth argument names oneofs: PAMRecordingsRequest lists
      // RangeStart and RangeEnd, and PAMResourceConfig lists nine of its ten properties, leaving
      // out only RecordUid.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Enterprise.EnterpriseReflection.Descriptor, global::Records.RecordReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::PAM.WebRtcConnectionType), typeof(global::PAM.PAMOperationType), typeof(global::PAM.PAMOperationResultType), typeof(global::PAM.ControllerMessageType), typeof(global::PAM.PAMRecordingType), typeof(global::PAM.PAMRecordingRiskLevel), typeof(global::PAM.NhiCategory), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRotationSchedule), global::PAM.PAMRotationSchedule.Parser, new[]{ "RecordUid", "ConfigurationUid", "ControllerUid", "ScheduleData", "NoSchedule" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRotationSchedulesResponse), global::PAM.PAMRotationSchedulesResponse.Parser, new[]{ "Schedules" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMOnlineController), global::PAM.PAMOnlineController.Parser, new[]{ "ControllerUid", "ConnectedOn", "IpAddress", "Version", "Connections" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMWebRtcConnection), global::PAM.PAMWebRtcConnection.Parser, new[]{ "ConnectionUid", "Type", "RecordUid", "UserName", "StartedOn", "ConfigurationUid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMOnlineControllers), global::PAM.PAMOnlineControllers.Parser, new[]{ "Deprecated", "Controllers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRotateRequest), global::PAM.PAMRotateRequest.Parser, new[]{ "RequestUid", "RecordUid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMControllersResponse), global::PAM.PAMControllersResponse.Parser, new[]{ "Controllers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRemoveController), global::PAM.PAMRemoveController.Parser, new[]{ "ControllerUid", "Message" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRemoveControllerResponse), global::PAM.PAMRemoveControllerResponse.Parser, new[]{ "Controllers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMModifyRequest), global::PAM.PAMModifyRequest.Parser, new[]{ "Operations" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMDataOperation), global::PAM.PAMDataOperation.Parser, new[]{ "OperationType", "Configuration", "Element" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMConfigurationData), global::PAM.PAMConfigurationData.Parser, new[]{ "ConfigurationUid", "NodeId", "ControllerUid", "Data" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMElementData), global::PAM.PAMElementData.Parser, new[]{ "ElementUid", "ParentUid", "Data" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMElementOperationResult), global::PAM.PAMElementOperationResult.Parser, new[]{ "ElementUid", "Result", "Message" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMModifyResult), global::PAM.PAMModifyResult.Parser, new[]{ "Results" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMElement), global::PAM.PAMElement.Parser, new[]{ "ElementUid", "Data", "Created", "LastModified", "Children" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMGenericUidRequest), global::PAM.PAMGenericUidRequest.Parser, new[]{ "Uid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMGenericUidsRequest), global::PAM.PAMGenericUidsRequest.Parser, new[]{ "Uids" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMConfiguration), global::PAM.PAMConfiguration.Parser, new[]{ "ConfigurationUid", "NodeId", "ControllerUid", "Data", "Created", "LastModified", "Children" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMConfigurations), global::PAM.PAMConfigurations.Parser, new[]{ "Configurations" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMController), global::PAM.PAMController.Parser, new[]{ "ControllerUid", "ControllerName", "DeviceToken", "DeviceName", "NodeId", "Created", "LastModified", "ApplicationUid", "AppClientType", "IsInitialized", "MaxInstanceCount", "LastSeen" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMSetMaxInstanceCountRequest), global::PAM.PAMSetMaxInstanceCountRequest.Parser, new[]{ "ControllerUid", "MaxInstanceCount" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.ControllerResponse), global::PAM.ControllerResponse.Parser, new[]{ "Payload" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMConfigurationController), global::PAM.PAMConfigurationController.Parser, new[]{ "ConfigurationUid", "ControllerUid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.ConfigurationAddRequest), global::PAM.ConfigurationAddRequest.Parser, new[]{ "ConfigurationUid", "RecordKey", "Data", "RecordLinks", "Audit" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.RelayAccessCreds), global::PAM.RelayAccessCreds.Parser, new[]{ "Username", "Password", "ServerTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRecordingsRequest), global::PAM.PAMRecordingsRequest.Parser, new[]{ "RecordUid", "MaxCount", "RangeStart", "RangeEnd", "Types_", "Risks", "Protocols", "CloseReasons" }, new[]{ "RangeStart", "RangeEnd" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRecording), global::PAM.PAMRecording.Parser, new[]{ "ConnectionUid", "RecordingType", "RecordUid", "UserName", "StartedOn", "Length", "FileSize", "CreatedOn", "Protocol", "CloseReason", "RecordingDuration", "AiOverallRiskLevel", "AiOverallSummary" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMRecordingsResponse), global::PAM.PAMRecordingsResponse.Parser, new[]{ "Recordings", "HasMore" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMData), global::PAM.PAMData.Parser, new[]{ "Vertex", "Content" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.UidList), global::PAM.UidList.Parser, new[]{ "Uids" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMResourceConfig), global::PAM.PAMResourceConfig.Parser, new[]{ "RecordUid", "NetworkUid", "AdminUid", "Meta", "ConnectionSettings", "ConnectUsers", "DomainUid", "JitSettings", "KeeperAiSettings", "UpdateServices" }, new[]{ "NetworkUid", "AdminUid", "Meta", "ConnectionSettings", "ConnectUsers", "DomainUid", "JitSettings", "KeeperAiSettings", "UpdateServices" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMUniversalSyncFolder), global::PAM.PAMUniversalSyncFolder.Parser, new[]{ "Uid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMUniversalSyncConfig), global::PAM.PAMUniversalSyncConfig.Parser, new[]{ "NetworkUid", "Enabled", "DryRunEnabled", "Folders", "SyncIdentity", "VaultName" }, new[]{ "Enabled", "DryRunEnabled", "SyncIdentity", "VaultName" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.NhiMetricsRequest), global::PAM.NhiMetricsRequest.Parser, new[]{ "StartTime", "EndTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PamUsageByUser), global::PAM.PamUsageByUser.Parser, new[]{ "UserId", "RecordRotationScheduledOk", "PamConnectionStarted", "PamTunnelStarted", "DiscoveryJobStarted", "RecordRotationOnDemandOk", "PamSessionRecordingStarted", "PamRbiStarted", "PamSessionRbiRecordingStarted" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.NhiUsageByUser), global::PAM.NhiUsageByUser.Parser, new[]{ "UserId", "Rotations", "Tunnels", "Connections", "DiscoveryJobs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.NhiMetricsResponse), global::PAM.NhiMetricsResponse.Parser, new[]{ "EnterpriseId", "StartTime", "EndTime", "UniqueKsmDevices", "PamGatewayOnline", "PamUsageByUser", "NhiCount", "KsmNhiCount", "UsageByUser" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.NhiBulkMetricsResponse), global::PAM.NhiBulkMetricsResponse.Parser, new[]{ "Responses" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.NhiUidEntry), global::PAM.NhiUidEntry.Parser, new[]{ "Uid", "Category", "KsmNhi", "AppUid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.GetNhiUidsRequest), global::PAM.GetNhiUidsRequest.Parser, new[]{ "StartTime", "EndTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.GetNhiUidsResponse), global::PAM.GetNhiUidsResponse.Parser, new[]{ "Uids" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.SetNhiKsmEffectiveDateRequest), global::PAM.SetNhiKsmEffectiveDateRequest.Parser, new[]{ "EffectiveDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.GetNhiKsmEffectiveDateResponse), global::PAM.GetNhiKsmEffectiveDateResponse.Parser, new[]{ "EffectiveDate", "DefaultDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMUniversalSyncPreCheckRequest), global::PAM.PAMUniversalSyncPreCheckRequest.Parser, new[]{ "NetworkUid", "FolderUids" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMUniversalSyncPreCheckResult), global::PAM.PAMUniversalSyncPreCheckResult.Parser, new[]{ "FolderUid", "IsUsed" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PAM.PAMUniversalSyncPreCheckResponse), global::PAM.PAMUniversalSyncPreCheckResponse.Parser, new[]{ "Results" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion
