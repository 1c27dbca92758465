using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGalleryCollapsedButton"/>s.
/// </summary>
public class RibbonGalleryCollapsedButtonAutomationPeer : BarPopupButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGalleryCollapsedButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGalleryCollapsedButton"/>.</param>
	public RibbonGalleryCollapsedButtonAutomationPeer(RibbonGalleryCollapsedButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon gallery collapsed button";
}
