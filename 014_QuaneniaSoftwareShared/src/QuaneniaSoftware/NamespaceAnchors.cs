// Namespaces the parts import with no type of theirs in use; each needs one type to exist.

namespace QuaneniaSoftware.Products {
	/// <summary>
	/// Being static and empty, the class cannot be instantiated and adds no members to its
	/// namespace.
	/// </summary>
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.Shared {
	/// <summary>
	/// The same simple name recurs in each namespace without a clash, since every full name
	/// differs.
	/// </summary>
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.Utility {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.ComponentModel {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.Utility {
	/// <summary>
	/// Being internal, the class adds nothing to the assembly's public surface.
	/// </summary>
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.Themes.Generation {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.Internal {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.Internal.Rendering {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.Controls.Utility {
	internal static class NamespaceAnchor { }
}

namespace QuaneniaSoftware.UI.Avalonia.KeyTips {
	internal static class NamespaceAnchor { }
}
