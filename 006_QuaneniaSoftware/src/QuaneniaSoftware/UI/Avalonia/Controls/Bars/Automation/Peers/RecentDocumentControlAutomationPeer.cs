/*
 * Presents the recent-documents items control to UI automation as a list, with the owner's runtime
 * type name as its class name; internal callers use ResetChildrenCache to signal that the item
 * peers have changed.
 */
using System.Collections.Generic;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RecentDocumentControl"/>s.
/// </summary>
public class RecentDocumentControlAutomationPeer : ItemsControlAutomationPeer
{
	public RecentDocumentControlAutomationPeer(RecentDocumentControl owner)
		: base(owner) {
	}

	/// <summary>
	/// Raises the children-changed event so that automation clients re-read the item peers.
	/// </summary>
	internal void ResetChildrenCache() => RaiseChildrenChangedEvent();

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.List;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "recent documents";
}
