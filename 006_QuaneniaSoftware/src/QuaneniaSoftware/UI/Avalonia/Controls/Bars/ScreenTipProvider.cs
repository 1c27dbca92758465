using System;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents an object that provides screen tips.
/// </summary>
internal class ScreenTipProvider {

    private static string? GetInputGestureOrDefaultText(AvaloniaObject element) {

		// Return input gesture string if it should be displayed
		if (BarControlService.GetIsInputGestureTextVisible(element)) {
			var result = BarControlService.Current.InputGestureDisplayStringProvider.GetDisplayString(element);
			result = result?.Trim();
			// Returns " (" + text + ")" only for non-empty trimmed text; otherwise null, so
			// callers can append the result without checks.
			if (!string.IsNullOrEmpty(result))
				return " (" + result + ")";
		}

		return null;
    }

	#region CreateScreenTipUsingContent

	/// <summary>
	/// Creates a screen tip using the specified element and screen tip content.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="screenTipContent">Content of the screen tip.</param>
	/// <returns>
	/// The constructed <see cref="ScreenTip"/>, or <c>null</c> to forgo implicit creation.
	/// </returns>
	public virtual ScreenTip? CreateScreenTipUsingContent(AvaloniaObject element, object? screenTipContent) {

		// Treat whitespace-only string content as no content
		if (screenTipContent is string screenTipContentString && string.IsNullOrWhiteSpace(screenTipContentString))
			screenTipContent = null;

		bool usesDisplayString = false;
		bool usesLabel = false;

		// Try to use X:ScreenTip.Header, fallback to Label
		var screenTipHeader = ScreenTipService.GetScreenTipHeader(element);
		if (screenTipHeader is null) {
			usesLabel = true;
			screenTipHeader = BarControlService.CoerceTitleFromLabel(element);
		}

		// Trim leading/trailing whitespace and append any input gesture text
		if (screenTipHeader is string screenTipHeaderString) {
			screenTipHeaderString = screenTipHeaderString.Trim();
			// A header of only whitespace trims to empty and is treated as absent, so it cannot
			// produce a blank tip.
			screenTipHeader = (string.IsNullOrEmpty(screenTipHeaderString) ? null : screenTipHeaderString);

			if (screenTipHeader is not null) {
				var displayString = GetInputGestureOrDefaultText(element);
				if (!string.IsNullOrWhiteSpace(displayString)) {
					usesDisplayString = true;
					// Example: header "Paste" with a gesture display string "Ctrl+V" becomes
					// "Paste (Ctrl+V)".
					screenTipHeader = screenTipHeader?.ToString() + displayString;
				}
			}
		}

		// Ensure there is a valid screen tip content
		if ((screenTipHeader is not null) || (screenTipContent is not null)) {

			// Without content, the header becomes the content unless it came from the label without input gesture text
			if (screenTipContent is null && screenTipHeader is not null && (!usesLabel || usesDisplayString)) {
				screenTipContent = screenTipHeader;
				screenTipHeader = null;
			}

			return new ScreenTip(true) {
				Header = screenTipHeader,
				Content = screenTipContent,
				Footer = ScreenTipService.GetScreenTipFooter(element),
			};
		}

		// No tip is created when both header and content are absent, so no empty tooltip is shown.
		return null;
	}

	#endregion

	/// <summary>
	/// Returns whether the element of the bar item has an open popUp.
	/// </summary>
	protected virtual bool ElementHasPopupOpen(AvaloniaObject element) {
		return (element is BarPopupButtonBase popupButton && popupButton.IsOpen) || (element is MenuItem menuItem && menuItem.IsSubMenuOpen);
	}

	/// <summary>
	/// Returns if a screen tip should be enabled for an element based on its attached properties.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <returns>
	/// <c>true</c> if the screen tip should be enabled; otherwise, <c>false</c>.
	/// </returns>
	public virtual bool IsToolTipEnabled(AvaloniaObject element, object? toolTip) {
		// A tip is never shown while the element's popup or submenu is open.
		if (ElementHasPopupOpen(element)) return false;

		// Determine if element is a transient screen tip created to reflect label
		if (BarControlService.GetIsLabelVisible(element)) {
			if (toolTip is ScreenTip screenTip) {
				// This rebuilds the header text the way CreateScreenTipUsingContent does, label
				// plus gesture suffix, so it matches an implicit tip exactly; a header-only tip
				// only exists when no gesture text was added.
				string? labelButtonHeaderText = BarControlService.CoerceTitleFromLabel(element);
				if (!string.IsNullOrEmpty(labelButtonHeaderText))
					labelButtonHeaderText += GetInputGestureOrDefaultText(element);

				// The label is already visible, so a tip that repeats it adds nothing and is
				// suppressed.
				if (screenTip.IsImplicitlyCreatedWithHeaderText(labelButtonHeaderText)) {
					return false;
				}
			}
		}

		return true;
	}
}
