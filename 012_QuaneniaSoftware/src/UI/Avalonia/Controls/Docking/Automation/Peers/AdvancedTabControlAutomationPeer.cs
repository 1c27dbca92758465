using global::Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Exposes an <see cref="AdvancedTabControl"/> to UI automation as a tab control.
/// </summary>
public class AdvancedTabControlAutomationPeer : SelectingItemsControlAutomationPeer
{
	/// <summary>Initializes a new instance of the <see cref="AdvancedTabControlAutomationPeer"/> class.</summary>
	public AdvancedTabControlAutomationPeer(AdvancedTabControl owner) : base(owner) { }

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Tab;

	/// <inheritdoc/>
	protected override string GetClassNameCore() => Owner.GetType().Name;
}
