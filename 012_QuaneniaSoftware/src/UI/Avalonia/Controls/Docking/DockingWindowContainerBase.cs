using System.Collections.Specialized;
using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// The base class of a container that shows one or more <see cref="DockingWindow"/> elements as tabs.
/// </summary>
/// <remarks>
/// No control template is shipped, so the container hosts its tab control as its visual child. The tab control checks the
/// licence when it is created: an invalid licence stops construction of the container.
/// </remarks>
public abstract class DockingWindowContainerBase : TemplatedControl, IResizableNode, IBreadcrumbOwner, IMdiContainer, IDockTarget
{
	/// <summary>Identifies the <see cref="SelectedWindow"/> property.</summary>
	public static readonly StyledProperty<DockingWindow?> SelectedWindowProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, DockingWindow?>(nameof(SelectedWindow));
	/// <summary>Identifies the <see cref="CanTabsCloseOnMiddleClick"/> property.</summary>
	public static readonly StyledProperty<bool> CanTabsCloseOnMiddleClickProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, bool>(nameof(CanTabsCloseOnMiddleClick), true);
	/// <summary>Identifies the <see cref="HasTabIcons"/> property.</summary>
	public static readonly StyledProperty<bool> HasTabIconsProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, bool>(nameof(HasTabIcons));
	/// <summary>Identifies the <see cref="SingleTabLayoutBehavior"/> property.</summary>
	public static readonly StyledProperty<SingleTabLayoutBehavior> SingleTabLayoutBehaviorProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, SingleTabLayoutBehavior>(nameof(SingleTabLayoutBehavior));
	/// <summary>Identifies the <see cref="TabItemContainerTheme"/> property.</summary>
	public static readonly StyledProperty<ControlTheme?> TabItemContainerThemeProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, ControlTheme?>(nameof(TabItemContainerTheme));
	/// <summary>Identifies the <see cref="TabOverflowBehavior"/> property.</summary>
	public static readonly StyledProperty<TabOverflowBehavior> TabOverflowBehaviorProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, TabOverflowBehavior>(nameof(TabOverflowBehavior), TabOverflowBehavior.Menu);
	/// <summary>Identifies the <see cref="TabStripPlacement"/> property.</summary>
	public static readonly StyledProperty<Dock> TabStripPlacementProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, Dock>(nameof(TabStripPlacement), Dock.Top);
	/// <summary>Identifies the <see cref="IsTabStripVisible"/> property.</summary>
	public static readonly StyledProperty<bool> IsTabStripVisibleProperty =
		AvaloniaProperty.Register<DockingWindowContainerBase, bool>(nameof(IsTabStripVisible), true);

	private readonly ObservableCollection<DockingWindow> windows = new ObservableCollection<DockingWindow>();
	private readonly List<DockingWindowBreadcrumb> breadcrumbs = new List<DockingWindowBreadcrumb>();
	private readonly AdvancedTabControl tabControl;
	private DockSite? dockSite;
	private DockHost? dockHost;
	private DockingWindowState state;
	private bool isActive;

	static DockingWindowContainerBase()
	{
		SelectedWindowProperty.Changed.AddClassHandler<DockingWindowContainerBase>((x, e) => x.OnSelectedWindowChanged(e.GetOldValue<DockingWindow?>(), e.GetNewValue<DockingWindow?>()));
	}

	/// <summary>Initializes a new instance of the <see cref="DockingWindowContainerBase"/> class.</summary>
	protected DockingWindowContainerBase()
	{
		// The tab control's constructor checks the licence; without one it throws and this container is not built.
		tabControl = new ToolWindowContainerTabControl { ItemsSource = windows };
		tabControl.Bind(SelectingItemsControl.SelectedItemProperty, new Binding(nameof(SelectedWindow)) { Source = this, Mode = BindingMode.TwoWay });
		LogicalChildren.Add(tabControl);
		VisualChildren.Add(tabControl);
		windows.CollectionChanged += (_, e) => OnWindowsChanged(e);
	}

