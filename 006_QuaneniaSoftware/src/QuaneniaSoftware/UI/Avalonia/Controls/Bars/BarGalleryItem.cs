using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	
	/// <summary>
	/// Represents an item in a <see cref="RibbonGallery"/>. 
	/// </summary>
	[PseudoClasses(":highlighted", ":label-visible", ":pressed", ":selected")]
	[ToolboxItem(false)]
	public class BarGalleryItem : ContentControl {

		/// <summary>
		/// Identifies the <see cref="HasHighlight"/> binding-only avalonia property.
		/// </summary>
		public static readonly StyledProperty<bool> HasHighlightProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(HasHighlight),
			false);

		/// <summary>
		/// Identifies the <see cref="IsHighlighted"/> attached property.
		/// </summary>
		public static readonly StyledProperty<bool> IsHighlightedProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(IsHighlighted),
			coerce: (b, c) => ((BarGalleryItem)b).HasHighlight | c);

		/// <summary>
		/// Identifies the <see cref="IsPressed"/> binding-only avalonia property.
		/// </summary>
		public static readonly StyledProperty<bool> IsPressedProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(IsPressed));

		/// <summary>
		/// Identifies the <see cref="IsSelected"/> attached property.
		/// </summary>
		public static readonly StyledProperty<bool> IsSelectedProperty = SelectingItemsControl.IsSelectedProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="KeyTipText"/> attached property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="Label"/> avalonia property.
		/// </summary>
		public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="LayoutBehavior"/> avalonia property.
		/// </summary>
		public static readonly StyledProperty<BarGalleryItemLayoutBehavior> LayoutBehaviorProperty = AvaloniaProperty.Register<BarGalleryItem, BarGalleryItemLayoutBehavior>(
			nameof(LayoutBehavior));

		/// <summary>
		/// Identifies the <see cref="ScreenTipFooter"/> attached property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="ScreenTipHeader"/> attached property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="UseAccentedBorder"/> binding-only avalonia property.
		/// </summary>
		public static readonly StyledProperty<bool> UseAccentedBorderProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(UseAccentedBorder),
			coerce: (b, v) => ((BarGalleryItem)b).LayoutBehavior != BarGalleryItemLayoutBehavior.MenuItem && v);

		/// <summary>
		/// Identifies the <see cref="UseMenuItemAppearance"/> binding-only avalonia property.
		/// </summary>
		public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(UseMenuItemAppearance),
			coerce: (b, v) => ((BarGalleryItem)b).LayoutBehavior == BarGalleryItemLayoutBehavior.MenuItem || v);

		/// <summary>
		/// Initializes static members of the <see cref="BarGalleryItem"/> class.
		/// </summary>
		static BarGalleryItem() {
			// Gallery items take keyboard focus by default so arrow, Return and Space handling and
			// the focus-driven highlight work without extra setup.
			FocusableProperty.OverrideDefaultValue<BarGalleryItem>(true);

			// A layout behavior change re-coerces the two appearance flags, whose coercion
			// callbacks read LayoutBehavior.
			LayoutBehaviorProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.OnLayoutBehaviorChanged(e));
			// The label-visible pseudo class depends on UseMenuItemAppearance, so it must refresh
			// when the coerced value changes.
			UseMenuItemAppearanceProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// HasHighlight feeds the IsHighlighted coercion and the parent gallery's highlighted
			// item, so it gets its own handler rather than only a pseudo class refresh.
			HasHighlightProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.OnHasHighlightChanged(e));
			IsHighlightedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());
			IsPressedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());
			IsSelectedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());
			BarControlService.IsLabelVisibleProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// Layout behavior changes border and menu item appearance, which can change the
			// desired size, so a new measure pass is requested.
			Layoutable.AffectsMeasure<BarGalleryItem>(LayoutBehaviorProperty);

			ScreenTipService.ConfigureScreenTipProperties<BarGalleryItem>();

			// Key tip events are handled at class level and forwarded to the virtual instance
			// methods so derived items can override them.
			KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarGalleryItem>(OnKeyTipInvoked);
			KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarGalleryItem>(OnKeyTipOpening);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the item is highlighted.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the item is highlighted; otherwise, <see langword="false"/>.
		/// </value>
		public bool HasHighlight {
			get => GetValue(HasHighlightProperty);
			internal set => SetValue(HasHighlightProperty, value);
		}

		/// <summary>
		/// Closes the popup.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the popup was closed; otherwise, <see langword="false"/> .
		/// </returns>
		private bool ClosePopup() {
			// Only an open combo box popup is closed; focus moves to the combo box first so it
			// does not stay inside a popup that is about to close.
			if (GetParentBarComboBox() is { IsPopupOpen: true } barComboBox) {
				barComboBox.Focus(NavigationMethod.Pointer, KeyModifiers.None);
				barComboBox.SetCurrentValue(BarComboBox.IsPopupOpenProperty, false);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the parent <see cref="BarComboBox"/> hosting this item, if any.
		/// </summary>
		/// <returns>A <see cref="BarComboBox"/>, if found; otherwise, <see langword="null"/>.</returns>
		private BarComboBox? GetParentBarComboBox() {
			// The chain only matches an item in a BarMenuGallery shown by a
			// BarComboBoxDropDownButton templated inside a BarComboBox; any other nesting returns
			// null.
			if (ParentItemsControl is BarMenuGallery menuGallery)
				// Check if this menu is in the drop down button of a BarComboBox
				if (menuGallery.FindAncestorOfType<ItemsPresenter>() is { } itemsPresenter)
					if (itemsPresenter.TemplatedParent is BarComboBoxDropDownButton dropDownButton)
						if (dropDownButton.TemplatedParent is BarComboBox barComboBox)
							return barComboBox;

			return null;
		}

		/// <summary>
		/// Invoked when the <see cref="HasHighlightProperty"/> is changed.
		/// </summary>
		/// <param name="e">An <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
		private void OnHasHighlightChanged(AvaloniaPropertyChangedEventArgs e) {
			// Notify changes
			CoerceValue(IsHighlightedProperty);
			// Keeps the parent gallery's single highlighted item in step; a true value marks this
			// item and false clears it.
			ParentItemsControl?.UpdateHighlightedItem(this, true.Equals(e.NewValue));
		}

		/// <summary>
		/// Invoked when the <see cref="LayoutBehaviorProperty"/> is changed.
		/// </summary>
		private void OnLayoutBehaviorChanged(AvaloniaPropertyChangedEventArgs e) {
			// Notify changes
			CoerceValue(UseAccentedBorderProperty);
			// Both flags are coerced from LayoutBehavior, so MenuItem behavior forces menu
			// appearance on and the accented border off.
			CoerceValue(UseMenuItemAppearanceProperty);
		}

		/// <summary>
		/// Occurs when the associated key tip receives the invoked event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="RoutedEventArgs"/> containing the event data.</param>
		private static void OnKeyTipInvoked([AllowNull] object sender, RoutedEventArgs e) {
			(sender as BarGalleryItem)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);
		}

		/// <summary>
		/// Occurs when the associated key tip is opening.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="RoutedEventArgs"/> containing the event data.</param>
		private static void OnKeyTipOpening([AllowNull] object sender, RoutedEventArgs e) {
			(sender as BarGalleryItem)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);
		}

		/// <summary>
		/// Gets the parent <see cref="BarGalleryBase"/>, if any.
		/// </summary>
		/// <value>The parent <see cref="BarGalleryBase"/>, if any.</value>
		private BarGalleryBase? ParentItemsControl => ItemsControl.ItemsControlFromItemContainer(this) as BarGalleryBase;

		/// <summary>
		/// Attempts to invoke the item.
		/// </summary>
		private void TryInvokeItem() {
			// With StaysOpenOnClick, focus restoration is skipped, but a hosting combo box popup
			// is still closed.
			if (ParentItemsControl?.StaysOpenOnClick is true) {
				// A bar popup will always close regardless
				// BarRibbonPopupTests.Popup_GalleryThumb_Click_StaysOpen
				ClosePopup();
			}
			else {
				// Get the type of control to restore keyboard focus to when the item is invoked
				InvocationFocusBehavior focusBehavior;
				// focusControl is only used by the Self behavior; it may be null, in which case
				// focus is left where it is.
				Control? focusControl;
				if (ParentItemsControl is RibbonGallery ribbonGallery) {
					focusBehavior = ribbonGallery.InvocationFocusBehavior;
					focusControl = ribbonGallery.MoreButton;
				}
				else
					BarsHelper.GetRootPopupAnchorInvocationFocusBehavior(this, out focusControl, out focusBehavior);

				// Behaviors other than Default and Self leave focus untouched.
				switch (focusBehavior) {
					case InvocationFocusBehavior.Default:
						// Set focus to last known location within main focus scope
						// BarAdvancedComboBoxTests.Popup_Item_Click
						// BarGalleryTests.Popup_Item_Click
						// BarLocationTests.FocusRestore_WindowWithRibbonAndItemsControl_FluentDataGrid_AfterButtonClick
						// BarLocationTests.FocusRestore_WindowWithRibbonAndListBox_AfterButtonClick
						// BarLocationTests.FocusRestore_WindowWithRibbonAndTreeView_AfterButtonClick
						BarsFocusManager.RestoreFocusToMainFocusScope(this);
						break;

					case InvocationFocusBehavior.Self:
						// Close a parent combo box popup, otherwise focus the associated control
						// BarGalleryTests.PopupWindow_Item_Click_RestoreFocus_Self
						// BarGalleryTests.RibbonTab_Item_Click_RestoreFocus_Self
						// RibbonTests.ContextualTabGroup_Tab_Item_Click_RestoreFocus_Self
						if (!ClosePopup())
							focusControl?.Focus();
						break;
				}
			}

			// Raise the item click event
			ParentItemsControl?.NotifyItemClick(this);
		}

		/// <summary>
		/// Updates the pseudo classes based on current state.
		/// </summary>
		private void UpdatePseudoClasses() {
			// IsHighlighted is coerced as HasHighlight OR the set value, so the item shows
			// highlighted while either is true.
			PseudoClasses.Set(":highlighted", IsHighlighted);
			// Menu item appearance always shows the label, whatever the label-visibility setting.
			PseudoClasses.Set(":label-visible", UseMenuItemAppearance || BarControlService.GetIsLabelVisible(this));
			PseudoClasses.Set(":pressed", IsPressed);
			PseudoClasses.Set(":selected", IsSelected);
		}

		#region IsHighlighted Attached Property

		/// <summary>
		/// Gets or sets a value indicating whether the item is highlighted.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the item is highlighted; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsHighlighted {
			get => GetValue(IsHighlightedProperty);
			set => SetValue(IsHighlightedProperty, value);
		}

		#endregion

		#region IsPressed Attached Property

		/// <summary>
		/// Gets or sets a value indicating whether the item is pressed.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the item is pressed; otherwise, <see langword="false"/>.
		/// </value>
		/// <remarks>
		/// It's difficult to support a pressed state because pointer events are typically going to bubble up
		/// to the owner gallery.  By listening for pointer events at the gallery level reusing the same container
		/// type to display a different item, the pointer is likely going to still be captured by the gallery
		/// instead of the new container.  This makes it difficult to track the released event, which would normally
		/// indicate that the pressed state needs to be ended.  The idea of a pressed state for just half a second is
		/// questionable anyway, so this is why the property is read-only.
		/// </remarks>
		public bool IsPressed {
			get => GetValue(IsPressedProperty);
			private set => SetValue(IsPressedProperty, value);
		}

		#endregion

		#region IsSelected Attached Property

		/// <summary>
		/// Gets or sets a value indicating whether the item is selected.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the item is selected; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsSelected {
			get => GetValue(IsSelectedProperty);
			set => SetValue(IsSelectedProperty, value);
		}

		#endregion

		#region KeyTipText Attached Property

		/// <summary>
		/// Gets or sets the key tip text for the item.
		/// </summary>
		/// <value>The key tip text for the item.</value>
		public string? KeyTipText {
			get => GetValue(KeyTipTextProperty);
			set => SetValue(KeyTipTextProperty, value);
		}

		#endregion

		#region Label Attached Property

		/// <summary>
		/// Gets or sets a text description of the item.
		/// </summary>
		/// <value>A text description of the item.</value>
		public string? Label {
			get => GetValue(LabelProperty);
			set => SetValue(LabelProperty, value);
		}

		#endregion

		#region LayoutBehavior Attached Property

		/// <summary>
		/// Gets or sets the <see cref="BarGalleryItemLayoutBehavior"/> used by Ribbon container controls when measuring and arranging
		/// the child controls within.
		/// </summary>
		/// <value>
		/// The <see cref="BarGalleryItemLayoutBehavior"/> used by Ribbon container controls when measuring and arranging
		/// the child controls within.
		/// </value>
		public BarGalleryItemLayoutBehavior LayoutBehavior {
			get => GetValue(LayoutBehaviorProperty);
			set => SetValue(LayoutBehaviorProperty, value);
		}

		#endregion

		/// <summary>
		/// Returns a <see cref="AutomationPeer"/> for use by the UI automation framework.
		/// </summary>
		/// <returns>The <see cref="AutomationPeer"/> for use by the UI automation framework.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new BarGalleryItemAutomationPeer(this);
		}

		/// <summary>
		/// Handles the element receiving focus.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
		protected override void OnGotFocus(FocusChangedEventArgs e) {
			// The base call runs first so focus state is current before the highlight changes.
			base.OnGotFocus(e);

			// We do not test for e.Handled when on focus event is raised, because it always gets fired first by a child.
			HasHighlight = true;
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Input.InputElement.KeyDown" /> event occurs.
		/// </summary>
		/// <param name="e">An <see cref="KeyEventArgs" /> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e) {
			// Only keys aimed at this item are handled, so keys meant for nested content are not
			// taken over.
			if (!e.Handled && e.Source == this)
				switch (e.Key) {
					// Activate the item
					// BarGalleryTests.KeyDown_ReturnKey_KeyDownRoutedEvent
					// BarGalleryTests.Standard_KeyDown_ReturnKey_KeyDownRoutedEvent
					case Key.Return:
						// Return invokes immediately on key down, while Space only presses here
						// and invokes on key up.
						e.Handled = true;
						TryInvokeItem();
						break;

					// Set pressed state
					// BarGalleryTests.KeyDown_Space_KeyDownRoutedEvent
					case Key.Space when !e.KeyModifiers.HasFlag(KeyModifiers.Alt):
						IsPressed = true;
						e.Handled = true;
						break;
				}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Invoked when the associated key tip receives the invoked event.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> containing the event data.</param>
		protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
			if (e.Source == this) {
				e.Handled = true;
				// Key tip invocation allows focus to be restored after the key tip session ends.
				e.CanRestoreFocus = true;
				TryInvokeItem();
			}
		}

		/// <summary>
		/// Invoked when the associated key tip is opening.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> containing the event data.</param>
		protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
			if (e.Source == this) {
				// Set alignment properties back to default
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft;
				// Offsets the key tip 16 pixels from the item's left edge, overriding alignment
				// set by an enclosing control.
				e.HorizontalOffset = 16;
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipBottomAtTargetBottom;
			}
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Input.InputElement.KeyUp" /> event occurs.
		/// </summary>
		/// <param name="e">An <see cref="KeyEventArgs" /> that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs e) {
			if (e.Source == this) {
				// Activate the item
				if (e.Key == Key.Space) {
					// Pressed is always cleared on Space release, even with Alt held, so the item
					// cannot stay stuck pressed.
					IsPressed = false;
					if (!e.KeyModifiers.HasFlag(KeyModifiers.Alt)) {
						e.Handled = true;
						TryInvokeItem();
					}
				}
			}

			base.OnKeyUp(e);
		}

		/// <summary>
		/// Handles the element losing focus.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
		protected override void OnLostFocus(FocusChangedEventArgs e) {
			base.OnLostFocus(e);

			// Remove highlight if we're the source, otherwise item will keep highlight of subcontrol.
			if (e.Source == this)
				HasHighlight = false;
		}

		/// <summary>
		/// Invoked when an unhandled <see cref="PointerCaptureLostEvent"/> routed event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <param name="e">An <see cref="PointerCaptureLostEventArgs"/> that contains the event data. This event data reports details about the pointer capture event and provides a property that is used to mark the event as handled.</param>
		protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e) {
			base.OnPointerCaptureLost(e);

			// Remove highlight if we're the source, otherwise item will keep highlight of subcontrol.
			if (e.Source == this)
				HasHighlight = false;
		}

		/// <summary>
		/// Handles the pointer leaving the element.
		/// </summary>
		/// <param name="e">A <see cref="PointerEventArgs"/> that contains the event data.</param>
		protected override void OnPointerExited(PointerEventArgs e) {
			// Leaving the item cancels a pending press, so a later release elsewhere does not
			// invoke it.
			HasHighlight = false;
			IsPressed = false;

			base.OnPointerExited(e);
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Input.InputElement.PointerMoved" /> event occurs.
		/// </summary>
		/// <param name="e">A <see cref="PointerEventArgs" /> that contains the event data.</param>
		protected override void OnPointerMoved(PointerEventArgs e) {
			// Moves over child content still count, but the pointer must be over this item to
			// highlight it.
			if (e.IsPointerOver(this))
				HasHighlight = true;
			base.OnPointerMoved(e);
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Input.InputElement.PointerPressed" /> event occurs.
		/// </summary>
		/// <param name="e">An <see cref="PointerPressedEventArgs" /> that contains the event data.</param>
		protected override void OnPointerPressed(PointerPressedEventArgs e) {
			// A press only counts inside a gallery, since invocation needs the parent gallery to
			// raise the item click.
			if (!e.Handled && ParentItemsControl is not null && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) {
				IsPressed = true;
				e.Handled = true;
			}
			base.OnPointerPressed(e);
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Input.InputElement.PointerReleased" /> event occurs.
		/// </summary>
		/// <param name="e">An <see cref="PointerReleasedEventArgs" /> that contains the event data.</param>
		protected override void OnPointerReleased(PointerReleasedEventArgs e) {
			// Invokes only when the press started on this item; a release without a matching press
			// is ignored.
			if (!e.Handled && IsPressed) {
				e.Handled = true;
				TryInvokeItem();
			}
			IsPressed = false;

			base.OnPointerReleased(e);
		}

		#region ScreenTip... Attached Properties

		/// <summary>
		/// Gets or sets the screen tip footer for the item.
		/// </summary>
		/// <value>The screen tip footer for the item.</value>
		public object? ScreenTipFooter {
			get => GetValue(ScreenTipFooterProperty);
			set => SetValue(ScreenTipFooterProperty, value);
		}

		/// <summary>
		/// Gets or sets the screen tip header for the item.
		/// </summary>
		/// <value>The screen tip header for the item.</value>
		public object? ScreenTipHeader {
			get => GetValue(ScreenTipHeaderProperty);
			set => SetValue(ScreenTipHeaderProperty, value);
		}

		#endregion

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </returns>
		public override string ToString() {
			// Example: an item labelled Blue gives its full type name followed by [Label='Blue'].
			return this.GetType().FullName + "[Label='" + Label + "']";
		}

		#region UseAccentedBorder Attached Property

		/// <summary>
		/// Gets or sets a value indicating whether the item should use an accented border.
		/// </summary>
		/// <value>
		/// <c>true</c> to use an accented border; otherwise, <c>false</c>.
		/// </value>
		public bool UseAccentedBorder {
			get => GetValue(UseAccentedBorderProperty);
			set => SetValue(UseAccentedBorderProperty, value);
		}

		#endregion

		#region UseMenuItemAppearance Attached Property

		/// <summary>
		/// Gets or sets a value indicating whether the control displays its MenuItem appearance.
		/// </summary>
		/// <value>
		/// <c>true</c> if the control displays its MenuItem appearance; otherwise, <c>false</c>.
		/// </value>
		public bool UseMenuItemAppearance {
			get => GetValue(UseMenuItemAppearanceProperty);
			set => SetValue(UseMenuItemAppearanceProperty, value);
		}

		#endregion

	}
}
