namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The tab of an auto-hidden tool window on the edge of a <see cref="DockHost"/>; hovering or clicking it opens the auto-hide popup.
/// </summary>
[PseudoClasses(":popup-open", ":left", ":top", ":right", ":bottom")]
public class AutoHideTabItem : ContentControl
{
	/// <summary>Identifies the <see cref="FlashColor"/> property.</summary>
	public static readonly StyledProperty<Color?> FlashColorProperty = AvaloniaProperty.Register<AutoHideTabItem, Color?>(nameof(FlashColor));
	/// <summary>Identifies the <see cref="FlashMode"/> property.</summary>
	public static readonly StyledProperty<TabFlashMode> FlashModeProperty = AvaloniaProperty.Register<AutoHideTabItem, TabFlashMode>(nameof(FlashMode));
	/// <summary>Identifies the <see cref="IsAutoHidePopupOpen"/> property.</summary>
	public static readonly StyledProperty<bool> IsAutoHidePopupOpenProperty = AvaloniaProperty.Register<AutoHideTabItem, bool>(nameof(IsAutoHidePopupOpen));
	/// <summary>Identifies the <see cref="Placement"/> property.</summary>
	public static readonly StyledProperty<Dock> PlacementProperty = AvaloniaProperty.Register<AutoHideTabItem, Dock>(nameof(Placement), Dock.Left);
	/// <summary>Identifies the <see cref="TintColor"/> property.</summary>
	public static readonly StyledProperty<Color?> TintColorProperty = AvaloniaProperty.Register<AutoHideTabItem, Color?>(nameof(TintColor));

	static AutoHideTabItem()
	{
		IsAutoHidePopupOpenProperty.Changed.AddClassHandler<AutoHideTabItem>((x, _) => x.UpdatePresentation());
		PlacementProperty.Changed.AddClassHandler<AutoHideTabItem>((x, _) => x.UpdatePresentation());
	}

	/// <summary>Gets or sets the colour the tab flashes in.</summary>
	public Color? FlashColor { get => GetValue(FlashColorProperty); set => SetValue(FlashColorProperty, value); }
	/// <summary>Gets or sets how the tab flashes.</summary>
	public TabFlashMode FlashMode { get => GetValue(FlashModeProperty); set => SetValue(FlashModeProperty, value); }
	/// <summary>Gets or sets whether the popup shows this tab's window.</summary>
	public bool IsAutoHidePopupOpen { get => GetValue(IsAutoHidePopupOpenProperty); set => SetValue(IsAutoHidePopupOpenProperty, value); }
	/// <summary>Gets or sets the edge the tab is on.</summary>
	public Dock Placement { get => GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
	/// <summary>Gets or sets the tint of the tab.</summary>
	public Color? TintColor { get => GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }

	/// <summary>Refreshes the pseudo classes from the popup state and the edge.</summary>
	internal void UpdatePresentation()
	{
		PseudoClasses.Set(":popup-open", IsAutoHidePopupOpen);
		PseudoClasses.Set(":left", Placement == Dock.Left);
		PseudoClasses.Set(":top", Placement == Dock.Top);
		PseudoClasses.Set(":right", Placement == Dock.Right);
		PseudoClasses.Set(":bottom", Placement == Dock.Bottom);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		base.OnPointerPressed(e);
		if (!e.Handled && DataContext is ToolWindow toolWindow)
		{
			e.Handled = true;
			toolWindow.Activate(true);
		}
	}
}
