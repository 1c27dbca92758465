using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Exposes <see cref="AutoHideTabGroup"/> types to UI Automation.
	/// </summary>
	public class AutoHideTabGroupAutomationPeer : ItemsControlAutomationPeer
	{
		private readonly AutoHideTabGroup owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoHideTabGroupAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public AutoHideTabGroupAutomationPeer(AutoHideTabGroup owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Builds an ID from the host peer's ID (or its class name when that is empty), the group's
		/// placement and its index in the strip, e.g. "DockHost.LeftAutoHideTabGroup[1]". Returns
		/// null when the strip is null or the group is not one of its realized containers.
		/// </summary>
		private static string? GetAutomationIdForGroup(DockHostAutomationPeer peer, AutoHideTabStrip? tabStrip, AutoHideTabGroup tabGroup)
		{
			if (tabStrip is not null)
			{
				for (var i = 0; i < tabStrip.Items.Count; i++)
				{
					// Index-based lookup means the ID follows the group's position, so it changes
					// if groups are reordered or the group moves to another side.
					if (tabStrip.ContainerFromIndex(i) is AutoHideTabGroup group && group == tabGroup)
					{
						var result = peer.GetAutomationId();
						if (string.IsNullOrEmpty(result))
							result = peer.GetClassName();

						return $"{result}.{tabGroup.Placement}AutoHideTabGroup[{i}]";
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new AutoHideTabGroup Owner
			=> owner;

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
		/// <remarks>
		/// The auto-hide position can change to end up with a different automation ID after calling this method.
		/// </remarks>
		protected override string? GetAutomationIdCore()
		{
			// An explicitly set automation ID always wins; only an empty one falls through to the
			// generated form.
			var result = base.GetAutomationIdCore();
			if (string.IsNullOrEmpty(result))
			{
				// A generated ID is only possible when the direct parent peer is a dock host peer;
				// otherwise the result stays null or empty.
				if (this.GetParent() is DockHostAutomationPeer peer &&
					peer.Owner is DockHost host)
				{
					// Strips are searched top, left, right, bottom, and the first match wins; a
					// group sits in only one strip, so the order only affects lookup cost.
					result = GetAutomationIdForGroup(peer, host.TopTabStrip, owner)
						?? GetAutomationIdForGroup(peer, host.LeftTabStrip, owner)
						?? GetAutomationIdForGroup(peer, host.RightTabStrip, owner)
						?? GetAutomationIdForGroup(peer, host.BottomTabStrip, owner);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the string that describes the class for the peer.
		/// </summary>
		/// <returns>The string that describes the class for the automation peer.</returns>
		protected override string? GetClassNameCore()
			=> owner.GetType().Name;

		/// <summary>
		/// Returns the localized control type for the control.
		/// </summary>
		/// <returns>The string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore()
			=> "auto-hide tab group";

		/// <summary>
		/// Gets a value indicating whether the element that is associated with the automation peer contains data that is presented to the user.
		/// </summary>
		/// <returns><c>true</c> if the element that is associated with this peer contains data that is relevant to the user; otherwise, <c>false</c>.</returns>
		protected override bool IsContentElementCore()
			=> false;

		/// <summary>
		/// Gets a value indicating whether the element to which an automation peer is associated is header content or another type of repeating item in a list.
		/// </summary>
		/// <returns><c>true</c> if the element to which an automation peer is associated is header content or another type of repeating item in a list; otherwise, <c>false</c>.</returns>
		protected override bool IsControlElementCore()
			=> false;
	}
}
