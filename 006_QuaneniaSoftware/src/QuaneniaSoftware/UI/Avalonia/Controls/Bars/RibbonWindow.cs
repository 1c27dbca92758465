using System;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Styling;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a window that is designed to host a ribbon.
/// </summary>
public class RibbonWindow : Window {

	/// <summary>
	/// Identifies the TitleBarTheme dependency property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme> TitleBarThemeProperty =
		AvaloniaProperty.Register<RibbonWindow, ControlTheme>(
			nameof(TitleBarTheme),
			defaultBindingMode: BindingMode.OneWay);


	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonWindow"/> class.
	/// </summary>
	public RibbonWindow() {
		// The license check runs on every construction, before any window setup.
		AssemblyInfo.Instance.ValidateLicense(this);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonWindowAutomationPeer(this);
	}

	/// <inheritdoc/>
	protected override Type StyleKeyOverride => typeof(RibbonWindow);

	/// <summary>
	/// Gets or sets the theme applied to the title bar of the window.
	/// </summary>
	public ControlTheme TitleBarTheme {
		get => GetValue(TitleBarThemeProperty);
		set => SetValue(TitleBarThemeProperty, value);
	}

}
