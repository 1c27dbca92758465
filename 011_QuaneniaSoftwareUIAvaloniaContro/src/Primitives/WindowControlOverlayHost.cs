using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Hosts an overlay rendered in a <see cref="WindowControl"/>.
/// </summary>
[TemplatePart("PART_WindowControl", typeof(WindowControl), IsRequired = true)]
public class WindowControlOverlayHost : OverlayHost {
	#region Private Fields

	/// <summary>
	/// Set while this class itself moves or resizes the window, so those changes are not taken for
	/// user moves.
	/// </summary>
	private bool isStateBeingChanged;
	/// <summary>
	/// Remains true until the user moves or resizes the window in normal state; while it is true,
	/// each arrange centres the window again.
	/// </summary>
	private bool isInitialState = true;
	private WindowControl? windowControl;

	#endregion

	#region Public Fields
	
	/// <summary>
	/// Identifies the <see cref="WindowControlTheme"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> WindowControlThemeProperty = AvaloniaProperty.Register<WindowControlOverlayHost, ControlTheme?>(
		nameof(WindowControlTheme));

	#endregion

	#region Private Methods

	private void OnWindowControlLocationChanged(object? sender, RoutedEventArgs e) {
		ProcessStateChanged();
	}

	private void OnWindowControlSizeChanged(object? sender, SizeChangedEventArgs e) {
		ProcessStateChanged();
	}

	private void OnWindowControlStateChanged(object? sender, RoutedEventArgs e) {
		// Reset the window size and position when the state changes
		if (WindowControl is { } windowControl) {
			// The position and size written below come from this code, not from the user, so the
			// flag keeps centring switched on.
			isStateBeingChanged = true;
			try {
				switch (windowControl.WindowState) {
					// Minimized
					case WindowState.Minimized:
						windowControl.Left = 0;
						windowControl.Top = 0;
						break;

					// Maximized
					case WindowState.Maximized:
						// A maximized window fills its visual parent, starting at the parent's
						// top-left corner.
						if (windowControl.GetVisualParent() is { } windowControlParent) {
							windowControl.Left = 0;
							windowControl.Top = 0;
							var parentBounds = windowControlParent.Bounds;
							windowControl.Width = parentBounds.Width;
							windowControl.Height = parentBounds.Height;
						}
						break;
				}
			}
			finally {
				isStateBeingChanged = false;
			}
		}
	}

	/// <inheritdoc />
	protected override Size ArrangeOverride(Size finalSize) {
		// Arranging can resize the window and raise SizeChanged, which must not end the initial
		// centring.
		isStateBeingChanged = true;
		try {
			var result = base.ArrangeOverride(finalSize);
			if (isInitialState && WindowControl is { } windowControl && windowControl.WindowState == WindowState.Normal) {
				if (windowControl.FindAncestorOfType<Canvas>() is { } windowControlParent) {
					var parentBounds = windowControlParent.Bounds;
					var windowBounds = windowControl.Bounds;
					// Example: a 800-wide canvas and a 300-wide window give Left = (800 - 300) / 2
					// = 250.
					windowControl.Left = (parentBounds.Width - windowBounds.Width) / 2;
					windowControl.Top = (parentBounds.Height - windowBounds.Height) / 2;
				}
			}

			return result;
		}
		finally {
			isStateBeingChanged = false;
		}
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// Get throws when the part is missing, which is why the template part is marked required.
		WindowControl = e.NameScope.Get<WindowControl>("PART_WindowControl");
	}

	/// <summary>
	/// Occurs when the <see cref="WindowControl"/> property value is changed.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	protected virtual void OnWindowControlChanged(WindowControl? oldValue, WindowControl? newValue) {
		if (oldValue != null) {
			oldValue.LocationChanged -= OnWindowControlLocationChanged;
			oldValue.SizeChanged -= OnWindowControlSizeChanged;
			oldValue.StateChanged -= OnWindowControlStateChanged;
		}

		if (newValue != null) {
			newValue.LocationChanged += OnWindowControlLocationChanged;
			newValue.SizeChanged += OnWindowControlSizeChanged;
			newValue.StateChanged += OnWindowControlStateChanged;
		}
	}

	/// <summary>
	/// Gets the <see cref="WindowControl"/>.
	/// </summary>
	protected WindowControl? WindowControl {
		get => windowControl;
		private set {
			var oldValue = windowControl;
			windowControl = value;
			// This fires on every assignment, even when the same window is set again, so handlers
			// remove the old subscription before adding the new one.
			OnWindowControlChanged(oldValue, windowControl);
		}
	}

	/// <summary>
	/// Gets or sets an <see cref="ControlTheme"/> to apply to the <see cref="WindowControl"/>.
	/// </summary>
	public ControlTheme? WindowControlTheme {
		get => GetValue(WindowControlThemeProperty);
		set => SetValue(WindowControlThemeProperty, value);
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Processes a <see cref="WindowControl"/> location or size change, ending the initial centering
	/// once the window control has been moved or resized in normal state.
	/// </summary>
	private void ProcessStateChanged() {
		if (!isStateBeingChanged) {
			// Moves while minimized or maximized do not count, so a window restored to normal
			// before the user moved it is still centred.
			if (WindowControl is { } windowControl && windowControl.WindowState == WindowState.Normal)
				isInitialState = false;
		}
	}

	#endregion
}
