namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System.ComponentModel;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

/// <summary>
/// Represents a horizontal separator for <see cref="RibbonBackstage"/> items.
/// </summary>
[ToolboxItem(false)]
public class RibbonBackstageHeaderSeparator : Separator
{
	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> attached property.
	/// </summary>
	public static readonly StyledProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		RibbonBackstage.HeaderAlignmentProperty.AddOwner<RibbonBackstageHeaderSeparator>();

	/// <summary>
	/// Gets or sets the header alignment.
	/// </summary>
	public RibbonBackstageHeaderAlignment HeaderAlignment {
		// The value is shared with RibbonBackstage.HeaderAlignmentProperty through AddOwner, so it
		// is the same property and not a separate copy.
		get => this.GetValue(HeaderAlignmentProperty);
		set => this.SetValue(HeaderAlignmentProperty, value);
	}

	/// <summary>
	/// Creates a new <see cref="AutomationPeer"/> for this instance.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() {
		// Supplies the separator-specific automation peer in place of the default one for
		// Separator.
		return new RibbonBackstageHeaderSeparatorAutomationPeer(this);
	}

	/// <summary>
	/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
	/// </summary>
	/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
	public override string ToString() {
		// FullName can be null for some runtime types; the empty string keeps the non-nullable
		// return contract.
		return (this.GetType().FullName ?? "");
	}
}
