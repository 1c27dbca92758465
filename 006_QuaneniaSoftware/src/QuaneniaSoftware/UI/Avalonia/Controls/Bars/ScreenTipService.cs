using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides services for the ScreenTip.
/// </summary>
public class ScreenTipService {
	/// <summary>
	/// Only one top level at a time carries the key-down handler; ChangeCurrentTopLevel keeps this
	/// field and that subscription in step.
	/// </summary>
	private TopLevel? currentTopLevel;


	/// <summary>
	/// Identifies the <c>ScreenTipFooter</c> attached property.
	/// </summary>
	public static readonly AttachedProperty<object?> ScreenTipFooterProperty = AvaloniaProperty.RegisterAttached<Visual, object?>(
		"ScreenTipFooter",
		typeof(ScreenTipService),
		null
	);

	/// <summary>
	/// Identifies the <c>ScreenTipHeader</c> attached property.
	/// </summary>
	public static readonly AttachedProperty<object?> ScreenTipHeaderProperty = AvaloniaProperty.RegisterAttached<Visual, object?>(
		"ScreenTipHeader",
		typeof(ScreenTipService),
		null
	);

	/// <summary>
	/// Used to enforce singleton access.
	/// </summary>
	[ThreadStatic]
	private static ScreenTipService? current;

	/// <summary>
	/// The <see cref="ScreenTipProvider"/>.
	/// </summary>
	private ScreenTipProvider? screenTipProvider;


	/// <summary>
	/// Occurs when the screen tip is about to open.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? ScreenTipOpening;

	/// <summary>
	/// Initializes the <see cref="ScreenTipService"/> type.
	/// </summary>
	static ScreenTipService() {
		// Specifies that the ScreenTipService should refresh the screen tip value when any of its attached properties change
		ScreenTipFooterProperty.Changed.AddClassHandler<Visual>(OnCurrentScreenTipValueChanged);
		// Header and footer changes re-run tooltip coercion, so the built screen tip picks up the
		// new text without the Tip value itself changing.
		ScreenTipHeaderProperty.Changed.AddClassHandler<Visual>(OnCurrentScreenTipValueChanged);

		// Specifies that the ScreenTipService should manage the screen tips
		ToolTip.ToolTipOpeningEvent.AddClassHandler<Control>(
			(sender, e) => Current.OnToolTipOpening(e),
			RoutingStrategies.Direct | RoutingStrategies.Bubble,
			false
		);
	}
	
	/// <summary>
	/// Called when the current top level for ScreenTip focus detection changes.
	/// This moves the tunneling key down handler to the new top level.
	/// </summary>
	/// <param name="toplevel">The new top level.</param>
	private void ChangeCurrentTopLevel(TopLevel? toplevel) {
		// Re-setting the same top level is a no-op, which keeps the key-down handler from being
		// attached twice.
		if (this.currentTopLevel != toplevel) {
			if (this.currentTopLevel != null)
				this.currentTopLevel.RemoveHandler(
					InputElement.KeyDownEvent,
					this.OnCurrentTopLevelKeyDown
				);

			this.currentTopLevel = toplevel;

			// Tunneling lets the top level see the key before any focused child can mark it
			// handled.
			if (this.currentTopLevel != null)
				this.currentTopLevel.AddHandler(
					InputElement.KeyDownEvent,
					this.OnCurrentTopLevelKeyDown,
					RoutingStrategies.Tunnel
				);
		}
	}

	/// <summary>
	/// Configures the inherited tooltip properties to accommodate the resgistered <see cref="ScreenTipProvider" />.
	/// </summary>
	internal static void ConfigureScreenTipProperties<T>() where T : Control {
		// Menu items wait longer before showing (2000 ms versus 900 ms) than other bar controls.
		var isMenuItem = typeof(MenuItem).IsAssignableFrom(typeof(T));
		
		ToolTip.BetweenShowDelayProperty.OverrideMetadata<T>(new StyledPropertyMetadata<int>(1000));
		ToolTip.ShowDelayProperty.OverrideMetadata<T>(new StyledPropertyMetadata<int>(isMenuItem ? 2000 : 900));
		ToolTip.ShowOnDisabledProperty.OverrideMetadata<T>(new StyledPropertyMetadata<bool>(true));
		// Every Tip value set on T goes through coercion, so plain content becomes a ScreenTip
		// when the provider can build one.
		ToolTip.TipProperty.OverrideMetadata<T>(new StyledPropertyMetadata<object?>(coerce: CoerceToolTipPropertyValue));
		// The callback only takes effect because placement defaults to Custom on the next line; a
		// control that sets another placement skips PlaceScreenTip.
		ToolTip.CustomPopupPlacementCallbackProperty.OverrideDefaultValue<T>(PlaceScreenTip);
		ToolTip.PlacementProperty.OverrideDefaultValue<T>(PlacementMode.Custom);

		// Coercion is re-run once the template applies, since the provider may depend on templated
		// state not present when Tip was first set.
		TemplatedControl.TemplateAppliedEvent.AddClassHandler<T>(
			(sender, e) => RequestCoerceToolTipPropertyValue(sender),
			RoutingStrategies.Direct | RoutingStrategies.Bubble,
			false
		);
	}

