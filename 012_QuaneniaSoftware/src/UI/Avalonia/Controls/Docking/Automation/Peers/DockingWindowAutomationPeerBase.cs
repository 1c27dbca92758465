using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Provides the base class for types that expose <see cref="DockingWindow"/> types to UI Automation.
	/// </summary>
	public abstract class DockingWindowAutomationPeerBase : ContentControlAutomationPeer, IInvokeProvider
	{
		private readonly DockingWindow owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockingWindowAutomationPeerBase"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		protected DockingWindowAutomationPeerBase(DockingWindow owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new DockingWindow Owner
			=> owner;

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Pane;

		/// <summary>
		/// Gets the string that describes the class for the automation peer.
		/// </summary>
		/// <returns>The string that describes the class for the automation peer.</returns>
		protected override string? GetClassNameCore()
			=> owner.GetType().Name;

		/// <summary>
		/// Gets the text label of the <see cref="DockingWindow"/> object.
		/// </summary>
		/// <returns>The text label of the <see cref="DockingWindow"/>object.</returns>
		protected override string? GetNameCore()
		{
			// An empty title falls back to the base name, for example the content text.
			var text = owner.Title;
			if (!string.IsNullOrEmpty(text))
				return text;

			return base.GetNameCore();
		}

		/// <summary>
		/// Invoked when an element that supports UI Automation is invoked.
		/// </summary>
		public void Invoke()
		{
			if (!IsEnabled())
				throw new ElementNotEnabledException();

			// Windows that are not attached to a dock site are ignored instead of being activated.
			if (owner.DockSite is not null)
				owner.Activate(true);
		}

		/// <summary>
		/// Gets a value indicating whether the element to which an automation peer is associated is header content or another type of repeating item in a list.
		/// </summary>
		/// <returns><c>true</c> if the element to which an automation peer is associated is header content or another type of repeating item in a list; otherwise, <c>false</c>.</returns>
		protected override bool IsControlElementCore()
			=> true;
	}
}
