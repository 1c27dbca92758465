using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the separator for the <see cref="StandaloneToolBar"/> and top-level <see cref="BarMenu"/> controls.
/// </summary>
[PseudoClasses(":horizontal", ":vertical", ":spacer")]
public class BarSeparator : Separator {
	/// <summary>
	/// Identifies the <see cref="StandaloneToolBarSeparatorMode"/> property.
	/// </summary>
	public static readonly StyledProperty<StandaloneToolBarSeparatorMode> StandaloneToolBarSeparatorModeProperty =
		AvaloniaProperty.Register<BarSeparator, StandaloneToolBarSeparatorMode>(nameof(StandaloneToolBarSeparatorMode), StandaloneToolBarSeparatorMode.Default, defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Initializes any type information for this class.
	/// </summary>
	static BarSeparator() {
		// Override the IsVerticalLayoutOrientationSupported dependency property
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarSeparator>(true);

		// Update pseudo-classes
		BarControlService.ItemLayoutOrientationProperty.Changed.AddClassHandler<BarSeparator>((x, _) => x.UpdatePseudoClasses());

		// A change of separator mode registers as affecting measure on the StandaloneToolBar owner
		// type, so the tool bar lays out again when a separator switches between separator and
		// spacer use.
		Layoutable.AffectsMeasure<StandaloneToolBar>(StandaloneToolBarSeparatorModeProperty);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSeparator"/> class.
	/// </summary>
	public BarSeparator() {
		// Pseudo-classes are set up at construction so the horizontal and vertical styles apply
		// before any property change handler runs.
		UpdatePseudoClasses();
	}

	/// <summary>
	/// Sets whether the separator is a spacer.
	/// </summary>
	internal void SetIsSpacer(bool isSpacer) {
		// Spacer state is set from outside this class, so only the owning tool bar code decides
		// when the :spacer style applies.
		PseudoClasses.Set(":spacer", isSpacer);
	}

	/// <summary>
	/// Updates pseudo classes.
	/// </summary>
	private void UpdatePseudoClasses() {
		// The orientation is read from the item layout orientation the owning bar sets on this
		// element, so a separator in a vertical bar gets :vertical.
		var isHorizontal = BarControlService.GetItemLayoutOrientation(this) == Orientation.Horizontal;

		PseudoClasses.Set(":horizontal", isHorizontal);
		PseudoClasses.Set(":vertical", !isHorizontal);
	}

	/// <summary>
	/// Creates a new automation peer for this element.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarSeparatorAutomationPeer(this);
	}

	/// <summary>
	/// Gets or sets how the separator is used within a <see cref="StandaloneToolBar"/>.
	/// </summary>
	public StandaloneToolBarSeparatorMode StandaloneToolBarSeparatorMode {
		get => GetValue(StandaloneToolBarSeparatorModeProperty);
		set => SetValue(StandaloneToolBarSeparatorModeProperty, value);
	}
}
