using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia.Automation.Peers;


namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {

	/// <summary>Represents a check box.</summary>
	public class BarCheckBox : BarToggleButton {

		/// <summary>
		/// Returns class-specific instances of <see cref="AutomationPeer" />.
		/// </summary>
		/// <returns>
		/// The class-specific <see cref="AutomationPeer" /> subclass to return.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() => new BarCheckBoxAutomationPeer(this);

		/// <summary>
		/// Gets the Type of the control this style applies to.
		/// </summary>
		/// <value>The default value is <see cref="BarCheckBox" />.</value>
		protected override Type StyleKeyOverride => typeof(BarCheckBox);
	}
}
