using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents a <c>StandardMdiHost</c> that is serializable.
  /// </summary>
  [XmlType("StandardMdiHost")]
  public class XmlStandardMdiHost : XmlObjectBase
  {
    /// <summary>
    /// Created once and never replaced, so Children is never null. XmlSerializer fills this
    /// get-only list by adding items to it.
    /// </summary>
    private readonly List<XmlObjectBase> children = new List<XmlObjectBase>();

    /// <summary>
    /// Gets or sets a value indicating whether the MDI windows should be maximized.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the MDI windows should be maximized; otherwise, <see langword="false"/>.
    /// </value>
    [XmlAttribute()]
    public bool AreWindowsMaximized { get; set; }

    /// <summary>
    /// Gets the child objects.
    /// </summary>
    /// <value>The child objects.</value>
    [XmlElement("Object")]
    public List<XmlObjectBase> Children {
      // Returns the live list. Callers add or remove children in place.
      get { return this.children; }
    }

    /// <summary>
    /// Gets an enumerable list of <see cref="IXmlSerializerProperty"/> objects that represents all the properties that can be serialized.
    /// </summary>
    /// <value>A list of <see cref="IXmlSerializerProperty"/> objects that represents all the properties that can be serialized.</value>
    /// <remarks>
    ///   <p>The purpose of the property serializer collection is to enable consumers of this API to override the serialization logic to manually handle serialization of a specific type.  A new type based on the private logic in this instance can be defined to inherit from the type, override the property serializer collection, and provide new or updates to the collection.</p>
    /// </remarks>
    public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties() {
      foreach (IXmlSerializerProperty serializerProperty in base.GetSerializerProperties())
        yield return serializerProperty;

      // No predicate is given, so this value is always emitted, even when false.
      yield return new XmlSerializerProperty<XmlStandardMdiHost, bool>(x => x.AreWindowsMaximized);

      yield return new XmlSerializerProperty<XmlStandardMdiHost, List<XmlObjectBase>>(x => x.Children);
    }

  }
}
