using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Input;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides factory support for menus and related menu items.
/// </summary>
public class BarsMenuFactory : MenuFactory<BarMenuFlyout, BarMenuItem, BarSeparator> {

	/// <summary>
	/// Creates and initializes the core <see cref="BarMenuItem"/> instance.
	/// </summary>
	/// <param name="options">The options to apply when creating the <see cref="BarMenuItem"/>.</param>
	/// <returns>A <see cref="BarMenuItem"/>.</returns>
	[SuppressMessage("Major Code Smell", "S1541:Methods and properties should not be too complex", Justification = "Ignore.")]
	protected override BarMenuItem CreateMenuItemCore(MenuFactoryMenuItemOptions options) {
		BarMenuItem result = new();

		// Apply configuration
		string? header = this.ResolveHeaderText(options.Text, options.AllowAccessKey);
		if (header is not null) result.Label = header;
		string? key = options.Key;
		// The key doubles as element name, lookup key and automation id so UI tests can locate the
		// item.
		if (key?.Length > 0) {
			result.Name = key;
			result.Key = key;
			AutomationProperties.SetAutomationId(result, key);
		}
		ICommand? command = options.Command;
		if (command is not null) result.Command = command;
		object? commandParameter = options.CommandParameter;
		if (commandParameter is not null) result.CommandParameter = commandParameter;
		KeyGesture? inputGesture = options.InputGesture;
		if (inputGesture is not null) result.InputGesture = inputGesture;
		// Hides the shortcut text only; the gesture is still assigned and can still be shown
		// elsewhere.
		if (this.AllowInputGestures == false) {
			result.IsInputGestureTextVisible = false;
		}
		
		// Apply the icon
		if (this.AllowIcons) {
			object? icon = this.ResolveIcon(options);
			IDataTemplate? iconTemplate = options.IconTemplate;
			// An icon template converts the resolved icon into a control; without one the icon
			// object is used as is.
			object? resolvedIcon = iconTemplate is not null ? this.CreateIconControl(icon, iconTemplate) : icon;

			if (resolvedIcon is not null) {
				result.SmallIcon = resolvedIcon;
			}
		}

		// Apply the checked state
		bool isChecked;
		// Toggle type is applied only when a checked state is given, so plain items never become
		// toggles.
		if (options.IsChecked is not null) {
			isChecked = options.IsChecked.GetValueOrDefault();
			result.IsChecked = isChecked;
			result.ToggleType = options.ToggleType;
		}
		
		// Set an initial placement mode
		result.SetCurrentValue(ToolTip.PlacementProperty, PlacementMode.Right);

		// Set ScreenTip
		string? description = options.Description;
		// A description wins as the screen tip; otherwise the header is used with access-key
		// underscores removed, so "_Open" shows "Open".
		if (description is not null && description.Length > 0) ScreenTipService.SetScreenTipHeader(result, description);
		else if (header is not null && options.AllowAccessKey) ScreenTipService.SetScreenTipHeader(result, header.Replace("_", ""));

		return result;
	}
}
