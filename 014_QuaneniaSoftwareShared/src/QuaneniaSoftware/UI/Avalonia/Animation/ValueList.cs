using System.Collections;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

/// <summary>
/// A small read-only list of values.
/// </summary>
public class ValueList<T> : IReadOnlyList<T> {

	private readonly T[] items;

	/// <summary>Initializes a new instance of the <see cref="ValueList{T}"/> class with the items.</summary>
	public ValueList(T[] items) {
		this.items = items;
	}

	/// <inheritdoc/>
	public T this[int index] => this.items[index];

	/// <inheritdoc/>
	public int Count => this.items.Length;

	/// <inheritdoc/>
	public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)this.items).GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

/// <summary>
/// A read-only list of one value.
/// </summary>
public class SingleItemList<T> : ValueList<T> {

	/// <summary>Initializes a new instance of the <see cref="SingleItemList{T}"/> class with the item.</summary>
	public SingleItemList(T item) : base([item]) {
	}
}

/// <summary>
/// A read-only list of one value.
/// </summary>
public class Maybe<T> : ValueList<T> {

	/// <summary>Initializes a new instance of the <see cref="Maybe{T}"/> class with the item.</summary>
	public Maybe(T item) : base([item]) {
	}
}
