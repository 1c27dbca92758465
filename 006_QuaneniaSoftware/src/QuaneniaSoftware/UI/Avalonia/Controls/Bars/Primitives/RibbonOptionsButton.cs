using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia.Automation.Peers;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="Ribbon"/> options button.
/// </summary>
[ToolboxItem(false)]
public class RibbonOptionsButton : BarPopupButtonBase, ISupportsCoerceKeyTipText {

	/// <summary>
	/// Initializes the class.
	/// </summary>
	static RibbonOptionsButton() => ScreenTipService.ConfigureScreenTipProperties<RibbonOptionsButton>();

	/// <summary>
	/// Returns the owning <see cref="Ribbon"/>.
	/// </summary>
	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Creates an <see cref="AutomationPeer"/> for the control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() => new RibbonOptionsButtonAutomationPeer(this);

	/// <summary>
	/// Raised when the KeyTip is opening.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		// Only this button's own KeyTip is placed below it, not KeyTips for nested items.
		if (e.Source == this)
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
	}

	/// <summary>
	/// Raises when the <see cref="BarPopupButtonBase"/> is opening and provides the ability to initialize its dynamic <see cref="BarPopupButtonBase.Items"/>.
	/// </summary>
	protected override void OnOpening(CancelRoutedEventArgs e) {
		// The owning ribbon fills the menu on each opening, unless an opening handler already
		// handled the event.
		base.OnOpening(e);
		if (!e.Handled)
			this.Ribbon?.InitializeOptionsButtonMenu(this);
	}
}
