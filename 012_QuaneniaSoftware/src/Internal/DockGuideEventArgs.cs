/*
 * Routed event data carrying a cancel flag that anyone can read but only this assembly can set.
 */
namespace QuaneniaSoftware.Internal;

internal class DockGuideEventArgs : RoutedEventArgs {
	// Fields
	private bool isCanceled;

	// Methods
	public DockGuideEventArgs() { }

	// Properties
	public bool IsCanceled() => isCanceled;
	internal void SetIsCanceled(bool b) => isCanceled = b;
}
