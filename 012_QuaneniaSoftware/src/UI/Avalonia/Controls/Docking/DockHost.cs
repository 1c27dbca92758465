using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Hosts a docking layout: the primary host of a <see cref="DockSite"/>, or the content of a floating window.
/// </summary>
/// <remarks>
/// No control template is shipped: the layout root (<see cref="Child"/>) is hosted as the visual child. The auto-hide containers
/// of each side are kept in the <c>AutoHide*Containers</c> collections.
/// </remarks>
public class DockHost : TemplatedControl, IHierarchyNode, IDockHostControl
{
	/// <summary>Identifies the <see cref="Title"/> property.</summary>
	public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<DockHost, string?>(nameof(Title));
	/// <summary>Identifies the <see cref="Icon"/> property.</summary>
	public static readonly StyledProperty<object?> IconProperty = AvaloniaProperty.Register<DockHost, object?>(nameof(Icon));
	/// <summary>Identifies the <see cref="IconTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty = AvaloniaProperty.Register<DockHost, IDataTemplate?>(nameof(IconTemplate));
	/// <summary>Identifies the <see cref="WindowState"/> property.</summary>
	public static readonly StyledProperty<WindowState> WindowStateProperty = AvaloniaProperty.Register<DockHost, WindowState>(nameof(WindowState));

	private readonly ToolWindowContainerCollection autoHideLeftContainers = new ToolWindowContainerCollection();
	private readonly ToolWindowContainerCollection autoHideTopContainers = new ToolWindowContainerCollection();
	private readonly ToolWindowContainerCollection autoHideRightContainers = new ToolWindowContainerCollection();
	private readonly ToolWindowContainerCollection autoHideBottomContainers = new ToolWindowContainerCollection();
	private Control? child;
	private DockSite? dockSite;
	private IHierarchyNode? deferredContent;
	private bool isFloating;
	private Size floatingWindowSize = new Size(300, 300);
	private Point? floatingWindowLocation;
	private WindowState floatingWindowState;
	private DockingWindowState floatingState = DockingWindowState.Docked;
	private ToolWindow? autoHidePopupToolWindow;
	private DateTime lastActiveDateTime;
	private bool lastCanClose = true;
	private bool lastHasDocumentWell;
	private AutoHidePopup? autoHideController;
	private AutoHidePopupPanelPrimitive? autoHidePopupPanel;
	private AutoHideTabStrip? leftTabStrip;
	private AutoHideTabStrip? topTabStrip;
	private AutoHideTabStrip? rightTabStrip;
	private AutoHideTabStrip? bottomTabStrip;

	/// <summary>Initializes a new instance of the <see cref="DockHost"/> class.</summary>
	public DockHost()
	{
		foreach (var collection in new[] { autoHideLeftContainers, autoHideTopContainers, autoHideRightContainers, autoHideBottomContainers })
			collection.CollectionChanged += (_, e) => {
				if (e.NewItems is not null)
					foreach (ToolWindowContainer container in e.NewItems)
					{
						container.DockHost = this;
						container.DockSite = dockSite;
						container.State = DockingWindowState.AutoHide;
					}
			};
	}

	/// <summary>Raised when <see cref="CanClose"/> changes.</summary>
	public event EventHandler? CanCloseChanged;
	/// <summary>Raised when <see cref="Title"/> changes.</summary>
	public event EventHandler? TitleChanged;
	/// <summary>Raised when the resize mode of the floating window changes.</summary>
	internal event EventHandler<ResizeModeChangedEventArgs>? ResizeModeChanged;
	/// <summary>Raised when the floating window moves on the screen.</summary>
	public event EventHandler? ScreenPositionChanged;
	/// <summary>Raised when whether the floating window shows in the taskbar changes.</summary>
	public event EventHandler? ShowInWindowsTaskbarChanged;
	/// <summary>Raised when whether the document well shows changes.</summary>
	public event EventHandler? DocumentWellVisibilityChanged;

