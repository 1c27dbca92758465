/*
 * Declares the abstract hooks each concrete docking utility must supply; the DockHost setter's
 * event handlers forward host requests to the Deactivate methods and HandleDockSiteChanged.
 */
namespace QuaneniaSoftware.Internal
{
	internal abstract partial class DockingUtility
	{
		protected abstract void OnAttached();

		public abstract void Refresh();

		protected abstract void DeactivateMenuKey();

		/// <summary>
		/// Receives the host's dock-site-changed event argument unchanged.
		/// </summary>
		protected abstract void HandleDockSiteChanged(rl7 e);

		protected abstract void DeactivateAccessKeys();

		protected abstract void DeactivateMenuEscape();

		protected abstract void DeactivateToolTips();

		public abstract void Update(bool first, bool second, bool third);

		protected abstract void OnDetached();
	}
}
