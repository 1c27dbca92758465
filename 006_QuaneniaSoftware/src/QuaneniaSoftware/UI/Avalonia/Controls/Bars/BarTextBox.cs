using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using QuaneniaSoftware;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a text box (single line entry field) that can show a label.
/// </summary>
[SuppressMessage(
	"Microsoft.Maintainability",
	"CA1506:AvoidExcessiveClassCoupling",
	Justification = "It is required to complete the intended object model."
)]
public class BarTextBox : TextBox, ICommandSource, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel, ISupportsStarSizing {
	/// <summary>
	/// Text captured when focus arrives or after a commit. IsDirty compares against it, and Escape
	/// restores it.
	/// </summary>
	private string? originalText;
	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarTextBox>(new StyledPropertyMetadata<bool>(true));

	/// <summary>
	/// Identifies the <see cref="Command"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> CommandProperty =
		AvaloniaProperty.Register<BarTextBox, ICommand?>(nameof(Command),
			enableDataValidation: true);

	/// <summary>
	/// Identifies the <see cref="CommandParameter"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> CommandParameterProperty =
		AvaloniaProperty.Register<BarTextBox, object?>(nameof(CommandParameter));

	/// <summary>
	/// Identifies the <see cref="InvocationFocusBehavior"/> property.
	/// </summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="IsStarSizingAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsStarSizingAllowedProperty =
		AvaloniaProperty.Register<BarTextBox, bool>(nameof(IsStarSizingAllowed));

	/// <summary>
	/// Identifies the <see cref="Key"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="Label"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="RequestedWidth"/> property.
	/// </summary>
	/// <remarks>
	/// It allows controls to suggest a requested width.
	/// </remarks>
	public static readonly StyledProperty<double> RequestedWidthProperty =
		AvaloniaProperty.Register<BarTextBox, double>(nameof(RequestedWidth),
			defaultValue: 110,
			validate: DoubleExtensions.IsNonnegative);

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<BarTextBox>();

	/// <summary>
	/// Class-wide registration shared by all instances. The IsEnabled coercion disables the box
	/// whenever the command cannot execute. The IsVisible coercion hides it when its VariantSize is
	/// Collapsed.
	/// </summary>
	static BarTextBox() {
		BarControlService.HasExternalHeaderProperty.OverrideDefaultValue<BarTextBox>(true);
		BarControlService.PanelSpacingSuggestionProperty.OverrideDefaultValue<BarTextBox>(PanelSpacingSuggestion.Both);

		// Override metadata
		InputElement.IsEnabledProperty.OverrideMetadata<BarTextBox>(new StyledPropertyMetadata<bool>(true, coerce: OnIsEnabledCoerced));
		// A VariantSize change re-runs this coercion through BarControlService's VariantSize handler.
		Visual.IsVisibleProperty.OverrideMetadata<BarTextBox>(new StyledPropertyMetadata<bool>(true, coerce: OnIsVisibleCoerced));

		// Register property change handlers
		CommandProperty.Changed.AddClassHandler<BarTextBox>((x, e) => x.OnCommandChanged(e));
		// CanExecute often depends on the parameter, so a new parameter re-queries the command.
		CommandParameterProperty.Changed.AddClassHandler<BarTextBox>((x, _) => x.AnalyzeCommandState());

		// Register properties
		ScreenTipService.ConfigureScreenTipProperties<BarTextBox>();

		// Register events
		InputElement.ContextRequestedEvent.AddClassHandler<BarTextBox>(OnContextRequestedInternal, RoutingStrategies.Direct | RoutingStrategies.Bubble);
		// Routes key tip activation to the virtual instance hook so subclasses can react.
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarTextBox>(OnKeyTipInvoked);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarTextBox"/> class.
	/// </summary>
	public BarTextBox() {
		// Runs on every construction, before any other instance setup.
		AssemblyInfo.Instance.ValidateLicense(this);

		// Forces any coercion registered on the shared Key property to run for this instance, even
		// when Key is never set.
		CoerceValue(KeyProperty);
	}

	/// <summary>
	/// Occurs when the command has changed.
	/// </summary>
	void ICommandSource.CanExecuteChanged(object? sender, EventArgs e) => OnCommand_CanExecuteChanged(sender, e);

	/// <summary>
	/// Returns the number of variant steps from zero (the default) the specified variant size represents.
	/// </summary>
	/// <param name="variantSize">A <see cref="VariantSize"/> enumeration value.</param>
	/// <returns>An integer value representing the number of variant steps from zero (the default) the specified variant size represents.</returns>
	int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) => 1;

