using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Exposes <see cref="DockHost"/> types to UI Automation.
	/// </summary>
	public class DockHostAutomationPeer : ControlAutomationPeer
	{
		private readonly DockHost owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockHostAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public DockHostAutomationPeer(DockHost owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new DockHost Owner
			=> owner;

		/// <summary>
		/// Tells automation clients to re-query this host's children after its auto-hide strips or
		/// contents change.
		/// </summary>
		internal void UpdateChildren()
			=> this.RaiseChildrenChangedEvent();

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Group;

		/// <summary>
		/// Gets the string that uniquely identifies the peer.
		/// </summary>
		/// <returns>The string that uniquely identifies the peer.</returns>
		protected override string? GetAutomationIdCore()
		{
			// Unlike the other peers, the base ID is kept even when empty; a site prefix still
			// yields a value like "DockSite." in that case.
			var result = base.GetAutomationIdCore();

			// Only the nearest non-raw ancestor is tested. If that is not the dock site peer, no
			// prefix is added.
			if (this.GetFirstAncestor(true) is DockSiteAutomationPeer dockSitePeer)
			{
				var prefix = dockSitePeer.GetAutomationId();
				// Falling back to the class name keeps the prefix non-empty when the dock site has
				// no ID.
				if (string.IsNullOrEmpty(prefix))
					prefix = dockSitePeer.GetClassName();

				result = prefix + "." + result;
			}

			return result;
		}

		/// <summary>
		/// Gets the string that describes the class for the automation peer.
		/// </summary>
		/// <returns>The string that describes the class for the automation peer.</returns>
		protected override string? GetClassNameCore()
			=> owner.GetType().Name;

		/// <summary>
		/// Returns the localized control type for the control.
		/// </summary>
		/// <returns>The string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore()
			=> "dock host";

		/// <summary>
		/// Gets a value indicating whether the element that is associated with the automation peer contains data that is presented to the user.
		/// </summary>
		/// <returns><c>true</c> if the element that is associated with this peer contains data that is relevant to the user; otherwise, <c>false</c>.</returns>
		protected override bool IsContentElementCore()
			=> false;
	}
}
