using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Styling;
using Avalonia.Input;
using Avalonia.VisualTree;
using System;
using System.Windows.Input;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a recently opened document item in an <see cref="RecentDocumentControl"/>.
/// </summary>
public class RecentDocumentItem : Button
{
	/// <summary>
	/// Identifies the <see cref="Description"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="Description"/> property.</value>
	public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<RecentDocumentItem, string?>(nameof(Description));


	/// <summary>
	/// Identifies the <see cref="DocumentName"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="DocumentName"/> property.</value>
	public static readonly StyledProperty<string?> DocumentNameProperty = AvaloniaProperty.Register<RecentDocumentItem, string?>(nameof(DocumentName), coerce: (obj, b) => {
		// The fallback name is only computed while no explicit DocumentName is set; an explicit
		// value always wins. Because this checks the proposed value rather than the coerced one,
		// clearing DocumentName back to null is what lets the Location-derived name reappear.
		if (obj is RecentDocumentItem instance && (b is null)) {
			var uri = instance.Location;
			if (uri is not null) {
				try {
					return uri.IsAbsoluteUri ? System.IO.Path.GetFileName(uri.LocalPath) : uri.ToString();
				}
				catch (ArgumentException) {
				}
				catch (InvalidOperationException) {
				}
			}
		}

		// When the name cannot be derived (no Location, or LocalPath throws), the proposed value
		// passes through unchanged.
		return b;
	});


	/// <summary>
	/// Identifies the <see cref="IsPinned"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="IsPinned"/> property.</value>
	public static readonly StyledProperty<bool> IsPinnedProperty = AvaloniaProperty.Register<RecentDocumentItem, bool>(nameof(IsPinned));

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="KeyTipText"/> property.</value>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RecentDocumentItem>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="LargeIcon"/> property.</value>
	public static readonly StyledProperty<object?> LargeIconProperty = AvaloniaProperty.Register<RecentDocumentItem, object?>(nameof(LargeIcon));


	/// <summary>
	/// Identifies the <see cref="LastOpenedDateTime"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="LastOpenedDateTime"/> property.</value>
	public static readonly StyledProperty<DateTime> LastOpenedDateTimeProperty = AvaloniaProperty.Register<RecentDocumentItem, DateTime>(nameof(LastOpenedDateTime), DateTime.Now);

	/// <summary>
	/// Identifies the <see cref="Location"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="Location"/> property.</value>
	public static readonly StyledProperty<Uri?> LocationProperty = AvaloniaProperty.Register<RecentDocumentItem, Uri?>(nameof(Location));

	/// <summary>
	/// Identifies the <see cref="PinButtonTheme"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="PinButtonTheme"/> property.</value>
	public static readonly StyledProperty<ControlTheme?> PinButtonThemeProperty = AvaloniaProperty.Register<RecentDocumentItem, ControlTheme?>(nameof(PinButtonTheme));

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> property.
	/// </summary>
	/// <value>The identifier for the <see cref="SmallIcon"/> property.</value>
	public static readonly StyledProperty<object?> SmallIconProperty = AvaloniaProperty.Register<RecentDocumentItem, object?>(nameof(SmallIcon));

