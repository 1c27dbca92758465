using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// An MDI host that shows documents as tabs in one or more <see cref="TabbedMdiContainer"/> elements.
/// </summary>
public class TabbedMdiHost : MdiHostBase
{
	private Control? child;

	/// <inheritdoc/>
	public override MdiKind Kind => MdiKind.Tabbed;

	/// <summary>Gets or sets the root of the containers: a container or a split container.</summary>
	public Control? Child
	{
		get => child;
		set
		{
			if (child == value)
				return;
			var old = child;
			child = value;
			SetVisualChild(old, value);
			if (value is DockingWindowContainerBase container)
				container.DockHost = DockHost;
		}
	}

	/// <summary>Gets the tabbed containers of the host, in layout order.</summary>
	internal IEnumerable<TabbedMdiContainer> GetContainers() => ArrangementHelper.GetNodes<TabbedMdiContainer>(this).Select(n => n.GetNode());

	/// <inheritdoc/>
	public override IList<DockingWindow> GetDocuments() => GetContainers().SelectMany(c => c.Windows).ToList();

	/// <inheritdoc/>
	internal override bool RestoreToDefaultLocation(DockingWindow window)
	{
		var primary = PrimaryWindow;
		var container = primary?.ParentContainer as TabbedMdiContainer ?? GetContainers().FirstOrDefault();
		if (container is null)
		{
			var dockSite = DockSite;
			if (dockSite is null)
				return false;
			container = dockSite.GetOrCreateTabbedMdiContainer(DockHost!);
			Child = container;
		}
		if (AreNewTabsInsertedFirst(container))
			container.Windows.Insert(0, window);
		else
			container.Windows.Add(window);
		return true;
	}

	private static bool AreNewTabsInsertedFirst(TabbedMdiContainer container) => container.DockSite?.AreNewTabsInsertedBeforeExistingTabs ?? false;

	/// <inheritdoc/>
	internal override void BringToFront(DockingWindow window)
	{
		if (window.ParentContainer is TabbedMdiContainer container)
			container.SelectedWindow = window;
	}

	/// <inheritdoc/>
	internal override void Remove(DockingWindow window, bool updateLayout)
	{
		if (window.ParentContainer is TabbedMdiContainer container)
		{
			container.Windows.Remove(window);
			if (updateLayout)
				container.UpdateLayout();
		}
	}

	/// <inheritdoc/>
	internal override MdiHostBase CloneForFloatingDockHost() => new TabbedMdiHost();

	/// <inheritdoc/>
	private protected override IEnumerable<IHierarchyNode> ChildNodes
	{
		get
		{
			if (child is IHierarchyNode node)
				yield return node;
		}
	}

	/// <summary>Marks a child change as an engine step: the host treats every change alike, so the mark is not kept.</summary>
	internal void SetIsChangingChild(bool value) { }
}
