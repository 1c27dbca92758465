using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia.Automation.Peers;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="Ribbon"/> <see cref="QuickAccessToolBar"/> options button presented by a <see cref="Button"/>.
/// </summary>
public class RibbonQuickAccessToolBarCustomizeButton : BarPopupButtonBase, ISupportsCoerceKeyTipText {

	/// <summary>
	/// Initializes the class.
	/// </summary>
	static RibbonQuickAccessToolBarCustomizeButton() {
		// The button reports itself as inside the Quick Access Toolbar by default, without needing
		// a parent to set it.
		BarControlService.IsInRibbonQuickAccessToolBarProperty.OverrideDefaultValue<RibbonQuickAccessToolBarCustomizeButton>(true);
		ScreenTipService.ConfigureScreenTipProperties<RibbonQuickAccessToolBarCustomizeButton>();
	}

	/// <summary>
	/// Invoked whenever an unhandled <see cref="Button.Click"/> routed event reaches this class in its route.
	/// </summary>
	protected override void OnClick() {
		// A click opens the popup only when closed, before the base click handling runs.
		if (!base.IsOpen)
			this.Open();
		base.OnClick();
	}
	
	/// <summary>
	/// Returns the owning <see cref="Ribbon"/>.
	/// </summary>
	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Creates an <see cref="AutomationPeer"/> for the control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() => new RibbonQuickAccessToolBarCustomizeButtonAutomationPeer(this);
	
	/// <summary>
	/// Raises when the <see cref="BarPopupButtonBase"/> is opening and provides the ability to initialize its dynamic <see cref="BarPopupButtonBase.Items"/>.
	/// </summary>
	protected override void OnOpening(CancelRoutedEventArgs e) {
		base.OnOpening(e);
		// The menu is rebuilt by the ribbon each time it opens, unless an opening handler already
		// handled the event.
		if (!e.Handled)
			this.Ribbon?.InitializeQuickAccessToolBarCustomizeButtonMenu(this);
	}
	
	/// <summary>
	/// Raised when the KeyTip is opening.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		// The KeyTip shows only when the button is enabled and the ribbon's toolbar has its
		// customize button visible; without a ribbon it is hidden.
		if (e.Source == this)
			e.IsVisible = (this.IsEnabled) && (this.Ribbon?.QuickAccessToolBar?.IsCustomizeButtonVisible == true);
	}
}
