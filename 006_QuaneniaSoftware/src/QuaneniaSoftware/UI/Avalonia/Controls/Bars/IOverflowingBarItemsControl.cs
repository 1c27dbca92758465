namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a bar items control whose items can overflow.
/// </summary>
public interface IOverflowingBarItemsControl : IOverflowingItemsControl, IOrientedElement {
	/// <summary>Gets whether items overflowed.</summary>
	bool IsOverflowed { get; }

	/// <summary>Gets the spacing between items.</summary>
	double ItemSpacing { get; }
}
