using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
  /// <summary>
  /// Represents an XML serializable <see cref="ToolWindowReference"/>.
  /// </summary>
  [XmlType("ToolWindowReference")]
  public class XmlToolWindowReference : XmlDockingWindowReference
  {
  }
}
