using Avalonia.Automation.Peers;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonApplicationButton"/>s.
/// </summary>
public class RibbonApplicationButtonAutomationPeer : BarButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonApplicationButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonApplicationButton"/>.</param>
	public RibbonApplicationButtonAutomationPeer(RibbonApplicationButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon application button";
}
