using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Platform;
using Avalonia.VisualTree;
using System;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a host for a <see cref="UserPromptControl"/> in an <see cref="OverlayHost"/>.
/// </summary>
public class UserPromptOverlayHost : WindowControlOverlayHost {
	#region Private Fields

	private readonly UserPromptControl userPromptControl;

	#endregion

	#region Public Fields
	
	/// <summary>
	/// Identifies the <see cref="HasTitleBar"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool?> HasTitleBarProperty = AvaloniaProperty.Register<UserPromptOverlayHost, bool?>(
		nameof(HasTitleBar),
		defaultValue: null,
		coerce: OnHasTitleBarCoerce);

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TitleProperty = AvaloniaProperty.Register<UserPromptOverlayHost, string>(
		nameof(Title));

	/// <summary>
	/// Identifies the <see cref="UserPromptControl"/> dependency property.
	/// </summary>
	public static readonly DirectProperty<UserPromptOverlayHost, UserPromptControl> UserPromptControlProperty = AvaloniaProperty.RegisterDirect<UserPromptOverlayHost, UserPromptControl>(
		nameof(UserPromptControl),
		x => x.UserPromptControl);

	#endregion

	// Reset HasTitleBar when title binding is updated
	static UserPromptOverlayHost() {
		// Coercing again makes a null HasTitleBar follow the new title, so setting or clearing
		// Title shows or hides the title bar without anyone touching HasTitleBar.
		TitleProperty.Changed.AddClassHandler<UserPromptOverlayHost>((x, _) => x.CoerceValue(HasTitleBarProperty));
	}
	#region Constructors/Destructors
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptOverlayHost"/> class.
	/// </summary>
	/// <param name="userPromptControl">The <see cref="UserPromptControl"/> to host.</param>
	/// <param name="title">The optional text to display in the title bar.</param>
	public UserPromptOverlayHost(UserPromptControl userPromptControl, string? title = null) {
		// The prompt control is required up front because the key, pointer and close handlers all
		// read it without null checks.
		this.userPromptControl = userPromptControl ?? throw new ArgumentNullException(nameof(userPromptControl));
		Title = title;
		// Title may equal the default and raise no change, so coercion is forced here to turn a
		// null HasTitleBar into a real value from the start.
		CoerceValue(HasTitleBarProperty);
	}

	#endregion
	
	#region Private Methods

	private void OnCancelExecuted() {
		// A null CloseResult becomes the enum default, so Escape or closing the window always
		// leaves a result set.
		UserPromptControl.Result = UserPromptControl.CloseResult.GetValueOrDefault();
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Gets or sets whether the host has a title bar.
	/// </summary>
	/// <remarks>
	/// The default value of null uses the existence of a <see cref="Title"/> to determine visibility.
	/// </remarks>
	public bool? HasTitleBar {
		get => GetValue(HasTitleBarProperty);
		set => SetValue(HasTitleBarProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="WindowControl"/> instance.
	/// </summary>
	internal WindowControl? WindowControlInternal => WindowControl;

	#endregion

	#region Private Methods

	/// <summary>
	/// An explicit true or false is kept as given; only null is replaced, with true exactly when
	/// Title is non-empty.
	/// </summary>
	private static bool? OnHasTitleBarCoerce(AvaloniaObject instance, bool? value) {
		// Allow value to be null, which sets using Title
		if (instance is UserPromptOverlayHost userPromptOverlayHost && !value.HasValue)
			value = !string.IsNullOrEmpty(userPromptOverlayHost.Title);
		return value;
	}

	#endregion
	
	#region OverlayHost

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		// The user prompt UI is technically rendered as a separate control (UserPromptControl) and the overlay host,
		// but the center area's margin due to the drop shadow can create visual discrepancies (a section that is not
		// clickable or part of the user prompt, for example), so turn off the shadow and manually set these properties instead

		base.OnApplyTemplate(e);
		// These replace the chrome that the disabled shadow would have drawn, so no margin ring
		// forms around the prompt that looks like part of it but does not react to clicks.
		UserPromptControl.CornerRadius = new CornerRadius(0);
		UserPromptControl.BorderThickness = new Thickness(0);
		UserPromptControl.IsShadowEnabled = false;
	}

	/// <inheritdoc />
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		// The default button is focused only after attachment, since focus cannot go to a control
		// that is not yet in the visual tree.
		base.OnAttachedToVisualTree(e);

		// Focus default button
		UserPromptControl.DetectAndFocusDefaultButton();
	}

	#endregion

	#region WindowControlOverlayHost

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e) {
		bool isHandled = false;
		// The copy gesture comes from the platform's hotkey settings rather than a fixed Ctrl+C,
		// so platforms with other copy keys work too; with no application or settings, copy is
		// simply never matched.
		var platformHotkeyConfiguration = Application.Current?.PlatformSettings?.HotkeyConfiguration;

		// Copy
		if (platformHotkeyConfiguration?.Copy?.Any(g => g.Matches(e)) == true) {
			UserPromptControl.CopyToClipboard(Title);
			isHandled = true;
		}
		else {
			// Other key gestures
			switch (e.Key) {
				// Cancel
				case Key.Escape:
					// Escape is marked handled even when closing is not allowed, so it does not
					// travel on to the base host.
					if (UserPromptControl.IsCloseAllowed)
						OnCancelExecuted();

					isHandled = true;
					break;

				// Help
				case Key.F1:
					// F1 is handled even when there is no help command, so it never reaches other
					// handlers.
					UserPromptControl.HelpCommand?.Execute(UserPromptControl.HelpCommandParameter);
					isHandled = true;
					break;
			}
		}

		if (isHandled)
			e.Handled = true;
		else
			base.OnKeyDown(e);
	}

	/// <inheritdoc />
	protected override void OnPreviewPointerPressed(object? sender, PointerPressedEventArgs e) {
		base.OnPreviewPointerPressed(sender, e);
		if (e.Handled)
			return;

		// Dragging from the header is done here only when the title bar is hidden, because the
		// title bar would otherwise do the dragging.
		if (HasTitleBar == false &&
			WindowControl is { } windowControl &&
			UserPromptControl is { } userPromptControl &&
			e.IsPointerOver(userPromptControl)
		) {
			// Check for the header area itself and any descendants
			string[] automationIds = [
				"HeaderArea",
				"StatusImage"
			];
			// The hit test checks every descendant with one of the header automation ids, so a
			// press on a child inside the header also starts a drag.
			var isHeaderArea = userPromptControl.GetVisualDescendants().Any(x => automationIds.Contains(x.GetValue(AutomationProperties.AutomationIdProperty)) && e.IsPointerOver(x));

			if (isHeaderArea) {
				// Marked handled before the drag begins so that controls under the header do not
				// also act on the press.
				e.Handled = true;
				windowControl.DragMove(e);
			}
		}
	}

	/// <inheritdoc />
	protected override void OnWindowControlChanged(WindowControl? oldValue, WindowControl? newValue) {
		base.OnWindowControlChanged(oldValue, newValue);
		// Unhook from the old window so a replaced window can no longer write a result into this
		// prompt.
		if (oldValue != null)
			oldValue.Closed -= OnWindowControlClosed;

		if (newValue != null)
			newValue.Closed += OnWindowControlClosed;
	}

	private void OnWindowControlClosed(object? sender, RoutedEventArgs e) {
		// Closing the window sets the close result the same way Escape does, but only when the
		// prompt allows closing.
		if (UserPromptControl.IsCloseAllowed)
			OnCancelExecuted();
	}

	/// <summary>
	/// Gets or sets the title to display in the title bar, if not null.
	/// </summary>
	public string? Title {
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="UserPromptControl"/> to host.
	/// </summary>
	public UserPromptControl UserPromptControl => userPromptControl;

	#endregion
}
