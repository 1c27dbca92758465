/*
 * Extends the docking-window record with a tool window's state and auto-hide size. Each method
 * first checks for a ToolWindow, then calls the XmlDockingWindow step, which copies the shared
 * window data, and then handles the extra values.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

/// <summary>
/// Stores the layout data of a <see cref="ToolWindow"/>.
/// </summary>
[XmlType("ToolWindow")]
public class XmlToolWindow : XmlDockingWindow
{
	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not ToolWindow toolWindow)
			throw new ArgumentException("Object must be of type ToolWindow.", nameof(obj));

		base.Deserialize(obj);
		// Runs after base.Deserialize, which has already copied the shared window data.
		toolWindow.ContainerAutoHideSize = this.ContainerAutoHideSize;
	}

	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not ToolWindow toolWindow)
			throw new ArgumentException("Object must be of type ToolWindow.", nameof(obj));

		base.Serialize(obj);
		this.State = toolWindow.StateCore;
		this.ContainerAutoHideSize = toolWindow.ContainerAutoHideSize;
	}

	[XmlAttribute]
	public DockingWindowState State { get; set; }

	/// <summary>
	/// Unlike the docked size, this starts at the default Size, with zero width and height.
	/// </summary>
	[XmlIgnore]
	public Size ContainerAutoHideSize { get; set; }

	[XmlAttribute("ContainerAutoHideSize")]
	public string ContainerAutoHideSizeSerializable
	{
		get => SizeToString(this.ContainerAutoHideSize);
		// Blank text also gives the zero size, which makes the condition on this property's
		// serializer entry false.
		set => this.ContainerAutoHideSize = StringToSize(value) ?? default;
	}

	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var property in base.GetSerializerProperties())
			yield return property;

		yield return new XmlSerializerProperty<XmlToolWindow, DockingWindowState>(x => x.State);
		yield return new XmlSerializerProperty<XmlToolWindow, string>(x => x.ContainerAutoHideSizeSerializable, x => x.ContainerAutoHideSize != default);
	}
}
