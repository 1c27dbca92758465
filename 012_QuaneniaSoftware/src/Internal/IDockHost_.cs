namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Shared;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Interface defining the capabilities for a <see cref="DockHost" />.
/// </summary>
/// <exclude/>
internal interface IDockHost_ {
	/// <summary>
	/// See interface documentation.
	/// </summary>
	DockHost DockHost { get; }

	/// <summary>
	/// Forces all invalid visuals to revalidate if necessary.
	/// </summary>
	void EnsureVisualsAreValid();

	/// <summary>
	/// Updates the window as a results of adding or removing window decorator adorners.
	/// </summary>
	/// <param name="containsWindowDecoratorAdorners">A flag indicating whether a window decorator adorner is already present.</param>
	/// <param name="hasWindowDecoratorAdorner">A flag indicating if a window decorator adorner is about to be present.</param>
	/// <param name="tryForceAdornerCreation">A flag indicating if the system will attempt to force the adorner to be created.</param>
	void UpdateWindowAsResultOfWindowDecoratorAdornersAddedOrRemoved(bool containsWindowDecoratorAdorners, bool hasWindowDecoratorAdorner, bool tryForceAdornerCreation);
}
