using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using System.ComponentModel;
using System.Windows.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a split menu item that can execute primary and secondary actions.
/// </summary>
[TemplatePart("PART_PopupToggle", typeof(IInputElement), IsRequired = true)]
[PseudoClasses(":pressed")]
[ToolboxItem(false)]
public class BarSplitMenuItem : BarMenuItem {

	private bool isPressed;
	private Visual? popupToggle;

	/// <summary>
	/// Walks up the logical parents to the nearest menu and closes it, which also closes any nested
	/// submenus of that menu.
	/// </summary>
	private static void CloseMenu(StyledElement? current) {
		while (current is not null) {
			if (current is MenuBase menu) {
				menu.Close();
				break;
			}
			current = current.Parent;
		}
	}

	/// <summary>
	/// Only the main part counts as a click; presses over the popup toggle fall through to normal
	/// submenu handling.
	/// </summary>
	private bool IsPointerInput(PointerEventArgs e) => e.IsPointerOver(this) && this.IsPointerOverToggle(e) == false;

	private bool IsPointerOverToggle(PointerEventArgs e) {
		Visual? toggle = this.PopupToggle;
		return toggle is not null && e.IsPointerOver(toggle);
	}

	private bool IsPressed {
		get => this.isPressed;
		set {
			if (this.isPressed != value) {
				this.isPressed = value;
				this.PseudoClasses.Set(":pressed", this.isPressed);
			}
		}
	}

	private Visual? PopupToggle {
		get => this.popupToggle;
		set => this.popupToggle = value;
	}

	/// <inheritdoc />
	protected override bool CanExplicitlyToggleOnClick => this.ItemsView.Count > 0;

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		this.PopupToggle = e.NameScope.Get<Visual>("PART_PopupToggle");
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarSplitMenuItemAutomationPeer(this);
	}

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e) {
		// Enter runs the main action; the base handler still runs afterwards even though the event
		// is marked handled.
		// Key is qualified because the control's own string Key property hides the Avalonia.Input.Key enum here.
		if (e.Key == global::Avalonia.Input.Key.Enter) {
			e.Handled = true;
			this.OnClick(e);
		}
		base.OnKeyDown(e);
	}

	/// <inheritdoc />
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		// A left press on the main part marks it pressed and closes any open submenu so the click
		// does not also open the popup.
		if (this.IsPointerInput(e)) {
			PointerPoint point = e.GetCurrentPoint(this);
			if (point.Properties.IsLeftButtonPressed) {
				this.IsPressed = true;
				this.IsSubMenuOpen = false;
				e.Handled = true;
				return;
			}
		}

		base.OnPointerPressed(e);
	}

	/// <inheritdoc />
	protected override void OnPointerReleased(PointerReleasedEventArgs e) {
		// A click needs both press and release on the main part with the left button; releasing
		// elsewhere only clears the pressed state.
		if (this.IsPressed) {
			this.IsPressed = false;
			if (this.IsPointerInput(e) && e.InitialPressMouseButton == MouseButton.Left) {
				this.OnClick(e);

				if (this.StaysOpenOnClick == false) {
					CloseMenu(this);
				}

				e.Handled = true;
				return;
			}
		}

		base.OnPointerReleased(e);
	}

	/// <inheritdoc />
	protected override void UpdateEnabledProperties() {
		// Determine if the button itself can be invoked
		this.CanEffectivelyExecute = CommandHelper.CanExecute(this.Command, this.CommandParameter);

		// Determine if the popup can be opened
		if (this.PopupOpeningCommand is not null) {
			// The popup also needs child items, so an empty split menu item never opens a submenu.
			this.CanEffectivelyOpenPopup = CommandHelper.CanExecute(this.PopupOpeningCommand, this.CommandParameter) &&
				this.HasSubMenu;
		}
		else {
			this.CanEffectivelyOpenPopup = this.CanEffectivelyExecute && this.HasSubMenu;
		}
	}
}
