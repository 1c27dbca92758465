namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="RibbonGroup"/> element's collapsed button.
/// </summary>
[ToolboxItem(false)]
public class RibbonGroupCollapsedButton : BarButton, IHasNestedKeyTipElements
{
	private Control? groupContentContext;

	/// <summary>
	/// Identifies the <see cref="IsPopupOpen"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPopupOpenProperty =
		AvaloniaProperty.Register<RibbonGroupCollapsedButton, bool>(
			nameof(IsPopupOpen));

	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGroupCollapsedButton"/> class.
	/// </summary>
	static RibbonGroupCollapsedButton()
	{
		IsPopupOpenProperty.Changed.AddClassHandler<RibbonGroupCollapsedButton>((x, _) => x.OnIsPopupOpenChanged());

		ScreenTipService.ConfigureScreenTipProperties<RibbonGroupCollapsedButton>();
	}

	InputElement IHasNestedKeyTipElements.GetNestedKeyTipScope()
	{
		return GetNestedKeyTipScope();
	}

	/// <summary>
	/// Unsubscribes from the previous content before subscribing, so at most one control ever
	/// carries the handler; calling with no argument just detaches.
	/// </summary>
	private void SetGroupContentContext(Control? control = null)
	{
		if (groupContentContext is not null)
		{
			groupContentContext.ContextRequested -= GroupContentContextRequested;
			groupContentContext = null;
		}

		groupContentContext = control;
		if (groupContentContext is not null)
			groupContentContext.ContextRequested += GroupContentContextRequested;
	}

	internal InputElement? GetNestedKeyTipScope()
	{
		if ((Flyout is Flyout flyout) && (flyout.Content is Control result))
			return result;

		return null;
	}

	private void GroupContentContextRequested(object? sender, ContextRequestedEventArgs e)
	{
		// Forwards context menu requests from popup content to the root ribbon so they use the
		// ribbon's context handling.
		if (TemplatedParent is RibbonGroup ownerGroup)
			(BarControlService.GetRootBarControl(ownerGroup) as Ribbon)?.NotifyContextRequested(e);
	}

	private void OnIsPopupOpenChanged()
	{
		var flyout = Flyout;
		// Compares with the flyout state first so that syncing the property from flyout open and
		// close events does not show or hide the flyout again.
		if ((flyout is not null) && (flyout.IsOpen != IsPopupOpen))
		{
			if (IsPopupOpen)
				flyout.ShowAt(this);
			else
				flyout.Hide();
		}
	}

	/// <summary>
	/// Gets/sets whether the button drop-down is open.
	/// </summary>
	public bool IsPopupOpen
	{
		get => GetValue(IsPopupOpenProperty);
		set => SetValue(IsPopupOpenProperty, value);
	}

	/// <summary>
	/// Creates an automation peer for the command button.
	/// </summary>
	/// <returns>An automation peer for the command button.</returns>
	/// <remarks>
	/// The automation peer is used to expose control information to accessibility and UI
	/// automation clients.
	/// </remarks>
	protected override AutomationPeer? OnCreateAutomationPeer() =>
		new Automation.Peers.RibbonGroupCollapsedButtonAutomationPeer(this);

	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();

		SetGroupContentContext();
		// SetCurrentValue keeps any binding on IsPopupOpen in place while reflecting the closed
		// state.
		SetCurrentValue(IsPopupOpenProperty, false);
	}

	protected override void OnFlyoutOpened()
	{
		base.OnFlyoutOpened();

		SetCurrentValue(IsPopupOpenProperty, true);

		if (Flyout is Flyout dropDownFlyout)
		{
			if (dropDownFlyout.Content is Control control)
			{
				control.Focus();
				SetGroupContentContext(control);
			}
		}

		// Deferred to Loaded priority so the automation children cache is reset after the popup
		// content has been loaded.
		Dispatcher.UIThread.InvokeAsync(
			OnFlyoutOpenedContinued,
			DispatcherPriority.Loaded
		);
	}

	/// <summary>
	/// Handles the <see cref="InputElement.KeyDown"/> event for the drop-down button.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Handle key
		// Key is qualified because the control's own string Key property hides the Avalonia.Input.Key enum here.
		switch (e.Key)
		{
			case global::Avalonia.Input.Key.Down:
				if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
				{
					if (!IsPopupOpen)
					{
						// Alt+Down opens and Alt+Up closes only when the popup is in the opposite
						// state; otherwise the key goes on to the base handler unhandled.
						WasPopupOpenedWithKeyboard = true;
						OpenFlyout();
						e.Handled = true;
					}
				}
				break;
			case global::Avalonia.Input.Key.Up:
				if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
				{
					if (IsPopupOpen)
					{
						WasPopupOpenedWithKeyboard = true;
						CloseFlyout();
						e.Handled = true;
					}
				}
				break;
		}

		base.OnKeyDown(e);
	}

	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		// NOTE: A parent may cancel this event and apply their own location logic
		if (ReferenceEquals(e.Source, this))
		{
			// The key tip is hidden when the button is scrolled out of view inside an overflow
			// presenter.
			e.IsVisible = ScrollableOverflowPresenter.IsDescendantVisibleWithin(this);

			// Prevent a parent ribbon from moving the key tip
			e.Handled = true;
		}

		base.OnKeyTipOpening(e);
	}

	private void OnFlyoutOpenedContinued()
	{
		((global::Avalonia.Automation.Peers.ControlAutomationPeer.FromElement(this) as Automation.Peers.RibbonGroupCollapsedButtonAutomationPeer))?.ResetChildrenCache();
	}
}
