namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents a button that is displayed in the overflow area of the <see cref="RibbonQuickAccessToolBar"/> control.
/// </summary>
public class RibbonQuickAccessToolBarOverflowButton : BarButton
{
	// Fields
	private Control? overflowFlyoutContent;

	/// <summary>
	/// Initializes the <see cref="RibbonQuickAccessToolBarOverflowButton"/> type.
	/// </summary>
	static RibbonQuickAccessToolBarOverflowButton()
	{
		// The default is overridden so every instance reports itself as hosted in the quick-access
		// toolbar without needing an ancestor to set it.
		BarControlService.IsInRibbonQuickAccessToolBarProperty.OverrideDefaultValue<RibbonQuickAccessToolBarOverflowButton>(true);
		ScreenTipService.ConfigureScreenTipProperties<RibbonQuickAccessToolBarOverflowButton>();
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new RibbonQuickAccessToolBarOverflowButtonAutomationPeer(this);

	/// <summary>
	/// Calls the flyout closed functionality.
	/// </summary>
	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();

		// The field is set only when the opened flyout had control content, so a flyout that never
		// registered is not unregistered here.
		if (this.overflowFlyoutContent != null)
		{
			// Unregister from the content control of the overflow flyout.
			KeyTipService.Current.UpdateAttachedInputEvents(this.overflowFlyoutContent, false);
			// Clearing the reference keeps a later close from unregistering the same content twice
			// and releases the old flyout content.
			this.overflowFlyoutContent = null;
		}
	}

	/// <summary>
	/// Calls the flyout opened functionality.
	/// </summary>
	protected override void OnFlyoutOpened()
	{
		base.OnFlyoutOpened();

		// Only a Flyout whose content is a Control can host key tips; any other flyout type or
		// content is left unregistered.
		if (Flyout is Flyout flyout && flyout.Content is Control flyoutContent)
		{
			// Register with the key tip service with the content control of the overflow flyout.
			this.overflowFlyoutContent = flyoutContent;
			KeyTipService.Current.UpdateAttachedInputEvents(this.overflowFlyoutContent, true);
		}
	}

	/// <summary>
	/// Calls the key down functionality.
	/// </summary>
	/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		var key = e.Key;
		// Key is qualified because the control's own string Key property hides the Avalonia.Input.Key enum here.
		if (key == global::Avalonia.Input.Key.Up)
		{
			// Only Alt+Up closes the dropdown; a plain Up falls through to the base handling
			// unchanged.
			if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
			{
				CloseFlyout();
				e.Handled = true;
			}
		}
		else if (key == global::Avalonia.Input.Key.Down)
		{
			// Only Alt+Down opens the dropdown, matching the Alt+Up close gesture.
			if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
			{
				OpenFlyout();
				e.Handled = true;
			}
		}

		// The base handler still runs even after Alt+Up or Alt+Down marked the event handled, so
		// it must respect Handled if it should not act again.
		base.OnKeyDown(e);
	}

	/// <summary>
	/// Raises the <see cref="KeyTipService.KeyTipInvokedEvent"/>.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// Key tip events bubble, so only an invocation aimed at this button itself opens the
		// dropdown.
		if (e.Source == this)
		{
			// Make sure this gets the focus
			this.GetFirstFocusableVisualDescendant()?.Focus(NavigationMethod.Unspecified);

			// Focus is moved before opening so that closing the dropdown later has a focused
			// element inside the button to return to.
			OpenFlyout();

			e.Handled = true;
			// The flyout content becomes the next key tip scope, so the overflow items show their
			// own key tips; a non-Flyout or non-control content leaves the scope null.
			e.TargetScope = (Flyout as Flyout)?.Content as Control;
			// Runs when the key tip scope is popped: the dropdown is closed and focus goes back to
			// this button.
			e.PopScopeAction = delegate
			{
				this.GetFirstFocusableVisualDescendant()?.Focus(NavigationMethod.Unspecified);
				CloseFlyout();

				Focus(NavigationMethod.Unspecified);
			};
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyTipService.KeyTipOpeningEvent"/>.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			// A disabled button still handles the event but hides its key tip.
			e.IsVisible = IsEnabled;
			e.Handled = true;
		}

		// The base handler runs after the visibility is decided here.
		base.OnKeyTipOpening(e);
	}
}