	/// <summary>
	/// Handles coercion of the tooltip property to get only our rich tool tips.
	/// </summary>
	internal static object? CoerceToolTipPropertyValue(AvaloniaObject obj, object? value) {
		// Try to create a screen tip out of content if it's not already a tooltip
		if (value is not ToolTip) {
			// A value that is already a ToolTip is passed through unchanged; otherwise the
			// original content is kept when the provider returns null.
			var screenTip = Current.ScreenTipProvider.CreateScreenTipUsingContent(obj, value);
			if (screenTip != null)
				value = screenTip;
		}

		// Don't show if disabled
		if (!Current.ScreenTipProvider.IsToolTipEnabled(obj, value)) {
			// Returning null suppresses the tip entirely, even if content was set.
			return null;
		}

		return value;
	}

	/// <summary>
	/// Returns the anchor visual for the specified target.
	/// </summary>
	/// <param name="target">The target.</param>
	private static Visual? GetAnchorVisual(Visual target) {
		// Quick access toolbar items fall back to the default anchor rectangle with no bar
		// widening.
		if (BarControlService.GetIsInRibbonQuickAccessToolBar(target))
			return null;

		// Inside a root bar control the whole bar is the anchor, so tips line up with the bar edge
		// instead of the hovered item.
		if (BarsHelper.GetRootBarControlVisualAncestor(target) is IRootBarControl rootBarControl) {
			// On a Ribbon only items under a tab get the bar anchor; the rest fall back to their
			// own bounds.
			if (rootBarControl is Ribbon) {
				// Don't support ScreenTips on anything but Ribbon tabs
				if (target.FindAncestorOfType<RibbonTabItem>() == null)
					return null;
			}

			return rootBarControl as Visual;
		}
		// Gallery items are excluded so their tips stay beside the item rather than the popup
		// chrome.
		if (target is not BarGalleryItem) {
			if (BarControlService.GetRootBarControl(target) != null) {
				var shadowChrome = target.FindAncestorOfType<ShadowChrome>();
				if (shadowChrome != null)
					return shadowChrome;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Handles when a screen tip attached property value changes.
	/// </summary>
	/// <param name="d">The source.</param>
	/// <param name="e">Event data.</param>
	private static void OnCurrentScreenTipValueChanged(AvaloniaObject d, AvaloniaPropertyChangedEventArgs e) {
		RequestCoerceToolTipPropertyValue(d);
	}

	/// <summary>
	/// Handles when the current tooltip is opening.
	/// </summary>
	/// <param name="e">Event data.</param>
	private void OnToolTipOpening(CancelRoutedEventArgs e) {
		// The ScreenTipOpening event is raised only for ScreenTip values, so listeners never see
		// plain tooltips; they can cancel through the shared event args.
		if (e.Source is Control targetControl) {
			// Get the current tool tip value and check whether it's a screen tip
			if (targetControl.GetValue(ToolTip.TipProperty) is ScreenTip) {
				this.ScreenTipOpening?.Invoke(targetControl, e);
			}
		}
	}

	/// <summary>
	/// Handles when a key is pressed on current top level window to hide the ScreenTip on keyDown.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">Event data.</param>
	private void OnCurrentTopLevelKeyDown(object? sender, KeyEventArgs e) {
		// Support hiding tool tips on KeyDown (until this is done out of the box <see https://github.com/AvaloniaUI/Avalonia/issues/841#issuecomment-757046792>)
		if (this.CurrentScreenTip?.FindLogicalAncestorOfType<Popup>() is { } popup) {
			// Closing is queued at Input priority rather than done inline, so the close runs after
			// the current key routing finishes.
			popup.Dispatcher.InvokeAsync(popup.Close, DispatcherPriority.Input);
		}
	}
	
	/// <summary>
	/// Forces the tooltip to be coerced an re-queried.
	/// </summary>
	/// <param name="obj">The source.</param>
	internal static void RequestCoerceToolTipPropertyValue(AvaloniaObject obj) {
		obj.CoerceValue(ToolTip.TipProperty);
	}
	
	/// <summary>
	/// Gets or sets the current screen tip provider.
	/// </summary>
	internal ScreenTipProvider ScreenTipProvider {
		// The provider is created lazily, and setting null resets it so the next read makes a
		// fresh default provider.
		get => this.screenTipProvider ??= new ScreenTipProvider();
		[param: AllowNull]
		set => this.screenTipProvider = value;
	}


	/// <summary>
	/// Updates the CurrentScreenTip.
	/// </summary>
	/// <param name="screenTip">The screen tip.</param>
	/// <param name="targetControl">The target control.</param>
	internal void UpdateCurrentScreenTip(ScreenTip? screenTip = null, Control? targetControl = null) {
		// A null target resolves to no top level, which detaches the key handler when the tip is
		// cleared.
		this.ChangeCurrentTopLevel(TopLevel.GetTopLevel(targetControl));
		this.CurrentScreenTip = screenTip;
	}

	/// <summary>
	/// Gets the current <see cref="ScreenTipService"/>.
	/// </summary>
	public static ScreenTipService Current => current ??= new ScreenTipService();

	/// <summary>
	/// Gets the presented <see cref="ScreenTip"/>, if any.
	/// </summary>
	public ScreenTip? CurrentScreenTip { get; private set; }
	
	/// <summary>
	/// Handles placing a ScreenTip.
	/// </summary>
	/// <param name="placement">
	/// Output parameter.
	/// The placement.
	/// </param>
	public static void PlaceScreenTip(CustomPopupPlacement placement) {
		if (placement.Target is MenuItem menuItem) {
			// Items with a submenu open their tip toward the left, presumably keeping the submenu
			// side clear; FlipX mirrors it when space runs out.
			placement.Anchor = menuItem.HasSubMenu ? PopupAnchor.TopLeft : PopupAnchor.TopRight;
			placement.Gravity = menuItem.HasSubMenu ? PopupGravity.BottomLeft : PopupGravity.BottomRight;
			placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipX;
			// The offset is half a scaled unit, signed to push away from the anchor edge: -0.5 for
			// the left anchor, +0.5 for the right.
			placement.Offset = new Point((menuItem.HasSubMenu ? -1 : 1) * LayoutSettings.Instance.ScaleDouble(0.5), 0);
		}
		else {
			placement.Anchor = PopupAnchor.BottomLeft;
			placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipY;
			placement.Gravity = PopupGravity.BottomRight;

			var anchorVisual = GetAnchorVisual(placement.Target);
			if (anchorVisual != null) {
				var topLevel = TopLevel.GetTopLevel(anchorVisual);
				if (topLevel != null) {
					var transform = anchorVisual.TransformToVisual(topLevel);
					if (transform.HasValue) {
						var bounds = anchorVisual.Bounds;
						// The anchor's local bounds are mapped to top-level coordinates as an
						// axis-aligned box, so rotated or scaled bars still give a rectangle.
						var boundsAABB = new Rect(bounds.Size).TransformToAABB(transform.Value);
						var anchorBounds = placement.AnchorRectangle.Union(boundsAABB);

						// A vertical bar keeps the item's own Y and height but takes the bar's X
						// span, so the tip sits beside the whole bar.
						if (anchorVisual is IOrientedElement { Orientation: Orientation.Vertical }) {
							// For vertical orientation, place the popup beside the parent
							placement.AnchorRectangle = new Rect(anchorBounds.X, placement.AnchorRectangle.Y, anchorBounds.Width, placement.AnchorRectangle.Height);
							placement.Anchor = PopupAnchor.TopRight;
							placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipX;
						}
						else {
							// For horizontal orientation, place the popup below the parent
							placement.AnchorRectangle = new Rect(placement.AnchorRectangle.X, anchorBounds.Y, placement.AnchorRectangle.Width, anchorBounds.Height);
						}
					}
				}
			}

			// Add some padding for the popup shadow to align correctly
			var shadowThickness = ShadowChrome.GetShadowThickness(270, 4);
			// Shifting left by the shadow's left thickness lines the visible tip edge up with the
			// anchor instead of its shadow margin.
			placement.Offset = new Point(-shadowThickness.Left, LayoutSettings.Instance.ScaleDouble(0.5));
		}
	}

	/// <summary>
	/// Identifies the <c>ScreenTipFooter</c> value.
	/// </summary>
	/// <returns>The footer value or <c>null</c> if it isn't specified.</returns>
	public static object? GetScreenTipFooter(AvaloniaObject obj) {
		return obj.GetValue(ScreenTipFooterProperty);
	}

	/// <summary>
	/// Identifies the <c>ScreenTipFooter</c> value.
	/// </summary>
	/// <param name="value">The value.</param>
	public static void SetScreenTipFooter(AvaloniaObject obj, object? value) {
		obj.SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Identifies the <c>ScreenTipHeader</c> value.
	/// </summary>
	/// <returns>The header value or <c>null</c> if it isn't specified.</returns>
	public static object? GetScreenTipHeader(AvaloniaObject obj) {
		return obj.GetValue(ScreenTipHeaderProperty);
	}

	/// <summary>
	/// Identifies the <c>ScreenTipHeader</c> value.
	/// </summary>
	/// <param name="value">The value.</param>
	public static void SetScreenTipHeader(AvaloniaObject obj, object? value) {
		obj.SetValue(ScreenTipHeaderProperty, value);
	}
}