	/// <summary>
	/// Returns a value indicating whether the specified variant size is supported by the item.
	/// </summary>
	/// <param name="container">The <see cref="IVariantSizeItemContainer"/> that is hosting the item (which may be different than the direct logical parent). May not be <see langword="null"/>.</param>
	/// <param name="variantSize">A <see cref="VariantSize"/> enumeration value.</param>
	/// <returns><see langword="true"/> if the specified variant size is supported by the item; otherwise, <see langword="false"/>.</returns>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		// In the Simplified ribbon layout, support follows the collapse behavior, with AlwaysSmall
		// as the variant behavior. Elsewhere only Small and smaller sizes are accepted.
		if (container is AvaloniaObject containerObject &&
			Ribbon.GetLayoutMode(containerObject) == RibbonLayoutMode.Simplified)
			return BarControlService.IsToolBarVariantSizeSupportedByBehavior(
				ToolBarItemCollapseBehavior,
				ItemVariantBehavior.AlwaysSmall,
				variantSize);

		// The small variant sizes are always supported
		return variantSize <= VariantSize.Small;
	}

	/// <summary>
	/// Returns the optimal size.
	/// </summary>
	/// <param name="container">The <see cref="IVariantSizeItemContainer"/> that is hosting the item (which may be different than the direct logical parent). May not be <see langword="null"/>.</param>
	/// <param name="availableSize">A <see cref="Size"/> structure representing the requested size.</param>
	/// <returns>A <see cref="Size"/> structure containing the optimal size.</returns>
	Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
		// Width is measured unbounded so the box reports its own width. Only the ascent axis of
		// the container's orientation is constrained.
		ArgumentNullException.ThrowIfNull(container);

		this.Measure(container.CreateSize(
			double.PositiveInfinity,
			container.GetSizeAscent(availableSize)));

		// Comes from MeasureOverride, so the width is the fixed or default width regardless of the
		// available width.
		return DesiredSize;
	}

	/// <summary>
	/// Applies the item's variant size.
	/// </summary>
	int IVariantSizeItem.VariantStepIndex {
		// A single fixed step: reads always give 0 and writes are ignored, since the box has no
		// alternate layouts to step through.
		[Pure]
		get => 0;
		set { }
	}

	#region Properties

	/// <summary>
	/// Gets or sets a value indicating whether the item can be cloned to the <see cref="Bars.RibbonQuickAccessToolBar"/>.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public bool CanCloneToRibbonQuickAccessToolBar {
		[DebuggerStepThrough]
		get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
		[DebuggerStepThrough]
		set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
	}

	/// <summary>
	/// Gets or sets the command to invoke when the control is clicked.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public ICommand? Command {
		[DebuggerStepThrough]
		get => GetValue(CommandProperty);
		[DebuggerStepThrough]
		set => SetValue(CommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the parameter to pass to the <see cref="Command"/>.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public object? CommandParameter {
		[DebuggerStepThrough]
		get => GetValue(CommandParameterProperty);
		[DebuggerStepThrough]
		set => SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Gets or sets the desired behavior for focus upon command invocation (which may be overridden by a non-<see cref="InvocationFocusBehavior.Default"/> global value on <see cref="KeyboardAccelerator"/>).
	/// </summary>
	/// <remarks>
	/// This is an <see cref="AttachedProperty"/>.
	/// </remarks>
	public InvocationFocusBehavior InvocationFocusBehavior {
		[DebuggerStepThrough]
		get => GetValue(InvocationFocusBehaviorProperty);
		[DebuggerStepThrough]
		set => SetValue(InvocationFocusBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets whether star sizing is allowed.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public bool IsStarSizingAllowed {
		[DebuggerStepThrough]
		get => GetValue(IsStarSizingAllowedProperty);
		[DebuggerStepThrough]
		set => SetValue(IsStarSizingAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets the keyboard accelerator virtual key associated with the object.
	/// </summary>
	/// <remarks>
	/// The property provides the ability to invoke the object from a keyboard based on an accelerator in keyboard input event handling or during
	/// up/down key manipulation with custom behavior logic defined in <see cref="BarControlService.CanPassThroughProperty"/> handling.
	/// This is an <see cref="AttachedProperty"/>.
	/// </remarks>
	public string? Key {
		[DebuggerStepThrough]
		get => GetValue(KeyProperty);
		[DebuggerStepThrough]
		set => SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the text to be displayed as a key tip over the object.
	/// </summary>
	/// <remarks>
	/// This is an <see cref="AttachedProperty"/>.
	/// </remarks>
	public string? KeyTipText {
		[DebuggerStepThrough]
		get => GetValue(KeyTipTextProperty);
		[DebuggerStepThrough]
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the command can execute.
	/// </summary>
	private bool CanExecute {
		[DebuggerStepThrough]
		get => this.canExecute;
		[DebuggerStepThrough]
		set {
			// The equality check skips the IsEnabled coercion when repeated CanExecuteChanged
			// notifications report the same state.
			if (this.canExecute != value) {
				this.canExecute = value;
				CoerceValue(IsEnabledProperty);
			}
		}
	}
	private bool canExecute = true;

	/// <summary>
	/// Gets or sets a textual label associated with the control.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public string? Label {
		[DebuggerStepThrough]
		get => GetValue(LabelProperty);
		[DebuggerStepThrough]
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Measures the size the element wishes to have, given a size constraint.
	/// </summary>
	/// <param name="constraint">A size to constrain the desired size upon.</param>
	/// <returns>The desired size.</returns>
	protected override Size MeasureOverride(Size constraint) {
		// An explicit Width wins. Otherwise the density-scaled RequestedWidth is used, so text
		// length never widens or shrinks the box.
		double width = double.IsNaN(Width) ? DefaultWidth : Width;
		// The constraint is replaced rather than clamped, so the available width from the parent
		// is ignored.
		constraint = constraint.WithWidth(width);

		// Measure
		Size desiredSize = base.MeasureOverride(constraint);

		// Make sure that the width doesn't change unless it is supposed to
		desiredSize = new(width, desiredSize.Height.Round(RoundMode.Ceiling));

		// Height is rounded up to a whole unit, for example 21.3 becomes 22, so neighbouring bar
		// items line up on pixel boundaries.
		return desiredSize;
	}

	/// <summary>
	/// Occurs when the control is added to a tree that has a valid parent.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);
		// The command is subscribed only while attached, so a detached box does not keep handling
		// command notifications. State is re-read because it may have changed while detached.
		if (Command != null) {
			Command.CanExecuteChanged += OnCommand_CanExecuteChanged;
			AnalyzeCommandState();
		}
	}

	/// <summary>
	/// Creates <see cref="AutomationPeer"/> for this control.
	/// </summary>
	/// <returns></returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new BarTextBoxAutomationPeer(this);

	/// <summary>
	/// Occurs when the control is removed from a tree that has a valid parent.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnDetachedFromLogicalTree(e);
		// Mirrors the attach subscription. OnCommandChanged swaps handlers only while attached,
		// which keeps the two paths in balance.
		if (Command != null)
			Command.CanExecuteChanged -= OnCommand_CanExecuteChanged;
	}

	/// <summary>
	/// Handles when the element gets focus.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnGotFocus(FocusChangedEventArgs e) {
		base.OnGotFocus(e);
		// Snapshot for Escape and dirty checks. Focus moving inside the control re-snapshots the
		// current text.
		this.originalText = Text;
	}

	/// <summary>
	/// Called when a key tip for the object is invoked.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) { }

	/// <summary>
	/// Called when the input element loses focus.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnLostFocus(FocusChangedEventArgs e) {
		base.OnLostFocus(e);
		// Leaving focus commits only when the text differs from the snapshot, so tabbing through
		// the box does not run the command.
		if (IsDirty())
			Invoke();
	}

	/// <summary>
	/// Called before the <see cref="KeyDown"/> event occurs.
	/// </summary>
	/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);

		// Only keys aimed at the box itself are handled. Keys already handled by the base TextBox
		// are left alone.
		if (!e.Handled && e.Source == this) {
			switch (e.Key) {
				case global::Avalonia.Input.Key.Enter:
					// Enter always commits, even when the text is unchanged. The commit resets the
					// snapshot, so the focus move that follows does not commit a second time
					// through OnLostFocus.
					Invoke();
					// Focus moves after the commit so the bound source and the command see the
					// final text.
					InvokeFocus();
					e.Handled = true;
					break;
				case global::Avalonia.Input.Key.Escape:
					// Escape is left unhandled when modifiers are held or nothing changed, so it
					// can still bubble to ancestors such as a popup.
					if ((e.KeyModifiers == KeyModifiers.None) && IsDirty()) {
						Reset();
						e.Handled = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Gets or sets the requested width.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public double RequestedWidth {
		[DebuggerStepThrough]
		get => GetValue(RequestedWidthProperty);
		[DebuggerStepThrough]
		set => SetValue(RequestedWidthProperty, value);
	}

	/// <summary>
	/// Gets or sets the content to be displayed in the footer region of the <see cref="Avalonia.Controls.ToolTip"/>.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public object? ScreenTipFooter {
		[DebuggerStepThrough]
		get => GetValue(ScreenTipFooterProperty);
		[DebuggerStepThrough]
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the content to be displayed in the header region of the <see cref="Avalonia.Controls.ToolTip"/>.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public object? ScreenTipHeader {
		[DebuggerStepThrough]
		get => GetValue(ScreenTipHeaderProperty);
		[DebuggerStepThrough]
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets a control that serves as a visual representation of the action the button typically performs.
	/// </summary>
	/// <remarks>
	/// This is a <see cref="DependencyProperty"/>.
	/// </remarks>
	public object? SmallIcon {
		[DebuggerStepThrough]
		get => GetValue(SmallIconProperty);
		[DebuggerStepThrough]
		set => SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the title of the object.
	/// </summary>
	/// <remarks>This is an <see cref="AttachedProperty"/>.</remarks>
	public string? Title {
		[DebuggerStepThrough]
		get => GetValue(TitleProperty);
		[DebuggerStepThrough]
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets or sets the item collapse behavior setting for ToolBar overflow support.
	/// </summary>
	/// <remarks>
	/// This is an <see cref="AttachedProperty"/>.
	/// </remarks>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior {
		[DebuggerStepThrough]
		get => GetValue(ToolBarItemCollapseBehaviorProperty);
		[DebuggerStepThrough]
		set => SetValue(ToolBarItemCollapseBehaviorProperty, value);
	}

	/// <summary>
	/// Returns the fully qualified type name of this instance.
	/// </summary>
	/// <returns>A <see cref="String"/> containing a fully qualified type name.</returns>
	public override string ToString() => $"{GetType().FullName}[Label='{Label}']";

	/// <summary>
	/// Gets or sets the relative item size within a <see cref="ToolBar"/> or <see cref="CommandBar"/>.
	/// </summary>
	/// <remarks>
	/// This is an <see cref="AttachedProperty"/>.
	/// </remarks>
	public VariantSize VariantSize {
		[DebuggerStepThrough]
		get => GetValue(VariantSizeProperty);
		[DebuggerStepThrough]
		set => SetValue(VariantSizeProperty, value);
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// Occurs when the command's ability to execute has changed.
	/// </summary>
	private void OnCommand_CanExecuteChanged(object? sender, EventArgs e) => AnalyzeCommandState();

	/// <summary>
	/// Occurs when the command has changed.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	private void OnCommandChanged(AvaloniaPropertyChangedEventArgs e) {
		// Handlers are swapped only while attached. When detached, OnAttachedToLogicalTree
		// subscribes to whatever command is current.
		if (((ILogical)this).IsAttachedToLogicalTree) {
			var (oldValue, newValue) = e.GetOldAndNewValue<ICommand?>();
			if (oldValue != null)
				oldValue.CanExecuteChanged -= OnCommand_CanExecuteChanged;
			if (newValue != null)
				newValue.CanExecuteChanged += OnCommand_CanExecuteChanged;
		}

		// Enabled state, tooltip, label and key tip can all derive from the command, so each is
		// re-coerced after a change.
		AnalyzeCommandState();
		ScreenTipService.RequestCoerceToolTipPropertyValue(this);
		BarControlService.RequestCoerceLabelPropertyValue(this);
		KeyTipService.RequestCoerceKeyTipTextPropertyValue(this);
	}

	/// <summary>
	/// Occurs when a context menu is requested.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event arguments.</param>
	private static void OnContextRequestedInternal(object? sender, ContextRequestedEventArgs e) {
		// Right-clicks inside the border and padding keep the TextBox's own context menu. Only
		// clicks on the chrome go to the bar's menu.
		if (sender is TextBox control && e.TryGetPosition(control, out Point p)) {
			// Only handle requests that occur outside of the text entry area
			if (!new Rect(control.Bounds.Size).Inflate(new Thickness(-control.BorderThickness.Left - control.Padding.Left, -control.BorderThickness.Top - control.Padding.Top, -control.BorderThickness.Right - control.Padding.Right, -control.BorderThickness.Bottom - control.Padding.Bottom)).Contains(p)) {
				// Popup and root bar control
				if (BarControlService.GetRootBarControl(control) is IRootBarControl rootBarControl) {
					// Let the root control take ownership of opening the context menu so that popup management behavior is correctly maintained
					if (rootBarControl.OpenContextMenuForElement(control))
						e.Handled = true;
				}
			}
		}
	}

	/// <summary>
	/// Occurs when a key tip for the object is invoked.
	/// </summary>
	/// <param name="sender">The object where the event handler is attached.</param>
	/// <param name="e">The event data.</param>
	private static void OnKeyTipInvoked(object? sender, RoutedEventArgs e) => (sender as BarTextBox)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

	#endregion

	#region Methods

	/// <summary>
	/// Causes focus to be restored to invocation host or the text box depending on the <see cref="InvocationFocusBehavior"/>.
	/// </summary>
	private void InvokeFocus() {
		// Any other behavior value leaves focus where it is.
		switch (InvocationFocusBehavior) {
			case InvocationFocusBehavior.Default:
				BarsFocusManager.RestoreFocusToMainFocusScope(this);
				break;
			case InvocationFocusBehavior.Self:
				Focus();
				break;
		}
	}

	/// <summary>
	/// Resets the text contents back to the original text.
	/// </summary>
	private void Reset() {
		Text = this.originalText;
		SelectAll();
	}

	#endregion

	#region Internal Properties

	/// <summary>
	/// Gets the default width.
	/// </summary>
	private double DefaultWidth {
		get {
			double width = RequestedWidth;

			// Account for scale
			var scaleUnit = LayoutSettings.Instance.ScaleUnit;
			// Compact shrinks the width proportionally, then subtracts twice the scale offset. For
			// example, with a scale unit of 3, a width of 110 gives about 102.14 − 2 = 100.14.
			// Results below zero clamp to zero.
			if (scaleUnit == LayoutSettings.CompactScaleUnit) {
				// Handle compact mode
				return (0.9285714285714286 * width - (scaleUnit - 2) * 2).ClampToNonnegative();
			}
			else if (scaleUnit == LayoutSettings.SpaciousScaleUnit) {
				// Handle spacious mode
				return width + (scaleUnit - 2);
			}

			// Any other scale unit uses RequestedWidth unchanged.
			return width;
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Saves the text.
	/// </summary>
	private void SaveText() {
		this.originalText = Text;
	}

	/// <summary>
	/// Updates <see cref="CanExecute"/> based on the state of the <see cref="ICommand"/>.
	/// </summary>
	private void AnalyzeCommandState() {
		// Called on attach, on command or parameter change, and on CanExecuteChanged. With no
		// command it yields whatever CommandHelper reports for null.
		CanExecute = CommandHelper.CanExecute(Command, CommandParameter);
	}

	/// <summary>
	/// Handles whether the object can be enabled.
	/// </summary>
	/// <param name="d">The <see cref="AvaloniaObject"/>.</param>
	/// <param name="baseValue">The base value.</param>
	/// <returns>The coerced value.</returns>
	private static bool OnIsEnabledCoerced(AvaloniaObject d, bool baseValue) {
		// A non-executable command forces the box disabled. Otherwise the normal inherited enabled
		// value applies.
		if (d is BarTextBox x && !x.CanExecute)
			return false;

		return baseValue;
	}

	/// <summary>
	/// Handles whether the object can be made visible.
	/// </summary>
	/// <param name="d">The <see cref="AvaloniaObject"/>.</param>
	/// <param name="baseValue">The base value.</param>
	/// <returns>The coerced value.</returns>
	private static bool OnIsVisibleCoerced(AvaloniaObject d, bool baseValue) {
		var barTextBox = (BarTextBox)d;

		// Force the item to be invisible if it is collapsed
		return ((barTextBox.VariantSize != VariantSize.Collapsed) && baseValue);
	}

	/// <summary>
	/// Executes the command if relevant.
	/// </summary>
	/// <returns><see langword="true"/> if a command was available to <see langword="be"/> executed.</returns>
	private bool Invoke() {
		// Ensure pending editable values are pushed back to the DataContext
		SaveText();
		// The binding source is pushed before execution, so a command reading bound data sees the
		// committed text.
		UpdateSourceValueOfBoundControl();

		return CommandHelper.Invoke(Command, CommandParameter, CommandOperation.Execute);
	}

	/// <summary>
	/// Updates the underlying source.
	/// </summary>
	private void UpdateSourceValueOfBoundControl() {
		// No binding on Text means nothing is pushed, and the command still runs.
		BindingOperations.GetBindingExpressionBase(this, TextProperty)?.UpdateSource();
	}

	/// <summary>
	/// Returns a value indicating whether the text has been updated.
	/// </summary>
	/// <returns><see langword="true"/> if the text has been updated; otherwise, <see langword="false"/>.</returns>
	private bool IsDirty() {
		// Ordinal string comparison. Null and empty text count as different.
		return this.originalText != Text;
	}

	#endregion
}
