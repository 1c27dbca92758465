using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// An MDI host that shows documents as windows that can be moved, sized, cascaded, minimized and maximized.
/// </summary>
public class StandardMdiHost : MdiHostBase, IMdiHostContainer
{
	/// <summary>Identifies the <see cref="AreMaximizedWindowFramesVisible"/> property.</summary>
	public static readonly StyledProperty<bool> AreMaximizedWindowFramesVisibleProperty =
		AvaloniaProperty.Register<StandardMdiHost, bool>(nameof(AreMaximizedWindowFramesVisible));

	private readonly ObservableCollection<DockingWindow> windows = new ObservableCollection<DockingWindow>();
	private readonly StandardMdiItemsControl itemsControl;
	private readonly List<DockingWindow> zOrder = new List<DockingWindow>();

	/// <summary>Initializes a new instance of the <see cref="StandardMdiHost"/> class.</summary>
	public StandardMdiHost()
	{
		itemsControl = new StandardMdiItemsControl {
			ItemsSource = windows,
			ItemsPanel = new FuncTemplate<Panel?>(() => new StandardMdiPanel()),
		};
		SetVisualChild(null, itemsControl);
		windows.CollectionChanged += (_, e) => {
			if (e.NewItems is not null)
				foreach (DockingWindow window in e.NewItems)
					window.ParentControl = this;
			if (e.OldItems is not null)
				foreach (DockingWindow window in e.OldItems)
				{
					zOrder.Remove(window);
					if (window.ParentControl == this)
						window.ParentControl = null;
				}
		};
	}

	/// <inheritdoc/>
	public override MdiKind Kind => MdiKind.Standard;

	/// <summary>Gets the windows of the host.</summary>
	public ObservableCollection<DockingWindow> Windows => windows;

	/// <summary>Gets or sets whether the windows are maximized.</summary>
	public bool AreWindowsMaximized { get; set; }

	/// <summary>Gets or sets whether new windows cascade.</summary>
	public bool IsAutoCascadeEnabled { get; set; } = true;

	/// <summary>Gets or sets whether maximized windows show their frames.</summary>
	public bool AreMaximizedWindowFramesVisible { get => GetValue(AreMaximizedWindowFramesVisibleProperty); set => SetValue(AreMaximizedWindowFramesVisibleProperty, value); }

	/// <summary>Moves a window to the top of the z-order and returns its z-index.</summary>
	internal int BringWindowToTopOfZOrder(DockingWindow window)
	{
		zOrder.Remove(window);
		zOrder.Add(window);
		return zOrder.Count;
	}

	/// <inheritdoc/>
	public override IList<DockingWindow> GetDocuments() => windows;

	/// <inheritdoc/>
	internal override bool RestoreToDefaultLocation(DockingWindow window)
	{
		if (!windows.Contains(window))
			windows.Add(window);
		return true;
	}

	/// <inheritdoc/>
	internal override void BringToFront(DockingWindow window) => BringWindowToTopOfZOrder(window);

	/// <inheritdoc/>
	internal override void Remove(DockingWindow window, bool updateLayout)
	{
		windows.Remove(window);
		if (updateLayout)
			UpdateLayout();
	}

	/// <inheritdoc/>
	internal override MdiHostBase CloneForFloatingDockHost() => new StandardMdiHost {
		AreWindowsMaximized = AreWindowsMaximized,
		IsAutoCascadeEnabled = IsAutoCascadeEnabled,
		AreMaximizedWindowFramesVisible = AreMaximizedWindowFramesVisible,
	};

	/// <inheritdoc/>
	private protected override IEnumerable<IHierarchyNode> ChildNodes => windows;

	bool IMdiHostContainer.IsWrapper => true;
	MdiHostBase IMdiHostContainer.MdiHost => this;
	DockHost IMdiContainer.DockHost => DockHost!;
	bool IMdiContainer.IsActive { get; set; }
	bool IMdiContainer.RemoveWindow(DockingWindow dockingWindow) => windows.Remove(dockingWindow);
	DockingWindow? IMdiContainer.SelectedWindow { get => zOrder.LastOrDefault(); set { if (value is not null) BringToFront(value); } }
	IEnumerable<DockingWindow> IMdiContainer.Windows => windows;
}
