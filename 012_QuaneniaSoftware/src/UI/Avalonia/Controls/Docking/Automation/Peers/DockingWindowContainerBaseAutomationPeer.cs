using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Provides exposes <see cref="DockingWindowContainerBase"/> types to UI Automation.
	/// </summary>
	public abstract class DockingWindowContainerBaseAutomationPeer : ControlAutomationPeer
	{
		private readonly DockingWindowContainerBase owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockingWindowContainerBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		protected DockingWindowContainerBaseAutomationPeer(DockingWindowContainerBase owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new DockingWindowContainerBase Owner
			=> owner;

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Pane;

		/// <summary>
		/// Gets the string that uniquely identifies the peer.
		/// </summary>
		/// <returns>The string that uniquely identifies the peer.</returns>
		protected override string? GetAutomationIdCore()
		{
			// Allow overrides to win
			var result = base.GetAutomationIdCore();
			if (string.IsNullOrEmpty(result))
			{
				// Records ancestors already walked so a split container slot that holds one of
				// them, not this peer directly, can still be matched.
				var visitedPeers = new HashSet<AutomationPeer>();

				// Generate the identifier automatically
				result = this.GetClassNameCore();
				// Walks up including raw peers and prepends structural ancestors. For example, a
				// container in slot 1 of an unnamed split container under a site with ID "Site"
				// gives "Site__SplitContainer[1]__ToolWindowContainer".
				foreach (var peer in this.GetAncestors(false))
				{
					visitedPeers.Add(peer);

					bool isSplitContainer = peer is SplitContainerAutomationPeer;
					bool isWorkspace = peer is WorkspaceAutomationPeer;
					bool isDockHost = peer is DockHostAutomationPeer;
					bool isDockSite = peer is DockSiteAutomationPeer;
					bool shouldConsumePeer = isSplitContainer || isWorkspace || isDockHost || isDockSite;
					bool consumedPeerIsRaw = peer.IsRaw();

					// No space to improve the ID any further
					if (!shouldConsumePeer && !consumedPeerIsRaw)
						break;

					if (shouldConsumePeer)
					{
						// Grab the id now
						var peerId = peer.GetAutomationId();
						bool hasPeerId = !string.IsNullOrEmpty(peerId);
						if (!hasPeerId)
							peerId = peer.GetClassName();

						// Special case for inside a split container - get the children index
						if (isSplitContainer)
						{
							// Without a slot panel, no index is added and siblings inside the same
							// split container may share an ID.
							var slotPanel = peer.GetChildInOwner<SplitContainerPanel>();
							if (slotPanel is not null)
							{
								for (var i = 0; i < slotPanel.SlotElements.Count; i++)
								{
									var childPeer = ControlAutomationPeer.CreatePeerForElement(slotPanel.SlotElements[i]);
									// Peers are compared by reference; this relies on
									// CreatePeerForElement returning the cached peer for each
									// element.
									if (childPeer is not null &&
										(childPeer == this ||
											visitedPeers.Contains(childPeer)))
									{
										// We found our child peer so decorate with its index
										peerId += $"[{i}]";
										break;
									}
								}
							}
						}

						// Always inject to front
						result = peerId + "__" + result;

						// No space to improve the ID any further
						if (hasPeerId || isDockSite)
							break;
					}
				}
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
		/// Gets a value indicating whether the element that is associated with the automation peer contains data that is presented to the user.
		/// </summary>
		/// <returns><c>true</c> if the element that is associated with this peer contains data that is relevant to the user; otherwise, <c>false</c>.</returns>
		protected override bool IsContentElementCore()
			=> false;
	}
}
