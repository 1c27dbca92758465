namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents the control that hosts the footer content of a <see cref="Ribbon"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonFooterControl : ContentControl {

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonFooterControlAutomationPeer(this);
	}
}
