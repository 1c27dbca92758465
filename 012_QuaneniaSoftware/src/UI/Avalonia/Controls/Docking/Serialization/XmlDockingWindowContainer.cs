/*
 * Keeps a window container's docked size, its selected window id and its ordered children (window
 * references and breadcrumbs) for XML. Serialize and Deserialize exchange only the docked size
 * with a DockingWindowContainerBase, after the base class has done its part. Neither method reads
 * or writes Children or SelectedWindowUniqueId.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

/// <summary>
/// Stores the layout data of a container of docking windows: its window references, breadcrumbs and selection.
/// </summary>
public abstract class XmlDockingWindowContainer : XmlDockingObject
{
	/// <summary>
	/// The list is readonly and exposed without a setter, so callers fill this one list in place.
	/// </summary>
	private readonly List<XmlDockingObject> children = new List<XmlDockingObject>();

	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not DockingWindowContainerBase container)
			throw new ArgumentException("Object must be of type DockingWindowContainerBase.", nameof(obj));

		base.Deserialize(obj);
		// The stored DockedSize maps onto the container's ContainerDockedSize, not onto a property
		// of the same name.
		container.ContainerDockedSize = this.DockedSize;
	}

	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not DockingWindowContainerBase container)
			throw new ArgumentException("Object must be of type DockingWindowContainerBase.", nameof(obj));

		base.Serialize(obj);
		this.DockedSize = container.ContainerDockedSize;
	}

	/// <summary>Gets the window references and breadcrumbs, in tab order.</summary>
	public List<XmlDockingObject> Children => this.children;

	[XmlAttribute]
	public Guid SelectedWindowUniqueId { get; set; }

	[XmlIgnore]
	public Size DockedSize { get; set; } = new Size(200, 200);

	[XmlAttribute("DockedSize")]
	public string DockedSizeSerializable
	{
		get => SizeToString(this.DockedSize);
		// Blank text falls back to 200 by 200, matching the initial value.
		set => this.DockedSize = StringToSize(value) ?? new Size(200, 200);
	}

	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var property in base.GetSerializerProperties())
			yield return property;

		// The children entry's condition is false for an empty list, and the selection entry's
		// condition is false for an empty Guid.
		yield return new XmlSerializerProperty<XmlDockingWindowContainer, List<XmlDockingObject>>(x => x.Children, x => x.Children.Count > 0);
		yield return new XmlSerializerProperty<XmlDockingWindowContainer, Guid>(x => x.SelectedWindowUniqueId, x => x.SelectedWindowUniqueId != Guid.Empty);
		yield return new XmlSerializerProperty<XmlDockingWindowContainer, string>(x => x.DockedSizeSerializable);
	}
}
