// Written by hand instead of generated from enterprise.proto: protoc turns the value AC_NONE into AcNone,
// while the existing code uses AC_NONE. AcNone stays as a second name for generated code.
using pbr = global::Google.Protobuf.Reflection;

namespace Enterprise {

  public enum AppClientType {
    [pbr::OriginalName("AC_NONE")] AC_NONE = 0,
    [pbr::OriginalName("AC_NONE", PreferredAlias = false)] AcNone = 0,
  }

}
