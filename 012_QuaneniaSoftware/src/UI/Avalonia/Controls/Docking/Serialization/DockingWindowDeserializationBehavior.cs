/*
 * Deserialization choice for docking windows: Discard, the default 0, then AutoCreate or LazyLoad.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

public enum DockingWindowDeserializationBehavior
{
	Discard,
	AutoCreate,
	LazyLoad
}
