 using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Represents a separator with a heading label for an arrangement of items.
	/// </summary>
	/// <remarks>This control is derived from <see cref="Separator" />.  It allows the
	/// isolation of a drop-down menu into groups of commands that are separated
	/// by heading labels.  The heading label is specified using the
	/// BarMenuHeading.Label property.</remarks>
	[ToolboxItem(false)]
	public class BarMenuHeading : Separator {

		/// <summary>Identifies the <see cref="Label"/> property.</summary>
		public static readonly StyledProperty<string> LabelProperty;

		#region Constructors/Destructor

		/// <summary>
		/// Initializes parent type information for the <see cref="BarMenuHeading"/> class.
		/// </summary>
		static BarMenuHeading() {
			// Shares the attached label property from BarControlService rather than declaring a
			// new one, so a value set through either identifier reaches the same storage on this
			// control.
			LabelProperty = BarControlService.LabelProperty.AddOwner<BarMenuHeading>();
			// Defaults label visibility to true here, since a heading exists to show its label.
			BarControlService.IsLabelVisibleProperty.OverrideDefaultValue<BarMenuHeading>(true);
			// Marks every heading as a menu control by default so it is treated as menu content
			// without per-instance setup.
			BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuHeading>(true);
		}

		/// <summary>
		/// Initializes a new instance of the BarMenuHeading class.
		/// </summary>
		public BarMenuHeading() {
			QuaneniaSoftware.Properties.Bars.AssemblyInfo.Instance.ValidateLicense(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BarMenuHeading"/> class.
		/// </summary>
		/// <param name="label">A <see cref="String"/> value that represents the <see cref="Label"/> property value.</param>
		public BarMenuHeading(string label) : this() {
			// Chains to the parameterless constructor first, so the license check runs before the
			// label is assigned.
			this.Label = label;
		}

		#endregion

		#region Label

		/// <summary>
		/// Gets or sets an optional label displayed on a button, label,
		/// thumb button, tool bar item, or menu.
		/// </summary>
		public string Label {
			get { return this.GetValue(LabelProperty); }
			set { this.SetValue(LabelProperty, value); }
		}

		#endregion

		#region Miscellaneous Methods

		/// <summary>
		/// Creates the automation peer for this instance.
		/// </summary>
		/// <returns>
		/// An <see cref="AutomationPeer"/> that is associated with this instance.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new BarMenuHeadingAutomationPeer(this);
		}

		/// <summary>
		/// Returns a <see cref="String"/> representation of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="String" /> representation of this instance.
		/// </returns>
		public override string ToString() {
			// Includes the type name so output stays distinguishable from other labeled controls;
			// a null label appears as empty quotes.
			return this.GetType().FullName + "[Label='" + this.Label + "']";
		}

		#endregion

	}

}
