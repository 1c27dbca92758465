using System.Collections;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Data;

/// <summary>
/// A filtered, sorted, capped and grouped view of a collection.
/// </summary>
public interface ICollectionView : IEnumerable, INotifyCollectionChanged {

	/// <summary>Gets or sets the filter; an item is in the view when it returns <c>true</c>. <c>null</c> keeps every item.</summary>
	Predicate<object?>? Filter { get; set; }

	/// <summary>Gets whether a filter is set.</summary>
	bool HasFilter { get; }

	/// <summary>Gets whether the view groups its items.</summary>
	bool HasGroups { get; }

	/// <summary>Gets the groups of the view's items, in the order of their first items.</summary>
	IEnumerable Groups { get; }

	/// <summary>Returns the distinct group names of the items in the view, or of all source items when the filter is ignored.</summary>
	IEnumerable<string?> GetGroupNames(bool ignoreFilter);

	/// <summary>Recomputes the view.</summary>
	void Refresh();

	/// <summary>Returns the name of the group the item belongs to.</summary>
	string? ResolveGroupName(object? item);
}

/// <summary>
/// Sorts a view by a key of its items.
/// </summary>
public class SortDescription<T> {

	/// <summary>Initializes a new instance of the <see cref="SortDescription{T}"/> class.</summary>
	public SortDescription(Func<T, object> keySelector, ListSortDirection direction) {
		this.KeySelector = keySelector;
		this.Direction = direction;
	}

	/// <summary>Gets the key selector.</summary>
	public Func<T, object> KeySelector { get; }

	/// <summary>Gets the sort direction.</summary>
	public ListSortDirection Direction { get; }
}

/// <summary>
/// Groups a view by the group name of its items.
/// </summary>
public class GroupDescription<T> {

	/// <summary>Initializes a new instance of the <see cref="GroupDescription{T}"/> class.</summary>
	public GroupDescription(Func<T, string?> groupNameSelector) {
		this.GroupNameSelector = groupNameSelector;
	}

	/// <summary>Gets the function that names an item's group.</summary>
	public Func<T, string?> GroupNameSelector { get; }
}

/// <summary>
/// A group of a collection view.
/// </summary>
public class CollectionViewGroup {

	/// <summary>Initializes a new instance of the <see cref="CollectionViewGroup"/> class.</summary>
	public CollectionViewGroup(string? name, IReadOnlyList<object?> items) {
		this.Name = name;
		this.Items = items;
	}

	/// <summary>Gets the group's name.</summary>
	public string? Name { get; }

	/// <summary>Gets the group's items.</summary>
	public IReadOnlyList<object?> Items { get; }
}

/// <summary>
/// A view of a collection: filtered, sorted by <see cref="SortDescriptions"/>, capped at <see cref="MaxItemCount"/> and grouped by the first of
/// <see cref="GroupDescriptions"/>. It follows changes of the source, the descriptions and its settings.
/// </summary>
public class CollectionView<T> : ICollectionView {

	private readonly IEnumerable<T> source;
	private readonly ObservableCollection<CollectionViewGroup> groups = new();
	private List<T>? view;
	private Predicate<object?>? filter;
	private int? maxItemCount;

	/// <summary>Initializes a new instance of the <see cref="CollectionView{T}"/> class over the source.</summary>
	public CollectionView(IEnumerable<T> source) {
		this.source = source;
		if (source is INotifyCollectionChanged observable)
			observable.CollectionChanged += (_, _) => this.Refresh();
		this.SortDescriptions.CollectionChanged += (_, _) => this.Refresh();
		this.GroupDescriptions.CollectionChanged += (_, _) => this.Refresh();
	}

	/// <inheritdoc/>
	public event NotifyCollectionChangedEventHandler? CollectionChanged;

	/// <summary>Gets the sort descriptions, applied in order.</summary>
	public ObservableCollection<SortDescription<T>> SortDescriptions { get; } = new();

	/// <summary>Gets the group descriptions; the first one groups the view.</summary>
	public ObservableCollection<GroupDescription<T>> GroupDescriptions { get; } = new();

	/// <summary>Gets or sets the most items the view holds; <c>null</c> for no limit.</summary>
	public int? MaxItemCount {
		get => this.maxItemCount;
		set {
			this.maxItemCount = value;
			this.Refresh();
		}
	}

	/// <inheritdoc/>
	public Predicate<object?>? Filter {
		get => this.filter;
		set {
			this.filter = value;
			this.Refresh();
		}
	}

	/// <inheritdoc/>
	public bool HasFilter => this.filter is not null;

	/// <inheritdoc/>
	public bool HasGroups => this.GroupDescriptions.Count > 0;

	/// <inheritdoc/>
	public IEnumerable Groups {
		get {
			this.EnsureView();
			return this.groups;
		}
	}

	/// <inheritdoc/>
	public IEnumerable<string?> GetGroupNames(bool ignoreFilter) {
		this.EnsureView();
		return (ignoreFilter ? this.source : this.view!).Select(x => this.ResolveGroupName(x)).Distinct();
	}

	/// <inheritdoc/>
	public string? ResolveGroupName(object? item) =>
		this.GroupDescriptions.Count > 0 && item is T typed ? this.GroupDescriptions[0].GroupNameSelector(typed) : null;

	/// <inheritdoc/>
	public void Refresh() {
		this.view = null;
		this.EnsureView();
		this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
	}

	/// <inheritdoc/>
	public IEnumerator GetEnumerator() {
		this.EnsureView();
		return this.view!.ToList().GetEnumerator();
	}

	private void EnsureView() {
		if (this.view is not null)
			return;

		IEnumerable<T> items = this.source;
		if (this.filter is { } predicate)
			items = items.Where(x => predicate(x));
		IOrderedEnumerable<T>? ordered = null;
		foreach (var sort in this.SortDescriptions) {
			var descending = sort.Direction == ListSortDirection.Descending;
			ordered = ordered is null
				? (descending ? items.OrderByDescending(sort.KeySelector, Comparer<object>.Default) : items.OrderBy(sort.KeySelector, Comparer<object>.Default))
				: (descending ? ordered.ThenByDescending(sort.KeySelector, Comparer<object>.Default) : ordered.ThenBy(sort.KeySelector, Comparer<object>.Default));
		}
		items = ordered ?? items;
		if (this.maxItemCount is { } max)
			items = items.Take(Math.Max(0, max));
		this.view = items.ToList();

		this.groups.Clear();
		if (this.HasGroups) {
			foreach (var group in this.view.GroupBy(x => this.ResolveGroupName(x)))
				this.groups.Add(new CollectionViewGroup(group.Key, group.Cast<object?>().ToList()));
		}
	}
}
