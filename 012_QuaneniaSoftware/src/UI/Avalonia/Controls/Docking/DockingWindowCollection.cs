namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Represents an ordered collection of <see cref="DockingWindow"/> instances.
/// </summary>
public class DockingWindowCollection : DeferrableObservableCollection<DockingWindow> {
	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowCollection"/> class.
	/// </summary>
	public DockingWindowCollection()
		: base(comparer: null, treatItemsAsAdded: false) {
		}
}
