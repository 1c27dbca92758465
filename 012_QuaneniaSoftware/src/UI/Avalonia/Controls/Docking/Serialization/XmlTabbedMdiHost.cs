#nullable disable

using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents an XML serializable <see cref="TabbedMdiHost"/>.
  /// </summary>
  [XmlType("TabbedMdiHost")]
  public class XmlTabbedMdiHost : XmlObjectBase
  {
    private XmlObjectBase content;
    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    [XmlElement("Content")]
    public XmlObjectBase Content
    {
      get => this.content;
      set => this.content = value;
    }

    /// <summary>
    /// Returns an <see cref="IEnumerable{T}" /> of <see cref="IXmlSerializerProperty" />.
    /// </summary>
    /// <returns>
    /// An <see cref="IEnumerable{T}" /> of <see cref="IXmlSerializerProperty" />.
    /// </returns>
    public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties()
    {
      // Inherited properties are yielded first, so Content always follows the base class
      // properties in this sequence.
      foreach (var property in base.GetSerializerProperties())
        yield return property;

      // Content is typed as XmlObjectBase, so any serializable layout object, or null, can be
      // stored here.
      yield return new XmlSerializerProperty<XmlTabbedMdiHost, XmlObjectBase>(x => x.Content);
    }
  }
}
