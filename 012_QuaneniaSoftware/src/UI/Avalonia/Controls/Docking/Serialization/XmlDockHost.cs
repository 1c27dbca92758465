namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Represents serializable information about a <see cref="DockHost" /> instance.
/// </summary>
[XmlType("DockHost")]
public class XmlDockHost : XmlDockingObject
{
	// Member variables
	private Guid uniqueId;
	/// <summary>
	/// This stays null unless it is set or read in from XML, and ShouldSerializeAutoHideContainers
	/// allows for that.
	/// </summary>
	private XmlAutoHideContainers autoHideContainers;
	private XmlObjectBase content;
	/// <summary>
	/// A null value stands for "no saved location"; the remarks on FloatingWindowLocation say the
	/// window then uses default placement.
	/// </summary>
	private Point? floatingWindowLocation;
	private Size floatingWindowSize;
	private WindowState floatingWindowState;

	/// <summary>
	/// Deserializes information into the specified object.
	/// </summary>
	/// <param name="obj">The object to deserialize into.</param>
	/// <see cref="Serialize" />
	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);

		// Validate object type
		if (obj is not DockHost dockHost)
			throw new ArgumentException("Object must be of type DockHost");

		// Assign common properties
		base.Deserialize(obj);

		// Location, size and state are restored only after base.Deserialize has applied the common
		// properties.
		dockHost.SetFloatingWindowLocation(this.FloatingWindowLocation);
		dockHost.SetFloatingWindowSize(this.FloatingWindowSize);
		dockHost.SetFloatingWindowState(this.FloatingWindowState);

		// Restore unique ID if it's present
		if (this.UniqueId != Guid.Empty)
			dockHost.UniqueId = this.UniqueId;
	}

	/// <summary>
	/// Serializes information from the specified object.
	/// </summary>
	/// <param name="obj">The object to serialize from.</param>
	/// <see cref="Deserialize" />
	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		
		// Validate object type
		if (obj is not DockHost dockHost)
			throw new ArgumentException("Object must be of type DockHost");

		// Store common properties
		base.Serialize(obj);

		// Serialize reads the state before the location, while Deserialize applies the location
		// first; the values are independent, so the two orders do not need to match.
		this.FloatingWindowState = dockHost.GetFloatingWindowState();
		this.FloatingWindowLocation = dockHost.GetFloatingWindowLocation();
		this.FloatingWindowSize = dockHost.GetFloatingWindowSize();

		// Store the unique ID
		this.UniqueId = dockHost.UniqueId;
	}

	/// <summary>
	/// Gets or sets the unique ID for the object.
	/// </summary>
	/// <value>The unique ID for the object.</value>
	[XmlAttribute]
	public Guid UniqueId
	{
		get
		{
			return this.uniqueId;
		}
		set
		{
			this.uniqueId = value;
		}
	}

	/// <summary>
	/// Gets where the <see cref="UniqueId" /> property value should be serialized.
	/// </summary>
	/// <returns><c>true</c> if the value should be serialized; otherwise, <c>false</c>.</returns>
	public virtual bool ShouldSerializeUniqueId()
	{
		// An empty Guid means no id was assigned, so the attribute is left out and Deserialize
		// keeps the host's current id.
		return (this.UniqueId != Guid.Empty);
	}

	/// <summary>
	/// Gets or sets the <see cref="XmlAutoHideContainers" /> instance.
	/// </summary>
	/// <value>The <see cref="XmlAutoHideContainers" /> instance.</value>
	[XmlElement("AutoHideContainers")]
	public XmlAutoHideContainers AutoHideContainers
	{
		get
		{
			return this.autoHideContainers;
		}
		set
		{
			this.autoHideContainers = value;
		}
	}

	/// <summary>
	/// Gets where the <see cref="AutoHideContainers" /> property value should be serialized.
	/// </summary>
	/// <returns><c>true</c> if the value should be serialized; otherwise, <c>false</c>.</returns>
	public virtual bool ShouldSerializeAutoHideContainers()
	{
		// This is false when the container is null, the list is null or the list is empty, so an
		// empty element is never written.
		return this.AutoHideContainers?.Children?.Count > 0;
	}

	/// <summary>
	/// Gets or sets the serializable content.
	/// </summary>
	/// <value>A serializable object representing the current content of the dock host.</value>
	[XmlElement("Content")]
	public XmlObjectBase Content
	{
		get
		{
			return this.content;
		}
		set
		{
			this.content = value;
		}
	}

	/// <summary>
	/// Gets the location of the floating window.
	/// </summary>
	/// <value>A <see cref="Point" />.</value>
	/// <remarks>If <see langword="null" />, the floating window uses default placement.</remarks>
	[XmlIgnore]
	public Point? FloatingWindowLocation
	{
		get
		{
			return this.floatingWindowLocation;
		}
		set
		{
			this.floatingWindowLocation = value;
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="FloatingWindowLocation" /> property location as a string.
	/// </summary>
	/// <value>A string containing the X and Y coordinates of the <see cref="FloatingWindowLocation" /> property location.</value>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[XmlAttribute("FloatingWindowLocation")]
	public string FloatingWindowLocationSerializable
	{
		get
		{
			// The XML attribute holds the point as text, and the nullable Point itself is ignored
			// by the serializer.
			return PointToString(this.FloatingWindowLocation);
		}
		set
		{
			// StringToPoint may return null, which leaves the location unset.
			this.FloatingWindowLocation = StringToPoint(value);
		}
	}

	/// <summary>
	/// Gets the size of the floating window.
	/// </summary>
	/// <value>A <see cref="Size" />.</value>
	[XmlIgnore]
	public Size FloatingWindowSize
	{
		get
		{
			return this.floatingWindowSize;
		}
		set
		{
			this.floatingWindowSize = value;
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="FloatingWindowSize" /> property value as a string.
	/// </summary>
	/// <value>A string containing the width and height for the <see cref="FloatingWindowSize" /> property.</value>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[XmlAttribute("FloatingWindowSize")]
	public string FloatingWindowSizeSerializable
	{
		get
		{
			return SizeToString(this.FloatingWindowSize);
		}
		set
		{
			// The "!" means a string that cannot be parsed surfaces here as an exception instead
			// of giving a default Size.
			this.FloatingWindowSize = StringToSize(value)!.Value;
		}
	}

	/// <summary>
	/// Gets the state of the window.
	/// </summary>
	/// <value>The <see cref="WindowState" /> state of the floating window.</value>
	[XmlAttribute]
	public WindowState FloatingWindowState
	{
		get
		{
			return this.floatingWindowState;
		}
		set
		{
			this.floatingWindowState = value;
		}
	}

	/// <summary>
	/// Returns an enumerable collection of properties that can be serialized.
	/// </summary>
	/// <returns>An enumerable collection of <see cref="IXmlSerializerProperty" /> instances.</returns>
	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var serializerProperty in base.GetSerializerProperties())
			yield return serializerProperty;

		// UniqueId and AutoHideContainers come with a predicate, so they are written only when
		// ShouldSerialize returns true.
		yield return new XmlSerializerProperty<XmlDockHost, Guid>(x => x.UniqueId, x => x.ShouldSerializeUniqueId());
		yield return new XmlSerializerProperty<XmlDockHost, XmlAutoHideContainers>(x => x.AutoHideContainers, x => x.ShouldSerializeAutoHideContainers());
		yield return new XmlSerializerProperty<XmlDockHost, XmlObjectBase>(x => x.Content);
		// The string wrappers are listed here, not the Point and Size properties that are marked
		// XmlIgnore.
		yield return new XmlSerializerProperty<XmlDockHost, string>(x => x.FloatingWindowLocationSerializable);
		yield return new XmlSerializerProperty<XmlDockHost, string>(x => x.FloatingWindowSizeSerializable);
		yield return new XmlSerializerProperty<XmlDockHost, WindowState>(x => x.FloatingWindowState);
	}
}
