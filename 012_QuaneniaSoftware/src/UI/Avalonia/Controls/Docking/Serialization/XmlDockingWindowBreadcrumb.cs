/*
 * Keeps a breadcrumb's id and docked size as XML attributes and copies them to and from a
 * DockingWindowBreadcrumb after the base class has done its part. The size is stored as
 * "width,height" text through ContainerDockedSizeSerializable.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Xml.Serialization;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

/// <summary>
/// Stores a breadcrumb: the place a closed or moved window returns to.
/// </summary>
[XmlType("DockingWindowBreadcrumb")]
public class XmlDockingWindowBreadcrumb : XmlDockingObject
{
	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		// The type check comes before base.Deserialize, so a wrong object throws before any value
		// is copied.
		if (obj is not DockingWindowBreadcrumb breadcrumb)
			throw new ArgumentException("Object must be of type DockingWindowBreadcrumb.", nameof(obj));

		base.Deserialize(obj);
		// The id is copied unconditionally, so an empty id in the XML replaces the breadcrumb's
		// id, unlike in XmlDockingWindow.
		breadcrumb.UniqueId = this.UniqueId;
		breadcrumb.ContainerDockedSize = this.ContainerDockedSize;
	}

	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not DockingWindowBreadcrumb breadcrumb)
			throw new ArgumentException("Object must be of type DockingWindowBreadcrumb.", nameof(obj));

		base.Serialize(obj);
		this.UniqueId = breadcrumb.UniqueId;
		this.ContainerDockedSize = breadcrumb.ContainerDockedSize;
	}

	[XmlAttribute]
	public Guid UniqueId { get; set; }

	[XmlIgnore]
	public Size ContainerDockedSize { get; set; } = new Size(200, 200);

	[XmlAttribute("ContainerDockedSize")]
	public string ContainerDockedSizeSerializable
	{
		get => SizeToString(this.ContainerDockedSize);
		// Blank text gives 200 by 200, the same value the property starts with.
		set => this.ContainerDockedSize = StringToSize(value) ?? new Size(200, 200);
	}

	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var property in base.GetSerializerProperties())
			yield return property;

		// The id entry's condition is false for an empty Guid; the size entry has none.
		yield return new XmlSerializerProperty<XmlDockingWindowBreadcrumb, Guid>(x => x.UniqueId, x => x.UniqueId != Guid.Empty);
		yield return new XmlSerializerProperty<XmlDockingWindowBreadcrumb, string>(x => x.ContainerDockedSizeSerializable);
	}
}
