namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// An items control whose items that do not fit move to an overflow panel.
/// </summary>
public interface IOverflowingItemsControl {

	/// <summary>Gets whether items may overflow.</summary>
	bool CanOverflow { get; }

	/// <summary>Gets the panel that hosts the items that fit.</summary>
	Panel? ItemsHostPanel { get; }

	/// <summary>Gets the panel that hosts the overflowed items.</summary>
	Panel? OverflowPanel { get; }
}