	/// <summary>Gets or sets whether tabs close on a middle click.</summary>
	public bool CanTabsCloseOnMiddleClick { get => GetValue(CanTabsCloseOnMiddleClickProperty); set => SetValue(CanTabsCloseOnMiddleClickProperty, value); }
	/// <summary>Gets or sets whether tabs show icons.</summary>
	public bool HasTabIcons { get => GetValue(HasTabIconsProperty); set => SetValue(HasTabIconsProperty, value); }
	/// <summary>Gets or sets the layout used with a single tab.</summary>
	public SingleTabLayoutBehavior SingleTabLayoutBehavior { get => GetValue(SingleTabLayoutBehaviorProperty); set => SetValue(SingleTabLayoutBehaviorProperty, value); }
	/// <summary>Gets or sets the theme of the tab items.</summary>
	public ControlTheme? TabItemContainerTheme { get => GetValue(TabItemContainerThemeProperty); set => SetValue(TabItemContainerThemeProperty, value); }
	/// <summary>Gets or sets what happens when the tabs overflow.</summary>
	public TabOverflowBehavior TabOverflowBehavior { get => GetValue(TabOverflowBehaviorProperty); set => SetValue(TabOverflowBehaviorProperty, value); }
	/// <summary>Gets or sets the side of the tab strip.</summary>
	public Dock TabStripPlacement { get => GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }
	/// <summary>Gets whether the tab strip shows.</summary>
	public bool IsTabStripVisible { get => GetValue(IsTabStripVisibleProperty); protected set => SetValue(IsTabStripVisibleProperty, value); }

	/// <summary>Gets the direction of the tab strip: horizontal for a strip on the top or bottom.</summary>
	public Orientation Orientation => TabStripPlacement is Dock.Left or Dock.Right ? Orientation.Vertical : Orientation.Horizontal;

	/// <summary>Gets or sets the selected window.</summary>
	public DockingWindow? SelectedWindow { get => GetValue(SelectedWindowProperty); set => SetValue(SelectedWindowProperty, value); }

	/// <summary>Gets the windows of the container.</summary>
	public ObservableCollection<DockingWindow> Windows => windows;

	/// <summary>Gets the windows of the container.</summary>
	internal ObservableCollection<DockingWindow> WindowsCore => windows;

	IEnumerable<DockingWindow> IMdiContainer.Windows => windows;

	/// <summary>Gets the dock site of the container.</summary>
	public DockSite? DockSite
	{
		get => dockSite;
		internal set
		{
			if (dockSite == value)
				return;
			var old = dockSite;
			dockSite = value;
			OnDockSiteChanged(old, value);
		}
	}

	/// <summary>Gets the dock host of the container.</summary>
	public DockHost? DockHost
	{
		get => dockHost;
		set => dockHost = value;
	}

	DockHost IBreadcrumbOwner.DockHost => dockHost!;
	DockHost IResizableNode.DockHost { get => dockHost!; set => dockHost = value; }
	DockHost IMdiContainer.DockHost => dockHost!;

	/// <summary>Gets the state of the windows in the container.</summary>
	public DockingWindowState State
	{
		get => state;
		internal set
		{
			if (state == value)
				return;
			state = value;
			UpdateDockingWindowStates();
			UpdateIsTabStripVisible();
			UpdateCommands();
			UpdatePseudoClasses();
		}
	}

	/// <summary>Gets or sets whether the container holds the active window.</summary>
	public bool IsActive
	{
		get => isActive;
		set
		{
			isActive = value;
			tabControl.IsActive = value;
			UpdatePseudoClasses();
		}
	}

	/// <summary>Gets or sets the docked size of the container.</summary>
	public Size ContainerDockedSize { get; set; } = new Size(200, 200);

	/// <summary>Gets the windows and breadcrumbs, in tab order with breadcrumbs last.</summary>
	internal IList<object> GetWindowItems() => windows.Cast<object>().Concat(breadcrumbs).ToList();

	/// <summary>Adds a breadcrumb left by a window that moved away.</summary>
	internal void AddBreadcrumb(DockingWindowBreadcrumb breadcrumb)
	{
		if (!breadcrumbs.Contains(breadcrumb))
			breadcrumbs.Add(breadcrumb);
	}

	void IBreadcrumbOwner.RemoveBreadcrumb(DockingWindowBreadcrumb breadcrumb) => breadcrumbs.Remove(breadcrumb);

