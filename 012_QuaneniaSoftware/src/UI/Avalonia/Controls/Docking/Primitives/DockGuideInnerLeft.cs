namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a docking panel drag guide for docking at the left edge.
/// </summary>
[ToolboxItem(false)]
public class DockGuideInnerLeft : DockGuideBase {
	// Properties
	/// <summary>
	/// Gets whether the guide is an inner guide.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if this guide is an inner guide.
	/// </value>
	public override bool IsInner => true;

	/// <summary>
	/// Gets the guide direction.
	/// </summary>
	/// <value>
	/// Always <see cref="Dock.Left"/>.
	/// </value>
	public override Dock? Side => Dock.Left;
}
