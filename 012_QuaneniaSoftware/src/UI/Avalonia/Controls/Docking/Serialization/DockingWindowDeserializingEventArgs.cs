namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

/// <summary>
/// Provides data for the deserialization of a docking window.
/// </summary>
public class DockingWindowDeserializingEventArgs : EventArgs
{
	/// <summary>Initializes a new instance of the <see cref="DockingWindowDeserializingEventArgs"/> class.</summary>
	public DockingWindowDeserializingEventArgs(DockingWindow? window, XmlDockingWindow node)
	{
		Window = window;
		Node = node;
	}

	/// <summary>Gets the XML node being read.</summary>
	public XmlDockingWindow Node { get; }

	/// <summary>Gets or sets the window the node applies to; a handler may supply or replace it.</summary>
	public DockingWindow? Window { get; set; }
}
