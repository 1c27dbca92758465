using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// The base class of the multiple-document hosts that a <see cref="Workspace"/> holds.
/// </summary>
public abstract class MdiHostBase : TemplatedControl, IHierarchyNode, IDockTarget
{
	private DockHost? dockHost;

	/// <summary>Gets the kind of the MDI.</summary>
	public abstract MdiKind Kind { get; }

	/// <summary>Gets or sets the host of the MDI host.</summary>
	public DockHost? DockHost
	{
		get => dockHost ?? this.FindAncestorOfType<DockHost>();
		internal set => dockHost = value;
	}

	/// <summary>Gets the dock site of the MDI host.</summary>
	public DockSite? DockSite => DockHost?.DockSite;

	/// <summary>Gets the documents of the host, in order.</summary>
	public abstract IList<DockingWindow> GetDocuments();

	/// <summary>Gets the primary window: the dock site's primary document when it is here, else the most recently active one.</summary>
	public DockingWindow? PrimaryWindow
	{
		get
		{
			var documents = GetDocuments();
			var primary = DockSite?.PrimaryDocument;
			if (primary is not null && documents.Contains(primary))
				return primary;
			return documents.OrderByDescending(d => d.LastActiveDateTime).FirstOrDefault();
		}
	}

	/// <summary>Places a window where new documents go; returns whether it was placed.</summary>
	internal abstract bool RestoreToDefaultLocation(DockingWindow window);

	/// <summary>Brings a window to the front of the host.</summary>
	internal abstract void BringToFront(DockingWindow window);

	/// <summary>Removes a window from the host.</summary>
	internal abstract void Remove(DockingWindow window, bool updateLayout);

	/// <summary>Adds windows at the default location, in order.</summary>
	internal void AddRange(IEnumerable<DockingWindow> windows)
	{
		foreach (var window in windows)
			RestoreToDefaultLocation(window);
	}

	/// <summary>Creates an empty host of the same kind and settings, for a floating host.</summary>
	internal abstract MdiHostBase CloneForFloatingDockHost();

	/// <summary>Called when the engine has changed the host's dock host.</summary>
	internal virtual void NotifyDockHostInvalidated() => InvalidateMeasure();

	/// <summary>Hosts a control as the single visual child.</summary>
	protected void SetVisualChild(Control? oldChild, Control? newChild)
	{
		if (oldChild is not null)
		{
			LogicalChildren.Remove(oldChild);
			VisualChildren.Remove(oldChild);
		}
		if (newChild is not null)
		{
			LogicalChildren.Add(newChild);
			VisualChildren.Add(newChild);
		}
		InvalidateMeasure();
	}

	/// <summary>Gets the child nodes of the layout tree.</summary>
	private protected abstract IEnumerable<IHierarchyNode> ChildNodes { get; }

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes => ChildNodes;
	DockHost IDockTarget.DockHost => DockHost!;
	DockSite IDockTarget.DockSite => DockSite!;
	DockingWindowState IDockTarget.GetState(Dock? side) => DockingWindowState.Document;
}
