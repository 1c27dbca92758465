using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="BarSplitButton"/> that toggles the value of <see cref="IsChecked"/> when clicked.
/// </summary>
[PseudoClasses(":checked", ":unchecked")]
public class BarSplitToggleButton : BarSplitButton {

	/// <summary>
	/// Identifies the <see cref="IsChecked"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCheckedProperty = BarControlService.IsCheckedProperty.AddOwner<BarSplitToggleButton>();

	/// <summary>
	/// Identifies the <see cref="IsCheckedChanged"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCheckedChangedEvent = RoutedEvent.Register<BarSplitToggleButton, RoutedEventArgs>(
		"IsCheckedChanged",
		RoutingStrategies.Bubble);

	/// <summary>
	/// Occurs when the value of <see cref="IsChecked"/> has changed.
	/// </summary>
	public event EventHandler<RoutedEventArgs> IsCheckedChanged {
		add => this.AddHandler(IsCheckedChangedEvent, value);
		remove => this.RemoveHandler(IsCheckedChangedEvent, value);
	}

	/// <summary>
	/// Initializes static members of the <see cref="BarSplitToggleButton"/> class.
	/// </summary>
	static BarSplitToggleButton() {
		// Setup property change handlers
		IsCheckedProperty.Changed.AddClassHandler<BarSplitToggleButton>((x, e) => x.OnIsCheckedPropertyChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSplitToggleButton"/> class.
	/// </summary>
	public BarSplitToggleButton() {
		// Sets the pseudo classes for the initial unchecked value, because no change notification
		// fires for a default.
		this.UpdateCheckedPseudoClass();
	}

	private void OnIsCheckedPropertyChanged() {
		this.UpdateCheckedPseudoClass();
		this.OnIsCheckedChanged();
	}

	private void UpdateCheckedPseudoClass() {
		bool isChecked = this.IsChecked;
		this.PseudoClasses.Set(":checked", isChecked);
		this.PseudoClasses.Set(":unchecked", !isChecked);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="BarSplitToggleButton"/> is checked.
	/// </summary>
	/// <value><see langword="true"/> if the <see cref="BarSplitToggleButton"/> is checked; otherwise, <see langword="false"/>.</value>
	public bool IsChecked {
		get => this.GetValue<bool>(IsCheckedProperty);
		set => this.SetValue<bool>(IsCheckedProperty, value);
	}

	/// <inheritdoc />
	protected override void OnClick() {
		// The state toggles before the base click runs, so Click handlers and the command see the
		// new value, and it toggles even when the command cannot execute.
		this.Toggle();
		base.OnClick();
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarSplitToggleButtonAutomationPeer(this);
	}

	/// <summary>
	/// Raises the <see cref="IsCheckedChanged"/> event.
	/// </summary>
	protected virtual void OnIsCheckedChanged() {
		// Raise a routed event
		RoutedEventArgs e = new(IsCheckedChangedEvent, this);
		this.RaiseEvent(e);
	}

	/// <inheritdoc />
	protected override Type StyleKeyOverride => typeof(BarSplitButton);

	/// <summary>
	/// Toggles the value of <see cref="IsChecked"/>.
	/// </summary>
	protected internal virtual void Toggle() {
		bool isChecked = this.IsChecked ? false : true;
		// SetCurrentValue keeps any binding on IsChecked intact while changing its value.
		this.SetCurrentValue<bool>(IsCheckedProperty, isChecked);
	}
}
