using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
/// <summary>
/// Encapsulates the items displayed within a <see cref="CommandBarOverflowMenu"/>.
/// </summary>
public class OverflowMenuItemCollection : AvaloniaObject, IEnumerable<object>, System.Collections.IList, System.Collections.Specialized.INotifyCollectionChanged
{
    /// <summary>
    /// Identifies the <see cref="AboveMenuItems"/> property.
    /// </summary>
    public static readonly DirectProperty<OverflowMenuItemCollection, IEnumerable<object>?> AboveMenuItemsProperty =
        AvaloniaProperty.RegisterDirect<OverflowMenuItemCollection, IEnumerable<object>?>(
            nameof(AboveMenuItems),
            o => o.AboveMenuItems,
            (o, v) => o.AboveMenuItems = v);

    /// <summary>
    /// Identifies the <see cref="BelowMenuItems"/> property.
    /// </summary>
    public static readonly DirectProperty<OverflowMenuItemCollection, IEnumerable<object>?> BelowMenuItemsProperty =
        AvaloniaProperty.RegisterDirect<OverflowMenuItemCollection, IEnumerable<object>?>(
            nameof(BelowMenuItems),
            o => o.BelowMenuItems,
            (o, v) => o.BelowMenuItems = v);

    /// <summary>
    /// Identifies the <see cref="PrimaryMenuItem"/> property.
    /// </summary>
    public static readonly DirectProperty<OverflowMenuItemCollection, object?> PrimaryMenuItemProperty =
        AvaloniaProperty.RegisterDirect<OverflowMenuItemCollection, object?>(
            nameof(PrimaryMenuItem),
            o => o.PrimaryMenuItem,
            (o, v) => o.PrimaryMenuItem = v);

    /// <summary>
    /// The three sources are kept separately so each can be replaced on its own; the flattened list
    /// below is only a cache built from them.
    /// </summary>
    private IEnumerable<object>? aboveMenuItems;
    private IEnumerable<object>? belowMenuItems;
    private object? primaryMenuItem;
    /// <summary>
    /// Null means the cache is stale and will be rebuilt on the next read; any change to the three
    /// sources resets it.
    /// </summary>
    private List<object>? items;

    /// <inheritdoc />
    public event System.Collections.Specialized.NotifyCollectionChangedEventHandler? CollectionChanged;

    /// <summary>
    /// Gets or sets the items that appear above the primary menu item.
    /// </summary>
    /// <value>The items that appear above the primary menu item.</value>
    public IEnumerable<object>? AboveMenuItems
    {
        get => aboveMenuItems;
        set => SetAndRaise(AboveMenuItemsProperty, ref aboveMenuItems, value);
    }

    /// <summary>
    /// Gets or sets the items that appear below the primary menu item.
    /// </summary>
    /// <value>The items that appear below the primary menu item.</value>
    public IEnumerable<object>? BelowMenuItems
    {
        get => belowMenuItems;
        set => SetAndRaise(BelowMenuItemsProperty, ref belowMenuItems, value);
    }

    /// <inheritdoc />
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Matching on the property name routes all three direct properties to one handler, so a
        // renamed property must keep its nameof case here or changes stop resetting the cache.
        switch (change.Property.Name)
        {
            case nameof(AboveMenuItems):
            case nameof(BelowMenuItems):
            case nameof(PrimaryMenuItem):
                OnCollectionChanged();
                break;
        }
    }

    private void OnCollectionChanged()
    {
        // The cache must be dropped before the event is raised, because listeners handling Reset
        // re-read Count and the indexer right away.
        items = null;
        // Reset is raised rather than a finer action, since a source change can shift every index
        // after it.
        CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Determines whether the collection contains the specified item.
    /// </summary>
    /// <param name="value">The item to locate.</param>
    /// <returns><see langword="true"/> if the item is found; otherwise, <see langword="false"/>.</returns>
    public bool Contains(object? value)
    {
        // The null-forgiving operator only silences the compiler; List<T>.Contains accepts null
        // and returns false here because null entries are never added.
        return Items.Contains(value!);
    }

    /// <summary>
    /// Copies the items of the collection to an array, starting at the specified index.
    /// </summary>
    /// <param name="array">The destination array.</param>
    /// <param name="index">The index in the destination array at which copying begins.</param>
    public void CopyTo(Array array, int index)
    {
        ((System.Collections.IList)Items).CopyTo(array, index);
    }

    /// <summary>
    /// Gets the number of items contained within the collection.
    /// </summary>
    /// <value>The number of items contained within the collection.</value>
    public int Count => Items.Count;

    /// <summary>
    /// Determines the index of the specified item in the collection.
    /// </summary>
    /// <param name="value">The item to locate.</param>
    /// <returns>The index of the item if found; otherwise, <c>-1</c>.</returns>
    public int IndexOf(object? value)
    {
        return Items.IndexOf(value!);
    }

    /// <summary>
    /// Gets whether the collection has a fixed size.
    /// </summary>
    public bool IsFixedSize => false;

    /// <summary>
    /// Gets whether the collection is read-only.
    /// </summary>
    public bool IsReadOnly => true;

    /// <summary>
    /// Gets whether access to the collection is synchronized.
    /// </summary>
    public bool IsSynchronized => false;

    /// <summary>
    /// Gets or sets the primary menu item.
    /// </summary>
    /// <value>The primary menu item.</value>
    public object? PrimaryMenuItem
    {
        get => primaryMenuItem;
        set => SetAndRaise(PrimaryMenuItemProperty, ref primaryMenuItem, value);
    }

    /// <inheritdoc />
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
        GetEnumerator();

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>An enumerator for the collection.</returns>
    public IEnumerator<object> GetEnumerator() =>
        Items.GetEnumerator();

    /// <summary>
    /// Gets an object that can be used to synchronize access to the collection.
    /// </summary>
    /// <value>An object that can be used to synchronize access to the collection.</value>
    public object SyncRoot => this;

    /// <summary>
    /// Order is always above items, then the primary item, then below items. For example, above
    /// {A,B}, primary P and below {C} give A,B,P,C, so P sits at index 2.
    /// </summary>
    private IList<object> Items
    {
        get
        {
            // Enumerables are copied when the cache is built, so later changes inside an above or
            // below list stay hidden until one of the three properties is set again.
            if (items == null)
            {
                items = [];
                if (aboveMenuItems != null)
                    items!.AddRange(aboveMenuItems);
                // A null primary item is skipped, not stored, so the list never contains null.
                if (primaryMenuItem != null)
                    items!.Add(primaryMenuItem);
                if (belowMenuItems != null)
                    items!.AddRange(belowMenuItems);
            }
            return items!;
        }
    }

    /// <summary>
    /// Every IList mutator throws, which matches IsReadOnly; items are changed only through the
    /// three properties.
    /// </summary>
    int System.Collections.IList.Add(object? value)
    {
        throw new NotSupportedException();
    }

    void System.Collections.IList.Clear()
    {
        throw new NotSupportedException();
    }

    object? System.Collections.IList.this[int index]
    {
        get => this[index];
        set => throw new NotSupportedException();
    }

    void System.Collections.IList.Insert(int index, object? value)
    {
        throw new NotSupportedException();
    }

    void System.Collections.IList.Remove(object? value)
    {
        throw new NotSupportedException();
    }

    void System.Collections.IList.RemoveAt(int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the item at the specified index.
    /// </summary>
    /// <value>
    /// The item at the specified index.
    /// </value>
    public object this[int index] => Items[index];
}
