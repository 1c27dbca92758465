using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonOptionsButton"/>s.
/// </summary>
public class RibbonOptionsButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonOptionsButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonOptionsButton"/>.</param>
	public RibbonOptionsButtonAutomationPeer(RibbonOptionsButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon options button";
}