	/// <summary>Marks whether a layout is being read into the container: nothing in the container acts on the mark, so it is not kept.</summary>
	internal void SetIsDeserializingLayout(bool? value) { }

	/// <summary>Moves the windows between docked and floating.</summary>
	internal void ToggleDockedFloatingState()
	{
		if (dockSite is null || windows.Count == 0)
			return;
		if (dockHost is { IsFloating: true })
			dockSite.LayoutService.SetState(windows.ToArray(), DockingWindowState.Docked, null);
		else
			dockSite.LayoutService.Float(windows.ToArray(), null, null);
	}

	/// <summary>Gets the size of the tab panel.</summary>
	internal Size GetTabPanelSizeCore() => IsTabStripVisible ? tabControl.TabPanel?.Bounds.Size ?? default : default;

	/// <summary>Gets whether a point, relative to the container, is over the tab strip.</summary>
	internal bool IsOverTabStripCore(Point point)
	{
		if (!IsTabStripVisible)
			return false;
		var size = GetTabPanelSizeCore();
		var bounds = TabStripPlacement switch {
			Dock.Bottom => new Rect(0, Bounds.Height - size.Height, Bounds.Width, size.Height),
			Dock.Left => new Rect(0, 0, size.Width, Bounds.Height),
			Dock.Right => new Rect(Bounds.Width - size.Width, 0, size.Width, Bounds.Height),
			_ => new Rect(0, 0, Bounds.Width, size.Height),
		};
		return bounds.Contains(point);
	}

	bool IMdiContainer.RemoveWindow(DockingWindow dockingWindow) => windows.Remove(dockingWindow);

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes => windows.Cast<IHierarchyNode>().Concat(breadcrumbs);

	bool IResizableNode.ContainsDockingWindows => windows.Count > 0;
	bool IResizableNode.ContainsWorkspace => false;
	Size IResizableNode.DockedSize { get => ContainerDockedSize; set => ContainerDockedSize = value; }
	Size IResizableNode.MaxSize => new Size(windows.Select(w => w.ContainerMaxSizeResolved.Width).DefaultIfEmpty(double.PositiveInfinity).Min(), windows.Select(w => w.ContainerMaxSizeResolved.Height).DefaultIfEmpty(double.PositiveInfinity).Min());
	Size IResizableNode.MinSize => new Size(windows.Select(w => w.ContainerMinSizeResolved.Width).DefaultIfEmpty(0).Max(), windows.Select(w => w.ContainerMinSizeResolved.Height).DefaultIfEmpty(0).Max());
	int IResizableNode.GetVisibleToolWindowContainerCount() => this is ToolWindowContainer && windows.Count > 0 ? 1 : 0;

	DockSite? IDockTarget.DockSite => dockSite;
	DockingWindowState IDockTarget.GetState(Dock? side) => state;

	/// <summary>Gets the size of the auto-hide popup: the selected window's auto-hide size, else the docked size.</summary>
	internal Size GetAutoHidePopupSize() => SelectedWindow is ToolWindow { ContainerAutoHideSize: var size } && size != default ? size : ContainerDockedSize;

	/// <summary>Sets the size of the auto-hide popup on the windows.</summary>
	internal void SetAutoHidePopupSize(Size size)
	{
		foreach (var window in windows.OfType<ToolWindow>())
			window.ContainerAutoHideSize = size;
	}

	/// <summary>Opens the options menu after a right click on a host title bar the container stands in for; returns whether it opened.</summary>
	internal bool HandlePointerReleased()
	{
		if (this is ToolWindowContainer { IsOptionsButtonVisible: true } toolWindowContainer)
		{
			toolWindowContainer.OpenOptionsMenu();
			return true;
		}
		return false;
	}



	/// <summary>Gets whether the container holds windows or breadcrumbs, so it stays in the layout.</summary>
	internal bool HasWindowsOrBreadcrumbs() => windows.Count > 0 || breadcrumbs.Count > 0;

	/// <summary>Puts a window where its breadcrumb was, with the breadcrumb's docked size; returns whether it was placed.</summary>
	internal bool RestoreFromBreadcrumb(DockingWindowBreadcrumb breadcrumb, DockingWindow window)
	{
		if (!breadcrumbs.Remove(breadcrumb))
			return false;
		window.ContainerDockedSize = breadcrumb.ContainerDockedSize;
		windows.Add(window);
		return true;
	}

