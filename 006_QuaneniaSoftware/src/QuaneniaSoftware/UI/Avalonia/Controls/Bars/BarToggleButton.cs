using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a control that initiates an action and can have two states.
/// </summary>
[PseudoClasses(":checked", ":unchecked")]
public class BarToggleButton : BarButton {
	/// <summary>
	/// Identifies the <see cref="IsChecked"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCheckedProperty = BarControlService.IsCheckedProperty.AddOwner<BarToggleButton>();

	/// <summary>
	/// Identifies the <see cref="IsCheckedChanged"/> event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCheckedChangedEvent = RoutedEvent.Register<BarToggleButton, RoutedEventArgs>(nameof(IsCheckedChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Occurs when the <see cref="IsChecked"/> property has changed.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? IsCheckedChanged {
		add => AddHandler(IsCheckedChangedEvent, value);
		remove => RemoveHandler(IsCheckedChangedEvent, value);
	}

	/// <summary>
	/// Initializes static members of the <see cref="BarToggleButton"/> class.
	/// </summary>
	[SuppressMessage(
		"Microsoft.Maintainability",
		"CA1506:AvoidExcessiveClassCoupling",
		Justification = "It is required to complete the intended object model."
	)]
	static BarToggleButton() {
		// Register property change handlers
		IsCheckedProperty.Changed.AddClassHandler<BarToggleButton>((x, _) => x.OnIsCheckedChangedInternal());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarToggleButton"/> class.
	/// </summary>
	public BarToggleButton() {
		// Sets the pseudo-classes for the initial value, because the change handler does not fire
		// for a default value.
		UpdateIsCheckedPseudoClasses(IsChecked);
	}

	private void OnIsCheckedChangedInternal() {
		// Pseudo-classes are updated before the event is raised, so handlers observe styles that
		// match the new state.
		UpdateIsCheckedPseudoClasses(IsChecked);
		OnIsCheckedChanged();
	}

	private void UpdateIsCheckedPseudoClasses(bool isChecked) {
		PseudoClasses.Set(":checked", isChecked);
		PseudoClasses.Set(":unchecked", !isChecked);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="BarToggleButton"/> is checked.
	/// </summary>
	public bool IsChecked {
		get => GetValue<bool>(IsCheckedProperty);
		set => SetValue(IsCheckedProperty, value);
	}

	/// <summary>
	/// Called when the button receives a signal to click programmatically.
	/// </summary>
	protected override void OnClick() {
		// The state flips before the base click, so the command and click handlers see the new
		// value.
		Toggle();
		base.OnClick();
	}

	/// <summary>
	/// Returns a new <see cref="BarToggleButtonAutomationPeer"/> for this control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() => new BarToggleButtonAutomationPeer(this);

	/// <summary>
	/// Called when the dependency property value for <see cref="IsChecked"/> changes.
	/// </summary>
	protected virtual void OnIsCheckedChanged() {
		RaiseEvent(new RoutedEventArgs(IsCheckedChangedEvent, this));
	}

	/// <summary>
	/// Overrides the style key to use the style defined for <see cref="BarButton"/>.
	/// </summary>
	protected override Type StyleKeyOverride
		=> typeof(BarButton);

	/// <summary>
	/// Toggles the toggle state between the checked and unchecked states.
	/// </summary>
	protected internal virtual void Toggle() {
		bool isChecked;
		if (IsChecked)
			isChecked = false;
		else
			isChecked = true;

		// Use SetCurrentValue() to preserve bindings
		SetCurrentValue(IsCheckedProperty, isChecked);
	}
}
