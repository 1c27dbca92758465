using System.Collections.Generic;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGallery"/>s.
/// </summary>
public class RibbonGalleryAutomationPeer : BarGalleryBaseAutomationPeer,
	IExpandCollapseProvider
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGalleryAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGallery"/>.</param>
	public RibbonGalleryAutomationPeer(RibbonGallery owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <summary>
	/// Hides all nodes, controls, or content that are descendants of the control.
	/// </summary>
	void IExpandCollapseProvider.Collapse() {
		// A disabled gallery rejects collapse; when enabled, collapsing closes its popup.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		if (Owner is RibbonGallery gallery) {
			gallery.IsPopupOpen = false;
		}
	}

	/// <summary>
	/// Displays all child nodes, controls, or content of the control.
	/// </summary>
	void IExpandCollapseProvider.Expand() {
		// A disabled gallery rejects expand; when enabled, expanding opens its popup.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		if (Owner is RibbonGallery gallery) {
			gallery.IsPopupOpen = true;
		}
	}

	/// <summary>
	/// Gets a value that specifies the visibility of the child content.
	/// </summary>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
		=> Owner is RibbonGallery gallery && gallery.IsPopupOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;

	/// <summary>
	/// Gets if the control initiates a menu that is used to explore an area.
	/// </summary>
	bool IExpandCollapseProvider.ShowsMenu => true;

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore() {
		// The base children are kept first, and the collapsed and more buttons are appended after
		// them, in that order.
		var children = base.GetChildrenCore();

		if (Owner is RibbonGallery gallery) {
			// A new list is built so the base result is never modified; a null base result still
			// yields a list holding the extra buttons.
			var newChildren = new List<AutomationPeer>();
			if (children is not null) {
				newChildren.AddRange(children);
			}

			// The collapsed button is listed only while it is visible, so hidden chrome never
			// shows in the tree.
			if (gallery.CollapsedButton is not null && gallery.CollapsedButton.IsVisible) {
					var collapsedButton = gallery.CollapsedButton;
				AutomationPeer? peer = ControlAutomationPeer.CreatePeerForElement(collapsedButton);
				if (peer is not null) {
					newChildren.Add(peer);
				}
			}

			// The more button likewise appears only when present and visible.
			if (gallery.MoreButton is not null && gallery.MoreButton.IsVisible) {
					var moreButton = gallery.MoreButton;
				AutomationPeer? peer = ControlAutomationPeer.CreatePeerForElement(moreButton);
				if (peer is not null) {
					newChildren.Add(peer);
				}
			}

			// Any owner that is not a RibbonGallery falls through with the unmodified base
			// children.
			children = newChildren;
		}

		return children;
	}

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon gallery";
}
