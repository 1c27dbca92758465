using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="BarPopupButton"/> that can perform a primary action and additionally display a popup for alternative options.
/// </summary>
public class BarSplitButton : BarPopupButton {

	/// <summary>
	/// Identifies the <see cref="PopupIndicatorMargin"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<Thickness> PopupIndicatorMarginProperty = AvaloniaProperty.Register<BarSplitButton, Thickness>(
		"PopupIndicatorMargin",
		new Thickness(),
		false,
		BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="Click"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> ClickEvent = RoutedEvent.Register<BarSplitButton, RoutedEventArgs>(
		"Click",
		RoutingStrategies.Bubble);

	/// <summary>
	/// Occurs when the <see cref="BarSplitButton"/> is clicked.
	/// </summary>
	public event EventHandler<RoutedEventArgs> Click {
		add => this.AddHandler(ClickEvent, value);
		remove => this.RemoveHandler(ClickEvent, value);
	}

	/// <summary>
	/// Default returns focus to the main focus scope so invoking a bar button does not leave focus
	/// in the toolbar; other behaviors leave focus unchanged.
	/// </summary>
	private void TakeFocusIfNecessary() {
		switch (this.InvocationFocusBehavior) {
			case InvocationFocusBehavior.Default:
				BarsFocusManager.RestoreFocusToMainFocusScope(this);
				break;
			case InvocationFocusBehavior.Self:
				this.Focus();
				break;
		}
	}

	/// <summary>
	/// Raises the <see cref="ClickEvent"/> when the button is clicked.
	/// </summary>
	internal void RaiseClickEvent() {
		this.OnClick();
	}

	/// <inheritdoc />
	protected override void OnClick() {
		// Clicks are ignored while the command cannot execute, so neither the event nor the
		// command runs.
		if (this.CanEffectivelyExecute == false) return;

		this.TakeFocusIfNecessary();

		// Raise the event
		RoutedEventArgs e = new(ClickEvent, this);
		this.RaiseEvent(e);

		// Invoke the command
		if (e.Handled == false) {
			e.Handled = CommandHelper.Invoke(this.Command, this.CommandParameter, CommandOperation.Execute);
		}
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarSplitButtonAutomationPeer(this);
	}

	/// <summary>
	/// Gets or sets the margin around the popup indicator icon.
	/// </summary>
	/// <value>The <see cref="Thickness"/> of the margin around the popup indicator icon. The default is <c>Thickness(0,0,0,0)</c>.</value>
	public Thickness PopupIndicatorMargin {
		get => this.GetValue<Thickness>(PopupIndicatorMarginProperty);
		set => this.SetValue<Thickness>(PopupIndicatorMarginProperty, value);
	}

	/// <inheritdoc />
	protected override void UpdateEnabledProperties() {
		// Determine if the button itself can be invoked
		this.CanEffectivelyExecute = CommandHelper.CanExecute(this.Command, this.CommandParameter);

		// Determine if the popup can be opened
		if (this.PopupOpeningCommand is not null) {
			this.CanEffectivelyOpenPopup = CommandHelper.CanExecute(this.PopupOpeningCommand, this.CommandParameter);
		}
		else {
			// Without that command, the popup follows the main command's enabled state.
			this.CanEffectivelyOpenPopup = this.CanEffectivelyExecute;
		}
	}
}
