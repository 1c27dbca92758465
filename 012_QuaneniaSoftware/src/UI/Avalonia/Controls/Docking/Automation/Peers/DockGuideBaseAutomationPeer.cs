using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>
	/// Exposes <see cref="DockGuideBase"/> types to UI Automation.
	/// </summary>
	public class DockGuideBaseAutomationPeer : ContentControlAutomationPeer
	{
		private readonly DockGuideBase owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockGuideBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public DockGuideBaseAutomationPeer(DockGuideBase owner) : base(owner)
			=> this.owner = owner;

		/// <summary>
		/// Gets the owner of the peer.
		/// </summary>
		internal new DockGuideBase Owner
			=> owner;

		/// <summary>
		/// Returns the control type for the peer.
		/// </summary>
		/// <returns>An enumeration value that indicates the control type.</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
			=> AutomationControlType.Custom;

		/// <summary>
		/// Gets the string that uniquely identifies the peer.
		/// </summary>
		/// <returns>The string that uniquely identifies the peer.</returns>
		protected override string GetAutomationIdCore()
		{
			// The ID is fixed by inner or outer, side and MDI target, e.g.
			// "DockGuideInnerLeftMdi". Any side outside the four cases becomes "Center" and loses
			// the inner/outer prefix.
			var location = (owner.IsInner ? "Inner" : "Outer");
			var result = owner.Side switch
			{
				Dock.Left => location + "Left",
				Dock.Right => location + "Right",
				Dock.Top => location + "Top",
				Dock.Bottom => location + "Bottom",
				_ => "Center"
			};
			// A guide targeting either MDI container kind gets an "Mdi" suffix so it stays
			// distinct from the same guide over a docked target.
			if (owner.Target is QuaneniaSoftware.Internal.IMdiContainer ||
				owner.Target is TabbedMdiContainer)
				result += "Mdi";
			return "DockGuide" + result;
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
		{
			// This mirrors the automation ID logic in readable words, e.g. "dock guide outer top
			// in mdi".
			var location = (owner.IsInner ? "inner" : "outer");
			var result = owner.Side switch
			{
				Dock.Left => location + " left",
				Dock.Right => location + " right",
				Dock.Top => location + " top",
				Dock.Bottom => location + " bottom",
				_ => "center"
			};
			if (owner.Target is QuaneniaSoftware.Internal.IMdiContainer ||
				owner.Target is TabbedMdiContainer)
				result += " in mdi";
			return "dock guide " + result;
		}
	}
}
