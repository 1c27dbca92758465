using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// The base of the items host panels of <see cref="IOverflowingItemsControl"/>s: it realizes a container for every item and lets
/// the derived panel move containers between itself and the control's overflow panel while it measures.
/// </summary>
public abstract class OverflowingItemsControlPanelBase : VirtualizingPanel {

	/// <summary>Identifies the number of items of an items control that overflowed.</summary>
	public static readonly AttachedProperty<int> OverflowedItemCountProperty =
		AvaloniaProperty.RegisterAttached<OverflowingItemsControlPanelBase, ItemsControl, int>("OverflowedItemCount");

	private readonly List<Control?> containers = new();

	/// <summary>Sets the number of the items control's items that overflowed.</summary>
	public static void SetOverflowedItemCount(ItemsControl itemsControl, int value) => itemsControl.SetValue(OverflowedItemCountProperty, value);

	/// <summary>Gets the overflow panel of the items control.</summary>
	private Panel? OverflowPanel => (this.ItemsControl as IOverflowingItemsControl)?.OverflowPanel;

	/// <summary>Moves the container to the overflow panel, at the index.</summary>
	protected void MoveChildToOverflowPanel(int index, Control child) {
		if (this.OverflowPanel is not { } overflowPanel)
			return;
		if (child.GetVisualParent() == this)
			this.RemoveInternalChild(child);
		var children = overflowPanel.Children;
		var currentIndex = children.IndexOf(child);
		if (currentIndex == index)
			return;
		if (currentIndex >= 0)
			children.RemoveAt(currentIndex);
		children.Insert(Math.Min(index, children.Count), child);
	}

	/// <summary>Moves the container back to this panel, at the index.</summary>
	protected void MoveChildToThisPanel(int index, Control child) {
		var currentIndex = this.Children.IndexOf(child);
		if (currentIndex == index)
			return;
		if (currentIndex >= 0)
			this.RemoveInternalChild(child);
		else
			this.OverflowPanel?.Children.Remove(child);
		this.InsertInternalChild(Math.Min(index, this.Children.Count), child);
	}

	/// <summary>Creates the containers of all items that have none yet.</summary>
	protected void RealizeAllContainers() {
		var items = this.Items;
		var generator = this.ItemContainerGenerator;
		if (generator is null)
			return;
		while (this.containers.Count < items.Count)
			this.containers.Add(null);
		for (var index = 0; index < items.Count; index++) {
			if (this.containers[index] is not null)
				continue;
			var item = items[index];
			var container = generator.NeedsContainer(item, index, out var recycleKey)
				? generator.CreateContainer(item, index, recycleKey)
				: (Control)item!;
			this.containers[index] = container;
			generator.PrepareItemContainer(container, item, index);
			this.InsertInternalChild(Math.Min(index, this.Children.Count), container);
			generator.ItemContainerPrepared(container, item, index);
		}
	}

	/// <summary>Returns the realized containers in item order, wherever they are hosted.</summary>
	protected override IEnumerable<Control>? GetRealizedContainers() => this.containers.OfType<Control>();

	/// <inheritdoc/>
	protected override Control? ContainerFromIndex(int index) => index >= 0 && index < this.containers.Count ? this.containers[index] : null;

	/// <inheritdoc/>
	protected override int IndexFromContainer(Control container) => this.containers.IndexOf(container);

	/// <inheritdoc/>
	protected override Control? ScrollIntoView(int index) {
		var container = this.ContainerFromIndex(index);
		container?.BringIntoView();
		return container;
	}

	/// <summary>Drops every container when the items change; the next measure realizes them again.</summary>
	protected override void OnItemsChanged(IReadOnlyList<object?> items, NotifyCollectionChangedEventArgs e) {
		base.OnItemsChanged(items, e);
		var generator = this.ItemContainerGenerator;
		foreach (var container in this.containers.OfType<Control>()) {
			if (container.GetVisualParent() == this)
				this.RemoveInternalChild(container);
			else
				this.OverflowPanel?.Children.Remove(container);
			generator?.ClearItemContainer(container);
		}
		this.containers.Clear();
		this.InvalidateMeasure();
	}
}
