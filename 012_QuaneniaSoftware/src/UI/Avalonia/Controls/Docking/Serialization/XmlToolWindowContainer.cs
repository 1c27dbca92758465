using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents an XML serializable <see cref="ToolWindowContainer"/>.
  /// </summary>
  [XmlType("ToolWindowContainer")]
  public class XmlToolWindowContainer : XmlDockingWindowContainer
  {
  }
}
