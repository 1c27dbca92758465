using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonQuickAccessToolBarOverflowButton"/> types to UI Automation.
/// </summary>
public class RibbonQuickAccessToolBarOverflowButtonAutomationPeer : BarButtonAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarOverflowButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonQuickAccessToolBarOverflowButtonAutomationPeer(RibbonQuickAccessToolBarOverflowButton owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "overflow button";
}