	static RecentDocumentItem() {
		// DocumentName is derived from Location in its coercion, so a Location change must re-run
		// coercion or the displayed name would stay stale.
		LocationProperty.Changed.AddClassHandler<RecentDocumentItem>((x, _) => x.CoerceValue(DocumentNameProperty));

		// Key tip events are routed, so these class handlers see events from descendants too; the
		// handlers themselves act only when this item is the source.
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RecentDocumentItem>((x,e)=> x.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RecentDocumentItem>((x, e) => x.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RecentDocumentItem"/> class.
	/// </summary>
	public RecentDocumentItem() {
		// The context menu is built on each request rather than once, so the pin or unpin entry
		// reflects the current IsPinned state.
		this.ContextRequested += this.RecentDocumentItem_ContextRequested;
	}

	/// <summary>
	/// Gets or sets a description for the recent document item.
	/// </summary>
	public string? Description {
		get => this.GetValue(DescriptionProperty);
		set => this.SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets or sets the document name.
	/// </summary>
	public string? DocumentName {
		get => this.GetValue(DocumentNameProperty);
		set => this.SetValue(DocumentNameProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the recent item is a pinned item.
	/// </summary>
	public bool IsPinned {
		get => this.GetValue(IsPinnedProperty);
		set => this.SetValue(IsPinnedProperty, value);
	}

	/// <summary>
	/// Gets or sets text for a key tip associated with the target command.
	/// </summary>
	public string? KeyTipText {
		get => this.GetValue(KeyTipTextProperty);
		set => this.SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the content of a large icon.
	/// </summary>
	public object? LargeIcon {
		get => this.GetValue(LargeIconProperty);
		set => this.SetValue(LargeIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the date and time when the document was last opened.
	/// </summary>
	public DateTime LastOpenedDateTime {
		get => this.GetValue(LastOpenedDateTimeProperty);
		set => this.SetValue(LastOpenedDateTimeProperty, value);
	}

	/// <summary>
	/// Gets or sets the document Uri (often a file path).
	/// </summary>
	public Uri? Location {
		get => this.GetValue(LocationProperty);
		set => this.SetValue(LocationProperty, value);
	}

	/// <summary>
	/// Notifies that the document has been opened.
	/// </summary>
	/// <param name="lastOpenedDateTime">The date and time when the document was last opened.</param>
	public void NotifyDocumentOpened(DateTime? lastOpenedDateTime = null) {
		// SetCurrentValue keeps any binding or style on LastOpenedDateTime intact; the change
		// still triggers a re-sort through OnPropertyChanged.
		this.SetCurrentValue(LastOpenedDateTimeProperty, lastOpenedDateTime ?? DateTime.Now);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new RecentDocumentItemAutomationPeer(this);

	/// <summary>
	/// Called when the key tip for this control is invoked.
	/// </summary>
	/// <param name="e">The <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if (e.Source == this) {
			e.Handled = true;
			// OnClick runs the item's command directly, as a mouse click would.
			e.CanRestoreFocus = true;
			this.OnClick();
		}
	}

	/// <summary>
	/// Called when the key tip for this control is opening.
	/// </summary>
	/// <param name="e">The <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		if (e.Source == this) {
			e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft;
			// The key tip is shifted 32 pixels right of the item's left edge rather than sitting
			// on the corner.
			e.HorizontalOffset = 32;
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetTop;
		}
	}

	/// <summary>
	/// Called when a property changes value.
	/// </summary>
	/// <param name="change">The <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);

		// Pinning and the last-opened time both decide the item's position in the list, so either
		// change asks the owning RecentDocumentControl to refresh its ordering.
		if (change.Property == IsPinnedProperty || change.Property == LastOpenedDateTimeProperty) {
			var parent = ItemsControl.ItemsControlFromItemContainer(this);
			// includeSelf lets the items control found from the container be the
			// RecentDocumentControl itself; when the item is not hosted in a list, nothing is
			// refreshed.
			var itemsControl = parent?.FindAncestorOfType<RecentDocumentControl>(includeSelf: true);
			itemsControl?.Refresh();
		}
	}

	/// <summary>
	/// Gets or sets a theme used for the pin button.
	/// </summary>
	public ControlTheme? PinButtonTheme {
		get => this.GetValue(PinButtonThemeProperty);
		set => this.SetValue(PinButtonThemeProperty, value);
	}

	/// <summary>
	/// Gets or sets the content of a small icon.
	/// </summary>
	public object? SmallIcon {
		get => this.GetValue(SmallIconProperty);
		set => this.SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Toggles <see cref="IsPinned"/>.
	/// </summary>
	public void TogglePin() {
		// SetCurrentValue is used so toggling does not replace a binding on IsPinned.
		this.SetCurrentValue(IsPinnedProperty, !this.IsPinned);
	}
	/// <summary>
	/// Gets a command to toggle <see cref="IsPinned"/>.
	/// </summary>
	public ICommand TogglePinCommand => field ??= new DelegateCommand<object?>(_ => this.TogglePin());


	/// <inheritdoc/>
	public override string ToString() {
		return $"{this.GetType().FullName}[IsPinned='{this.IsPinned}', LastOpenedDateTime='{this.LastOpenedDateTime}', Location='{this.Location}']";
	}

	internal MenuFlyout? GetRecentDocumentItemContextMenu(IRootBarControl rootBarControl) {
		var menu = MenuHelper.CreateBarMenuFlyout(rootBarControl);

		var menuItem = MenuHelper.CreateBarMenuItem("OpenRecentDocument", Properties.Bars.SR.GetString(Properties.Bars.SRName.UIRecentDocumentItemMenuItemOpenText), this.Command, this.CommandParameter);
		// The open entry hides any input gesture text the item's command might carry.
		menuItem.IsInputGestureTextVisible = false;
		menu.Items.Add(menuItem);

		// The second entry's key and text follow the current pin state, so it reads "Unpin" for a
		// pinned item and "Pin" otherwise.
		menuItem = MenuHelper.CreateBarMenuItem(this.IsPinned ? "UnpinRecentDocument" : "PinRecentDocument", Properties.Bars.SR.GetString(this.IsPinned ? Properties.Bars.SRName.UIRecentDocumentItemMenuItemUnpinText : Properties.Bars.SRName.UIRecentDocumentItemMenuItemPinText), this.TogglePinCommand, this.CommandParameter);
		menu.Items.Add(menuItem);

		var ribbon = rootBarControl as Ribbon;
		if (ribbon is not null) {
			// A ribbon may replace the menu or cancel it; a false return means no menu is shown at
			// all.
			if (!ribbon.RaiseMenuOpeningEvent(BarMenuKind.RecentDocumentItemContextMenu, menu, this, out var customMenu))
				return null;

			return customMenu;
		}

		return menu;
	}

	private void RecentDocumentItem_ContextRequested(object? sender, ContextRequestedEventArgs e) {
		// Skipping handled requests lets a nested control, such as the pin button, supply its own
		// menu first.
		if (e.Handled) {
			return;
		}

		// Inside a backstage the item may have no IRootBarControl ancestor, so the backstage's
		// owning Ribbon is used instead; if neither is found the null is passed on as is.
		var rootBarControl = this.FindAncestorOfType<IRootBarControl>() ?? this.FindAncestorOfType<RibbonBackstage>()?.Ribbon;
		var popup = this.GetRecentDocumentItemContextMenu(rootBarControl!);
		popup?.ShowAt(this, showAtPointer: true);
	}
}
