using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents a <see cref="DocumentWindow"/> that is serializable.
  /// </summary>
  [XmlType("DocumentWindow")]
  public class XmlDocumentWindow : XmlDockingWindow
  {

    /// <summary>
    /// Deserializes the given object using the serializer properties defined for this instance's type.
    /// </summary>
    /// <param name="obj">An object to be serialized.</param>
    /// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><paramref name="obj"/> is not of a valid type for deserialization into this instance.</exception>
    internal override void Deserialize(AvaloniaObject obj) {
      if (obj == null)
        throw new ArgumentNullException(nameof(obj));

      var objTyped = obj as DocumentWindow;
      if (objTyped == null)
        throw new ArgumentException("Object must be of type DocumentWindow.", nameof(obj));

      // Wrong or null input has already thrown above, so the base class only ever applies its
      // shared docking-window state to a DocumentWindow. FileName is assigned after that state.
      base.Deserialize(obj);

      objTyped.FileName = FileName;
    }

    /// <summary>
    /// Serializes the given object using the serializer properties defined for this instance's type.
    /// </summary>
    /// <param name="obj">An object to be deserialized.</param>
    /// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><paramref name="obj"/> is not of a valid type for serialization of this instance.</exception>
    internal override void Serialize(AvaloniaObject obj) {
      if (obj == null)
        throw new ArgumentNullException(nameof(obj));

      var objTyped = obj as DocumentWindow;
      if (objTyped == null)
        throw new ArgumentException("Object must be of type DocumentWindow.", nameof(obj));

      base.Serialize(obj);

      FileName = objTyped.FileName;
    }

    /// <summary>
    /// Gets or sets the file name of the document.
    /// </summary>
    [XmlAttribute()]
    public string FileName { get; set; }

    /// <summary>
    /// Returns a value indicating whether the property value should be serialized.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeFileName() {
      // Null and empty are treated alike: neither is written as an attribute. On reload FileName
      // stays null, and Deserialize then assigns null to the window.
      return !string.IsNullOrEmpty(FileName);
    }

    /// <summary>
    /// Gets an enumerable list of <see cref="IXmlSerializerProperty"/> objects that represents all the properties that can be serialized.
    /// </summary>
    /// <value>A list of <see cref="IXmlSerializerProperty"/> objects that represents all the properties that can be serialized.</value>
    /// <remarks>
    ///   <p>The purpose of the property serializer collection is to enable consumers of this API to override the serialization logic to manually handle serialization of a specific type.  A new type based on the private logic in this instance can be defined to inherit from the type, override the property serializer collection, and provide new or updates to the collection.</p>
    /// </remarks>
    public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties() {
      // Base properties are yielded first, so this list only extends the base order and never
      // reorders it.
      foreach (IXmlSerializerProperty serializerProperty in base.GetSerializerProperties())
        yield return serializerProperty;

      // Uses the same predicate as ShouldSerializeFileName, so both serialization paths skip an
      // empty file name in the same way.
      yield return new XmlSerializerProperty<XmlDocumentWindow, string>(x => x.FileName, x => x.ShouldSerializeFileName());
    }

  }
}
