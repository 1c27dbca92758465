using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarSplitMenuItem"/>s.
/// </summary>
public class BarSplitMenuItemAutomationPeer : MenuItemAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSplitMenuItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarSplitMenuItem"/>.</param>
	public BarSplitMenuItemAutomationPeer(BarSplitMenuItem owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "bar split menu item";
}
