using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.Internal
{
	internal abstract partial class DockingUtility
	{
		/// <summary>Closes all flyouts related to the <see cref="DockHost"/>.</summary>
		protected virtual void CloseFlyouts()
		{
		}
	}
}
