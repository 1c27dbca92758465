using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a drop-down button for a <see cref="BarComboBox"/>.
/// </summary>
[ToolboxItem(false)]
public class BarComboBoxDropDownButton : BarPopupButtonBase {

	// Private members
	private WeakReference<BarMenuGallery> firstGalleryReference;
	private bool isSyncingPopupState;

	/// <summary>
	/// Initializes a new instance.
	/// </summary>
	public BarComboBoxDropDownButton() {
		Items.CollectionChanged += Items_CollectionChanged;
	}

	/// <summary>
	/// Returns a value indicating whether the popup should set focus.
	/// </summary>
	private bool ShouldSetFocusOnPopup() {
		var owner = Owner;
		// With an editable, writable owner, focus goes to the text box instead of the popup.
		return !(owner is { IsEditable: true, IsReadOnly: false });
	}

	/// <summary>
	/// Gets the first available <see cref="BarMenuGallery"/> among the drop-down buttons items.
	/// </summary>
	internal BarMenuGallery FirstGallery {
		get {
			if (firstGalleryReference is not null) {
				if (firstGalleryReference.TryGetTarget(out var result))
					return result;
				// The gallery was collected; drop the dead reference and look again.
				firstGalleryReference = null;
			}

			// Only the container at index 0 is checked, and the result is cached weakly so the
			// button does not keep the gallery alive.
			if (this.Items.Count > 0 && ContainerFromIndex(0) is BarMenuGallery gallery) {
				this.FirstGallery = gallery;
				return gallery;
			}

			return null;
		}
		private set => firstGalleryReference = value != null ? new WeakReference<BarMenuGallery>(value) : null;
	}

	/// <summary>
	/// Updates the <see cref="ItemsControl.ItemsSource"/> property.
	/// </summary>
	private void UpdateItemsSource() {
		this.ItemsSource = this.Owner?.MenuItemsSource;
	}

	/// <summary>
	/// Clears the <see cref="P:FirstGallery" /> property.
	/// </summary>
	private void ClearFirstGallery() {
		this.FirstGallery = null;
	}

	/// <summary>
	/// Invokes their key tip behavior.
	/// </summary>
	internal void InvokeKeyTip(KeyTipInvokedEventArgs e) {
		this.WasPopupOpenedWithKeyboard = true;
		this.Open();
		e.Handled = true;
		e.TargetScope = this.Popup?.Child;
		// When the key tip scope is popped, the popup closes and focus goes back to the combo box.
		e.PopScopeAction = ClosePopupAndFocusOwner;
	}

	private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
		// Any item change may replace the first container, so the cached gallery is dropped.
		this.ClearFirstGallery();
	}

	/// <summary>
	/// Gets the <see cref="BarComboBox"/> that owns this button.
	/// </summary>
	internal BarComboBox Owner => this.TemplatedParent as BarComboBox;

	/// <summary>
	/// Gets the maximum height of the pop up.
	/// </summary>
	protected override double MaxPopupHeight {
		get
		{
			return this.Owner?.MaxPopupHeight ?? base.MaxPopupHeight;
		}
	}

	/// <summary>
	/// Gets the minimum width of the drop-down list.
	/// </summary>
	protected override double MinPopupWidth {
		get
		{
			var owner = this.Owner;
			// The drop-down is at least as wide as the combo box.
			return owner is null ? base.MinPopupWidth : owner.Bounds.Width;
		}
	}

	/// <summary>
	/// Raises the <see cref="E:Closed"/> event.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	protected override void OnClosed(RoutedEventArgs e) {
		// Setting the owner's IsPopupOpen can close this popup again; the flag stops that loop,
		// and base.OnClosed still runs once afterwards.
		if (isSyncingPopupState) return;

		try {
			isSyncingPopupState = true;
			var owner = this.Owner;
			if (owner is not null) {
				owner.Focus(NavigationMethod.Pointer);
				owner.SetCurrentValue(BarComboBox.IsPopupOpenProperty, false);
			}
		}
		finally
		{
			isSyncingPopupState = false;
		}

		base.OnClosed(e);
	}

	/// <summary>
	/// Returns a <see cref="AutomationPeer"/> for use in the automation infrastructure.
	/// </summary>
	/// <returns>A <see cref="AutomationPeer"/> for use in the automation infrastructure.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarComboBoxDropDownButtonAutomationPeer(this);
	}

	/// <summary>
	/// Raises the <see cref="E:Opened"/> event.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	protected override void OnOpened(RoutedEventArgs e) {
		if (isSyncingPopupState) return;

		try {
			isSyncingPopupState = true;
			var owner = this.Owner;
			if (owner is not null)
				owner.IsPopupOpen = true;
		}
		finally {
			isSyncingPopupState = false;
		}

		base.OnOpened(e);

		// Runs after the base handler so completion sees the list once it is open.
		if (this.Owner?.IsEditable == true)
			this.Owner.HighlightItemFromTextAndPerformCompletion(null);
	}

	/// <summary>
	/// Sets focus to the pop up if it was opened using a mouse press.
	/// </summary>
	/// <returns>False to indicate focus should not be set, or true to indicate focus should be set.</returns>
	protected override bool SetFocusForPopupTogglePointerPressed() {
		if (this.ShouldSetFocusOnPopup())
			return base.SetFocusForPopupTogglePointerPressed();
		
		var owner = this.Owner;
		var textBox = owner?.TextBox;
		return textBox?.Focus() ?? false;
	}

	/// <summary>
	/// Updates the pop up's placement.
	/// </summary>
	protected override void UpdatePopupPlacement() {
		// Items are refreshed from the owner before placement so the popup is measured with the
		// current items.
		this.UpdateItemsSource();
		base.UpdatePopupPlacement();
		if (this.Owner is { } owner && this.Popup is { } popup)
		{
			// Set after the base call so the popup opens under the whole combo box, not only the
			// button.
			popup.PlacementTarget = owner;
			popup.Placement = PlacementMode.Bottom;
		}
	}

	private void ClosePopupAndFocusOwner() {
		this.Close();
		this.Owner?.Focus(NavigationMethod.Tab);
	}
}
