using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Exposes <see cref="Primitives.AutoHideTabItem"/> types to UI Automation.
	/// </summary>
	public class AutoHideTabItemAutomationPeer : ContentControlAutomationPeer, IInvokeProvider
	{
		private readonly Primitives.AutoHideTabItem owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoHideTabItemAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public AutoHideTabItemAutomationPeer(Primitives.AutoHideTabItem owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new Primitives.AutoHideTabItem Owner
			=> owner;

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Button;

		/// <summary>
		/// Gets the string that uniquely identifies the peer.
		/// </summary>
		/// <returns>The string that uniquely identifies the peer.</returns>
		protected override string? GetAutomationIdCore()
		{
			// Allow overrides to win
			var result = base.GetAutomationIdCore();
			// Only generate an ID when none was set explicitly on the tab item.
			if (string.IsNullOrEmpty(result))
			{
				// First, if the current tab item DataContext is a DockingWindow, check for a preferred automation id, or fallback to the docking window id
				if (owner.DataContext is DockingWindow window)
				{
					// The window's own automation ID is preferred, then its unique identifier in
					// "B" form, e.g. "AutoHideTabItem:{...}". The group-and-index form is only
					// reached when both are empty, meaning an empty Guid.
					var windowId = ControlAutomationPeer.CreatePeerForElement(window)?.GetAutomationId()
						?? GetAutomationIdFromGuid(window.UniqueId);
					if (!string.IsNullOrEmpty(windowId))
						result = "AutoHideTabItem:" + windowId;
					else
					{
						// Attempt to generate from the tab group and the index of the item therein
						var tabGroupPeer = this.GetParent<AutoHideTabGroupAutomationPeer>();
						if (tabGroupPeer is not null &&
							tabGroupPeer.Owner is Primitives.AutoHideTabGroup tabGroup)
						{
							// IndexOf returns -1 when the window is not in the group's items,
							// giving "AutoHideTabItem[-1]".
							var index = tabGroup.Items.IndexOf(window);

							result = $"AutoHideTabItem[{index}]";
							var tabGroupPeerAutomationId = tabGroupPeer.GetAutomationId();
							// Prefixing the group ID keeps items in different groups distinct,
							// e.g. "DockHost.TopAutoHideTabGroup[0].AutoHideTabItem[2]".
							if (!string.IsNullOrEmpty(tabGroupPeerAutomationId))
								result = tabGroupPeerAutomationId + "." + result;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the text that is displayed for the tooltip of the object that is associated with the automation peer.
		/// </summary>
		/// <returns>The text that is displayed for the tooltip of the object that is associated with the automation peer.</returns>
		protected override string? GetHelpTextCore()
		{
			// Help text and name both use the window title so the tooltip and the label match; an
			// empty title falls back to the base value.
			if (owner.DataContext is DockingWindow window)
			{
				var result = window.Title;
				if (!string.IsNullOrEmpty(result))
					return result;
			}

			return base.GetHelpTextCore();
		}

		/// <summary>
		/// Returns the localized control type for the control.
		/// </summary>
		/// <returns>The string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore()
			=> "auto-hide tab item";

		/// <summary>
		/// Gets the text label of the <see cref="Primitives.AutoHideTabItem"/> object.
		/// </summary>
		/// <returns>The text label of the <see cref="Primitives.AutoHideTabItem"/>object.</returns>
		protected override string? GetNameCore()
		{
			if (owner.DataContext is DockingWindow window)
			{
				var result = window.Title;
				if (!string.IsNullOrEmpty(result))
					return result;
			}

			return base.GetNameCore();
		}

		/// <summary>
		/// Invoked when an element that supports UI Automation is invoked.
		/// </summary>
		public void Invoke()
		{
			// Automation must not activate a disabled element; the exception is the standard
			// signal for this.
			if (!IsEnabled())
				throw new ElementNotEnabledException();

			// A window with no dock site is not attached to a layout and cannot be activated, so
			// Invoke does nothing in that case.
			if (owner.DataContext is DockingWindow window &&
				window.DockSite is not null)
				window.Activate(true);
		}

		/// <summary>
		/// Gets a value indicating whether the element that is associated with the automation peer contains data that is presented to the user.
		/// </summary>
		/// <returns><c>true</c> if the element that is associated with this peer contains data that is relevant to the user; otherwise, <c>false</c>.</returns>
		protected override bool IsContentElementCore()
			=> true;

		/// <summary>
		/// Gets a value indicating whether the element to which an automation peer is associated is header content or another type of repeating item in a list.
		/// </summary>
		/// <returns><c>true</c> if the element to which an automation peer is associated is header content or another type of repeating item in a list; otherwise, <c>false</c>.</returns>
		protected override bool IsControlElementCore()
			=> true;

		/// <summary>
		/// Gets an automation identifier from the specified unique identifier.
		/// </summary>
		/// <param name="value">The unique identifier.</param>
		/// <returns>The automation identifier, or <c>null</c> if the unique identifier is empty.</returns>
		internal static string? GetAutomationIdFromGuid(Guid value)
		{
			// An empty Guid means no unique identifier, so null is returned and the caller can
			// fall back. "B" gives the braced form.
			if (value != Guid.Empty)
				return value.ToString("B");

			return null;
		}
	}
}
