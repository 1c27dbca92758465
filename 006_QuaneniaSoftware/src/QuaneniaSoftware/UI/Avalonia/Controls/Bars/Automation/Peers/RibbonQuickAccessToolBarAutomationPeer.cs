/*
 * Reports the quick-access toolbar to UI Automation as a toolbar and trims its child peers. The
 * customize button peer is dropped when the inline customize button exists but is disabled, or
 * when the customize button is not visible. The overflow button peer is dropped when the inline
 * overflow button exists but is disabled.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonQuickAccessToolBar"/> types to UI Automation.
/// </summary>
public class RibbonQuickAccessToolBarAutomationPeer : ItemsControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonQuickAccessToolBarAutomationPeer(RibbonQuickAccessToolBar owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ToolBar;

	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		var result = base.GetChildrenCore()?.ToList();
		if (result is not null &&
			Owner is RibbonQuickAccessToolBar owner)
		{
			// Walks backwards, so a removal only shifts entries that have already been visited.
			for (var index = result.Count - 1; index >= 0; index--)
			{
				var peer = result[index];
				if (peer is RibbonQuickAccessToolBarCustomizeButtonAutomationPeer)
				{
					// A null InlineCustomizeButton alone does not remove the peer; only
					// IsCustomizeButtonVisible being false does in that case.
					if ((owner.InlineCustomizeButton is not null && !owner.InlineCustomizeButton.IsEnabled) ||
						!owner.IsCustomizeButtonVisible)
						result.Remove(peer);
				}
				if (peer is RibbonQuickAccessToolBarOverflowButtonAutomationPeer)
				{
					if (owner.InlineOverflowButton is not null &&
						!owner.InlineOverflowButton.IsEnabled)
						result.Remove(peer);
				}
			}
		}
		// Stays null when the base reports no children.
		return result;
	}

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "ribbon quick-access toolbar";
}
