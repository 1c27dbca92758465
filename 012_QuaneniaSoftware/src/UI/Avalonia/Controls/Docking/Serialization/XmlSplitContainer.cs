/*
 * Keeps a split container's orientation and ordered children for XML. It exchanges only the
 * orientation with a live SplitContainer, after the base class has done its part.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;
using global::Avalonia.Layout;

/// <summary>
/// Stores the layout data of a <see cref="SplitContainer"/>: its orientation and children.
/// </summary>
[XmlType("SplitContainer")]
public class XmlSplitContainer : XmlDockingObject
{
	/// <summary>
	/// Typed as XmlObjectBase, which is wider than the XmlDockingObject children of a window
	/// container; it is filled in place through Children.
	/// </summary>
	private readonly List<XmlObjectBase> children = new List<XmlObjectBase>();

	internal override void Deserialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		// The type is checked before base.Deserialize, so a wrong object throws before anything is
		// copied.
		if (obj is not SplitContainer splitContainer)
			throw new ArgumentException("Object must be of type SplitContainer.", nameof(obj));

		base.Deserialize(obj);
		splitContainer.Orientation = this.Orientation;
	}

	internal override void Serialize(AvaloniaObject obj)
	{
		ArgumentNullException.ThrowIfNull(obj);
		if (obj is not SplitContainer splitContainer)
			throw new ArgumentException("Object must be of type SplitContainer.", nameof(obj));

		base.Serialize(obj);
		this.Orientation = splitContainer.Orientation;
	}

	/// <summary>Gets the serialized children, in order.</summary>
	public List<XmlObjectBase> Children => this.children;

	[XmlAttribute]
	public Orientation Orientation { get; set; }

	public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
	{
		foreach (var property in base.GetSerializerProperties())
			yield return property;

		// The children entry's condition is false for an empty list; the Orientation entry has
		// none.
		yield return new XmlSerializerProperty<XmlSplitContainer, List<XmlObjectBase>>(x => x.Children, x => x.Children.Count > 0);
		yield return new XmlSerializerProperty<XmlSplitContainer, Orientation>(x => x.Orientation);
	}
}
