using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Input;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents the application button in a <see cref="Ribbon"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonApplicationButton : BarButton, ISupportsCoerceKeyTipText
{
	/// <summary>
	/// Initializes the class.
	/// </summary>
	static RibbonApplicationButton()
	{
		// Configure ScreenTip properties
		ScreenTipService.ConfigureScreenTipProperties<RibbonApplicationButton>();

		// Set default label text
		var defaultLabelText = SR.GetString(SRName.UIApplicationButtonText);
		// The default key tip is generated from this same localized label, so both stay in step
		// unless one is set explicitly.
		BarButton.LabelProperty.OverrideDefaultValue<RibbonApplicationButton>(defaultLabelText);
		// Set default KeyTipText from the default label text
		BarButton.KeyTipTextProperty.OverrideDefaultValue<RibbonApplicationButton>(BarControlService.KeyTipTextGenerator.FromLabel(defaultLabelText));
	}

	private void CloseBackstageInternal()
	{
		var ribbon = Ribbon;
		if (ribbon != null)
			ribbon.IsBackstageOpen = false;
	}

	/// <summary>
	/// Gets whether a <see cref="RibbonBackstage"/> exists.
	/// </summary>
	internal bool HasBackstage => Ribbon?.Backstage != null;

	private void OpenBackstageInternal()
	{
		var ribbon = Ribbon;
		if (ribbon != null)
			ribbon.IsBackstageOpen = true;
	}

	/// <summary>
	/// Gets the <see cref="Ribbon"/> that contains this button.
	/// </summary>
	private Ribbon? Ribbon => this.FindAncestorOfType<Ribbon>();

	/// <summary>
	/// Called when the button is clicked.
	/// </summary>
	protected override void OnClick()
	{
		// Without a backstage the click does nothing, so the button never flips IsBackstageOpen on
		// a ribbon that has no page to show.
		if (HasBackstage)
			OpenBackstageInternal();
	}

	/// <summary>
	/// Returns an automation peer for this button.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new RibbonApplicationButtonAutomationPeer(this);
	}

	/// <summary>
	/// Raised when a key tip associated with the instance is invoked.
	/// </summary>
	protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// Only key tips raised by this button itself open the backstage; key tips bubbling up from
		// other sources are ignored.
		if (e.Source == this && HasBackstage)
		{
			OpenBackstageInternal();

			// When the Ribbon's backstage is closed, restore focus
			var backstage = Ribbon?.Backstage;
			if (backstage != null)
			{
				// Key tip navigation moves into the backstage so its tabs show their own key tips
				// next.
				e.TargetScope = backstage;
				// When the user backs out of the backstage scope, the backstage closes and focus
				// returns to this button.
				e.PopScopeAction = RestoreFocusAfterTabPageClosed;
			}
		}
	}

	/// <summary>
	/// Raised when a key tip associated with the instance is about to be opened.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			// Nudges the key tip 2 units down from its default position.
			e.VerticalOffset = 2;
		}
	}

	/// <summary>
	/// Closing comes first so that focus lands on the button after the overlay is gone, not inside
	/// the page being hidden.
	/// </summary>
	private void RestoreFocusAfterTabPageClosed()
	{
		CloseBackstageInternal();
		Focus(NavigationMethod.Directional);
	}
}