	/// <summary>Gets or sets the title of the floating window.</summary>
	public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
	/// <summary>Gets or sets the icon of the floating window.</summary>
	public object? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
	/// <summary>Gets or sets the icon template of the floating window.</summary>
	public IDataTemplate? IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }
	/// <summary>Gets or sets the state of the floating window.</summary>
	public WindowState WindowState { get => GetValue(WindowStateProperty); set => SetValue(WindowStateProperty, value); }

	/// <summary>Gets or sets the identifier of the host.</summary>
	public Guid UniqueId { get; set; } = Guid.NewGuid();

	/// <summary>Gets or sets the root of the layout.</summary>
	public Control? Child
	{
		get => child;
		set
		{
			if (child == value)
				return;
			var old = child;
			child = value;
			if (old is not null)
			{
				LogicalChildren.Remove(old);
				VisualChildren.Remove(old);
			}
			if (value is not null)
			{
				LogicalChildren.Add(value);
				VisualChildren.Add(value);
				AssignHost(value);
			}
			InvalidateMeasure();
		}
	}

	/// <summary>Gets the dock site of the host.</summary>
	public DockSite? DockSite
	{
		get => dockSite;
		internal set
		{
			dockSite = value;
			foreach (var container in ArrangementHelper.GetNodes<DockingWindowContainerBase>(this).Select(n => n.GetNode()))
				container.DockSite = value;
		}
	}

	/// <summary>Gets whether the host is the content of a floating window.</summary>
	public bool IsFloating { get => isFloating; internal set => isFloating = value; }

	/// <summary>Gets whether the host holds no windows.</summary>
	public bool IsEmpty => !ArrangementHelper.GetNodes<DockingWindow>(this).Any();

	/// <summary>Gets whether the host holds more than one window.</summary>
	public bool HasMultipleWindows => ArrangementHelper.GetNodes<DockingWindow>(this).Count > 1;

	/// <summary>Gets whether the host can close: every window in it can.</summary>
	public bool CanClose => ArrangementHelper.GetNodes<DockingWindow>(this).All(n => n.GetNode().CanCloseResolved);

	/// <summary>Gets the workspace of the layout, if any.</summary>
	public Workspace? Workspace => child as Workspace ?? ArrangementHelper.GetNodes<Workspace>(this).Select(n => n.GetNode()).FirstOrDefault();

	/// <summary>Gets the layout of the host.</summary>
	public DockHostLayoutKind LayoutKind => child switch {
		DockingWindowContainerBase => DockHostLayoutKind.SingleContainer,
		SplitContainer split when !((IResizableNode)split).ContainsWorkspace => DockHostLayoutKind.MultipleContainers,
		_ => DockHostLayoutKind.Mixed,
	};

	/// <summary>Gets the auto-hide containers on the left.</summary>
	public ToolWindowContainerCollection AutoHideLeftContainers => autoHideLeftContainers;
	/// <summary>Gets the auto-hide containers on the top.</summary>
	public ToolWindowContainerCollection AutoHideTopContainers => autoHideTopContainers;
	/// <summary>Gets the auto-hide containers on the right.</summary>
	public ToolWindowContainerCollection AutoHideRightContainers => autoHideRightContainers;
	/// <summary>Gets the auto-hide containers on the bottom.</summary>
	public ToolWindowContainerCollection AutoHideBottomContainers => autoHideBottomContainers;

	/// <summary>Gets whether the auto-hide popup is open.</summary>
	public bool IsAutoHidePopupOpen => autoHidePopupToolWindow is not null;

	/// <summary>Gets the tool window the auto-hide popup shows.</summary>
	public ToolWindow? AutoHidePopupToolWindow => autoHidePopupToolWindow;

	/// <summary>Gets or sets the size of the floating window.</summary>
	public Size FloatingWindowSize { get => floatingWindowSize; set => floatingWindowSize = value; }
	/// <summary>Gets or sets the location of the floating window.</summary>
	public Point? FloatingWindowLocation
	{
		get => floatingWindowLocation;
		set
		{
			if (floatingWindowLocation == value)
				return;
			floatingWindowLocation = value;
			ScreenPositionChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>Gets or sets the size of the floating window as it was last shown.</summary>
	internal Size ActualSize { get => floatingWindowSize; set => floatingWindowSize = value; }
	/// <summary>Gets or sets the state of the floating window.</summary>
	internal WindowState FloatingWindowState { get => floatingWindowState; set => floatingWindowState = value; }
	/// <summary>Gets or sets the offset of the pointer in the floating window when a drag-out started.</summary>
	internal Vector FloatingWindowDragDelta { get; set; }
	/// <summary>Gets the smallest size of the layout (the floating window keeps room for it).</summary>
	internal Size TabStripsButtonsSize => (child as IResizableNode)?.MinSize ?? default;
	/// <summary>Gets the largest size of the layout.</summary>
	internal Size TabStripsMaximumSize => (child as IResizableNode)?.MaxSize ?? Size.Infinity;
	/// <summary>Takes the state of the floating window when it changes.</summary>
	internal void OnFloatingWindowStateChanged(WindowState state)
	{
		floatingWindowState = state;
		WindowState = state;
	}
	/// <summary>Gets the size of the floating window.</summary>
	internal Size GetFloatingWindowSize() => floatingWindowSize;
	/// <summary>Sets the size of the floating window.</summary>
	internal void SetFloatingWindowSize(Size size) => floatingWindowSize = size;
	/// <summary>Gets the location of the floating window.</summary>
	internal Point? GetFloatingWindowLocation() => floatingWindowLocation;
	/// <summary>Sets the location of the floating window.</summary>
	internal void SetFloatingWindowLocation(Point? location) => FloatingWindowLocation = location;
	/// <summary>Gets the state of the floating window.</summary>
	internal WindowState GetFloatingWindowState() => floatingWindowState;
	/// <summary>Sets the state of the floating window.</summary>
	internal void SetFloatingWindowState(WindowState state) => floatingWindowState = state;
	/// <summary>Gets the window state of the host.</summary>
	internal WindowState GetWindowState() => WindowState;

	/// <summary>Gets the MDI host of the workspace, if any.</summary>
	public MdiHostBase? GetMdiHost() => Workspace?.Content as MdiHostBase;

	/// <summary>Gets the auto-hide containers of a side.</summary>
	internal ToolWindowContainerCollection GetAutoHideContainers(Dock side) => side switch {
		Dock.Left => autoHideLeftContainers,
		Dock.Top => autoHideTopContainers,
		Dock.Bottom => autoHideBottomContainers,
		_ => autoHideRightContainers,
	};

	/// <summary>
	/// Gets the side of the host a container is on: its auto-hide side, or for a docked container the edge it touches in the root
	/// split container; <c>null</c> when it is on no edge.
	/// </summary>
	public Dock? GetSide(DockingWindowContainerBase container)
	{
		if (container is ToolWindowContainer toolWindowContainer)
		{
			if (autoHideLeftContainers.Contains(toolWindowContainer)) return Dock.Left;
			if (autoHideTopContainers.Contains(toolWindowContainer)) return Dock.Top;
			if (autoHideRightContainers.Contains(toolWindowContainer)) return Dock.Right;
			if (autoHideBottomContainers.Contains(toolWindowContainer)) return Dock.Bottom;
		}
		if (child is SplitContainer split && split.Children.Count > 1)
		{
			var location = SplitContainer.GetParentSplitContainer(container);
			while (location is not null && location.Item1 != split)
				location = SplitContainer.GetParentSplitContainer(location.Item1);
			if (location is not null)
			{
				var index = split.Children.IndexOf(location.Item2);
				if (index == 0)
					return split.Orientation == Orientation.Horizontal ? Dock.Left : Dock.Top;
				if (index == split.Children.Count - 1)
					return split.Orientation == Orientation.Horizontal ? Dock.Right : Dock.Bottom;
			}
		}
		return null;
	}

	/// <summary>Opens the auto-hide popup on a tool window.</summary>
	internal void OpenAutoHidePopup(ToolWindow toolWindow)
	{
		if (autoHidePopupToolWindow == toolWindow)
			return;
		CloseAutoHidePopup(true, false);
		autoHidePopupToolWindow = toolWindow;
		toolWindow.IsAutoHidePopupOpen = true;
		if (toolWindow.HostContainer is { } container)
		{
			// No template is shipped: the popup panel is hosted over the layout as a visual child.
			if (autoHidePopupPanel is null)
			{
				autoHidePopupPanel = new AutoHidePopupPanelPrimitive(this);
				VisualChildren.Add(autoHidePopupPanel);
			}
			autoHidePopupPanel.Placement = GetSide(container) ?? Dock.Left;
			autoHidePopupPanel.ToolWindowContainer = container;
			autoHidePopupPanel.IsVisible = true;
			autoHidePopupPanel.ForwardAnimationStart();
		}
	}

	/// <summary>Closes the auto-hide popup.</summary>
	public void CloseAutoHidePopup() => CloseAutoHidePopup(false, false);

	/// <summary>Closes the auto-hide popup, optionally at once and keeping focus.</summary>
	internal void CloseAutoHidePopup(bool immediate, bool keepFocus)
	{
		if (autoHidePopupToolWindow is { } toolWindow)
		{
			autoHidePopupToolWindow = null;
			toolWindow.IsAutoHidePopupOpen = false;
			if (autoHidePopupPanel is not null)
			{
				autoHidePopupPanel.ToolWindowContainer = null;
				autoHidePopupPanel.IsVisible = false;
			}
			if (!keepFocus && toolWindow.IsActive)
				Focus();
		}
	}

	/// <summary>Closes every window in the host; returns whether all closed.</summary>
	public bool Close() => Close(false);

	/// <summary>Closes every window in the host, optionally over the objection of a closing handler; returns whether all closed.</summary>
	internal bool Close(bool force) => dockSite is null || dockSite.LayoutService.Close(ArrangementHelper.GetNodes<DockingWindow>(this).Select(n => n.GetNode()).ToArray(), DockHostLayoutKind.ToolWindowClosed, force, true);

	/// <summary>Starts dragging the floating window of the host from its title bar.</summary>
	internal void HandleTitleBarDrag(Vector offset, PointerPressedEventArgs e, PixelPoint? screenPosition)
	{
		IsTopLevelWindowLastDragged = true;
		dockSite?.StartFloatingWindowDrag(this, offset, e, screenPosition);
	}

	/// <summary>Starts dragging the host's embedded floating window with the pointer.</summary>
	internal void TrackCursorForDrag(Vector offset, PointerPressedEventArgs e) => HandleTitleBarDrag(offset, e, null);

	/// <summary>Gets the dock target of the host.</summary>
	internal IDockTarget GetDockTarget() => this;

	/// <summary>Gets the root of the layout.</summary>
	internal Control? GetLayoutRoot() => child;

	/// <summary>Gets the control that holds the documents: the workspace, else the layout root.</summary>
	internal Control? GetDocumentArea() => (Control?)Workspace ?? child;

	/// <summary>Gets whether a floating window of this host shows its own title bar (it does when it holds more than a single tool window container).</summary>
	internal bool GetIsTitleBarVisible() => !isFloating || LayoutKind != DockHostLayoutKind.SingleContainer;

	/// <summary>Gets whether the floating window shows a title bar.</summary>
	internal bool GetEffectiveHasTitleBar() => GetIsTitleBarVisible();

	/// <summary>Gets whether the host was the last top-level window dragged.</summary>
	internal bool IsTopLevelWindowLastDragged { get; set; }

	/// <summary>Marks whether the workspace is being removed by a layout load: nothing in the host acts on the mark, so it is not kept.</summary>
	internal void SetIsRemovingWorkspace(bool value) { }

	/// <summary>Records when the host was last active.</summary>
	internal void SetLastActiveDateTime(DateTime value) => lastActiveDateTime = value;

	/// <summary>Gets when the host was last active.</summary>
	internal DateTime LastActiveDateTime => lastActiveDateTime;

	/// <summary>Brings the host up to date after a layout was read.</summary>
	internal void UpdateAfterLayoutDeserialization(bool isPrimary)
	{
		AssignHost(child);
		UpdateFloatingTitle();
	}

	/// <summary>Removes the containers and split containers left empty (a layout load leaves unused placeholders).</summary>
	internal void Cleanup() => dockSite?.LayoutService.CleanUpDockHost(this);

	/// <summary>Sets the title of a floating host from its selected window.</summary>
	private void UpdateFloatingTitle()
	{
		if (!isFloating)
			return;
		var window = ArrangementHelper.GetNodes<DockingWindowContainerBase>(this).Select(n => n.GetNode().SelectedWindow).FirstOrDefault(w => w is not null);
		var title = window?.Title;
		if (Title != title)
		{
			Title = title;
			TitleChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>Sets this host on the containers, splits, workspaces and MDI hosts of a subtree.</summary>
	private void AssignHost(Control? root)
	{
		if (root is not IHierarchyNode node)
			return;
		foreach (var entry in ArrangementHelper.GetNodes<IHierarchyNode>(node).Select(n => n.GetNode()).Prepend(node))
		{
			switch (entry)
			{
				case DockingWindowContainerBase container:
					container.DockHost = this;
					container.DockSite = dockSite;
					break;
				case SplitContainer split:
					split.DockHost = this;
					break;
				case Workspace workspace:
					workspace.DockHost = this;
					break;
				case MdiHostBase mdiHost:
					mdiHost.DockHost = this;
					break;
			}
		}
	}

	/// <summary>Gets the controller of the auto-hide popup's open and close delays.</summary>
	internal AutoHidePopup DockSiteAutoHideController => autoHideController ??= new AutoHidePopup(this);

	/// <summary>Gets the size of the splitters.</summary>
	internal double SplitterSize => dockSite?.SplitterSize ?? 5;

	/// <summary>Gets whether a routed event comes from inside this host.</summary>
	internal bool IsMatch(RoutedEventArgs e) => e.Source is Visual source && (source == this || this.IsVisualAncestorOf(source));

	/// <summary>Gets whether the floating window shows in the taskbar.</summary>
	internal bool GetShowInTaskbar() => dockSite?.FloatingWindowShowInTaskBarMode switch {
		FloatingWindowShowInTaskBarMode.Always => true,
		FloatingWindowShowInTaskBarMode.Never => false,
		_ => !IsOwnedByDockSite(),
	};

	/// <summary>Gets whether the floating window is owned by the dock site's window: always, or by default when it holds no documents.</summary>
	internal bool IsOwnedByDockSite() => dockSite?.FloatingWindowOwnerMode == FloatingWindowOwnerMode.Always || Workspace is null;

	/// <summary>Shows the floating window of the host.</summary>
	internal void ShowWindow(bool activate)
	{
		if (isFloating && dockSite is not null)
			dockSite.CreateFloatingWindow(this).Show(true, activate, false);
	}

	/// <summary>Gets the visual descendants of a type, with their depth below the host.</summary>
	internal IEnumerable<(T Item, int Depth)> GetInnerWindowControlAwareVisualDescendants<T>() where T : Visual
	{
		var pending = new Queue<(Visual Visual, int Depth)>();
		pending.Enqueue((this, 0));
		while (pending.Count > 0)
		{
			var (visual, depth) = pending.Dequeue();
			foreach (var child in visual.GetVisualChildren())
			{
				if (child is T item)
					yield return (item, depth + 1);
				pending.Enqueue((child, depth + 1));
			}
		}
	}

	/// <summary>Gets whether the keyboard focus is in the auto-hide popup's window.</summary>
	internal bool IsAutoHidePopupFocusWithin() => autoHidePopupToolWindow?.IsFocusWithin() ?? false;

	/// <summary>Gets the tab strip of the auto-hide containers on the left.</summary>
	internal AutoHideTabStrip LeftTabStrip => leftTabStrip ??= CreateTabStrip(autoHideLeftContainers);
	/// <summary>Gets the tab strip of the auto-hide containers on the top.</summary>
	internal AutoHideTabStrip TopTabStrip => topTabStrip ??= CreateTabStrip(autoHideTopContainers);
	/// <summary>Gets the tab strip of the auto-hide containers on the right.</summary>
	internal AutoHideTabStrip RightTabStrip => rightTabStrip ??= CreateTabStrip(autoHideRightContainers);
	/// <summary>Gets the tab strip of the auto-hide containers on the bottom.</summary>
	internal AutoHideTabStrip BottomTabStrip => bottomTabStrip ??= CreateTabStrip(autoHideBottomContainers);

	private static AutoHideTabStrip CreateTabStrip(ToolWindowContainerCollection containers) => new AutoHideTabStrip { ItemsSource = containers };

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes
	{
		get
		{
			if (child is IHierarchyNode node)
				yield return node;
			foreach (var container in autoHideLeftContainers.Concat(autoHideTopContainers).Concat(autoHideRightContainers).Concat(autoHideBottomContainers))
				yield return container;
		}
	}

	bool IDockHostControl.HasDockGuides => true;
	bool IDockHostControl.RequiresReverseOrderInsertion => false;
	bool IDockHostControl.SupportsAttach(DockHost targetHost) => false;
	bool IDockHostControl.SupportsInnerSideDock(DockHost targetHost) => false;
	bool IDockHostControl.SupportsOuterSideDock(DockHost targetHost) => targetHost is null || targetHost.LayoutKind != DockHostLayoutKind.Mixed;
	DockHost IDockTarget.DockHost => this;
	DockSite IDockTarget.DockSite => dockSite!;
	DockingWindowState IDockTarget.GetState(Dock? side) => isFloating ? floatingState : DockingWindowState.Docked;

	#region Members the layout engine calls
	/// <summary>Gets whether the host floats and is shown.</summary>
	internal bool IsShownFloating() => isFloating && IsVisible;
	/// <summary>Marks a child change as an engine step: the host treats every change alike, so the mark is not kept.</summary>
	internal void SetIsChangingChild(bool value) { }
	/// <summary>Asks for a new layout pass.</summary>
	internal void RequestLayout(bool value)
	{
		if (value)
			InvalidateMeasure();
	}
	/// <summary>Marks the host as changed by the engine operation in progress: the host refreshes through <see cref="RequestLayout"/> and <see cref="UpdateFloatingTitleAndState"/>, so the mark is not kept.</summary>
	internal void SetIsInvalidated(bool value) { }
	/// <summary>Sets the host on its content after an engine step.</summary>
	internal void AssignHostToContent() => AssignHost(child);
	/// <summary>Refreshes the title of a floating host, and reports a change of whether it can close or shows a document well.</summary>
	internal void UpdateFloatingTitleAndState()
	{
		UpdateFloatingTitle();
		var canClose = CanClose;
		if (canClose != lastCanClose)
		{
			lastCanClose = canClose;
			CanCloseChanged?.Invoke(this, EventArgs.Empty);
		}
		var hasDocumentWell = Workspace is not null;
		if (hasDocumentWell != lastHasDocumentWell)
		{
			lastHasDocumentWell = hasDocumentWell;
			DocumentWellVisibilityChanged?.Invoke(this, EventArgs.Empty);
		}
	}
	/// <summary>Refreshes the floating window of the host.</summary>
	internal void RefreshFloatingWindow(bool value)
	{
		if (value)
			InvalidateMeasure();
	}
	/// <summary>Gets whether content waits to be moved in when a deferred drag ends.</summary>
	internal bool HasDeferredContent() => deferredContent is not null;
	/// <summary>Gets the content that waits to be moved in.</summary>
	internal IHierarchyNode? GetDeferredContent() => deferredContent;
	/// <summary>Sets the content that waits to be moved in.</summary>
	internal void SetDeferredContent(IHierarchyNode? content) => deferredContent = content;
	/// <summary>The move that runs when a deferred drag ends.</summary>
	internal Func<DockLayoutEngine, DockHost, bool, IHierarchyNode>? DeferredMove { get; set; }
	/// <summary>Gets the location of the floating window.</summary>
	internal Point GetFloatingWindowLocationOrDefault() => floatingWindowLocation ?? default;
	/// <summary>Sets the host a dragged floating host came from: nothing reads it back, so it is not kept.</summary>
	internal void SetDragSourceDockHost(DockHost? source) { }
	/// <summary>Sets the state the floating host's windows have.</summary>
	internal void SetFloatingState(DockingWindowState state) => floatingState = state;
	/// <summary>Starts dragging the floating window of the host.</summary>
	internal void StartFloatingWindowDrag(Vector offset, PointerPressedEventArgs? pointerArgs, PixelPoint? screenPosition)
	{
		FloatingWindowDragDelta = offset;
		dockSite?.StartFloatingWindowDrag(this, offset, pointerArgs, screenPosition);
	}
	#endregion
}
