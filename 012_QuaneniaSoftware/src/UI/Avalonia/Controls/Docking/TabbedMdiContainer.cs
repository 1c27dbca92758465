using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// A tabbed container of documents inside a <see cref="TabbedMdiHost"/>.
/// </summary>
public class TabbedMdiContainer : DockingWindowContainerBase, IMdiHostContainer
{
	/// <summary>Initializes a new instance of the <see cref="TabbedMdiContainer"/> class.</summary>
	public TabbedMdiContainer() => State = DockingWindowState.Document;

	/// <summary>Gets the MDI host that holds the container.</summary>
	internal TabbedMdiHost? MdiHost => this.FindAncestorOfType<TabbedMdiHost>();

	bool IMdiHostContainer.IsWrapper => false;
	MdiHostBase IMdiHostContainer.MdiHost => MdiHost!;
}
