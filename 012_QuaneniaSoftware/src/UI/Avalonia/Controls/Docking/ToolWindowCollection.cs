namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Represents a collection of <see cref="ToolWindow"/> instances.
/// </summary>
public class ToolWindowCollection : DeferrableObservableCollection<ToolWindow> {
	/// <summary>
	/// Initializes a new instance of the <see cref="ToolWindowCollection"/> class.
	/// </summary>
	public ToolWindowCollection()
		: base(comparer: null, treatItemsAsAdded: false) {
		}
}
