using System.Linq.Expressions;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents a <c>TabbedMdiContainer</c> that is serializable.
  /// </summary>
  [XmlType("TabbedMdiContainer")]
  public class XmlTabbedMdiContainer : XmlDockingWindowContainer
  {



  }
}
