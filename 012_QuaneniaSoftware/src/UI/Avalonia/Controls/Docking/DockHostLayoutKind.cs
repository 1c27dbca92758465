namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Specifies the layout of a <see cref="DockHost"/>, and the reason passed to a close.
/// </summary>
/// <remarks>
/// The order matters: callers test <c>&lt;= MultipleContainers</c> for a floating tool window host and
/// <c>&gt;= Normal and &lt;= Minimized</c> for a host window state.
/// </remarks>
public enum DockHostLayoutKind
{
	/// <summary>The host holds a single container.</summary>
	SingleContainer,
	/// <summary>The host holds several containers, and no workspace.</summary>
	MultipleContainers,
	/// <summary>The host holds containers and a workspace.</summary>
	Mixed,
	/// <summary>The host is docked in its dock site.</summary>
	Docked,
	/// <summary>The host window is in its normal state.</summary>
	Normal,
	/// <summary>The host window is maximized.</summary>
	Maximized,
	/// <summary>The host window is minimized.</summary>
	Minimized,
	/// <summary>Left side.</summary>
	Left,
	/// <summary>Top side.</summary>
	Top,
	/// <summary>Right side.</summary>
	Right,
	/// <summary>Bottom side.</summary>
	Bottom,
	/// <summary>The host floats with no tab strip of its own.</summary>
	Floating,
	/// <summary>The host floats a document container.</summary>
	FloatingDocumentContainer,
	/// <summary>The host floats a tool window container.</summary>
	FloatingToolWindowContainer,
	/// <summary>A document window (host kind, or the reason of a close).</summary>
	DocumentWindow,
	/// <summary>A tool window shown as a document.</summary>
	ToolWindowDocumentWindow,
	/// <summary>A standard MDI window.</summary>
	MdiWindow,
	/// <summary>Close reason: a document window was closed.</summary>
	DocumentWindowClosed,
	/// <summary>Close reason: a tool window was closed.</summary>
	ToolWindowClosed,
}
