using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonTabHeader"/> types to UI Automation.
/// </summary>
public class RibbonTabHeaderAutomationPeer : ControlAutomationPeer, ISelectionItemProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabHeaderAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonTabHeaderAutomationPeer(RibbonTabHeader owner) : base(owner)
	{
	}

	/// <summary>
	/// Gets a value indicating whether the item is selected.
	/// </summary>
	public bool IsSelected => 
		(Owner as RibbonTabHeader)?.IsSelected ?? false;

	/// <summary>
	/// The selection container is the peer of the header's logical parent; a header with no parent
	/// reports none.
	/// </summary>
	ISelectionProvider? ISelectionItemProvider.SelectionContainer =>
		Owner?.Parent is Control parent
			? GetOrCreate(parent).GetProvider<ISelectionProvider>()
			: null;

	void ISelectionItemProvider.AddToSelection()
	{
		((ISelectionItemProvider)this).Select();
	}

	/// <summary>
	/// Selection is required in the tab strip, so deselecting the selected tab is refused;
	/// deselecting an unselected tab does nothing.
	/// </summary>
	void ISelectionItemProvider.RemoveFromSelection()
	{
		if (IsSelected)
			throw new InvalidOperationException();
	}

	void ISelectionItemProvider.Select()
	{
		// Throws when the header is disabled, before any state changes.
		EnsureEnabled();
		if (Owner is RibbonTabHeader ribbonTabHeader)
			ribbonTabHeader.IsSelected = true;
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.TabItem;

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore() =>
		this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <summary>
	/// Adds the selected tab's content peers under its header, so the ribbon content is reachable
	/// from the selected tab in the automation tree.
	/// </summary>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		var result = base.GetChildrenCore()?.ToList();
		if (Owner is RibbonTabHeader tabHeader &&
			tabHeader.DataContext is RibbonTabItem ribbonTabItem &&
			ribbonTabItem.IsSelected &&
			// If the RibbonTabItem doesn't exist in the original list item's automation peer's grandparent, we should manually create the selected RibbonTabItem's automation peer, so we can get its children.
			CreatePeerForElement(ribbonTabItem) is RibbonTabItemAutomationPeer ribbonTabItemAutomationPeer &&
			ribbonTabItemAutomationPeer.GetChildren()?.ToList() is List<AutomationPeer> children)
		{
			// Base children may be null, in which case the content children become the whole list.
			if (result is null)
				result = children;
			else
				result.AddRange(children);
		}
		return result;
	}

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "ribbon tab";

	/// <inheritdoc/>
	protected override string? GetNameCore() =>
		this.ResolveName(base.GetNameCore);
}
