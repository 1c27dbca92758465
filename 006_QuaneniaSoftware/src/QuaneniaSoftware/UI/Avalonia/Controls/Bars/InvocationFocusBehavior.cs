namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where focus goes when a bar control is invoked.
/// </summary>
public enum InvocationFocusBehavior {
	/// <summary>The default behavior of the control.</summary>
	Default,
	/// <summary>Focus does not move.</summary>
	None,
	/// <summary>Focus stays on the invoked control.</summary>
	Self,
}
