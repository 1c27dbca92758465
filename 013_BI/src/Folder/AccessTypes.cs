// Written by hand instead of generated from folder.proto: protoc cannot produce the value names
// ATUnspecified and ARTUnspecified that the existing code uses.
using pbr = global::Google.Protobuf.Reflection;

namespace Folder {

  public enum AccessType {
    [pbr::OriginalName("AT_UNSPECIFIED")] ATUnspecified = 0,
  }

  public enum AccessRoleType {
    [pbr::OriginalName("ART_UNSPECIFIED")] ARTUnspecified = 0,
  }

}