	/// <summary>Removes a breadcrumb.</summary>
	internal void RemoveBreadcrumb(DockingWindowBreadcrumb breadcrumb) => breadcrumbs.Remove(breadcrumb);

	/// <summary>Removes a window.</summary>
	internal void RemoveWindow(DockingWindow window) => windows.Remove(window);

	/// <summary>Gets the auto-hide side of the container, or <c>null</c> when it is not auto-hidden.</summary>
	internal Dock? GetAutoHideSide() => state == DockingWindowState.AutoHide ? dockHost?.GetSide(this) : null;

	/// <summary>Refreshes the tab strip, commands, buttons and pseudo classes after an engine step.</summary>
	internal void UpdatePresentation()
	{
		UpdateIsTabStripVisible();
		UpdateCommands();
		UpdateTitleBarButtonVisibility();
		UpdatePseudoClasses();
	}



	/// <summary>Gets the minimum size.</summary>
	internal Size GetMinSize() => ((IResizableNode)this).MinSize;

	/// <summary>Gets the maximum size.</summary>
	internal Size GetMaxSize() => ((IResizableNode)this).MaxSize;

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		tabControl.Measure(availableSize);
		return tabControl.DesiredSize;
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		tabControl.Arrange(new Rect(finalSize));
		return finalSize;
	}

	/// <summary>Called when the dock site changes: the windows of the container join the new site.</summary>
	protected virtual void OnDockSiteChanged(DockSite? oldDockSite, DockSite? newDockSite)
	{
		if (newDockSite is not null)
			foreach (var window in windows)
				newDockSite.RegisterWindow(window);
	}

	/// <summary>Called when the tab control opens its menu.</summary>
	protected virtual void OnTabControlMenuOpening(AdvancedTabControlMenuEventArgs e) { }

	/// <summary>Called when the windows change.</summary>
	protected virtual void OnWindowsChanged(NotifyCollectionChangedEventArgs e)
	{
		if (e.NewItems is not null)
		{
			foreach (DockingWindow window in e.NewItems)
			{
				ValidateChildType(window);
				window.ParentControl = this;
				// A window placed in a site's layout belongs to the site.
				if (dockSite is not null)
					dockSite.RegisterWindow(window);
				window.StateCore = state;
				window.UpdateIsOpen();
			}
		}
		if (e.OldItems is not null)
		{
			foreach (DockingWindow window in e.OldItems)
			{
				if (window.ParentControl == this)
					window.ParentControl = null;
				window.UpdateIsOpen();
			}
		}
		if (SelectedWindow is null || !windows.Contains(SelectedWindow))
			SelectedWindow = windows.FirstOrDefault();
		UpdateIsTabStripVisible();
		UpdateCommands();
		UpdateTitleBarButtonVisibility();
	}

	/// <summary>Refreshes the state of the commands.</summary>
	protected virtual void UpdateCommands() { }

	/// <summary>Pushes the container state to its windows.</summary>
	protected virtual void UpdateDockingWindowStates()
	{
		foreach (var window in windows)
			window.StateCore = state;
	}

	/// <summary>Refreshes <see cref="IsTabStripVisible"/>.</summary>
	protected virtual void UpdateIsTabStripVisible() => IsTabStripVisible = SingleTabLayoutBehavior == SingleTabLayoutBehavior.Show || windows.Count > 1;

	/// <summary>Refreshes the pseudo classes.</summary>
	internal virtual void UpdatePseudoClasses() => PseudoClasses.Set(":active", isActive);

	/// <summary>Refreshes the visibility of the title bar buttons.</summary>
	protected virtual void UpdateTitleBarButtonVisibility() { }

	/// <summary>Throws when a window of the wrong type is added.</summary>
	protected virtual void ValidateChildType(DockingWindow window) { }

	private void OnSelectedWindowChanged(DockingWindow? oldWindow, DockingWindow? newWindow)
	{
		if (oldWindow is not null)
			oldWindow.IsSelected = false;
		if (newWindow is not null)
			newWindow.IsSelected = true;
		UpdateCommands();
		UpdateTitleBarButtonVisibility();
	}
}
