using System.Diagnostics.CodeAnalysis;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Exposes <see cref="DockGuidePanel"/> types to UI Automation.
	/// </summary>
	public class DockGuidePanelAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockGuidePanelAutomationPeer"/>
		/// class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public DockGuidePanelAutomationPeer(Panel owner) : base(owner)
		{
		}

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Pane;

		/// <summary>
		/// Gets the string that describes the class for the peer.
		/// </summary>
		/// <returns>The string that describes the class for the automation peer.</returns>
		protected override string? GetClassNameCore()
			=> Owner.GetType().Name;

		/// <summary>
		/// Returns the localized control type for the control.
		/// </summary>
		/// <returns>The string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore()
			=> "dock guide panel";
	}
}
