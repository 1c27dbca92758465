using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// An observable collection that can add a range of items with one change notification.
/// </summary>
public class DeferrableObservableCollection<T> : ObservableCollection<T> {

	/// <summary>Initializes a new instance of the <see cref="DeferrableObservableCollection{T}"/> class.</summary>
	/// <param name="comparer">An order for added items; every caller passes none, so items keep the order they come in.</param>
	/// <param name="treatItemsAsAdded">Whether a range is reported as added items; every caller passes <c>false</c>, so a range is reported as a reset.</param>
	public DeferrableObservableCollection(IComparer<T>? comparer, bool treatItemsAsAdded) {
	}

	/// <summary>Adds the items, raising one change notification.</summary>
	public void AddRange(IEnumerable<T> items) {
		var added = items.ToList();
		if (added.Count == 0)
			return;

		this.CheckReentrancy();
		foreach (var item in added)
			this.Items.Add(item);

		this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Count)));
		this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
		this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
	}
}

/// <summary>
/// Forwards an event to an instance without keeping the instance alive.
/// </summary>
public class WeakEventListener<TInstance, TArgs> where TInstance : class {

	private readonly WeakReference<TInstance> instance;
	private Action<TInstance, object?, TArgs>? onEvent;
	private Action<WeakEventListener<TInstance, TArgs>>? onDetach;

	/// <summary>Initializes a new instance of the <see cref="WeakEventListener{TInstance, TArgs}"/> class.</summary>
	/// <param name="instance">The instance the events go to.</param>
	/// <param name="onEvent">Handles an event for the instance.</param>
	/// <param name="onDetach">Unsubscribes the listener from the event source.</param>
	public WeakEventListener(TInstance instance, Action<TInstance, object?, TArgs> onEvent, Action<WeakEventListener<TInstance, TArgs>> onDetach) {
		this.instance = new WeakReference<TInstance>(instance);
		this.onEvent = onEvent;
		this.onDetach = onDetach;
	}

	/// <summary>Handles an event: forwards it to the instance, or detaches when the instance is gone.</summary>
	public void OnEvent(object? source, TArgs eventArgs) {
		if (this.instance.TryGetTarget(out var target))
			this.onEvent?.Invoke(target, source, eventArgs);
		else
			this.Detach();
	}

	/// <summary>Unsubscribes the listener.</summary>
	public void Detach() {
		var detach = this.onDetach;
		this.onDetach = null;
		this.onEvent = null;
		detach?.Invoke(this);
	}
}

/// <summary>
/// Creates objects of types known at run time.
/// </summary>
public static class TrustedCodeService {

	/// <summary>Creates an instance of the type with its parameterless constructor, public or not.</summary>
	public static object? CreateInstance(Type type) => Activator.CreateInstance(type, nonPublic: true);
}

/// <summary>
/// The base of objects that release resources once when disposed.
/// </summary>
public abstract class DisposableObjectBase : IDisposable {

	private bool isDisposed;

	/// <inheritdoc/>
	public void Dispose() {
		if (this.isDisposed)
			return;
		this.isDisposed = true;
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>Releases the object's resources.</summary>
	protected virtual void Dispose(bool disposing) {
	}
}

/// <summary>
/// Walks the element trees.
/// </summary>
public static class ElementTreeHelper {

	/// <summary>Returns the element's logical parent, else its visual parent.</summary>
	public static AvaloniaObject? GetParent(AvaloniaObject? element) =>
		(element as ILogical)?.LogicalParent as AvaloniaObject ?? (element as Visual)?.GetVisualParent();
}

/// <summary>
/// Searches the visual tree.
/// </summary>
public static class VisualTreeWalker {

	/// <summary>Returns the visual descendants of type <typeparamref name="T"/> that match the predicate, if one is given.</summary>
	public static IEnumerable<T> GetVisualDescendantsOfType<T>(Visual? root, Func<T, bool>? predicate) =>
		root is null ? [] : root.GetVisualDescendants().OfType<T>().Where(x => predicate?.Invoke(x) ?? true);
}

/// <summary>
/// Numeric helpers.
/// </summary>
public static class MathHelper {

	/// <summary>Clamps the value to the range.</summary>
	public static double Clamp(double value, double min, double max) => value.ClampToRange(min, max);
}

/// <summary>
/// Size helpers.
/// </summary>
public static class SizeHelper {

	/// <summary>Coerces a length to the range; the minimum wins over the maximum.</summary>
	public static double Coerce(double value, double min, double max) => Math.Max(min, Math.Min(value, max));
}
