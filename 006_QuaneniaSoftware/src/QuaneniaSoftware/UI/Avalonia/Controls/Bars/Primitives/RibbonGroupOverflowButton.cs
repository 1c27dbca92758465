namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="RibbonGroup"/> element's overflow button.
/// </summary>
[ToolboxItem(false)]
public class RibbonGroupOverflowButton : BarPopupButtonBase
{
	private List<IDisposable>? menuBindings;

	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGroupOverflowButton"/> class.
	/// </summary>
	static RibbonGroupOverflowButton()
	{
		// Marks this button as a host for overflow menu items by default.
		BarControlService.IsOverflowMenuItemHostProperty.OverrideDefaultValue<RibbonGroupOverflowButton>(true);

		ScreenTipService.ConfigureScreenTipProperties<RibbonGroupOverflowButton>();
	}

	private static void DisposeBindings(List<IDisposable>? bindings)
	{
		if (bindings != null)
		{
			foreach (var binding in bindings)
				binding?.Dispose();
		}
	}

	/// <summary>
	/// Gets the containing <see cref="RibbonGroup"/> element.
	/// </summary>
	internal RibbonGroup? Owner
	{
		get => TemplatedParent as RibbonGroup;
	}

	private Ribbon? Ribbon
	{
		get => BarControlService.GetRootBarControl(this) as Ribbon;
	}

	protected override void OnClosed(RoutedEventArgs e)
	{
		// Exchange takes the current bindings and clears the field in one step, so a set of
		// bindings is disposed only once.
		var oldMenuBindings = Interlocked.Exchange(ref menuBindings, null);
		if (oldMenuBindings != null)
		{
			// Dispatch the disposal to ensure menu items do not remain selected after the popup closes
			Dispatcher.UIThread.InvokeAsync(() => DisposeBindings(oldMenuBindings));
		}

		base.OnClosed(e);
	}

	/// <summary>
	/// Creates an automation peer for the button.
	/// </summary>
	/// <returns>An automation peer for the button.</returns>
	/// <remarks>
	/// The automation peer is used to expose control information to accessibility and UI
	/// automation clients.
	/// </remarks>
	protected override AutomationPeer? OnCreateAutomationPeer() =>
		new Automation.Peers.RibbonGroupOverflowButtonAutomationPeer(this);

	/// <summary>
	/// Places the key tip right of center and below the button; the base handler is not called.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		// NOTE: A parent will cancel this event and apply its own layout
		if (ReferenceEquals(e.Source, this))
		{
			e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetCenter;
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
			e.Handled = true;
		}
	}

	protected override void OnOpening(CancelRoutedEventArgs e)
	{
		base.OnOpening(e);

		// Allow subclass to cancel opening
		if (!e.Handled)
		{
			// Initialize overflow bindings
			var newMenuBindings = Ribbon?.InitializeRibbonGroupOverflowButtonMenu(this);
			// Disposes any bindings left from an earlier opening before the new ones take their
			// place; a null Ribbon leaves the field null.
			DisposeBindings(Interlocked.Exchange(ref menuBindings, newMenuBindings));
		}
	}
}
