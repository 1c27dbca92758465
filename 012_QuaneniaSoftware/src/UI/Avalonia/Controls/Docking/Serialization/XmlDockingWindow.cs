/*
 * Holds the saved layout of one docking window as XML attributes and copies it to and from a live
 * DockingWindow. Serialize fills the properties from a window, including its assembly-qualified
 * type name. Deserialize writes them back onto an existing window, and GetNewWindow builds a
 * window from the stored type and name when none exists. The docked size is stored as text through
 * ContainerDockedSizeSerializable.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

/// <summary>
/// Stores the layout data of a <see cref="DockingWindow"/>.
/// </summary>
public abstract class XmlDockingWindow : XmlDockingObject
{
	/// <summary>
	/// Starts at 200 by 200, the same size the text setter falls back to when the input is blank.
	/// </summary>
	private Size containerDockedSize = new Size(200, 200);

	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not DockingWindow window)
			throw new ArgumentException("Object must be of type DockingWindow.", nameof(obj));

		base.Deserialize(obj);
		// An empty id in the XML leaves the window's own id unchanged, and a null Title below
		// works the same way.
		if (this.UniqueId != Guid.Empty)
			window.UniqueId = this.UniqueId;
		window.SerializationId = this.SerializationId;
		window.ContainerDockedSize = this.ContainerDockedSize;
		if (this.Title is not null)
			window.Title = this.Title;
	}

	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not DockingWindow window)
			throw new ArgumentException("Object must be of type DockingWindow.", nameof(obj));

		base.Serialize(obj);
		this.UniqueId = window.UniqueId;
		this.Name = window.Name;
		this.SerializationId = window.SerializationId;
		this.ContainerDockedSize = window.ContainerDockedSize;
		this.Title = window.Title;
		this.IsOpen = window.IsOpen;
		// The name is assembly-qualified so that GetNewWindow can resolve the type again with
		// Type.GetType.
		this.WindowType = window.GetType().AssemblyQualifiedName;
	}

	/// <summary>Creates a new window of the stored <see cref="WindowType"/>, or <c>null</c> when the type cannot be created.</summary>
	internal DockingWindow? GetNewWindow()
	{
		// The false argument makes an unknown type name return null instead of throwing.
		var type = string.IsNullOrEmpty(this.WindowType) ? null : Type.GetType(this.WindowType, false);
		// Only a DockingWindow type with a public parameterless constructor can be created; any
		// other type returns null instead of failing.
		if (type is null || !typeof(DockingWindow).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) is null)
			return null;

		var window = (DockingWindow)Activator.CreateInstance(type)!;
		window.Name = this.Name;
		return window;
	}

	[XmlAttribute]
	public Guid UniqueId { get; set; }

	[XmlAttribute]
	public string? Name { get; set; }

	[XmlAttribute]
	public string? SerializationId { get; set; }

	[XmlAttribute]
	public string? Title { get; set; }

	[XmlAttribute]
	public bool IsOpen { get; set; }

	[XmlAttribute]
	public string? WindowType { get; set; }

	[XmlIgnore]
	public Size ContainerDockedSize
	{
		get => this.containerDockedSize;
		set => this.containerDockedSize = value;
	}

	[XmlAttribute("ContainerDockedSize")]
	public string ContainerDockedSizeSerializable
	{
		get => SizeToString(this.ContainerDockedSize);
		// Blank text falls back to 200 by 200; for example, SizeToString writes a width of 300 and
		// a height of 150.5 as "300,150.5".
		set => this.ContainerDockedSize = StringToSize(value) ?? new Size(200, 200);
	}

	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var property in base.GetSerializerProperties())
			yield return property;

		// The second lambda is a condition, here false for an empty id; the IsOpen and size
		// entries have none.
		yield return new XmlSerializerProperty<XmlDockingWindow, Guid>(x => x.UniqueId, x => x.UniqueId != Guid.Empty);
		yield return new XmlSerializerProperty<XmlDockingWindow, string?>(x => x.Name, x => !string.IsNullOrEmpty(x.Name));
		yield return new XmlSerializerProperty<XmlDockingWindow, string?>(x => x.SerializationId, x => !string.IsNullOrEmpty(x.SerializationId));
		yield return new XmlSerializerProperty<XmlDockingWindow, string?>(x => x.Title, x => x.Title is not null);
		yield return new XmlSerializerProperty<XmlDockingWindow, bool>(x => x.IsOpen);
		yield return new XmlSerializerProperty<XmlDockingWindow, string?>(x => x.WindowType, x => !string.IsNullOrEmpty(x.WindowType));
		yield return new XmlSerializerProperty<XmlDockingWindow, string>(x => x.ContainerDockedSizeSerializable);
	}
}
