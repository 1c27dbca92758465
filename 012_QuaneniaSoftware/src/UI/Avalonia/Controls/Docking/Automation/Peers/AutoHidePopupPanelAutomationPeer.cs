using global::Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Exposes the auto-hide popup of a <see cref="DockHost"/> to UI automation as a pane.
/// </summary>
public class AutoHidePopupPanelAutomationPeer : ControlAutomationPeer
{
	/// <summary>Initializes a new instance of the <see cref="AutoHidePopupPanelAutomationPeer"/> class.</summary>
	public AutoHidePopupPanelAutomationPeer(Control owner) : base(owner) { }

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Pane;

	/// <inheritdoc/>
	protected override string GetClassNameCore() => "AutoHidePopupPanel";
}
