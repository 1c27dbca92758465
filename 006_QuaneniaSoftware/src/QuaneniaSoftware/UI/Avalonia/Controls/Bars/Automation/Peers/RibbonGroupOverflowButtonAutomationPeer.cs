using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGroupOverflowButton"/>s.
/// </summary>
public class RibbonGroupOverflowButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupOverflowButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGroupOverflowButton"/>.</param>
	public RibbonGroupOverflowButtonAutomationPeer(RibbonGroupOverflowButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon group overflow button";
}
