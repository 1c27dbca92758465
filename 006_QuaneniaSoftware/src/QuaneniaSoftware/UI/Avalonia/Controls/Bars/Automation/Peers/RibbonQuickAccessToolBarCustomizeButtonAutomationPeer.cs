using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonQuickAccessToolBarCustomizeButton"/> types to UI Automation.
/// </summary>
public class RibbonQuickAccessToolBarCustomizeButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarCustomizeButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonQuickAccessToolBarCustomizeButtonAutomationPeer(RibbonQuickAccessToolBarCustomizeButton owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "customize button";
}
