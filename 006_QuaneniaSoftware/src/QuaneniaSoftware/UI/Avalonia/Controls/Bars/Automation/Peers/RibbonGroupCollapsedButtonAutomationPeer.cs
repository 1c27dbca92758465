using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGroupCollapsedButton"/>s.
/// </summary>
public class RibbonGroupCollapsedButtonAutomationPeer : BarButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupCollapsedButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGroupCollapsedButton"/>.</param>
	public RibbonGroupCollapsedButtonAutomationPeer(RibbonGroupCollapsedButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	internal void ResetChildrenCache() => RaiseChildrenChangedEvent();

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> Owner is RibbonGroupCollapsedButton button && button.IsPopupOpen && button.Flyout is { } popupContent
			? GetChildren(popupContent).ToList()
			: null;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon group collapsed button";

	/// <summary>
	/// This is a depth-first walk over the popup's visual tree that yields the first control under
	/// each branch that has a peer, without descending into it.
	/// </summary>
	private static IEnumerable<AutomationPeer> GetChildren(AvaloniaObject baseObject) {
		if (baseObject is Visual visualBase) {
			var stackVisual = new Stack<Visual>();
			stackVisual.Push(visualBase);
			do {
				var visual = stackVisual.Pop();
				// Control groups are walked through and never yielded, so their controls surface
				// as direct children, as in the ribbon group peer.
				if (visual is Control visualControl
					&& visualControl is not RibbonControlGroup && visualControl is not RibbonMultiRowControlGroup) {
					if (ControlAutomationPeer.CreatePeerForElement(visualControl) is { } peer) {
						yield return peer;
						// A control that yields a peer ends its branch, so the peer tree holds no
						// duplicates from nested visuals.
						continue;
					}
				}

				// Children are pushed in reverse, so they are popped in visual order.
				foreach (var child in visual.GetVisualChildren().Reverse()) {
					if (child is not null) {
						stackVisual.Push(child);
					}
				}
			}
			while (stackVisual.Count > 0);
		}
	}
}
