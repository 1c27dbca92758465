using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Arranges docked containers, a workspace or nested split containers side by side, with splitters between them.
/// </summary>
/// <remarks>No control template is shipped: the container hosts its <see cref="SplitContainerPanel"/> as its visual child.</remarks>
public class SplitContainer : TemplatedControl, IResizableNode, IDockHostControl
{
	/// <summary>Identifies the <see cref="Orientation"/> property.</summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		SplitContainerPanel.OrientationProperty.AddOwner<SplitContainer>();

	private readonly SplitContainerPanel splitterPanel = new SplitContainerPanel();
	private DockHost? dockHost;

	/// <summary>Initializes a new instance of the <see cref="SplitContainer"/> class.</summary>
	public SplitContainer()
	{
		splitterPanel.Bind(SplitContainerPanel.OrientationProperty, this.GetObservable(OrientationProperty));
		LogicalChildren.Add(splitterPanel);
		VisualChildren.Add(splitterPanel);
	}

	/// <summary>Gets or sets how the children are placed.</summary>
	public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

	/// <summary>Gets the children, in order.</summary>
	public DeferrableObservableCollection<Control> Children => splitterPanel.SlotElements;

	/// <summary>Gets the panel that lays out the children.</summary>
	public SplitContainerPanel? SplitterPanel => splitterPanel;

	/// <summary>Gets or sets the host of the split container.</summary>
	internal DockHost? DockHost { get => dockHost ?? this.FindAncestorOfType<DockHost>(); set => dockHost = value; }

	/// <summary>Gets the dock site of the split container.</summary>
	internal DockSite? DockSite => DockHost?.DockSite;

	/// <summary>
	/// Gets the split container nearest above a control, with the child of that split container that holds the control;
	/// <c>null</c> when the control is in none.
	/// </summary>
	public static Tuple<SplitContainer, Control>? GetParentSplitContainer(Control? control)
	{
		var child = control;
		while (child is not null)
		{
			var parent = child.GetVisualParent();
			if (parent is SplitContainerPanel panel && panel.GetParentSplitContainer() is { } splitContainer && splitContainer.Children.Contains(child))
				return Tuple.Create(splitContainer, child);
			if (parent is DockHost)
				return null;
			child = parent as Control;
		}
		return null;
	}

	/// <summary>
	/// Gets the index of the child holding a control, the index of the child holding the workspace (or -1), and the children before
	/// and after it.
	/// </summary>
	internal Tuple<int, int, IResizableNode?, IResizableNode?> GetChildLocation(Control control)
	{
		var index = -1;
		for (var i = 0; i < Children.Count; i++)
		{
			if (Children[i] == control || Children[i].IsVisualAncestorOf(control))
			{
				index = i;
				break;
			}
		}
		var workspaceIndex = -1;
		for (var i = 0; i < Children.Count; i++)
		{
			if (Children[i] is IResizableNode { ContainsWorkspace: true })
			{
				workspaceIndex = i;
				break;
			}
		}
		var before = index > 0 ? Children[index - 1] as IResizableNode : null;
		var after = index >= 0 && index < Children.Count - 1 ? Children[index + 1] as IResizableNode : null;
		return Tuple.Create(index, workspaceIndex, before, after);
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		splitterPanel.Measure(availableSize);
		return splitterPanel.DesiredSize;
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		splitterPanel.Arrange(new Rect(finalSize));
		return finalSize;
	}

	/// <summary>Gets or sets the docked size.</summary>
	internal Size DockedSize { get; set; } = new Size(200, 200);

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes => Children.OfType<IHierarchyNode>();
	bool IResizableNode.ContainsDockingWindows => Children.OfType<IResizableNode>().Any(c => c.ContainsDockingWindows);
	bool IResizableNode.ContainsWorkspace => Children.OfType<IResizableNode>().Any(c => c.ContainsWorkspace);
	Size IResizableNode.DockedSize { get => DockedSize; set => DockedSize = value; }
	DockHost IResizableNode.DockHost { get => DockHost!; set => DockHost = value; }
	Size IResizableNode.MaxSize => splitterPanel.GetMaximumSize();
	Size IResizableNode.MinSize => splitterPanel.GetMinimumSize();
	int IResizableNode.GetVisibleToolWindowContainerCount() => Children.OfType<IResizableNode>().Sum(c => c.GetVisibleToolWindowContainerCount());

	bool IDockHostControl.HasDockGuides => false;
	bool IDockHostControl.RequiresReverseOrderInsertion => false;
	bool IDockHostControl.SupportsAttach(DockHost targetHost) => false;
	bool IDockHostControl.SupportsInnerSideDock(DockHost targetHost) => false;
	bool IDockHostControl.SupportsOuterSideDock(DockHost targetHost) => false;
	DockHost IDockTarget.DockHost => DockHost!;
	DockSite IDockTarget.DockSite => DockSite!;
	DockingWindowState IDockTarget.GetState(Dock? side) => DockingWindowState.Docked;

	#region Members the layout engine calls
	/// <summary>Creates a split container for a host.</summary>
	internal static SplitContainer Create(DockHost dockHost, Orientation orientation) => new SplitContainer { DockHost = dockHost, Orientation = orientation };
	/// <summary>Inserts a child.</summary>
	internal void InsertChild(int index, Control child) => Children.Insert(Math.Max(0, Math.Min(index, Children.Count)), child);
	/// <summary>Replaces the child at an index.</summary>
	internal void ReplaceChild(int index, Control child) => Children[index] = child;
	/// <summary>Gets whether the split container holds docking windows.</summary>
	internal bool HasDockingWindows() => ((IResizableNode)this).ContainsDockingWindows;
	/// <summary>Marks a child change as an engine step: the split container treats every change alike, so the mark is not kept.</summary>
	internal void SetIsChangingChildren(bool value) { }
	#endregion
}
