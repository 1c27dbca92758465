namespace QuaneniaSoftware.Internal;

using global::Avalonia;
using global::QuaneniaSoftware.UI.Avalonia.Controls.Docking;


/// <summary>
/// Represents a breadcrumb item for a docked window.
/// </summary>
internal class DockingWindowBreadcrumb : AvaloniaObject, global::QuaneniaSoftware.Internal.IHierarchyNode
{
	#region Fields

	private global::Avalonia.Size containerDockedSize;
	private DateTime createdTime;
	private Guid uniqueId;

	#endregion

	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowBreadcrumb"/> class.
	/// </summary>
	internal DockingWindowBreadcrumb()
	{
		// Default container size of 200 by 200, kept when no window supplies one; uniqueId keeps
		// its default until a constructor or setter assigns it.
		this.containerDockedSize = new global::Avalonia.Size(200, 200);
		// Local time at construction. The copy constructor does not copy it, so a copy gets its
		// own creation time.
		this.createdTime = DateTime.Now;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowBreadcrumb"/> class using values from an existing instance.
	/// </summary>
	/// <param name="otherBreadcrumb">The other breadcrumb.</param>
	public DockingWindowBreadcrumb(DockingWindowBreadcrumb otherBreadcrumb)
		: this()
	{
		ArgumentNullException.ThrowIfNull(otherBreadcrumb);

		// Create a copy of the other breadcrumb's overridable properties
		this.containerDockedSize = otherBreadcrumb.containerDockedSize;
		// createdTime is deliberately not copied here; it keeps the value set by this().
		this.uniqueId = otherBreadcrumb.uniqueId;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowBreadcrumb"/> class using application-specific breadcrumb data.
	/// </summary>
	/// <param name="window">The window the new breadcrumb will represent.</param>
	public DockingWindowBreadcrumb(DockingWindow window)
		: this()
	{
		ArgumentNullException.ThrowIfNull(window);

		// Initialize single-value properties
		this.containerDockedSize = window.ContainerDockedSize;
		// Replaces the 200 by 200 default with the size taken from the window.
		this.uniqueId = window.UniqueId;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets child nodes of this node.
	/// </summary>
	IEnumerable<global::QuaneniaSoftware.Internal.IHierarchyNode> global::QuaneniaSoftware.Internal.IHierarchyNode.ChildNodes
	{
		get
		{
			// A breadcrumb is always a leaf node with no children.
			yield break;
		}
	}

	/// <summary>
	/// Gets the docked size of the document container from which the current breadcrumb was created.
	/// </summary>
	/// <value>The docked size of the document container.</value>
	public global::Avalonia.Size ContainerDockedSize
	{
		get => containerDockedSize;
		internal set => containerDockedSize = value;
	}

	/// <summary>
	/// Gets the time at which this breadcrumb was created.
	/// </summary>
	/// <returns>The time at which this breadcrumb was created.</returns>
	public DateTime GetCreatedTime()
	{
		return createdTime;
	}

	/// <summary>
	/// Only internal code can overwrite the construction time; public callers can only read it.
	/// </summary>
	internal void SetCreatedTime(DateTime value)
	{
		createdTime = value;
	}

	/// <summary>
	/// Gets the unique ID of the document represented by this breadcrumb.
	/// </summary>
	/// <value>The unique ID.</value>
	public Guid UniqueId
	{
		get => uniqueId;
		internal set => uniqueId = value;
	}


	#endregion
}
