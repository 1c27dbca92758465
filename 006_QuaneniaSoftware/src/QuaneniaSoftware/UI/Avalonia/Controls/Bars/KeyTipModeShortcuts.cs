namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the keys that enter key tip mode.
/// </summary>
[Flags]
public enum KeyTipModeShortcuts {
	/// <summary>No key.</summary>
	None = 0,
	/// <summary>The F10 key.</summary>
	F10 = 0x1,
	/// <summary>The left Alt key.</summary>
	LeftAlt = 0x2,
	/// <summary>The right Alt key.</summary>
	RightAlt = 0x4,
	/// <summary>All keys.</summary>
	All = F10 | LeftAlt | RightAlt,
}
