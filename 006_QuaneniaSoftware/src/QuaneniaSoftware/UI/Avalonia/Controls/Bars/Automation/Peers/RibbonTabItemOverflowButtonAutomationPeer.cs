using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonTabItemOverflowButton"/> types to UI Automation.
/// </summary>
public class RibbonTabItemOverflowButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabItemOverflowButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonTabItemOverflowButtonAutomationPeer(RibbonTabItemOverflowButton owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "ribbon tab overflow button";
}
