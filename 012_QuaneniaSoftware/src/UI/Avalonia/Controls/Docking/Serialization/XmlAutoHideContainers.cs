namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Collections.Generic;
using System.Linq.Expressions;
using QuaneniaSoftware.UI.Avalonia.Serialization;

/// <summary>
/// Represents serializable information about an <see cref="AutoHideContainer" /> instance.
/// </summary>
public class XmlAutoHideContainers : XmlObjectBase
{
	// Member variables
	private readonly List<XmlAutoHideTabStrip> children = [];

	/// <summary>
	/// Gets the collection of child <see cref="XmlAutoHideTabStrip" /> instances.
	/// </summary>
	/// <value>The collection of child <see cref="XmlAutoHideTabStrip" /> instances.</value>
	[System.Xml.Serialization.XmlElement("AutoHideTabStrip")]
	public List<XmlAutoHideTabStrip> Children
	{
		// The property has no setter, so when reading XML the serializer fills this same list in
		// place instead of replacing it.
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

		// Base properties come first, so the tab strips are listed after any that the base type
		// declares.
		yield return new XmlSerializerProperty<XmlAutoHideContainers, List<XmlAutoHideTabStrip>>(x => x.Children);
	}
}
