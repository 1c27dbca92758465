namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Collections.Generic;
using System.Linq.Expressions;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia.Controls;

/// <summary>
/// Represents serializable information about an <see cref="AutoHideTabStrip" /> instance.
/// </summary>
[System.Xml.Serialization.XmlType("AutoHideTabStrip")]
public class XmlAutoHideTabStrip : XmlObjectBase
{
	// Member variables
	private readonly List<XmlToolWindowContainer> children = [];
	/// <summary>
	/// Right is used whenever the Placement attribute is missing from the XML.
	/// </summary>
	private Dock placement = Dock.Right;

	/// <summary>
	/// Gets the collection of child <see cref="XmlToolWindowContainer" /> instances.
	/// </summary>
	/// <value>The collection of child <see cref="XmlToolWindowContainer" /> instances.</value>
	[System.Xml.Serialization.XmlElement("ToolWindowContainer")]
	public List<XmlToolWindowContainer> Children
	{
		// Getter only, so the serializer adds tool window containers to this list in place instead
		// of assigning a new list.
		get
		{
			return this.children;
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

		// Children are listed before Placement, although the XML writes Placement as an attribute
		// of the element.
		yield return new XmlSerializerProperty<XmlAutoHideTabStrip, List<XmlToolWindowContainer>>(x => x.Children);
		yield return new XmlSerializerProperty<XmlAutoHideTabStrip, Dock>(x => x.Placement);
	}

	/// <summary>
	/// Gets or sets the <see cref="Dock" /> side the auto hide tab strip is attached to.
	/// </summary>
	/// <value>The <see cref="Dock" /> side the auto hide tab strip is attached to.</value>
	[System.Xml.Serialization.XmlAttribute]
	public Dock Placement
	{
		get
		{
			return this.placement;
		}
		set
		{
			this.placement = value;
		}
	}
}
