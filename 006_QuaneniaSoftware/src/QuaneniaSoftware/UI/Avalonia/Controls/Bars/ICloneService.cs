namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a service that clones controls.
/// </summary>
public interface ICloneService {
	/// <summary>Returns a clone of the specified object.</summary>
	object? CreateClone(object? original, CloneOptions? options);
}
