using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a MDI container.
/// </summary>
internal interface IMdiHostContainer : IMdiContainer
{
	/// <summary>
	/// Gets whether the MDI host is a wrapper.
	/// </summary>
	bool IsWrapper { get; }

	/// <summary>
	/// Returns the MDI host.
	/// </summary>
	MdiHostBase MdiHost { get; }
}
