using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonFooterControl"/>s.
/// </summary>
public class RibbonFooterControlAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonFooterControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonFooterControl"/>.</param>
	public RibbonFooterControlAutomationPeer(RibbonFooterControl owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Pane;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon footer";
}
