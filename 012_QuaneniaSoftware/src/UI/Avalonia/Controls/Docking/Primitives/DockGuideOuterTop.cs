namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a docking panel drag guide for docking at the top edge.
/// </summary>
[ToolboxItem(false)]
public class DockGuideOuterTop : DockGuideBase {
    // Properties
    /// <summary>
    /// Gets whether the guide is an inner guide.
    /// </summary>
    /// <value>
    /// <see langword="false"/> since this guide is an outer guide.
    /// </value>
    public override bool IsInner => false;

    /// <summary>
    /// Gets the guide direction.
    /// </summary>
    /// <value>
    /// Always <see cref="Dock.Top"/>.
    /// </value>
    public override Dock? Side => Dock.Top;
}
