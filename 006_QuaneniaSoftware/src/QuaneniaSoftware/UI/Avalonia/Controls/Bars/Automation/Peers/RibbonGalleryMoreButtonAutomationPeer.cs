using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGalleryMoreButton"/>s.
/// </summary>
public class RibbonGalleryMoreButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGalleryMoreButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGalleryMoreButton"/>.</param>
	public RibbonGalleryMoreButtonAutomationPeer(RibbonGalleryMoreButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon gallery more button";
}
