#nullable disable

using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents an XML serializable <see cref="Workspace"/>.
  /// </summary>
  [XmlType("Workspace")]
  public class XmlWorkspace : XmlDockingObject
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
      // Base class properties come first, keeping Content last in the returned sequence.
      foreach (var property in base.GetSerializerProperties())
        yield return property;

      // The lambda names Content in code rather than by string, so renaming the property keeps
      // this entry in step.
      yield return new XmlSerializerProperty<XmlWorkspace, XmlObjectBase>(x => x.Content);
    }
  }
}
