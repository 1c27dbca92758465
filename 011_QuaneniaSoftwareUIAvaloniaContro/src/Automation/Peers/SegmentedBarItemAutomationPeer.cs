using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for the <see cref="SegmentedBarItem"/> control.
/// </summary>
public class SegmentedBarItemAutomationPeer : ContentControlAutomationPeer, ISelectionItemProvider {
	#region Constructors/Destructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SegmentedBarItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning control.</param>
	public SegmentedBarItemAutomationPeer(SegmentedBarItem owner) : base(owner) {
	}
	#endregion

	#region Public Properties

	/// <inheritdoc />
	public bool IsSelected => Owner.GetValue(SegmentedBarItem.IsSelectedProperty);

	#endregion

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ListItem;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "segmented bar item";

	/// <inheritdoc />
	protected override bool IsContentElementCore() => true;

	/// <inheritdoc />
	protected override bool IsControlElementCore() => true;

	/// <summary>
	/// Only one segment can be selected, so adding is accepted when already selected and refused
	/// otherwise.
	/// </summary>
	void ISelectionItemProvider.AddToSelection() {
		if (!IsSelected)
			throw new InvalidOperationException();
	}

	ISelectionProvider? ISelectionItemProvider.SelectionContainer {
		// The parent segmented bar
		get {
			// The selection container is the peer of the logical parent; with no parent control it
			// is null.
			if (Owner.Parent is Control parent)
				return GetOrCreate(parent).GetProvider<ISelectionProvider>();
			else
				return null;
		}
	}

	/// <summary>
	/// A selected segment cannot be removed from selection, since that would leave nothing
	/// selected.
	/// </summary>
	void ISelectionItemProvider.RemoveFromSelection() {
		if (IsSelected)
			throw new InvalidOperationException();
	}

	void ISelectionItemProvider.Select() {
		EnsureEnabled();
		if (Owner.Parent is SelectingItemsControl selectingParent) {
			// Find the selection parent, find the index for this item, and update it
			int index = selectingParent.IndexFromContainer(Owner);
			if (index != -1)
				selectingParent.SelectedIndex = index;
		}
	}

}
