using System.Collections.Generic;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines an object that has child nodes.
/// </summary>
internal interface IHierarchyNode
{
	/// <summary>
	/// Gets the child nodes.
	/// </summary>
	IEnumerable<IHierarchyNode> ChildNodes { get; }
}
