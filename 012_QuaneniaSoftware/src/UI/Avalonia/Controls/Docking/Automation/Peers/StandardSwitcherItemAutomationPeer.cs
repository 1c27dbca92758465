using System;
using System.Collections.Generic;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="StandardSwitcherItem"/>, implementing
/// <see cref="IInvokeProvider"/> and <see cref="ISelectionItemProvider"/> for the MDI switcher item.
/// </summary>
public class StandardSwitcherItemAutomationPeer : ControlAutomationPeer, IInvokeProvider, ISelectionItemProvider
{
	/// <summary>
	/// Typed owner used for selection, title, file name and activation lookups.
	/// </summary>
	private readonly StandardSwitcherItem _owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="StandardSwitcherItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="StandardSwitcherItem"/> that owns this peer.</param>
	public StandardSwitcherItemAutomationPeer(StandardSwitcherItem owner)
		: base(owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// Selects this item within its parent selection container.
	/// </summary>
	void ISelectionItemProvider.Select()
	{
		// Throws if the element is disabled, before any selection change is attempted.
		EnsureEnabled();
		if (Owner.Parent is SelectingItemsControl selectingControl)
		{
			// IndexFromContainer returns -1 when this item is not one of the control's containers;
			// selection is left unchanged then.
			int itemIndex = selectingControl.IndexFromContainer(Owner);
			if (itemIndex != -1)
				selectingControl.SelectedIndex = itemIndex;
		}
		// In a switcher the item sits in its panel, so the switcher marks it as a press would.
		else
			Owner.FindAncestorOfType<StandardSwitcher>()?.SetMarkedForWindowActivation(Owner);
	}

	/// <summary>
	/// Gets the UI Automation selection container, or <see langword="null"/> if the parent is
	/// not a control.
	/// </summary>
	ISelectionProvider? ISelectionItemProvider.SelectionContainer
	{
		get
		{
			// The parent's peer is created on demand; a non-control parent, or none, gives no
			// container.
			if (Owner.Parent is Control parentControl)
				return GetOrCreate(parentControl).GetProvider<ISelectionProvider>();
			return null;
		}
	}

	/// <summary>
	/// Adds this item to the container selection. Throws if the item is not already selected.
	/// </summary>
	void ISelectionItemProvider.AddToSelection()
	{
		// Single selection only: adding succeeds only when the item is already selected, otherwise
		// it throws.
		if (!IsSelected)
			throw new InvalidOperationException();
	}

	/// <summary>
	/// Removes this item from the container selection. Throws if the item is selected.
	/// </summary>
	void ISelectionItemProvider.RemoveFromSelection()
	{
		// Removing is refused while selected, because the container requires one selection.
		if (IsSelected)
			throw new InvalidOperationException();
	}

	/// <summary>
	/// Gets the <see cref="StandardSwitcherItem"/> that owns this peer.
	/// </summary>
	internal new StandardSwitcherItem Owner => _owner;

	/// <summary>
	/// Gets the child peers.
	/// </summary>
	/// <returns>Always <see langword="null"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> null;

	/// <summary>
	/// Gets the UI Automation control type. Uses <see cref="AutomationControlType.ListItem"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationControlType"/> value.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.ListItem;

	/// <summary>
	/// Gets the class name of the element type.
	/// </summary>
	/// <returns>The class name.</returns>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <summary>
	/// Gets the accessible help text, which is the document window file name when available
	/// and different from its title.
	/// </summary>
	/// <returns>The help text string.</returns>
	protected override string? GetHelpTextCore()
	{
		var switcherItem = Owner;
		if (switcherItem is not null)
		{
			if (switcherItem.DockingWindow is DocumentWindow documentWindow) // the item's window is its DockingWindow (it was read as Item)
			{
				string? fileName = documentWindow.FileName;
				// The file name becomes help text only when it is non-empty and differs from the
				// title, so the same text is not announced twice.
				if (fileName is not null && fileName.Length > 0 && documentWindow.Title != fileName)
					return documentWindow.FileName;
			}
		}
		return base.GetHelpTextCore();
	}

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "standard switcher item";

	/// <summary>
	/// Gets the accessible name, using the associated item's title when available.
	/// </summary>
	/// <returns>The name string.</returns>
	protected override string? GetNameCore()
	{
		// A null or empty title falls back to the base name.
		if (Owner.DockingWindow?.Title is { Length: > 0 } title)
			return title;
		return base.GetNameCore();
	}

	/// <summary>
	/// Invokes the MDI switcher item by activating its associated <see cref="DockingWindow"/>.
	/// </summary>
	public void Invoke()
	{
		// The argument is passed through to Activate; with no associated item, Invoke does
		// nothing.
		Owner.DockingWindow?.Activate(true);
	}

	/// <summary>
	/// Gets whether this item is selected.
	/// </summary>
	public bool IsSelected => Owner.IsSelected;
}
