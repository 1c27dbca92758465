namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Represents an ordered collection of <see cref="ToolWindowContainer"/> instances.
/// </summary>
public class ToolWindowContainerCollection : DeferrableObservableCollection<ToolWindowContainer> {
	/// <summary>
	/// Replaces this collection's contents with those of items, then empties items, so the
	/// containers end up held by this collection alone. A null argument leaves both collections
	/// unchanged.
	/// </summary>
	internal void AddRange(ToolWindowContainerCollection items) {
		if (items == null) return;

		// Removes from the end so no remaining index shifts during the loop.
		for (var i = this.Count - 1; i >= 0; i--)
			this.RemoveAt(i);

		base.AddRange(items);

		for (var i = items.Count - 1; i >= 0; i--)
			items.RemoveAt(i);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ToolWindowContainerCollection"/> class.
	/// </summary>
	public ToolWindowContainerCollection()
		: base(comparer: null, treatItemsAsAdded: false) {
		}
}
