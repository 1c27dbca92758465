/*
 * Overflow button for a standalone tool bar that opens its flyout and links it to key tips. When
 * the flyout opens, its content gets key tip input handling, and the same element is detached on
 * close. Invoking the button's own key tip opens the flyout and scopes key tips to its content;
 * popping that scope closes the flyout and focuses the button again.
 */
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public class StandaloneToolBarOverflowButton : BarButton
{
	private Control _popupFirstFocusableVisualDescendant;

	internal bool IsPopupOpen
	{
		get
		{
			return base.Flyout?.IsOpen ?? false;
		}
		// Acts only when the flyout is a Flyout; otherwise setting this does nothing.
		set
		{
			if (base.Flyout is Flyout flyout)
			{
				if (value)
				{
					flyout.ShowAt(this);
				}
				else
				{
					flyout.Hide();
				}
			}
		}
	}

	static StandaloneToolBarOverflowButton()
	{
		ScreenTipService.ConfigureScreenTipProperties<StandaloneToolBarOverflowButton>();
	}

	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.StandaloneToolBarOverflowButtonAutomationPeer(this);
	}

	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();
		if (_popupFirstFocusableVisualDescendant != null)
		{
			KeyTipService.Current.UpdateAttachedInputEvents(_popupFirstFocusableVisualDescendant, attach: false);
			_popupFirstFocusableVisualDescendant = null;
		}
	}

	protected override void OnFlyoutOpened()
	{
		base.OnFlyoutOpened();
		// Content that is not a Control gets no key tip handling, and nothing is stored to detach
		// later.
		if (!(base.Flyout is Flyout { Content: Control content }))
		{
			return;
		}
		_popupFirstFocusableVisualDescendant = content;
		// The argument is named as the parameter of UpdateAttachedInputEvents.
		KeyTipService.Current.UpdateAttachedInputEvents(_popupFirstFocusableVisualDescendant, attach: true);
	}

	protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source != this)
		{
			return;
		}
		this.GetFirstFocusableVisualDescendant()?.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
		OpenFlyout();
		e.Handled = true;
		e.TargetScope = (base.Flyout as Flyout)?.Content as Control;
		e.PopScopeAction = delegate
		{
			this.GetFirstFocusableVisualDescendant()?.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
			CloseFlyout();
			Focus(NavigationMethod.Unspecified, KeyModifiers.None);
		};
	}

	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			// A disabled button shows no key tip.
			e.IsVisible = IsEnabled;
		}
		base.OnKeyTipOpening(e);
	}
}
