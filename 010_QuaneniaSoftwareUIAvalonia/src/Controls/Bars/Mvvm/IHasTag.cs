namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

/// <summary>
/// Provides an arbitrary value associated with an object.
/// </summary>
public interface IHasTag {

	/// <summary>
	/// Gets or sets an arbitrary value to associate with this object.
	/// </summary>
	object Tag { get; set; }
}
