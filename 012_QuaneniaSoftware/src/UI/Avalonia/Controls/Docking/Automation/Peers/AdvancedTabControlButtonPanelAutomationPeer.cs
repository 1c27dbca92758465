using global::Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Exposes the button panel of an <see cref="AdvancedTabControl"/> to UI automation as a tool bar.
/// </summary>
public class AdvancedTabControlButtonPanelAutomationPeer : ControlAutomationPeer
{
	/// <summary>Initializes a new instance of the <see cref="AdvancedTabControlButtonPanelAutomationPeer"/> class.</summary>
	public AdvancedTabControlButtonPanelAutomationPeer(Control owner) : base(owner) { }

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ToolBar;

	/// <inheritdoc/>
	protected override string GetClassNameCore() => Owner.GetType().Name;
}
