using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// The base class of a window that a <see cref="DockSite"/> docks, floats, auto-hides or shows as a document.
/// </summary>
public abstract class DockingWindow : ContentControl, IHierarchyNode, IDockTarget
{
	/// <summary>Identifies the <see cref="Title"/> property.</summary>
	public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<DockingWindow, string?>(nameof(Title));
	/// <summary>Identifies the <see cref="Icon"/> property.</summary>
	public static readonly StyledProperty<object?> IconProperty = AvaloniaProperty.Register<DockingWindow, object?>(nameof(Icon));
	/// <summary>Identifies the <see cref="IconTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty = AvaloniaProperty.Register<DockingWindow, IDataTemplate?>(nameof(IconTemplate));
	/// <summary>Identifies the <see cref="IsActive"/> property.</summary>
	public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(IsActive));
	/// <summary>Identifies the <see cref="IsSelected"/> property.</summary>
	public static readonly StyledProperty<bool> IsSelectedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(IsSelected));
	/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
	public static readonly StyledProperty<bool> IsOpenProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(IsOpen));
	/// <summary>Identifies the reason of the last close.</summary>
	internal static readonly StyledProperty<DockHostLayoutKind> CloseReasonProperty = AvaloniaProperty.Register<DockingWindow, DockHostLayoutKind>("CloseReason");
	/// <summary>Identifies the <see cref="CanClose"/> property.</summary>
	public static readonly StyledProperty<bool?> CanCloseProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanClose));
	/// <summary>Identifies the <see cref="CanCloseResolved"/> property.</summary>
	public static readonly StyledProperty<bool> CanCloseResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanCloseResolved), true);
	/// <summary>Identifies the <see cref="CanStandardMdiMaximizeResolved"/> property.</summary>
	public static readonly StyledProperty<bool> CanStandardMdiMaximizeResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanStandardMdiMaximizeResolved), true);
	/// <summary>Identifies the <see cref="CanStandardMdiMinimizeResolved"/> property.</summary>
	public static readonly StyledProperty<bool> CanStandardMdiMinimizeResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanStandardMdiMinimizeResolved), true);
	/// <summary>Identifies the <see cref="StandardMdiBounds"/> property.</summary>
	public static readonly StyledProperty<Rect> StandardMdiBoundsProperty = AvaloniaProperty.Register<DockingWindow, Rect>(nameof(StandardMdiBounds));
	/// <summary>Identifies the <see cref="StandardMdiWindowState"/> property.</summary>
	public static readonly StyledProperty<WindowState> StandardMdiWindowStateProperty = AvaloniaProperty.Register<DockingWindow, WindowState>(nameof(StandardMdiWindowState));
	/// <summary>Identifies the <see cref="StandardMdiTitleBarContextContentTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> StandardMdiTitleBarContextContentTemplateProperty = AvaloniaProperty.Register<DockingWindow, IDataTemplate?>(nameof(StandardMdiTitleBarContextContentTemplate));
	/// <summary>Identifies the <see cref="TabFlashColor"/> property.</summary>
	public static readonly StyledProperty<Color?> TabFlashColorProperty = AvaloniaProperty.Register<DockingWindow, Color?>(nameof(TabFlashColor));
	/// <summary>Identifies the <see cref="TabFlashMode"/> property.</summary>
	public static readonly StyledProperty<TabFlashMode> TabFlashModeProperty = AvaloniaProperty.Register<DockingWindow, TabFlashMode>(nameof(TabFlashMode));
	/// <summary>Identifies the <see cref="TabTintColor"/> property.</summary>
	public static readonly StyledProperty<Color?> TabTintColorProperty = AvaloniaProperty.Register<DockingWindow, Color?>(nameof(TabTintColor));
	/// <summary>Identifies the <see cref="TabToolTip"/> property.</summary>
	public static readonly StyledProperty<object?> TabToolTipProperty = AvaloniaProperty.Register<DockingWindow, object?>(nameof(TabToolTip));

	private DockSite? dockSite;
	private DockingWindowState stateCore = DockingWindowState.Docked;

	static DockingWindow()
	{
		IsActiveProperty.Changed.AddClassHandler<DockingWindow>((x, e) => x.OnIsActiveChanged());
		CanCloseProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.UpdateCanCloseResolved());
	}

	/// <summary>Initializes a new instance of the <see cref="DockingWindow"/> class.</summary>
	protected DockingWindow() { }

	/// <summary>Raised when the window is asked for a default location as it opens.</summary>
	public event EventHandler<DockingWindowDefaultLocationEventArgs>? DefaultLocationRequested;

	/// <summary>Gets or sets the title.</summary>
	public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
	/// <summary>Gets or sets the icon.</summary>
	public object? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
	/// <summary>Gets or sets the icon template.</summary>
	public IDataTemplate? IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }
	/// <summary>Gets whether the window is active.</summary>
	public bool IsActive { get => GetValue(IsActiveProperty); internal set => SetValue(IsActiveProperty, value); }
	/// <summary>Gets or sets whether the window is the selected tab of its container.</summary>
	public bool IsSelected { get => GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
	/// <summary>Gets whether the window is open (placed in a layout).</summary>
	public bool IsOpen { get => GetValue(IsOpenProperty); private set => SetValue(IsOpenProperty, value); }
	/// <summary>Gets or sets whether the window can close; <c>null</c> takes the default.</summary>
	public bool? CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }
	/// <summary>Gets whether the window can close.</summary>
	public bool CanCloseResolved => GetValue(CanCloseResolvedProperty);
	/// <summary>Gets whether the window can maximize in a standard MDI.</summary>
	public bool CanStandardMdiMaximizeResolved => GetValue(CanStandardMdiMaximizeResolvedProperty);
	/// <summary>Gets whether the window can minimize in a standard MDI.</summary>
	public bool CanStandardMdiMinimizeResolved => GetValue(CanStandardMdiMinimizeResolvedProperty);
	/// <summary>Gets or sets the bounds of the window in a standard MDI.</summary>
	public Rect StandardMdiBounds { get => GetValue(StandardMdiBoundsProperty); set => SetValue(StandardMdiBoundsProperty, value); }
	/// <summary>Gets or sets the window state in a standard MDI.</summary>
	public WindowState StandardMdiWindowState { get => GetValue(StandardMdiWindowStateProperty); set => SetValue(StandardMdiWindowStateProperty, value); }
	/// <summary>Gets or sets the template of the context content in a standard MDI title bar.</summary>
	public IDataTemplate? StandardMdiTitleBarContextContentTemplate { get => GetValue(StandardMdiTitleBarContextContentTemplateProperty); set => SetValue(StandardMdiTitleBarContextContentTemplateProperty, value); }
	/// <summary>Gets or sets the colour a tab flashes in.</summary>
	public Color? TabFlashColor { get => GetValue(TabFlashColorProperty); set => SetValue(TabFlashColorProperty, value); }
	/// <summary>Gets or sets how the tab flashes.</summary>
	public TabFlashMode TabFlashMode { get => GetValue(TabFlashModeProperty); set => SetValue(TabFlashModeProperty, value); }
	/// <summary>Gets or sets the tint of the tab.</summary>
	public Color? TabTintColor { get => GetValue(TabTintColorProperty); set => SetValue(TabTintColorProperty, value); }
	/// <summary>Gets or sets the tooltip of the tab.</summary>
	public object? TabToolTip { get => GetValue(TabToolTipProperty); set => SetValue(TabToolTipProperty, value); }

	/// <summary>Gets or sets the identifier that keeps the window's place across layouts.</summary>
	public Guid UniqueId { get; set; } = Guid.NewGuid();
	/// <summary>Gets or sets the identifier a saved layout matches the window by.</summary>
	public string? SerializationId { get; set; }
	/// <summary>Gets or sets the group the window opens next to.</summary>
	public string? WindowGroupName { get; set; }
	/// <summary>Gets or sets the sizes the window takes from its content.</summary>
	public SizeToContentModes SizeToContentModes { get; set; }
	/// <summary>Gets or sets the size of the container while docked.</summary>
	public Size ContainerDockedSize { get; set; } = new Size(200, 200);
	/// <summary>Gets or sets the minimum size of the container.</summary>
	public Size ContainerMinSize { get; set; } = new Size(40, 40);
	/// <summary>Gets or sets the maximum size of the container.</summary>
	public Size ContainerMaxSize { get; set; } = new Size(double.PositiveInfinity, double.PositiveInfinity);
	/// <summary>Gets the minimum size of the container.</summary>
	public Size ContainerMinSizeResolved => ContainerMinSize;
	/// <summary>Gets the maximum size of the container.</summary>
	public Size ContainerMaxSizeResolved => ContainerMaxSize;
	/// <summary>Gets or sets when the window was last active.</summary>
	public DateTime LastActiveDateTime { get; internal set; }
	/// <summary>Gets or sets the element that last had focus in the window.</summary>
	internal IInputElement? LastFocusedElement { get; set; }

	/// <summary>Gets or sets whether the window can attach to others; <c>null</c> takes the default.</summary>
	public bool? CanAttach { get; set; }
	/// <summary>Gets or sets whether the window can dock; <c>null</c> takes the default.</summary>
	public bool? CanDock { get; set; }
	/// <summary>Gets or sets whether the tab can be dragged; <c>null</c> takes the default.</summary>
	public bool? CanDragTab { get; set; }
	/// <summary>Gets or sets whether the window can float; <c>null</c> takes the default.</summary>
	public bool? CanFloat { get; set; }
	/// <summary>Gets whether the window can attach to others.</summary>
	public bool CanAttachResolved { get; private set; } = true;
	/// <summary>Gets whether the window can dock.</summary>
	public bool CanDockResolved { get; private set; } = true;
	/// <summary>Gets whether the tab can be dragged.</summary>
	public bool CanDragTabResolved { get; private set; } = true;
	/// <summary>Gets whether the window can float.</summary>
	public bool CanFloatResolved => CanFloat ?? true;

	/// <summary>Gets the dock site of the window.</summary>
	public DockSite? DockSite
	{
		get => dockSite;
		internal set => dockSite = value;
	}

	/// <summary>Gets or sets the container or MDI host that holds the window.</summary>
	internal Control? ParentControl { get; set; }

	/// <summary>Gets the tabbed container that holds the window.</summary>
	public DockingWindowContainerBase? ParentContainer => ParentControl as DockingWindowContainerBase;

	/// <summary>Gets the host that holds the window.</summary>
	public DockHost? DockHost => ParentControl switch {
		DockingWindowContainerBase container => container.DockHost,
		MdiHostBase mdiHost => mdiHost.DockHost,
		_ => null,
	};

	/// <summary>Gets whether the window is placed in a layout now.</summary>
	public bool IsCurrentlyOpen => ParentControl is not null && DockHost is not null;

	/// <summary>Gets whether the window is in a floating host.</summary>
	public bool IsFloating => DockHost?.IsFloating ?? false;

	/// <summary>Gets or sets the state the window is in, or returns to.</summary>
	internal DockingWindowState StateCore
	{
		get => stateCore;
		set => stateCore = value;
	}

	/// <summary>Activates the window.</summary>
	public void Activate() => Activate(true);

	/// <summary>Opens, shows and optionally focuses the window.</summary>
	public void Activate(bool focus) => DockSite?.LayoutService.Activate(this, focus);

	/// <summary>Closes the window.</summary>
	public bool Close() => DockSite?.LayoutService.Close(this, this is DocumentWindow ? DockHostLayoutKind.DocumentWindowClosed : DockHostLayoutKind.ToolWindowClosed, false, true) ?? false;

	/// <summary>Gets the index of the window in its container, or -1.</summary>
	public int GetIndexInContainer() => ParentControl switch {
		DockingWindowContainerBase container => container.Windows.IndexOf(this),
		MdiHostBase mdiHost => mdiHost.GetDocuments().IndexOf(this),
		_ => -1,
	};

	/// <summary>Refreshes <see cref="CanAttachResolved"/>.</summary>
	internal void UpdateCanAttachResolved() => CanAttachResolved = CanAttach ?? true;
	/// <summary>Refreshes <see cref="CanDockResolved"/>.</summary>
	internal void UpdateCanDockResolved() => CanDockResolved = CanDock ?? true;
	/// <summary>Refreshes <see cref="CanDragTabResolved"/>.</summary>
	internal void UpdateCanDragTabResolved() => CanDragTabResolved = CanDragTab ?? true;
	/// <summary>Refreshes <see cref="CanCloseResolved"/>.</summary>
	internal void UpdateCanCloseResolved() => SetValue(CanCloseResolvedProperty, CanClose ?? true);

	/// <summary>Brings the window up to date after a layout was read.</summary>
	internal void UpdateAfterLayoutDeserialization() => UpdateIsOpen();

	/// <summary>Sets <see cref="IsOpen"/> from whether the window is placed now.</summary>
	internal void UpdateIsOpen() => IsOpen = IsCurrentlyOpen;

	/// <summary>Raises <see cref="DefaultLocationRequested"/>.</summary>
	protected virtual void OnDefaultLocationRequested(DockingWindowDefaultLocationEventArgs e) => DefaultLocationRequested?.Invoke(this, e);

	private void OnIsActiveChanged()
	{
		if (IsActive)
			LastActiveDateTime = DateTime.Now;
	}

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes => Array.Empty<IHierarchyNode>();
	DockHost? IDockTarget.DockHost => DockHost;
	DockSite? IDockTarget.DockSite => DockSite;
	DockingWindowState IDockTarget.GetState(Dock? side) => side.HasValue && this is ToolWindow ? DockingWindowState.Docked : stateCore;

	#region Members the layout engine calls
	/// <summary>The parent container.</summary>
	internal IMdiContainer? ParentMdiContainer => ParentControl as IMdiContainer;
	/// <summary>Sets the open flag.</summary>
	internal void SetIsOpen(bool isOpen) => SetCurrentValue(IsOpenProperty, isOpen);
	/// <summary>Asks the window for its default location.</summary>
	internal void RaiseDefaultLocationRequested(DockingWindowDefaultLocationEventArgs e) => OnDefaultLocationRequested(e);
	#endregion
}
