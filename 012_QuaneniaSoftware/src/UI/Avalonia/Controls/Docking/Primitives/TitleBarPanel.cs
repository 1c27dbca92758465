namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Lays out the parts of a container's title bar in a row.
/// </summary>
public class TitleBarPanel : StackPanel
{
	/// <summary>Initializes a new instance of the <see cref="TitleBarPanel"/> class.</summary>
	public TitleBarPanel() => Orientation = Orientation.Horizontal;

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.TitleBarPanelAutomationPeer(this);
}
