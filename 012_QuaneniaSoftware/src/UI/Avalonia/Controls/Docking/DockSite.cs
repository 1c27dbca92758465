using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// The root of a docking layout: it owns the tool and document windows, the primary <see cref="DockHost"/>, the floating hosts
/// and the layout engine that opens, closes, docks, floats and auto-hides windows.
/// </summary>
/// <remarks>
/// No control template is shipped: the site creates its primary <see cref="DockHost"/> in code and hosts it as its visual child;
/// the layout set as <see cref="Child"/> goes into that host.
/// </remarks>
public class DockSite : TemplatedControl, IHierarchyNode, IDockTarget
{
	/// <summary>Identifies the <see cref="CanToolWindowsCloseOnMiddleClick"/> property.</summary>
	public static readonly StyledProperty<bool> CanToolWindowsCloseOnMiddleClickProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(CanToolWindowsCloseOnMiddleClick), true);
	/// <summary>Identifies the <see cref="ToolWindowsHaveCloseButtons"/> property.</summary>
	public static readonly StyledProperty<bool> ToolWindowsHaveCloseButtonsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveCloseButtons), true);
	/// <summary>Identifies the <see cref="ToolWindowsHaveTabIcons"/> property.</summary>
	public static readonly StyledProperty<bool> ToolWindowsHaveTabIconsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveTabIcons));
	/// <summary>Identifies the <see cref="ToolWindowsHaveTitleBarIcons"/> property.</summary>
	public static readonly StyledProperty<bool> ToolWindowsHaveTitleBarIconsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveTitleBarIcons));
	/// <summary>Identifies the <see cref="ToolWindowsHaveToggleAutoHideButtons"/> property.</summary>
	public static readonly StyledProperty<bool> ToolWindowsHaveToggleAutoHideButtonsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveToggleAutoHideButtons), true);
	/// <summary>Identifies the <see cref="ToolWindowsSingleTabLayoutBehavior"/> property.</summary>
	public static readonly StyledProperty<SingleTabLayoutBehavior> ToolWindowsSingleTabLayoutBehaviorProperty = AvaloniaProperty.Register<DockSite, SingleTabLayoutBehavior>(nameof(ToolWindowsSingleTabLayoutBehavior));
	/// <summary>Identifies the <see cref="ToolWindowTabItemContainerTheme"/> property.</summary>
	public static readonly StyledProperty<ControlTheme?> ToolWindowTabItemContainerThemeProperty = AvaloniaProperty.Register<DockSite, ControlTheme?>(nameof(ToolWindowTabItemContainerTheme));
	/// <summary>Identifies the <see cref="ToolWindowsTabOverflowBehavior"/> property.</summary>
	public static readonly StyledProperty<TabOverflowBehavior> ToolWindowsTabOverflowBehaviorProperty = AvaloniaProperty.Register<DockSite, TabOverflowBehavior>(nameof(ToolWindowsTabOverflowBehavior), TabOverflowBehavior.Menu);
	/// <summary>Identifies the <see cref="ToolWindowsTabStripPlacement"/> property.</summary>
	public static readonly StyledProperty<Dock> ToolWindowsTabStripPlacementProperty = AvaloniaProperty.Register<DockSite, Dock>(nameof(ToolWindowsTabStripPlacement), Dock.Bottom);
	/// <summary>Identifies the <see cref="ToolWindowsTitleBarContextContentAlignment"/> property.</summary>
	public static readonly StyledProperty<ContextContentAlignment> ToolWindowsTitleBarContextContentAlignmentProperty = AvaloniaProperty.Register<DockSite, ContextContentAlignment>(nameof(ToolWindowsTitleBarContextContentAlignment), ContextContentAlignment.Far);

	private readonly ToolWindowCollection toolWindows = new ToolWindowCollection();
	private readonly DocumentWindowCollection documentWindows = new DocumentWindowCollection();
	private readonly List<DockHost> floatingDockHosts = new List<DockHost>();
	private readonly Dictionary<DockHost, FloatingWindow> floatingWindows = new Dictionary<DockHost, FloatingWindow>();
	private readonly List<XmlDockingWindow> lazyLoadData = new List<XmlDockingWindow>();
	private readonly List<FloatingWindowControl> embeddedFloatingWindows = new List<FloatingWindowControl>();
	private readonly Canvas floatingWindowLayer = new Canvas();
	private WindowDragMoveState? windowDragMoveState;
	private ExpandingDock? expandingDock;
	private readonly DockHost primaryDockHost;
	private readonly DockLayoutEngine layoutService;
	private DockingWindow? activeWindow;
	private DockingWindow? primaryDocument;

	/// <summary>Initializes a new instance of the <see cref="DockSite"/> class.</summary>
	public DockSite()
	{
		layoutService = new DockLayoutEngine(this);
		primaryDockHost = new DockHost { DockSite = this };
		LogicalChildren.Add(primaryDockHost);
		VisualChildren.Add(primaryDockHost);
		VisualChildren.Add(floatingWindowLayer);
		toolWindows.CollectionChanged += (_, e) => OnWindowsChanged(e);
		documentWindows.CollectionChanged += (_, e) => OnWindowsChanged(e);
	}

	#region Events
	/// <summary>Raised before windows open; may be cancelled per window by handlers that close them again.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsOpening;
	/// <summary>Raised after windows opened.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsOpened;
	/// <summary>Raised before windows close; cancel to keep them open.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsClosing;
	/// <summary>Raised after windows closed.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsClosed;
	/// <summary>Raised when windows moved to another host.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsDockHostChanged;
	/// <summary>Raised when windows changed state.</summary>
	public event EventHandler<DockingWindowsEventArgs>? WindowsStateChanged;
	/// <summary>Raised before windows auto-hide; the side may be changed or the change cancelled.</summary>
	public event EventHandler<DockingWindowsAutoHidingEventArgs>? WindowsAutoHiding;
	/// <summary>Raised when an opening window needs a default location.</summary>
	public event EventHandler<DockingWindowDefaultLocationEventArgs>? WindowDefaultLocationRequested;
	/// <summary>Raised when a docking menu is about to open.</summary>
	public event EventHandler<DockingMenuEventArgs>? MenuRequested;
	/// <summary>Raised when an embedded floating window starts to be dragged.</summary>
	public event EventHandler? WindowDragBegin;
	/// <summary>Raised when a floating window opens.</summary>
	public event EventHandler<FloatingWindowOpeningEventArgs>? FloatingWindowOpening;
	#endregion

	#region Styled properties
	/// <summary>Gets or sets whether tool window tabs close on a middle click.</summary>
	public bool CanToolWindowsCloseOnMiddleClick { get => GetValue(CanToolWindowsCloseOnMiddleClickProperty); set => SetValue(CanToolWindowsCloseOnMiddleClickProperty, value); }
	/// <summary>Gets or sets whether tool window containers have close buttons.</summary>
	public bool ToolWindowsHaveCloseButtons { get => GetValue(ToolWindowsHaveCloseButtonsProperty); set => SetValue(ToolWindowsHaveCloseButtonsProperty, value); }
	/// <summary>Gets or sets whether tool window tabs have icons.</summary>
	public bool ToolWindowsHaveTabIcons { get => GetValue(ToolWindowsHaveTabIconsProperty); set => SetValue(ToolWindowsHaveTabIconsProperty, value); }
	/// <summary>Gets or sets whether tool window title bars have icons.</summary>
	public bool ToolWindowsHaveTitleBarIcons { get => GetValue(ToolWindowsHaveTitleBarIconsProperty); set => SetValue(ToolWindowsHaveTitleBarIconsProperty, value); }
	/// <summary>Gets or sets whether tool window containers have toggle auto-hide buttons.</summary>
	public bool ToolWindowsHaveToggleAutoHideButtons { get => GetValue(ToolWindowsHaveToggleAutoHideButtonsProperty); set => SetValue(ToolWindowsHaveToggleAutoHideButtonsProperty, value); }
	/// <summary>Gets or sets the layout of tool window containers with one tab.</summary>
	public SingleTabLayoutBehavior ToolWindowsSingleTabLayoutBehavior { get => GetValue(ToolWindowsSingleTabLayoutBehaviorProperty); set => SetValue(ToolWindowsSingleTabLayoutBehaviorProperty, value); }
	/// <summary>Gets or sets the theme of tool window tabs.</summary>
	public ControlTheme? ToolWindowTabItemContainerTheme { get => GetValue(ToolWindowTabItemContainerThemeProperty); set => SetValue(ToolWindowTabItemContainerThemeProperty, value); }
	/// <summary>Gets or sets what tool window tabs do when they overflow.</summary>
	public TabOverflowBehavior ToolWindowsTabOverflowBehavior { get => GetValue(ToolWindowsTabOverflowBehaviorProperty); set => SetValue(ToolWindowsTabOverflowBehaviorProperty, value); }
	/// <summary>Gets or sets the side of tool window tab strips.</summary>
	public Dock ToolWindowsTabStripPlacement { get => GetValue(ToolWindowsTabStripPlacementProperty); set => SetValue(ToolWindowsTabStripPlacementProperty, value); }
	/// <summary>Gets or sets the alignment of title bar context content.</summary>
	public ContextContentAlignment ToolWindowsTitleBarContextContentAlignment { get => GetValue(ToolWindowsTitleBarContextContentAlignmentProperty); set => SetValue(ToolWindowsTitleBarContextContentAlignmentProperty, value); }
	#endregion

	#region Settings
	/// <summary>Gets or sets whether new tabs go before the existing ones.</summary>
	public bool AreNewTabsInsertedBeforeExistingTabs { get; set; }
	/// <summary>Gets or sets whether closed document windows are removed from the site.</summary>
	public bool AreDocumentWindowsDestroyedOnClose { get; set; } = true;
	/// <summary>Gets or sets whether auto-hide acts on the whole container rather than the selected window.</summary>
	public bool AutoHidePerContainer { get; set; } = true;
	/// <summary>Gets or sets whether close acts on the whole container rather than the selected window.</summary>
	public bool ClosePerContainer { get; set; }
	/// <summary>Gets or sets the delay, in milliseconds, before the auto-hide popup opens on hover.</summary>
	public double AutoHidePopupOpenDelay { get; set; } = 400;
	/// <summary>Gets or sets the delay, in milliseconds, before the auto-hide popup closes.</summary>
	public double AutoHidePopupCloseDelay { get; set; } = 1000;
	/// <summary>Gets or sets the duration, in milliseconds, of the auto-hide popup's opening slide.</summary>
	public double AutoHidePopupOpenAnimationDuration { get; set; } = 200;
	/// <summary>Gets or sets the duration, in milliseconds, of the auto-hide popup's closing slide.</summary>
	public double AutoHidePopupCloseAnimationDuration { get; set; } = 150;
	/// <summary>Gets or sets whether the auto-hide popup opens when the pointer hovers a tab.</summary>
	public bool AutoHidePopupOpensOnMouseHover { get; set; } = true;
	/// <summary>Gets or sets whether floating windows snap to the screen edges.</summary>
	public bool IsFloatingWindowSnapToScreenEnabled { get; set; } = true;
	/// <summary>Gets or sets the distance, in pixels, at which floating windows snap to the screen edges.</summary>
	public double FloatingWindowSnapToScreenThreshold { get; set; } = 10;
	/// <summary>Gets or sets the gap floating windows keep when they snap to each other.</summary>
	public double MagnetismGapDistance { get; set; }
	/// <summary>Gets or sets the distance at which floating windows snap to each other; 0 turns magnetism off.</summary>
	public double MagnetismSnapDistance { get; set; } = 10;
	/// <summary>Gets or sets whether inactive floating windows fade.</summary>
	public bool IsInactiveFloatingWindowFadeEnabled { get; set; }
	/// <summary>Gets or sets the delay, in milliseconds, before an inactive floating window fades.</summary>
	public double InactiveFloatingWindowFadeDelay { get; set; } = 1000;
	/// <summary>Gets or sets the duration, in milliseconds, of the fade.</summary>
	public double InactiveFloatingWindowFadeDuration { get; set; } = 250;
	/// <summary>Gets or sets the opacity of a faded floating window.</summary>
	public double InactiveFloatingWindowFadeOpacity { get; set; } = 0.5;
	/// <summary>Gets or sets the size of the splitters.</summary>
	public double SplitterSize { get; set; } = 5;
	/// <summary>Gets or sets whether the layout hides its chrome.</summary>
	public bool IsCleanMode { get; set; }
	/// <summary>Gets or sets whether the dock guides animate.</summary>
	public bool IsDockGuideAnimationEnabled { get; set; } = true;
	/// <summary>Gets or sets whether floating tool window containers have maximize buttons.</summary>
	public bool FloatingToolWindowContainersHaveMaximizeButtons { get; set; } = true;
	/// <summary>Gets or sets whether floating tool window containers have minimize buttons.</summary>
	public bool FloatingToolWindowContainersHaveMinimizeButtons { get; set; }
	/// <summary>Gets or sets what a double-click on a floating tool window container's title bar does.</summary>
	public FloatingWindowTitleBarDoubleClickMode FloatingToolWindowContainerTitleBarDoubleClickMode { get; set; }
	/// <summary>Gets or sets whether floating windows keep dragged windows from docking through them.</summary>
	public bool RestrictDragThroughFloatingWindows { get; set; }
	/// <summary>Gets or sets which floating windows the dock site's window owns.</summary>
	public FloatingWindowOwnerMode FloatingWindowOwnerMode { get; set; }
	/// <summary>Gets or sets which floating windows show in the taskbar.</summary>
	public FloatingWindowShowInTaskBarMode FloatingWindowShowInTaskBarMode { get; set; }
	#endregion

	#region Windows and hosts
	/// <summary>Gets or sets the layout the primary host shows.</summary>
	[Content]
	public Control? Child { get => primaryDockHost.Child; set => primaryDockHost.Child = value; }

	/// <summary>Gets the tool windows of the site.</summary>
	public ToolWindowCollection ToolWindows => toolWindows;

	/// <summary>Gets the document windows of the site.</summary>
	public DocumentWindowCollection DocumentWindows => documentWindows;

	/// <summary>Gets the primary host.</summary>
	public DockHost PrimaryDockHost => primaryDockHost;

	/// <summary>Gets the floating hosts.</summary>
	public IReadOnlyList<DockHost> FloatingDockHosts => floatingDockHosts;

	/// <summary>Gets the layout engine.</summary>
	internal DockLayoutEngine LayoutService => layoutService;

	/// <summary>Gets the MDI host of the primary host's workspace.</summary>
	public MdiHostBase? DockWindowMdiHost => primaryDockHost.GetMdiHost();

	/// <summary>Gets or sets the active window.</summary>
	public DockingWindow? ActiveWindow
	{
		get => activeWindow;
		set
		{
			if (activeWindow == value)
				return;
			var old = activeWindow;
			activeWindow = value;
			if (old is not null)
			{
				old.IsActive = false;
				if (old.ParentControl is IMdiContainer oldContainer)
					oldContainer.IsActive = false;
			}
			if (value is not null)
			{
				value.IsActive = true;
				if (value.ParentControl is IMdiContainer container)
					container.IsActive = true;
			}
		}
	}

	/// <summary>Gets or sets the primary document.</summary>
	public DockingWindow? PrimaryDocument
	{
		get => primaryDocument;
		set => primaryDocument = value;
	}

	/// <summary>Gets the auto-hide popup's tool window of the primary host.</summary>
	public ToolWindow? AutoHidePopupToolWindow => primaryDockHost.AutoHidePopupToolWindow;

	/// <summary>Gets or sets the dock guide panel shown during a drag.</summary>
	internal DockGuidePanel? CurrentGuidePanel { get; set; }

	/// <summary>Gets every host: the primary first, then the floating ones.</summary>
	public IEnumerable<DockHost> GetAllDockHosts() => floatingDockHosts.Prepend(primaryDockHost);

	/// <summary>Gets every host (engine and floating window name).</summary>
	internal IEnumerable<DockHost> GetDockHosts() => GetAllDockHosts();

	/// <summary>Gets the floating hosts, least recently active first.</summary>
	internal IEnumerable<DockHost> GetOrderedFloatingDockHosts() => floatingDockHosts.OrderBy(h => h.LastActiveDateTime);

	/// <summary>Gets every window of the site.</summary>
	public IEnumerable<DockingWindow> GetAllDockingWindows() => toolWindows.Cast<DockingWindow>().Concat(documentWindows);

	/// <summary>Finds a window of the site by its identifier.</summary>
	internal DockingWindow? FindWindow(Guid uniqueId) => GetAllDockingWindows().FirstOrDefault(w => w.UniqueId == uniqueId);

	/// <summary>Finds the element that can create the window of an identifier: the window itself while it belongs to the site.</summary>
	internal DockingWindow? FindElementFactory(Guid uniqueId) => FindWindow(uniqueId);

	/// <summary>Creates a workspace.</summary>
	internal Workspace CreateWorkspace() => new Workspace();

	/// <summary>Gets the host of an identifier, creating a floating host when none has it.</summary>
	internal DockHost GetOrCreateDockHost(Guid uniqueId)
	{
		var dockHost = floatingDockHosts.FirstOrDefault(h => h.UniqueId == uniqueId);
		if (dockHost is null)
		{
			dockHost = CreateFloatingDockHost();
			if (uniqueId != Guid.Empty)
				dockHost.UniqueId = uniqueId;
		}
		return dockHost;
	}

	/// <summary>Creates a tool window container for a host.</summary>
	internal ToolWindowContainer GetOrCreateToolWindowContainer(DockHost dockHost) => new ToolWindowContainer { DockHost = dockHost, DockSite = this };

	/// <summary>Creates a tabbed MDI container for a host.</summary>
	internal TabbedMdiContainer GetOrCreateTabbedMdiContainer(DockHost dockHost) => new TabbedMdiContainer { DockHost = dockHost, DockSite = this };

	/// <summary>Creates a floating host.</summary>
	internal DockHost CreateFloatingDockHost()
	{
		var dockHost = new DockHost { IsFloating = true, DockSite = this };
		floatingDockHosts.Add(dockHost);
		return dockHost;
	}

	/// <summary>Removes a floating host and closes its window.</summary>
	internal void DestroyFloatingDockHost(DockHost dockHost)
	{
		if (!floatingDockHosts.Remove(dockHost))
			return;
		if (floatingWindows.Remove(dockHost, out var floatingWindow))
			floatingWindow.CloseAll();
		dockHost.DockSite = null;
	}

	/// <summary>Creates the floating window of a host.</summary>
	internal FloatingWindow CreateFloatingWindow(DockHost dockHost)
	{
		if (!floatingWindows.TryGetValue(dockHost, out var floatingWindow))
		{
			floatingWindow = new SystemWindow(dockHost);
			floatingWindows[dockHost] = floatingWindow;
			var e = new FloatingWindowOpeningEventArgs(dockHost) { Size = dockHost.FloatingWindowSize };
			FloatingWindowOpening?.Invoke(this, e);
			dockHost.FloatingWindowSize = e.Size;
		}
		return floatingWindow;
	}

	/// <summary>Starts a drag of a floating host's window.</summary>
	internal void StartFloatingWindowDrag(DockHost dockHost, Vector offset, PointerPressedEventArgs? pointerArgs, PixelPoint? screenPosition)
	{
		dockHost.IsTopLevelWindowLastDragged = true;
		if (floatingWindows.TryGetValue(dockHost, out var floatingWindow))
			floatingWindow.BeginDrag(pointerArgs);
	}

	/// <summary>Brings an embedded floating window in front of the others.</summary>
	internal void BringFloatingWindowToFront(FloatingWindowControl window)
	{
		embeddedFloatingWindows.Remove(window);
		embeddedFloatingWindows.Add(window);
		for (var i = 0; i < embeddedFloatingWindows.Count; i++)
			embeddedFloatingWindows[i].ZIndex = i + 1;
	}

	/// <summary>Shows an embedded floating window on the site's floating window layer, in front of the others.</summary>
	internal void ShowFloatingWindow(FloatingWindowControl window)
	{
		if (!floatingWindowLayer.Children.Contains(window))
			floatingWindowLayer.Children.Add(window);
		window.IsVisible = true;
		BringFloatingWindowToFront(window);
	}

	/// <summary>Removes an embedded floating window from the site.</summary>
	internal void RemoveFloatingWindow(FloatingWindowControl window)
	{
		embeddedFloatingWindows.Remove(window);
		floatingWindowLayer.Children.Remove(window);
	}

	/// <summary>Raises <see cref="FloatingWindowOpening"/>.</summary>
	internal void RaiseFloatingWindowOpeningEvent(FloatingWindowOpeningEventArgs e) => FloatingWindowOpening?.Invoke(this, e);

	/// <summary>Raises <see cref="WindowDragBegin"/>.</summary>
	internal void RaiseWindowDragBeginEvent() => WindowDragBegin?.Invoke(this, EventArgs.Empty);

	/// <summary>Starts following the drag of an embedded floating window.</summary>
	internal WindowDragMoveState NotifyWindowDragMoveStarted(WindowControlBase window) => windowDragMoveState = new WindowDragMoveState();

	/// <summary>Follows the pointer of a drag: the dock target of the primary host under it.</summary>
	internal void NotifyWindowDragMove(Point point) => windowDragMoveState?.SetTarget(ArrangementHelper.GetLayoutSubregionAt(primaryDockHost, point));

	/// <summary>Ends the drag of an embedded floating window: unless cancelled, its windows join the target under the pointer.</summary>
	internal void NotifyWindowDragMoveEnded(WindowControlBase window, bool isCancel, Action onEnded)
	{
		var target = windowDragMoveState?.Target;
		windowDragMoveState = null;
		if (!isCancel && target is not null && window.DockHost is { } dockHost)
			layoutService.MoveDockHostTo(dockHost, target, null);
		onEnded();
	}

	/// <summary>Gets the embedded floating windows that others snap to: the visible ones.</summary>
	internal IEnumerable<IMagnetizableFloatingWindow> GetMagnetizedFloatingWindows() => embeddedFloatingWindows.Where(w => w.IsVisible).ToArray();

	/// <summary>Gets the area embedded floating windows must stay partly inside: the site's own bounds.</summary>
	internal Rect? GetSiteBoundsForMinimumVisibleFloatingWindowArea() => new Rect(Bounds.Size);

	/// <summary>Shows the dock guides while a native floating window is dragged over the site.</summary>
	internal ExpandingDock ExpandDockedWindow(SingleWindow window)
	{
		expandingDock?.SetDisplayArea(null);
		expandingDock = new ExpandingDock(this, window.DockHost);
		CurrentGuidePanel = expandingDock.GuidePanel;
		return expandingDock;
	}

	/// <summary>
	/// Ends the drag of a native floating window: when committed over a guide (or onto a given target), its windows dock there;
	/// the guides close.
	/// </summary>
	internal void DockWindow(SingleWindow window, bool commit, IDockTarget? target)
	{
		var destination = CurrentGuidePanel?.Destination;
		expandingDock?.SetDisplayArea(null);
		expandingDock = null;
		CurrentGuidePanel = null;
		var dockHost = window.DockHost;
		if (commit && (target ?? destination?.Target) is { } dockTarget)
			layoutService.MoveDockHostTo(dockHost, dockTarget, target is null ? destination?.TargetDock : null);
		else
			dockHost.SetLastActiveDateTime(DateTime.Now);
	}

	/// <summary>Removes floating hosts left with nothing in them.</summary>
	internal void RemoveEmptyFloatingDockHosts()
	{
		foreach (var dockHost in floatingDockHosts.ToArray())
		{
			if (dockHost.IsEmpty && !dockHost.HasDeferredContent() && !ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockHost).Any())
				DestroyFloatingDockHost(dockHost);
		}
	}
	#endregion

	#region Bulk changes, layout loads and lazy-load data
	/// <summary>Starts a batch of window changes: the site defers nothing to the end of a batch, so there is nothing to mark.</summary>
	internal void BeginBulkDockingWindowChanges(bool includeDocuments) { }

	/// <summary>Ends a batch of window changes.</summary>
	internal void EndBulkDockingWindowChanges() { }

	/// <summary>Marks whether a layout is being read: nothing in the site or its containers acts on the mark, so it is not kept.</summary>
	internal void SetIsLayoutDeserializing(bool value) { }

	/// <summary>Hides windows while they are moved, so they do not flicker.</summary>
	internal void SuspendWindowVisibility(IEnumerable<DockingWindow> windows)
	{
		foreach (var window in windows)
			window.IsVisible = false;
	}

	/// <summary>Shows windows hidden by <see cref="SuspendWindowVisibility"/>.</summary>
	internal void ResumeWindowVisibility(IEnumerable<DockingWindow> windows)
	{
		foreach (var window in windows)
			window.IsVisible = true;
	}

	/// <summary>Keeps the layout data of a window that is created later.</summary>
	internal void CacheLazyLoadXmlWindow(XmlDockingWindow xmlWindow)
	{
		lazyLoadData.RemoveAll(x => x.UniqueId == xmlWindow.UniqueId);
		lazyLoadData.Add(xmlWindow);
	}

	/// <summary>Gets the kept layout data of one kind.</summary>
	internal IEnumerable<T> GetCachedLazyLoadData<T>() where T : XmlDockingWindow => lazyLoadData.OfType<T>().ToArray();

	/// <summary>Gets whether layout data of an identifier is kept, of a kind or of any kind.</summary>
	internal bool HasCachedLazyLoadData(Guid uniqueId, DockingWindowItemKind? kind) => lazyLoadData.Any(x => x.UniqueId == uniqueId && kind switch {
		DockingWindowItemKind.Tool => x is XmlToolWindow,
		DockingWindowItemKind.Document => x is XmlDocumentWindow,
		_ => true,
	});
	#endregion

	#region Menus, guides and focus
	/// <summary>Builds the context menu of a window: float, dock, make document and close.</summary>
	internal MenuFlyout GetContextMenu(DockingWindow window)
	{
		var menu = new MenuFlyout();
		void Add(QuaneniaSoftware.Properties.Docking.SRName name, Action action, bool isEnabled)
		{
			var item = new MenuItem { Header = QuaneniaSoftware.Properties.Docking.SR.GetString(name), IsEnabled = isEnabled };
			item.Click += (_, _) => action();
			menu.Items.Add(item);
		}
		Add(QuaneniaSoftware.Properties.Docking.SRName.UICommandMakeFloatingWindowText, () => layoutService.Float(new[] { window }, null, null), window.CanFloatResolved && !window.IsFloating);
		Add(QuaneniaSoftware.Properties.Docking.SRName.UICommandMakeDockedWindowText, () => layoutService.SetState(new[] { window }, DockingWindowState.Docked, null), window is ToolWindow && window.CanDockResolved && (window.IsFloating || window.StateCore != DockingWindowState.Docked));
		Add(QuaneniaSoftware.Properties.Docking.SRName.UICommandMakeDocumentWindowText, () => layoutService.MakeDocument(window, null), window.StateCore != DockingWindowState.Document && DockWindowMdiHost is not null);
		Add(QuaneniaSoftware.Properties.Docking.SRName.UICommandCloseWindowText, () => window.Close(), window.CanCloseResolved);
		return menu;
	}

	/// <summary>Raises <see cref="MenuRequested"/>.</summary>
	internal void ProcessMenuRequested(DockingMenuEventArgs e) => MenuRequested?.Invoke(this, e);

	/// <summary>Handles a key press in a host: Escape closes the auto-hide popup.</summary>
	internal void ProcessDockHostKeyDown(DockHost dockHost, KeyEventArgs e)
	{
		if (!e.Handled && e.Key == Key.Escape && dockHost.IsAutoHidePopupOpen)
		{
			dockHost.CloseAutoHidePopup(false, false);
			e.Handled = true;
		}
	}

	/// <summary>Gets the dock guide kinds a drag of one host over a target shows: the site sets no limit of its own, so the requested kinds.</summary>
	internal DockGuideKinds GetDockGuideKinds(DockHost draggedDockHost, IDockTarget target, DockGuideKinds kinds) => kinds;

	/// <summary>Marks a container active or inactive, with its selected window.</summary>
	internal void SetWindowContainerActive(IWindowContainer container, bool isActive)
	{
		container.IsActive = isActive;
		if (isActive && container is IMdiContainer { SelectedWindow: { } window })
			ActiveWindow = window;
	}
	#endregion

	private void OnWindowsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		if (e.NewItems is not null)
			foreach (DockingWindow window in e.NewItems)
				window.DockSite = this;
		if (e.OldItems is not null)
			foreach (DockingWindow window in e.OldItems)
				if (window.IsCurrentlyOpen)
					layoutService.HideAndDestroy(window);
	}

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes => GetAllDockHosts();
	DockHost IDockTarget.DockHost => primaryDockHost;
	DockSite IDockTarget.DockSite => this;
	DockingWindowState IDockTarget.GetState(Dock? side) => DockingWindowState.Docked;

	#region Members the layout engine calls
	/// <summary>Raises <see cref="WindowsOpened"/>.</summary>
	internal void RaiseWindowsOpenedEvent(IEnumerable<DockingWindow> windows) => WindowsOpened?.Invoke(this, new DockingWindowsEventArgs(windows.ToArray()));
	/// <summary>Raises <see cref="WindowsOpening"/>.</summary>
	internal void RaiseWindowsOpeningEvent(IEnumerable<DockingWindow>? windows) => WindowsOpening?.Invoke(this, new DockingWindowsEventArgs(windows?.ToArray() ?? Array.Empty<DockingWindow>()));
	/// <summary>Takes a window into the site before it opens.</summary>
	internal void RegisterWindow(DockingWindow window)
	{
		window.DockSite = this;
		if (window is ToolWindow toolWindow && !toolWindows.Contains(toolWindow))
			toolWindows.Add(toolWindow);
		else if (window is DocumentWindow documentWindow && !documentWindows.Contains(documentWindow))
			documentWindows.Add(documentWindow);
	}
	/// <summary>Raises <see cref="WindowsClosing"/>; returns whether a handler objected.</summary>
	internal bool RaiseWindowsClosingEvent(IEnumerable<DockingWindow> windows)
	{
		var e = new DockingWindowsEventArgs(windows.ToArray());
		WindowsClosing?.Invoke(this, e);
		return e.Cancel;
	}
	/// <summary>Raises <see cref="WindowsClosed"/>.</summary>
	internal void RaiseWindowsClosedEvent(IEnumerable<DockingWindow> windows) => WindowsClosed?.Invoke(this, new DockingWindowsEventArgs(windows.ToArray()));
	/// <summary>Raises <see cref="WindowsDockHostChanged"/>.</summary>
	internal void RaiseWindowsDockHostChangedEvent(IEnumerable<DockingWindow> windows) => WindowsDockHostChanged?.Invoke(this, new DockingWindowsEventArgs(windows.ToArray()));
	/// <summary>Raises <see cref="WindowsStateChanged"/>.</summary>
	internal void RaiseWindowsStateChangedEvent(IEnumerable<DockingWindow> windows) => WindowsStateChanged?.Invoke(this, new DockingWindowsEventArgs(windows.ToArray()));
	/// <summary>Raises <see cref="WindowsAutoHiding"/>.</summary>
	internal void RaiseWindowsAutoHidingEvent(DockingWindowsAutoHidingEventArgs e) => WindowsAutoHiding?.Invoke(this, e);
	/// <summary>Raises <see cref="WindowDefaultLocationRequested"/>.</summary>
	internal void RaiseWindowDefaultLocationRequestedEvent(DockingWindowDefaultLocationEventArgs e) => WindowDefaultLocationRequested?.Invoke(this, e);
	/// <summary>Gets the open document windows.</summary>
	internal IEnumerable<DocumentWindow> GetOpenDocumentWindows() => documentWindows.Where(d => d.IsCurrentlyOpen);
	/// <summary>Gets the open windows.</summary>
	internal IEnumerable<DockingWindow> GetOpenDockingWindows() => GetAllDockingWindows().Where(w => w.IsCurrentlyOpen);
	/// <summary>Measures a control on its own and returns its desired size.</summary>
	internal Size MeasureDesiredSize(Control control)
	{
		control.Measure(Size.Infinity);
		return control.DesiredSize;
	}
	/// <summary>Closes the auto-hide popups.</summary>
	internal void CloseAutoHidePopups(bool immediate)
	{
		foreach (var dockHost in GetAllDockHosts())
			dockHost.CloseAutoHidePopup(immediate, false);
	}
	/// <summary>Gets whether a drag-out leaves the windows in place until the drag ends: when the site is not in a native window.</summary>
	internal bool IsFloatingDragDeferred() => TopLevel.GetTopLevel(this) is not Window;
	#endregion
}
