using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>Represents a gallery button control for expanding a gallery popup and scrolling to the next item.</summary>
/// <threadsafety static="true" instance="false" />
[SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
[ToolboxItem(false)]
public class RibbonGalleryMoreButton : BarPopupButtonBase {
  /// <summary>Initializes static members of the <see cref="RibbonGalleryMoreButton" /> class.</summary>
  static RibbonGalleryMoreButton() {
    ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryMoreButton>();
  }

  /// <summary>Gets the owner <see cref="RibbonGallery" />.</summary>
  /// <value>The owner <see cref="RibbonGallery" />.</value>
  internal RibbonGallery? Owner => TemplatedParent as RibbonGallery;

	/// <summary>
	/// The popup anchors to the gallery's expanded element when there is one, otherwise to the
	/// gallery itself.
	/// </summary>
	private Control? GetPopupPlacementTarget() => Owner?.ExpandedElement ?? Owner;

	/// <summary>When implemented in a derived class, returns class-specific <see cref="T:Avalonia.Automation.Peers.AutomationPeer" /> subclass to return in the call to <see cref="M:Avalonia.Controls.Primitives.TemplatedControl.OnCreateAutomationPeer" />.</summary>
	/// <returns>The class-specific <see cref="T:Avalonia.Automation.Peers.AutomationPeer" /> subclass to return in the call to <see cref="M:Avalonia.Controls.Primitives.TemplatedControl.OnCreateAutomationPeer" />.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new RibbonGalleryMoreButtonAutomationPeer(this);

	protected override void UpdatePopupPlacement() {
		var placementTarget = GetPopupPlacementTarget();
		if (placementTarget is not null) {
			var popup = Popup;
			if (popup is not null) {
				popup.HorizontalOffset = 0;
				popup.PlacementTarget = placementTarget;
				// The popup opens downward and to the right from the target's top-left corner, so
				// it covers the gallery rather than sitting below it.
				popup.Placement = PlacementMode.AnchorAndGravity;
				popup.PlacementAnchor = PopupAnchor.TopLeft;
				popup.PlacementGravity = PopupGravity.BottomRight;
				popup.VerticalOffset = 0;

				// Offsetting by the shadow chrome's margin makes the visible popup edge line up
				// with the target instead of sitting inside by the shadow width.
				if (popup.Child is Decorator decorator && decorator.Child is ShadowChrome shadowChrome) {
					var margin = shadowChrome.Margin;
					popup.HorizontalOffset = -margin.Left;
					popup.VerticalOffset = -margin.Top;
				}

				// The target's width is recorded as the minimum width for the gallery in the
				// popup, so the popup is never narrower than the gallery it opened from.
				if (placementTarget?.Bounds.Width is double parentWidth)
					ParentGalleryMinWidth = parentWidth;
			}
		}
	}
}
