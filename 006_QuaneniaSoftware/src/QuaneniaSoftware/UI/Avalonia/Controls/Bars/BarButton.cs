using System;
using System.Linq;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Reactive;
using Avalonia.Styling;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Properties.Bars;


namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	/// <summary>Represents a button.</summary>
	[PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
	[PseudoClasses(":image-only", ":label-only", ":image-and-label")]
	[PseudoClasses(":layout-orientation-vertical")]
	[PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
	public class BarButton : Button, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel {

		private Control? targetKeyTipScopeControl;

		/// <summary>
		/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarButton>(new StyledPropertyMetadata<bool>(true));

		/// <summary>
		/// Identifies the <see cref="HasLabel"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> HasLabelProperty = BarControlService.HasLabelProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="IconResolved"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> IconResolvedProperty = BarControlService.IconResolvedProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="InputGesture"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<KeyGesture?> InputGestureProperty = BarControlService.InputGestureProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="InvocationFocusBehavior"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="IsInputGestureTextVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsInputGestureTextVisibleProperty = BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="Key"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="KeyTipText"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="Label"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="LargeIcon"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="MediumIcon"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> MediumIconProperty = BarControlService.MediumIconProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="ScreenTipFooter"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="ScreenTipHeader"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="SmallIcon"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="Title"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="ToolBarItemVariantBehavior"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty = BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarButton>();

		/// <summary>
		/// Identifies the <see cref="VariantSize"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<BarButton>();

		/// <summary>
		/// Initializes the <see cref="BarButton"/> class.
		/// </summary>
		static BarButton() {
			// Turned on so icon resolution and label display run for this type without a style
			// having to set them.
			BarControlService.CanResolveIconsProperty.OverrideDefaultValue<BarButton>(true);
			BarControlService.IsLabelVisibleProperty.OverrideDefaultValue<BarButton>(true);
			BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarButton>(true);

			// A VariantSize of None always coerces IsVisible to false, whatever value is set, so
			// containers hide this button by assigning that size. Any other size passes the
			// requested value through.
			IsVisibleProperty.OverrideMetadata<BarButton>(new StyledPropertyMetadata<bool>(true, coerce: (b, c) => (((BarButton)b).VariantSize == VariantSize.None) ? false : c));

			// Each input that feeds the pseudo-classes below has a handler here; adding a new
			// input to UpdatePseudoClasses needs a matching handler, or the classes go stale.
			HasLabelProperty.Changed.AddClassHandler<BarButton>((x, _) => x.UpdatePseudoClasses());

			IconResolvedProperty.Changed.AddClassHandler<BarButton>((x, _) => x.UpdatePseudoClasses());

			VariantSizeProperty.Changed.AddClassHandler<BarButton>((x, _) => x.UpdatePseudoClasses());

			BarControlService.ItemLayoutOrientationProperty.Changed.AddClassHandler<BarButton>((x, _) => x.UpdatePseudoClasses());

			Ribbon.LayoutModeProperty.Changed.AddClassHandler<BarButton>((x, _) => x.OnLayoutModeChanged());

			ScreenTipService.ConfigureScreenTipProperties<BarButton>();

			// The handlers are registered at class level and forward to the virtual instance
			// methods, so subclasses override those methods rather than subscribing.
			KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarButton>(OnKeyTipInvoked);
			KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarButton>(OnKeyTipOpening);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BarButton"/> class.
		/// </summary>
		public BarButton() {
			AssemblyInfo.Instance.ValidateLicense(this);
			// Coerced once at construction so any coercion registered for Key applies to the
			// initial value before a value is ever set.
			CoerceValue(KeyProperty);
			// Sets the initial pseudo-classes, because the change handlers run only after a
			// property value changes.
			UpdatePseudoClasses();
		}

		#region Properties

		internal bool WasPopupOpenedWithKeyboard { get; set; }

		#endregion
		#region Methods

		/// <summary>
		/// Returns null when there is no flyout, when the flyout is not a Flyout, or when its
		/// Content is not a Control.
		/// </summary>
		private Control? GetKeyTipScopeControl() => (Flyout as Flyout)?.Content as Control;

		private static void OnKeyTipInvoked(object? sender, RoutedEventArgs e) => (sender as BarButton)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

		private static void OnKeyTipOpening(object? sender, RoutedEventArgs e) => (sender as BarButton)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);

		/// <summary>
		/// The resolved icon can depend on the ribbon layout mode, so it is coerced again before
		/// the pseudo-classes are updated from it.
		/// </summary>
		private void OnLayoutModeChanged() {
			BarControlService.RequestCoerceIconResolvedPropertyValue(this);
			UpdatePseudoClasses();
		}

		private void RestoreFocus() {
			// Default returns focus to the main focus scope, Self keeps it on this button, and any
			// other value leaves focus where it is.
			switch (InvocationFocusBehavior) {
				case InvocationFocusBehavior.Default:
					BarsFocusManager.RestoreFocusToMainFocusScope(this);
					break;
				case InvocationFocusBehavior.Self:
					Focus(NavigationMethod.Unspecified);
					break;
				default:
					// Do nothing
					break;
			}
		}

		private void UpdatePseudoClasses() {
			var layoutMode = Ribbon.GetLayoutMode(this);
			PseudoClasses.Set(":layout-mode-classic", layoutMode == RibbonLayoutMode.Classic);
			PseudoClasses.Set(":layout-mode-simplified", layoutMode == RibbonLayoutMode.Simplified);

			var variantSize = VariantSize;
			PseudoClasses.Set(":variant-small", variantSize == VariantSize.Small);
			PseudoClasses.Set(":variant-medium", variantSize == VariantSize.Medium);
			PseudoClasses.Set(":variant-large", variantSize == VariantSize.Large);

			var hasIcon = IconResolved is not null;
			// An icon on a Small variant hides the label, so a Small button with both icon and
			// label shows as image-only; with no icon the label is kept at every size. Example:
			// HasLabel true, icon set, Small gives ":image-only"; the same at Medium gives
			// ":image-and-label".
			var hasLabel = (HasLabel && ((!hasIcon) || (variantSize != VariantSize.Small)));

			PseudoClasses.Set(":image-and-label", hasIcon && hasLabel);
			// This is set whenever the label is not shown, even if there is no icon either, so a
			// button with neither gets ":image-only" rather than no content class.
			PseudoClasses.Set(":image-only", !hasLabel);
			PseudoClasses.Set(":label-only", !hasIcon && hasLabel);

			PseudoClasses.Set(":layout-orientation-vertical", BarControlService.GetItemLayoutOrientation(this) == Orientation.Vertical);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value that indicates if this item can be cloned to the Ribbon Quick Access ToolBar.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if this item can be cloned to the Ribbon Quick Access ToolBar; otherwise,
		///   <see langword="false" />.
		/// </value>
		public bool CanCloneToRibbonQuickAccessToolBar {
			get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
			set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
		}

		/// <summary>
		/// Gets a value that indicates if there is a label on the button.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if there is a label on the button; otherwise, <see langword="false" />.
		/// </value>
		public bool HasLabel {
			get => GetValue(HasLabelProperty);
			private set => SetValue(HasLabelProperty, value);
		}

		/// <summary>
		/// Gets an icon that is resolved from related properties based on the current platform or environment.
		/// </summary>
		/// <value>An icon that is resolved from related properties based on the current platform or environment, or <see langword="null"/>.</value>
		public object? IconResolved {
			get => GetValue(IconResolvedProperty);
			private set => SetValue(IconResolvedProperty, value);
		}

		/// <summary>
		/// Gets or sets the input gesture for the command associated with the <see cref="BarButton"/> item.
		/// </summary>
		public KeyGesture? InputGesture {
			get => GetValue(InputGestureProperty);
			set => SetValue(InputGestureProperty, value);
		}

		/// <summary>
		/// Gets or sets the behavior for invoking when this item has focus.
		/// </summary>
		/// <value>The behavior for invoking when this item has focus.</value>
		public InvocationFocusBehavior InvocationFocusBehavior {
			get => GetValue(InvocationFocusBehaviorProperty);
			set => SetValue(InvocationFocusBehaviorProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="InputGesture"/> text should be displayed if set.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if <see cref="InputGesture"/> text should be displayed if set; otherwise,
		///   <see langword="false" />.
		/// </value>
		public bool IsInputGestureTextVisible {
			get => GetValue(IsInputGestureTextVisibleProperty);
			set => SetValue(IsInputGestureTextVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets the identifier which specifies the command associated with this <see cref="BarButton"/>.
		/// </summary>
		public string? Key {
			get => GetValue(KeyProperty);
			set => SetValue(KeyProperty, value);
		}

		/// <summary>
		/// Gets or sets the content of a KeyTip which is shown to the user in the <see cref="KeyTip"/> when KeyTip levels are shown.
		/// </summary>
		/// <value>The content of a KeyTip which is shown to the user in the <see cref="KeyTip"/> when KeyTip levels are shown.</value>
		public string? KeyTipText {
			get => GetValue(KeyTipTextProperty);
			set => SetValue(KeyTipTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the label of this <see cref="BarButton"/>.
		/// </summary>
		/// <value>A text string that can be used to label this <see cref="BarButton"/>.</value>
		public string? Label {
			get => GetValue(LabelProperty);
			set => SetValue(LabelProperty, value);
		}

		/// <summary>
		/// Gets or sets an icon which may be displayed large on a button.
		/// </summary>
		public object? LargeIcon {
			get => GetValue(LargeIconProperty);
			set => SetValue(LargeIconProperty, value);
		}

		/// <summary>
		/// Gets or sets an icon which may be displayed medium on a button.
		/// </summary>
		public object? MediumIcon {
			get => GetValue(MediumIconProperty);
			set => SetValue(MediumIconProperty, value);
		}

		/// <summary>
		/// Gets or sets additional content to display in the footer section of the screen tip.
		/// </summary>
		/// <value>The content to display in the footer section of the screen tip, or <see langword="null"/> for no display.</value>
		public object? ScreenTipFooter {
			get => GetValue(ScreenTipFooterProperty);
			set => SetValue(ScreenTipFooterProperty, value);
		}

		/// <summary>
		/// Gets or sets the content to display in the header section of the screen tip that is associated with this <see cref="BarButton"/>.
		/// </summary>
		/// <value>The content to display in the header section of the screen tip, or <see langword="null"/> for no display.</value>
		public object? ScreenTipHeader {
			get => GetValue(ScreenTipHeaderProperty);
			set => SetValue(ScreenTipHeaderProperty, value);
		}

		/// <summary>
		/// Gets or sets an icon which may be displayed small on a button.
		/// </summary>
		public object? SmallIcon {
			get => GetValue(SmallIconProperty);
			set => SetValue(SmallIconProperty, value);
		}

		/// <summary>
		/// Gets or sets the title text displayed above the <see cref="Label"/>.
		/// </summary>
		/// <value>A text string that is displayed above the label.</value>
		public string? Title {
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		/// <summary>
		/// Gets or sets the mode that is used for collapsing this <see cref="BarButton" /> when contained in a <see cref="ToolBar" />.
		/// </summary>
		/// <value>The <see cref="ItemCollapseBehavior"/> that indicates the <see cref="BarButton" /> collapsing behavior.</value>
		public ItemCollapseBehavior ToolBarItemCollapseBehavior {
			get => GetValue(ToolBarItemCollapseBehaviorProperty);
			set => SetValue(ToolBarItemCollapseBehaviorProperty, value);
		}

		/// <summary>
		/// Gets or sets the mode that is used for changing the variant size of this <see cref="BarButton" /> when contained in a <see cref="ToolBar" />.
		/// </summary>
		/// <value>The <see cref="ItemVariantBehavior"/> that indicates the <see cref="BarButton" /> variant size changing behavior.</value>
		public ItemVariantBehavior ToolBarItemVariantBehavior {
			get => GetValue(ToolBarItemVariantBehaviorProperty);
			set => SetValue(ToolBarItemVariantBehaviorProperty, value);
		}

		#endregion
		#region Public Methods

		/// <summary>Returns a string that represents the current object.</summary>
		public override string ToString() => this.GetType().FullName + "[Label='" + this.Label + "']";

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called when a template is applied to the control.
		/// </summary>
		/// <param name="e">An <see cref="TemplateAppliedEventArgs" /> that contains the event data.</param>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);

			// A button with no resolved icon and no label would show no content, so icon
			// resolution is requested once more after the template is in place.
			if ((this.IconResolved is null) && !this.HasLabel)
				BarControlService.RequestCoerceIconResolvedPropertyValue(this);
		}

		/// <summary>
		/// Returns class-specific instances of <see cref="AutomationPeer" />.
		/// </summary>
		/// <returns>
		/// The class-specific <see cref="AutomationPeer" /> subclass to return.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() => new BarButtonAutomationPeer(this);

		/// <summary>
		/// Called when the <see cref="Button"/> is clicked.
		/// </summary>
		protected override void OnClick() {
			// With a flyout, the click opens it and focus must stay with the popup content, so
			// focus is restored only for buttons without one.
			if (this.Flyout is null)
				this.RestoreFocus();

			base.OnClick();
		}

		/// <summary>
		/// Called when the flyout closes.
		/// </summary>
		protected override void OnFlyoutClosed() {
			base.OnFlyoutClosed();

			this.WasPopupOpenedWithKeyboard = false;

			// The key tip input hooks attached to the flyout content when it opened by key tip
			// must be detached before the reference is dropped, or they stay attached after the
			// flyout closes.
			if (this.targetKeyTipScopeControl is not null) {
				KeyTipService.Current.UpdateAttachedInputEvents(targetKeyTipScopeControl, false);
				this.targetKeyTipScopeControl = null;
			}

			// We've just closed, so determine if we need to restore focus
			if ((!BarsFocusManager.IsInMainFocusScope(this)) &&
				(!this.WasPopupOpenedWithKeyboard) &&
				(this.IsKeyboardFocusWithin))
				RestoreFocus();
		}

		/// <summary>
		/// Called just before this object gets focus.
		/// </summary>
		/// <param name="e">A <see cref="FocusChangingEventArgs" /> that contains the event data.</param>
		protected override void OnGettingFocus(FocusChangingEventArgs e) {
			// Cancels focus only when the bars focus manager decides pointer input should not move
			// focus onto this item.
			if (BarsFocusManager.CanBlockFocusWithPointer(this, e))
				e.TryCancel();
		}

		/// <summary>
		/// Occurs when the <see cref="KeyTip"/> of this element is invoked.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains event data.</param>
		protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
			// The event is routed, so a key tip invoked on a nested element also reaches this
			// handler; only invocations aimed at this button are acted on.
			if (e.Source == this) {
				var scopeControl = this.GetKeyTipScopeControl();
				// Only a Flyout whose Content is a Control can act as a key tip scope; any other
				// flyout takes the click path below.
				if (scopeControl is not null) {
					// .. Open
					this.WasPopupOpenedWithKeyboard = true;
					this.OpenFlyout();

					// The scope is remembered so the closing handler can detach the same control's
					// input hooks later.
					this.targetKeyTipScopeControl = scopeControl;
					KeyTipService.Current.UpdateAttachedInputEvents(targetKeyTipScopeControl, true);
					e.Handled = true;
					e.TargetScope = scopeControl;
					// Runs when the key tip scope is popped, for example by backing out of the
					// flyout's key tips. It closes the flyout and puts focus back on this button
					// with a directional navigation method.
					e.PopScopeAction = () => {
						// Close the popup
						this.CloseFlyout();

						// Focus the KeyTip target
						this.Focus(NavigationMethod.Directional);
					};
				}
				else {
					e.CanRestoreFocus = true;
					e.Handled = true;
					// Invokes the click path directly, so focus handling and the command run as
					// they do for a pointer click.
					this.OnClick();
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="KeyTip"/> of this element is opening.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains event data.</param>
		protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) { }

		/// <summary>
		/// Called when a property value is initiating a data validation error.
		/// </summary>
		/// <param name="property">The property whose value triggered the data validation error.</param>
		/// <param name="state">The state of the binding value.</param>
		/// <param name="error">The <see cref="Exception"/> that gave rise to the data validation object.</param>
		protected override void UpdateDataValidation(AvaloniaProperty property, BindingValueType state, Exception? error) {
			// Suppress command-specific data validation error notifications
			if ((property == CommandProperty) && (state == BindingValueType.BindingError))
				return;

			base.UpdateDataValidation(property, state, error);
		}

		#endregion

		#region IVariantSizeItem Members

		/// <summary>
		/// This item has a single step at every variant size, so the step index is always 0 and any
		/// value set to it is ignored.
		/// </summary>
		int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) => 1;

		bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
			// In the simplified ribbon layout the toolbar collapse and variant behaviors decide
			// which sizes are allowed; otherwise every size above None is accepted.
			if ((container is AvaloniaObject containerObject) && (Ribbon.GetLayoutMode(containerObject) == RibbonLayoutMode.Simplified))
				return BarControlService.IsToolBarVariantSizeSupportedByBehavior(this.ToolBarItemCollapseBehavior, this.ToolBarItemVariantBehavior, variantSize);
			else
				return variantSize > VariantSize.None;
		}

		Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
			// Thrown before Measure runs, since the container is needed to build the measure size.
			_ = container ?? throw new ArgumentNullException(nameof(container));

			// The flow direction is measured without limit, and only the cross-axis extent is
			// taken from the available size, so the result is the natural length at the
			// container's height or width.
			this.Measure(container.CreateSize(double.PositiveInfinity, container.GetSizeAscent(availableSize)));
			return this.DesiredSize;
		}

		int IVariantSizeItem.VariantStepIndex { get => 0; set { } }

		/// <summary>
		/// Gets or sets the variant size of this item in an optional container.
		/// </summary>
		/// <value>The variant size of this item in an optional container.</value>
		public VariantSize VariantSize {
			get => GetValue(VariantSizeProperty);
			set => SetValue(VariantSizeProperty, value);
		}

		#endregion
	}
}
