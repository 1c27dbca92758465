using global::Avalonia.Controls.Templates;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// A tab of an <see cref="AdvancedTabControl"/>: it can close, pin, promote and be dragged to reorder.
/// </summary>
[PseudoClasses(":active", ":close-button", ":icon", ":pinned", ":preview")]
public class AdvancedTabItem : TabItem
{
	/// <summary>Identifies the <see cref="AreEmbeddedButtonsAlwaysVisible"/> property.</summary>
	public static readonly StyledProperty<bool> AreEmbeddedButtonsAlwaysVisibleProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(AreEmbeddedButtonsAlwaysVisible));
	/// <summary>Identifies the <see cref="CanClose"/> property.</summary>
	public static readonly StyledProperty<bool> CanCloseProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(CanClose), true);
	/// <summary>Identifies the <see cref="CanHighlightOnPointerOverWhenInactive"/> property.</summary>
	public static readonly StyledProperty<bool> CanHighlightOnPointerOverWhenInactiveProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(CanHighlightOnPointerOverWhenInactive), true);
	/// <summary>Identifies the <see cref="CanPin"/> property.</summary>
	public static readonly StyledProperty<bool> CanPinProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(CanPin));
	/// <summary>Identifies the <see cref="CanPromote"/> property.</summary>
	public static readonly StyledProperty<bool> CanPromoteProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(CanPromote));
	/// <summary>Identifies the <see cref="ContextContent"/> property.</summary>
	public static readonly StyledProperty<object?> ContextContentProperty = AvaloniaProperty.Register<AdvancedTabItem, object?>(nameof(ContextContent));
	/// <summary>Identifies the <see cref="ContextContentTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> ContextContentTemplateProperty = AvaloniaProperty.Register<AdvancedTabItem, IDataTemplate?>(nameof(ContextContentTemplate));
	/// <summary>Identifies the <see cref="EmbeddedButtonTheme"/> property.</summary>
	public static readonly StyledProperty<ControlTheme?> EmbeddedButtonThemeProperty = AvaloniaProperty.Register<AdvancedTabItem, ControlTheme?>(nameof(EmbeddedButtonTheme));
	/// <summary>Identifies the <see cref="FarSlantExtent"/> property.</summary>
	public static readonly StyledProperty<double> FarSlantExtentProperty = AvaloniaProperty.Register<AdvancedTabItem, double>(nameof(FarSlantExtent));
	/// <summary>Identifies the <see cref="FlashColor"/> property.</summary>
	public static readonly StyledProperty<Color?> FlashColorProperty = AvaloniaProperty.Register<AdvancedTabItem, Color?>(nameof(FlashColor));
	/// <summary>Identifies the <see cref="FlashMode"/> property.</summary>
	public static readonly StyledProperty<TabFlashMode> FlashModeProperty = AvaloniaProperty.Register<AdvancedTabItem, TabFlashMode>(nameof(FlashMode));
	/// <summary>Identifies the <see cref="IsContentHorizontal"/> property.</summary>
	public static readonly StyledProperty<bool> IsContentHorizontalProperty = AvaloniaProperty.Register<AdvancedTabItem, bool>(nameof(IsContentHorizontal), true);
	/// <summary>Identifies the <see cref="NearSlantExtent"/> property.</summary>
	public static readonly StyledProperty<double> NearSlantExtentProperty = AvaloniaProperty.Register<AdvancedTabItem, double>(nameof(NearSlantExtent));
	/// <summary>Identifies the <see cref="TintColor"/> property.</summary>
	public static readonly StyledProperty<Color?> TintColorProperty = AvaloniaProperty.Register<AdvancedTabItem, Color?>(nameof(TintColor));

	private TabLayoutKind layoutKind;

	/// <summary>Gets or sets whether the embedded buttons always show.</summary>
	public bool AreEmbeddedButtonsAlwaysVisible { get => GetValue(AreEmbeddedButtonsAlwaysVisibleProperty); set => SetValue(AreEmbeddedButtonsAlwaysVisibleProperty, value); }
	/// <summary>Gets or sets whether the tab can close.</summary>
	public bool CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }
	/// <summary>Gets or sets whether the tab highlights on pointer-over while its control is inactive.</summary>
	public bool CanHighlightOnPointerOverWhenInactive { get => GetValue(CanHighlightOnPointerOverWhenInactiveProperty); set => SetValue(CanHighlightOnPointerOverWhenInactiveProperty, value); }
	/// <summary>Gets or sets whether the tab can be pinned.</summary>
	public bool CanPin { get => GetValue(CanPinProperty); set => SetValue(CanPinProperty, value); }
	/// <summary>Gets or sets whether a preview tab can be promoted.</summary>
	public bool CanPromote { get => GetValue(CanPromoteProperty); set => SetValue(CanPromoteProperty, value); }
	/// <summary>Gets or sets the context content.</summary>
	public object? ContextContent { get => GetValue(ContextContentProperty); set => SetValue(ContextContentProperty, value); }
	/// <summary>Gets or sets the context content template.</summary>
	public IDataTemplate? ContextContentTemplate { get => GetValue(ContextContentTemplateProperty); set => SetValue(ContextContentTemplateProperty, value); }
	/// <summary>Gets or sets the theme of the embedded buttons.</summary>
	public ControlTheme? EmbeddedButtonTheme { get => GetValue(EmbeddedButtonThemeProperty); set => SetValue(EmbeddedButtonThemeProperty, value); }
	/// <summary>Gets or sets the slant of the far edge.</summary>
	public double FarSlantExtent { get => GetValue(FarSlantExtentProperty); set => SetValue(FarSlantExtentProperty, value); }
	/// <summary>Gets or sets the colour the tab flashes in.</summary>
	public Color? FlashColor { get => GetValue(FlashColorProperty); set => SetValue(FlashColorProperty, value); }
	/// <summary>Gets or sets how the tab flashes.</summary>
	public TabFlashMode FlashMode { get => GetValue(FlashModeProperty); set => SetValue(FlashModeProperty, value); }
	/// <summary>Gets or sets whether the content runs horizontally.</summary>
	public bool IsContentHorizontal { get => GetValue(IsContentHorizontalProperty); set => SetValue(IsContentHorizontalProperty, value); }
	/// <summary>Gets or sets the slant of the near edge.</summary>
	public double NearSlantExtent { get => GetValue(NearSlantExtentProperty); set => SetValue(NearSlantExtentProperty, value); }
	/// <summary>Gets or sets the tint of the tab.</summary>
	public Color? TintColor { get => GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }

	/// <summary>Gets or sets the layout kind of the tab: normal, pinned or preview.</summary>
	public TabLayoutKind LayoutKind
	{
		get => layoutKind;
		set
		{
			layoutKind = value;
			PseudoClasses.Set(":pinned", value == TabLayoutKind.Pinned);
			PseudoClasses.Set(":preview", value == TabLayoutKind.Preview);
		}
	}

	/// <summary>Gets the border brush the tab shows.</summary>
	internal IBrush? EffectiveBorderBrush => BorderBrush;

	/// <summary>Gets or sets the order of the tab while tabs are dragged.</summary>
	internal int DragSortOrder { get; set; }

	/// <summary>Gets or sets whether the tab is being dragged.</summary>
	internal bool IsDraggingChild { get; set; }

	/// <summary>Gets or sets whether the tab animates as it loads.</summary>
	internal bool IsLoadAnimationEnabled { get; set; }

	/// <summary>Gets the tab control of the tab.</summary>
	internal AdvancedTabControl? FindTabControl() => this.FindAncestorOfType<AdvancedTabControl>() ?? Parent as AdvancedTabControl;

	/// <summary>Gets the element that takes focus when the tab activates: its content when that can focus, else the tab.</summary>
	internal InputElement GetFocusTarget() => Content as InputElement is { Focusable: true } content ? content : this;

	/// <summary>Selects the tab and focuses its content.</summary>
	internal void Activate()
	{
		IsSelected = true;
		GetFocusTarget().Focus();
	}

	/// <summary>Refreshes the close button pseudo class.</summary>
	internal void UpdateHasCloseButton() => PseudoClasses.Set(":close-button", CanClose && (FindTabControl()?.HasTabCloseButtons ?? false));

	/// <summary>Refreshes the icon pseudo class.</summary>
	internal void UpdateHasIcon() => PseudoClasses.Set(":icon", Icon is not null && (FindTabControl()?.HasTabIcons ?? false));

	/// <summary>Refreshes the active pseudo class.</summary>
	internal void UpdateIsActive() => PseudoClasses.Set(":active", IsSelected && (FindTabControl()?.IsActive ?? false));

	/// <summary>Gets whether the tab is its own item and already prepared, so preparation is skipped.</summary>
	internal bool ShouldSkipContainerPreparation() => IsDraggingChild;

	/// <summary>Gets whether the tab sits in its arranged slot (is not being dragged).</summary>
	internal bool IsNonDragging() => !IsDraggingChild;
}
