using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents a <see cref="DocumentWindowReference"/> that is serializable.
  /// </summary>
  [XmlType("DocumentWindowReference")]
  public class XmlDocumentWindowReference : XmlDockingWindowReference
  {



  }
}
